/*
 * Builds a form for one tech tree item from the item's runtime type and writes edits back to it.
 * init stores the panel and the item, puts the panel manager's tree into the form context under
 * "techTreeData", builds the fields and fires an item change. On each form update, the new values
 * are applied to the item. If that renamed the item's tech reference, every parentItems entry
 * holding the old name is rewritten to the new one, so links between items follow the rename.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JALNERO.Core.Data;
using JALNERO.Editors.Events;
using JALNERO.UI.CommonFormTools;

namespace JALNERO.Editors.UI.TechTree
{
    public class TechTreeEditorController : JALNERO.Editors.UI.CommonFormElements.DFScript.BaseForm
    {
        TechTreeFormPanelController formPanelController;
        public TechTreeEditorManager techTreeEditorManager;
        public TechTreeItemData techTreeItemData;

        public void init(TechTreeFormPanelController formPanelController, TechTreeItemData techTreeItemData)
        {
            this.formPanelController = formPanelController;
            this.techTreeItemData = techTreeItemData;
            // The tree is read through the panel's manager here, not through this class's
            // techTreeEditorManager field.
            setContextData("techTreeData", this.formPanelController.techTreeEditorManager.techTreeData);
            createFields();
            // The change event makes the tree manager mark the file dirty.
            EditorEvents.GetInstance().FireEditorTechTreeItemDataChange(this.techTreeItemData);
        }

        public void createFields(List<string> fieldsToHide = null)
        {
            Type t = techTreeItemData.GetType();
            createFormForType(t, techTreeItemData, fieldsToHide);
        }

        public override void formUpdateHandler()
        {
            base.formUpdateHandler();
            // The name is read before the values are applied, so a rename can be detected; for
            // example, renaming "A" to "B" turns every parentItems entry "A" into "B".
            string prevName = techTreeItemData.techReference.gameDataPrefabName;
            Type t = techTreeItemData.GetType();
            Dictionary<string, object> values = getValuesForType(t);
            applyToGameData(values, techTreeItemData);
            string newName = techTreeItemData.techReference.gameDataPrefabName;
            Debug.Log(techTreeEditorManager);
            Debug.Log(techTreeEditorManager.techTreeData);
            // This loop reads the techTreeEditorManager field, which init does not set, so the
            // field must already reference the manager.
            for (var i = 0; i < techTreeEditorManager.techTreeData.techTreeItems.Count; i++)
            {
                for (var j = 0; j < techTreeEditorManager.techTreeData.techTreeItems[i].parentItems.Count; j++)
                {
                    if (techTreeEditorManager.techTreeData.techTreeItems[i].parentItems[j] == prevName)
                    {
                        techTreeEditorManager.techTreeData.techTreeItems[i].parentItems[j] = newName;
                    }
                }
            }
            EditorEvents.GetInstance().FireEditorTechTreeItemDataChange(techTreeItemData);
            Debug.Log("Form update");
        }
    }
}
