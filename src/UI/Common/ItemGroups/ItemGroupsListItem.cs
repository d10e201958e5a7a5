/*
 * Shows one item group as a row: configure builds one thumbnail per entry in the group's items and
 * sets the name text, first destroying any thumbnails from an earlier call. Edit opens the shared
 * fleet editor with this row as the requester. The editor's result comes back through
 * recieveFleetData, which reconfigures the row and fires a script-controller change. Remove asks
 * the list controller to drop the row and its data, then fires a null item-group change and a
 * script-controller change. init must run before either handler, since both read the list
 * controller it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.Events;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;

namespace JALNERO.Editors.UI.Common.ItemGroups
{
    public class ItemGroupsListItem : MonoBehaviour, IFleetRequester
    {
        public ItemGroupData missionItemGroupData;
        public List<ItemGroupsListItemThumbnail> thumbnails = new List<ItemGroupsListItemThumbnail>();
        public ItemGroupsListItemThumbnail thumbnailTemplate;
        public FleetEditorController fleetEditorController;
        ItemGroupsListController itemGroupsListController;
        public Text displayNameText;

        void Start()
        {
            thumbnailTemplate.gameObject.SetActive(false);
        }

        public void init(ItemGroupData missionItemGroupData, ItemGroupsListController itemGroupsListController)
        {
            this.itemGroupsListController = itemGroupsListController;
            configure(missionItemGroupData);
        }

        public void editButtonClick()
        {
            // Hands this row over as the IFleetRequester, so the edited group returns through
            // recieveFleetData.
            fleetEditorController.init("Edit item group", this, missionItemGroupData, true, true, false, true, true, false);
        }

        public void recieveFleetData(ItemGroupData missionItemGroupData)
        {
            configure(missionItemGroupData);
            // The event carries the list controller's script controller, which is why init must
            // have stored it.
            EditorEvents.GetInstance().FireScriptControllerDataChange(itemGroupsListController.dfScriptController);
        }

        public void configure(ItemGroupData missionItemGroupData)
        {
            // The group is stored first, so later edits and removal refer to the data shown.
            this.missionItemGroupData = missionItemGroupData;
            for (var i = 0; i < thumbnails.Count; i++)
            {
                Destroy(thumbnails[i].gameObject);
            }

            thumbnails.Clear();
            for (var i = 0; i < missionItemGroupData.items.Count; i++)
            {
                GameObject wc = UIController.createFromTemplate(thumbnailTemplate.gameObject);
                ItemGroupsListItemThumbnail thumbnail = wc.GetComponent<ItemGroupsListItemThumbnail>();
                thumbnail.init(missionItemGroupData.items[i]);
                thumbnails.Add(thumbnail);
            }
            displayNameText.text = missionItemGroupData.displayName;
        }

        public void removeButtonHandler()
        {
            itemGroupsListController.removeItemGroup(this);
            EditorEvents.GetInstance().FireMissionItemGroupDataChange(null);
            EditorEvents.GetInstance().FireScriptControllerDataChange(itemGroupsListController.dfScriptController);
        }
    }
}
