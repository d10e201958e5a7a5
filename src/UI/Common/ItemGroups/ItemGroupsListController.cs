/*
 * Keeps the on-screen rows in step with the script controller's itemGroups list. init destroys
 * every existing row and builds one row per group. The add button appends a new ItemGroupData to
 * that list and opens its editor at once. removeItemGroup drops the row, its GameObject and the
 * data entry together. Each row is cloned from a template that Start hides. The controller passed
 * to init must be set before the add or remove handlers run, since both change its itemGroups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.Events;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;
using JALNERO.UI.CommonFormTools;

namespace JALNERO.Editors.UI.Common.ItemGroups
{
    /// <summary>
    /// Shows every item group of a JALNERO script as a row and keeps the rows matching
    /// dfScriptController.itemGroups.
    /// </summary>
    public class ItemGroupsListController : MonoBehaviour
    {
        public List<ItemGroupsListItem> itemGroupListItems = new List<ItemGroupsListItem>();
        public GameObject itemGroupTemplate;
        public GameObject addItemGroupButton;
        public DFScriptController dfScriptController;

        void Start()
        {
            itemGroupTemplate.SetActive(false);
        }

        public void init(DFScriptController dfScriptController)
        {
            this.dfScriptController = dfScriptController;
            //clear
            for (var i = 0; i < itemGroupListItems.Count; i++)
            {
                // Destroy acts at the end of the frame, so the list is cleared separately below
                // and then holds no destroyed rows.
                Destroy(itemGroupListItems[i].gameObject);
            }

            itemGroupListItems.Clear();
            //populate list with current data
            for (var i = 0; i < dfScriptController.itemGroups.Count; i++)
            {
                // Each group gets a row in list order, and every row is also added to
                // itemGroupListItems.
                addItemGroupEditor(dfScriptController.itemGroups[i]);
            }
        }

        //OnClick
        public void addItemGroupButtonClick()
        {
            ItemGroupData mimg = new ItemGroupData();
            dfScriptController.itemGroups.Add(mimg);
            ItemGroupsListItem ite = addItemGroupEditor(mimg);
            // Opens the fleet editor on the new, empty group so it can be filled in straight away.
            ite.editButtonClick();
        }

        public void removeItemGroup(ItemGroupsListItem itm)
        {
            itemGroupListItems.Remove(itm);
            Destroy(itm.gameObject);
            dfScriptController.itemGroups.Remove(itm.missionItemGroupData);
        }

        ItemGroupsListItem addItemGroupEditor(ItemGroupData mi)
        {
            GameObject wc = UIController.createFromTemplate(itemGroupTemplate);
            ItemGroupsListItem missionItemGroupsEditorController = wc.GetComponent<ItemGroupsListItem>();
            missionItemGroupsEditorController.init(mi, this);
            itemGroupListItems.Add(missionItemGroupsEditorController);
            // Moves the add button after the new row in sibling order, so it stays at the end of
            // the list.
            addItemGroupButton.transform.SetAsLastSibling();
            return missionItemGroupsEditorController;
        }


    }


}
