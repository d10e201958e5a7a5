/*
 * Connects the tech tree view to the item form and edits the tree's structure. Clicking an item
 * shows a form for it, or an editor object with no fields for a spacer, and records it as the
 * selected item. reorder moves the selected item among items of the same level, and delete removes
 * it along with every parentItems link naming it. Right-clicking an item one level away from the
 * selection toggles a parent–child link. Each structural change fires an item change event, which
 * marks the file dirty in the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.UI.CampaignManager.TechTree;

namespace JALNERO.Editors.UI.TechTree
{
    public class TechTreeFormPanelController : MonoBehaviour, ITechTreeDataDisplayer
    {
        public TechTreeEditorController techTreeEditorTemplate;
        public TechTreeEditorManager techTreeEditorManager;
        public TechTreeEditorController currentTechTreeItemEditor;
        TechTreeItemData selectedItem;

        void Start()
        {
            techTreeEditorTemplate.gameObject.SetActive(false);
        }

        public void init(TechTreeEditorManager techTreeEditorManager)
        {
            this.techTreeEditorManager = techTreeEditorManager;
        }

        public void reorder(int dir)
        {
            // Requires a selected item; collects the items sharing its treeLevel in tree order, so
            // a move steps over items of other levels.
            List<TechTreeItemData> sameLevelItems = new List<TechTreeItemData>();
            for (var i = 0; i < techTreeEditorManager.techTreeData.techTreeItems.Count; i++)
            {
                if (techTreeEditorManager.techTreeData.techTreeItems[i].treeLevel == selectedItem.treeLevel)
                {
                    sameLevelItems.Add(techTreeEditorManager.techTreeData.techTreeItems[i]);
                }
            }

            int index = sameLevelItems.IndexOf(selectedItem);
            int insertPos = -1;
            // Moving up removes the item and places it just before its previous same-level
            // neighbour; in [X, a, S, b, Y] with X, S and Y on one level, S moves to give [S, X,
            // a, b, Y].
            if (dir == -1 && index > 0)
            {
                techTreeEditorManager.techTreeData.techTreeItems.Remove(selectedItem);
                insertPos = techTreeEditorManager.techTreeData.techTreeItems.IndexOf(sameLevelItems[index - 1]);
            }

            // Moving down places it just after the next same-level neighbour, with the index taken
            // after the removal; the same list gives [X, a, b, Y, S].
            if (dir == 1 && index < sameLevelItems.Count - 1)
            {
                techTreeEditorManager.techTreeData.techTreeItems.Remove(selectedItem);
                insertPos = techTreeEditorManager.techTreeData.techTreeItems.IndexOf(sameLevelItems[index + 1]) + 1;
            }

            // insertPos stays -1 when dir is neither -1 nor 1, or when the item is already first
            // or last on its level; then nothing changes and no event fires.
            if (insertPos != -1)
            {
                techTreeEditorManager.techTreeData.techTreeItems.Insert(insertPos, selectedItem);
                JALNERO.Editors.Events.EditorEvents.GetInstance().FireEditorTechTreeItemDataChange(selectedItem);
            }
        }

        public void showTechTreeEditor(TechTreeItemData mo)
        {
            // Only one form exists at a time, so the previous one is destroyed first.
            if (currentTechTreeItemEditor != null)
            {
                removeEditor();
            }
            if (!mo.isSpacer)
            {
                GameObject wc = JALNERO.UI.UIController.createFromTemplate(techTreeEditorTemplate.gameObject);
                TechTreeEditorController ec = wc.GetComponent<TechTreeEditorController>();
                ec.init(this, mo);
                currentTechTreeItemEditor = ec;
            }
            else
            {
                // For a spacer, init is not called, so no fields are built and no change event
                // fires.
                GameObject wc = JALNERO.UI.UIController.createFromTemplate(techTreeEditorTemplate.gameObject);
                TechTreeEditorController ec = wc.GetComponent<TechTreeEditorController>();
                currentTechTreeItemEditor = ec;
            }
            selectedItem = mo;
            // The selection is recorded before the view refreshes its selected states.
            techTreeEditorManager.techTreeUiEditor.updateSelectedStates();
        }

        public void deleteClick()
        {
            if (selectedItem != null)
            {
                // The item is removed, and with it each other item's parentItems entry naming it.
                techTreeEditorManager.techTreeData.techTreeItems.Remove(selectedItem);
                // techTreeItemRightClick never links spacers, so deleting a spacer skips the scan.
                if (!selectedItem.isSpacer)
                {
                    for (var i = 0; i < techTreeEditorManager.techTreeData.techTreeItems.Count; i++)
                    {
                        // List.Remove drops only the first matching name in each list.
                        techTreeEditorManager.techTreeData.techTreeItems[i].parentItems.Remove(selectedItem.techReference.gameDataPrefabName);
                    }
                }
                JALNERO.Editors.Events.EditorEvents.GetInstance().FireEditorTechTreeItemDataChange(selectedItem);
                // removeEditor also clears the selection, so a second delete click does nothing.
                removeEditor();
            }
        }

        public void removeEditor()
        {
            if (currentTechTreeItemEditor != null)
            {
                Destroy(currentTechTreeItemEditor.gameObject);
            }
            currentTechTreeItemEditor = null;
            selectedItem = null;
        }

        public void techTreeItemClick(JALNERO.UI.CampaignManager.TechTree.TechTreeUIItem techTreeUiItem)
        {
            showTechTreeEditor(techTreeUiItem.techTreeItemData);
        }

        public void techTreeItemMouseEnter(JALNERO.UI.CampaignManager.TechTree.TechTreeUIItem techTreeUiItem)
        {
        }

        public void techTreeItemMouseExit(JALNERO.UI.CampaignManager.TechTree.TechTreeUIItem techTreeUiItem)
        {
        }

        public TechTreeItemData getSelectedItemData()
        {
            return selectedItem;
        }

        public void techTreeItemRightClick(JALNERO.UI.CampaignManager.TechTree.TechTreeUIItem techTreeUiItem)
        {
            // Links are made only between two different non-spacer items exactly one level apart,
            // one of them selected; for example, levels 2 and 3 qualify, but 2 and 4 do not.
            if (selectedItem != null && !selectedItem.isSpacer &&
                !techTreeUiItem.techTreeItemData.isSpacer &&
                techTreeUiItem.techTreeItemData != selectedItem &&
                Mathf.Abs(techTreeUiItem.techTreeItemData.treeLevel - selectedItem.treeLevel) == 1)
            {
                //attach to each other
                TechTreeItemData parent;
                TechTreeItemData child;
                // The item on the lower level is the parent; the link is stored as the parent's
                // prefab name in the child's parentItems.
                if (techTreeUiItem.techTreeItemData.treeLevel < selectedItem.treeLevel)
                {
                    parent = techTreeUiItem.techTreeItemData;
                    child = selectedItem;
                }
                else 
                {
                    parent = selectedItem;
                    child = techTreeUiItem.techTreeItemData;
                }
                
                //if the already have the p-c relationship remove it
                string parentName = parent.techReference.gameDataPrefabName;
                // The child's view item is fetched so its connections can be rebuilt and redrawn
                // after the change.
                TechTreeUIItem childUiItem = techTreeEditorManager.techTreeUiEditor.getUiItemForTech(child.techReference.gameDataPrefabName);
                // Right-clicking an already linked pair removes the link, so the action toggles.
                if (child.parentItems.Contains(parentName))
                {
                    child.parentItems.Remove(parentName);
                    childUiItem.createOrRemoveConnections();
                    childUiItem.updateConnections();
                }
                else
                {
                    child.parentItems.Add(parentName);
                    childUiItem.createOrRemoveConnections();
                    childUiItem.updateConnections();
                }
                // The event carries the child, whose parentItems changed.
                JALNERO.Editors.Events.EditorEvents.GetInstance().FireEditorTechTreeItemDataChange(child);
            }
        }
    }
}
