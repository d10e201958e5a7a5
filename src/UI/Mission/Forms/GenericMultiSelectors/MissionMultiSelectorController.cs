/*
 * Keeps a list of chosen missions from the campaign package in step with a drop-down of the
 * missions not yet chosen, and with one UI row per chosen mission. init turns saved refNames into
 * MissionData objects. Every refresh first rebuilds the drop-down from missions missing from
 * selectedItems. It then reconciles the rows: rows whose mission left the package are removed, and
 * rows are added for selections that have none. Picking or removing entries goes through the base
 * controller, which calls these two overrides again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors {
//this takes care of changes made to the list, the UI updates, and the saving.
	public class MissionMultiSelectorController : MultiSelectorController {
        /// <summary>
        /// The Awake and OnDestroy bodies are empty, so this class subscribes to no editor event;
        /// its lists refresh only through init, drop-down picks and row removals.
        /// </summary>
        private new void Awake() {

        }

        private new void OnDestroy() {

        }

        public override Type GetListItemControllerType() {
            return typeof(MissionMultiSelectorListItem);
        }

        /// <summary>
        /// base.init builds the row template and empty lists and runs a first refresh while nothing
        /// is selected. Each saved refName is then matched against every package mission. A name
        /// with no match is dropped, and a name listed twice adds its mission twice.
        /// </summary>
        public override void init(string labelText, DFScriptController campaignData, List<string> selectedItemsStr) {
            base.init(labelText, campaignData, selectedItemsStr);
            for (int i = 0; i < selectedItemsStr.Count; i++) {
                var campaignPackage = campaignData.getCampaignPackage();
                if (campaignPackage != null) {
                    foreach (MissionData missionData in campaignPackage.missionData.Values) {
                        if (missionData.refName == selectedItemsStr[i]) {
                            this.selectedItems.Add(missionData);
                        }
                    }
                }
            }
            // This second refresh runs once selectedItems is filled. It creates a row per restored
            // mission and takes those missions out of the drop-down.
            this.updateListHandler(null, null);
        }


        public override void updateDropDownList() {
            List<MissionData> missions = this.dfScriptController.getCampaignPackage().missionData.Values.ToList();
            List<string> strings = new List<string>();

            // The placeholder takes option index 0, so option n maps to dropDownItems[n - 1];
            // dropDownOnSelect relies on that offset.
            strings.Add("<Select>");

            this.dropDownItems.Clear();
            for (int i = 0; i < missions.Count; i++) {
                if (!this.selectedItems.Contains(missions[i])) {
                    this.dropDownItems.Add(missions[i]);
                    strings.Add(missions[i].displayName);
                }
            }
            this.multiSelectorReferences.dropDown.options.Clear();
            this.multiSelectorReferences.dropDown.AddOptions(strings);

            // Resetting to the placeholder leaves the drop-down ready for the next pick. If that
            // raises a change event, dropDownOnSelect ignores index 0.
            this.multiSelectorReferences.dropDown.value = 0;
        }

        /// <summary>
        /// Example: selected [A, B], rows [A, B], package now holds [A, C]. B is pruned from
        /// selectedItems, itemsToAdd is empty since A already has a row, and B's row is then
        /// destroyed.
        /// </summary>
        public override void updateSelectedsList() {

            List<MissionData> missions = this.dfScriptController.getCampaignPackage().missionData.Values.ToList();
            List<object> itemsToRemove = new List<object>();

            //remove any items that aren't in the giant list anymore
            for (int i = 0; i < this.selectedItems.Count; i++) {
                if (!missions.Contains(this.selectedItems[i])) {
                    itemsToRemove.Add(this.selectedItems[i]);
                }
            }
            for (int i = 0; i < itemsToRemove.Count; i++) {
                this.selectedItems.Remove(itemsToRemove[i]);
            }

            //add to the list if the new data item doesn't already exist
            List<object> selectedItemsUIDataItems = new List<object>();

            //get all the items that exits
            for (int i = 0; i < this.selectedItemsUI.Count; i++) {
                selectedItemsUIDataItems.Add(this.selectedItemsUI[i].dataItem);
            }

            List<object> itemsToAdd = new List<object>();
            //prepare to add them
            for (int i = 0; i < this.selectedItems.Count; i++) {
                if (!selectedItemsUIDataItems.Contains(this.selectedItems[i])) {
                    itemsToAdd.Add(this.selectedItems[i]);
                }
            }

            //remove selected items from UI if they no longer exist
            for (int i = 0; i < itemsToRemove.Count; i++) {
                // The row lookup is by reference. Removing the row also refreshes the drop-down
                // and destroys the row's game object.
                this.removeSelectedItemFromList(itemsToRemove[i]);
            }

            //add items to UI for selectedItems that dont exist in the UI yet
            for (int i = 0; i < itemsToAdd.Count; i++) {
                this.addSelectedItemToList(itemsToAdd[i]);
            }
        }
    }
}
