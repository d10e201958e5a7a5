/*
 * Lets the user choose several item groups of a mission. The dropdown lists the groups not yet
 * chosen, and each chosen group appears as a cloned ItemGroupListItem. init resolves the stored
 * refNames into ItemGroupData from the mission. MissionItemGroupDataChange, and every add or
 * remove, rebuilds the dropdown and matches the list items to the selection again. Apart from
 * groups already selected, nothing is filtered out of the dropdown.
 */
using System.Collections.Generic;
using TMPro;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Core.Data;
using JALNERO.UI;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ItemGroupSelectorController : BaseFormElement, IMissionItemGroupList
    {
        private MissionData missionData;

        public CommonFormElements.Replacements.GBDropdown itemGroupsDropDown;

        /// <summary>
        /// Runs parallel to the dropdown options, shifted by one, because option 0 is the
        /// "&lt;Select&gt;" placeholder.
        /// </summary>
        private List<ItemGroupData> dropDownMissionItemGroups;

        public ItemGroupListItem itemGroupListItemTemplate;
        /// <summary>
        /// The items currently shown. This list survives later init calls because it is only
        /// created when null.
        /// </summary>
        private List<ItemGroupListItem> itemGroupList;
        private List<ItemGroupData> selectedMissionItemGroups;

        private void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += updateItemGroupsListHandler;
            itemGroupListItemTemplate.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= updateItemGroupsListHandler;
        }

        public void init(MissionData mission, List<string> selectedMissionItemGroupsStr)
        {
            missionData = mission;
            // The selection list is created only once, so a second init adds its matches to the
            // groups already selected.
            if (selectedMissionItemGroups == null)
            {
                selectedMissionItemGroups = new List<ItemGroupData>();
            }

            // Each refName is matched against every group of the mission. Example: the names "a"
            // and "b", with only a group "b" present, select just that group; "a" is dropped
            // without notice.
            for (int i = 0; i < selectedMissionItemGroupsStr.Count; i++)
            {
                for (int j = 0; j < mission.itemGroups.Count; j++)
                {
                    if (mission.itemGroups[j].refName == selectedMissionItemGroupsStr[i])
                    {
                        selectedMissionItemGroups.Add(mission.itemGroups[j]);
                    }
                }
            }

            dropDownMissionItemGroups = new List<ItemGroupData>();
            if (itemGroupList == null)
            {
                itemGroupList = new List<ItemGroupListItem>();
            }

            updateItemGroupsListHandler(null, null);
        }

        public List<ItemGroupData> getValue()
        {
            // Returns the internal list itself, so later changes here show up in it, and changes
            // the caller makes affect this control.
            return selectedMissionItemGroups;
        }

        public void updateItemGroupsListHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            // Ignores events that arrive before init.
            if (missionData != null)
            {
                updateItemGroupsDropDownList();
                updateSelectedItemGroupsList();
            }
        }

        public void updateItemGroupsDropDownList()
        {
            List<ItemGroupData> allGroups = missionData.itemGroups;

            List<string> optionLabels = new List<string>();
            optionLabels.Add("<Select>");

            dropDownMissionItemGroups.Clear();

            // Example: groups X, Y and Z with Y selected give the options "<Select>", X and Z, and
            // dropDownMissionItemGroups holds [X, Z].
            for (int i = 0; i < allGroups.Count; i++)
            {
                if (!selectedMissionItemGroups.Contains(allGroups[i]))
                {
                    dropDownMissionItemGroups.Add(allGroups[i]);
                    optionLabels.Add(allGroups[i].displayName);
                }
            }

            itemGroupsDropDown.options.Clear();
            itemGroupsDropDown.AddOptions(optionLabels);
            // Resets to the placeholder; itemGroupOnSelect ignores index 0.
            itemGroupsDropDown.value = 0;
        }

        public void updateSelectedItemGroupsList()
        {
            // Selections whose group was deleted from the mission are dropped before the missing
            // list items are worked out, so deleted groups never get a new item.
            List<ItemGroupData> toRemove = new List<ItemGroupData>();
            for (int i = 0; i < selectedMissionItemGroups.Count; i++)
            {
                if (!missionData.itemGroups.Contains(selectedMissionItemGroups[i]))
                {
                    toRemove.Add(selectedMissionItemGroups[i]);
                }
            }

            for (int i = 0; i < toRemove.Count; i++)
            {
                selectedMissionItemGroups.Remove(toRemove[i]);
            }

            List<ItemGroupData> missionListItemGroups = new List<ItemGroupData>();

            for (int i = 0; i < itemGroupList.Count; i++)
            {
                missionListItemGroups.Add(itemGroupList[i].missionItemGroup);
            }

            List<ItemGroupData> itemsNotInList = new List<ItemGroupData>();

            for (int i = 0; i < selectedMissionItemGroups.Count; i++)
            {
                if (!missionListItemGroups.Contains(selectedMissionItemGroups[i]))
                {
                    itemsNotInList.Add(selectedMissionItemGroups[i]);
                }
            }

            // These groups are already out of the selection; the calls destroy their list items
            // and rebuild the dropdown.
            for (int i = 0; i < toRemove.Count; i++)
            {
                removeMissionItemGroupFromList(toRemove[i]);
            }

            for (int i = 0; i < itemsNotInList.Count; i++)
            {
                addItemToList(itemsNotInList[i]);
            }
        }

        public void itemGroupOnSelect()
        {
            // Option i maps to dropDownMissionItemGroups[i - 1]. The dropdown is rebuilt first so
            // the chosen group leaves it, then its list item is created, and then listeners are
            // told.
            int i = itemGroupsDropDown.value;
            if (i > 0)
            {
                selectedMissionItemGroups.Add(dropDownMissionItemGroups[i - 1]);
                updateItemGroupsDropDownList();
                updateSelectedItemGroupsList();
                fireValueChangedEvent();
            }
        }

        private void addItemToList(ItemGroupData missionItemGroup)
        {
            GameObject clone = UIController.createFromTemplate(itemGroupListItemTemplate.gameObject, true, true);
            ItemGroupListItem itemGroupListItem = clone.GetComponent<ItemGroupListItem>();
            itemGroupList.Add(itemGroupListItem);

            // Passing this lets the item's remove button call back into
            // removeMissionItemGroupFromList.
            itemGroupListItem.init(this, missionItemGroup);
        }

        public void removeMissionItemGroupFromList(ItemGroupListItem missionItemGroupItem)
        {
            // The group is deselected and the dropdown rebuilt so it can be chosen again. Unity
            // destroys the GameObject at the end of the frame.
            itemGroupList.Remove(missionItemGroupItem);
            selectedMissionItemGroups.Remove(missionItemGroupItem.missionItemGroup);
            updateItemGroupsDropDownList();
            UnityEngine.Object.Destroy(missionItemGroupItem.gameObject);
        }

        public void removeMissionItemGroupFromList(ItemGroupData missionItemGroup)
        {
            ItemGroupListItem missionItemGroupItem = null;

            // Compares by reference; with several matches the last one wins.
            for (int i = 0; i < itemGroupList.Count; i++)
            {
                if (itemGroupList[i].missionItemGroup == missionItemGroup)
                {
                    missionItemGroupItem = itemGroupList[i];
                }
            }

            removeMissionItemGroupFromList(missionItemGroupItem);
        }
    }

}
