/*
 * Shows one item group as a row of thumbnails with its display name, and acts as fleet requester
 * so the fleet editor can return an edited group. init stores the owning list controller and
 * builds the row, and configure rebuilds the row from scratch. recieveFleetData rebuilds the row
 * and fires a data change for the list's script controller, so init must run before any fleet data
 * comes back.
 */
using System.Collections.Generic;
using JALNERO.Editors.UI.CommonFormElements;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;

namespace JALNERO.Editors.UI.Mission
{
    public class SpawnListItem : MonoBehaviour, IFleetRequester
    {
        public DFScriptController.CommandData commandData;
        
        /// <summary>
        /// Filled by configure; each call destroys and clears these thumbnails before creating one
        /// per item.
        /// </summary>
        public List<ItemGroupsListItemThumbnail> thumbnails = new List<ItemGroupsListItemThumbnail>();
        
        public ItemGroupsListItemThumbnail thumbnailTemplate;
        public FleetEditorController fleetEditorController;
        private ItemGroupsListController itemGroupsListController;
        
        public Text displayNameText;

        void Start()
        {
            // The template is only cloned and stays hidden itself.
            thumbnailTemplate.gameObject.SetActive(false);
        }
        
        public void init(ItemGroupData missionItemGroupData, ItemGroupsListController itemGroupsListController)
        {
            this.itemGroupsListController = itemGroupsListController;
            configure(missionItemGroupData);
        }
        
        public void editButtonClick()
        {
        }
        
        public void recieveFleetData(ItemGroupData missionItemGroupData)
        {
            configure(missionItemGroupData);
            EditorEvents.GetInstance().FireScriptControllerDataChange(itemGroupsListController.dfScriptController);
        }

        public void configure(ItemGroupData missionItemGroupData)
        {
            for (int i = 0; i < thumbnails.Count; i++)
            {
                Destroy(thumbnails[i].gameObject);
            }

            thumbnails.Clear();

            for (int i = 0; i < missionItemGroupData.items.Count; i++)
            {
                // Example: a group with 4 items always ends with exactly 4 thumbnails, whatever
                // was shown before.
                ItemGroupsListItemThumbnail newThumbnail = UIController.createFromTemplate(thumbnailTemplate.gameObject).GetComponent<ItemGroupsListItemThumbnail>();
                newThumbnail.init(missionItemGroupData.items[i]);
                thumbnails.Add(newThumbnail);
            }

            displayNameText.text = missionItemGroupData.displayName;
        }
        
        public void removeButtonHandler()
        {
        }
    }
}
