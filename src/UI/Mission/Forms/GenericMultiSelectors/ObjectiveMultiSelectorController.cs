/*
 * Multi-selector over the script controller's objectives, with the same drop-down and row
 * reconciliation as the mission selector. It subscribes to objective data changes, so adding,
 * removing or renaming an objective elsewhere in the editor rebuilds both the drop-down and the
 * rows. init turns saved refNames into ObjectiveData objects and refreshes once they are in place.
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
	public class ObjectiveMultiSelectorController : MultiSelectorController {

        /// <summary>
        /// Subscribing in Awake and unsubscribing in OnDestroy keeps the editor event from calling
        /// into a destroyed selector.
        /// </summary>
        private void Awake() {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange += this.updateListHandler;
        }

        private void OnDestroy() {
            Service<EditorEvents>.GetInstance().EditorObjectiveDataChange -= this.updateListHandler;
        }

        public override Type GetListItemControllerType() {
            return typeof(ObjectiveMultiSelectorListItem);
        }
    
        /// <summary>
        /// Each saved name is matched against every objective. Unmatched names are dropped, and
        /// duplicates add the objective twice.
        /// </summary>
        public override void init(string labelText, DFScriptController dfScript, List<string> selectedItemsStr) {
            base.init(labelText, dfScript, selectedItemsStr);
            for (int i = 0; i < selectedItemsStr.Count; i++) {
                for (int j = 0; j < dfScript.objectives.Count; j++) {
                    if (dfScript.objectives[j].refName == selectedItemsStr[i]) {
                        this.selectedItems.Add(dfScript.objectives[j]);
                    }
                }
            }
            // The base init already refreshed with nothing selected. This pass builds rows for the
            // restored objectives.
            this.updateListHandler(null, null);
        }


        public override void updateDropDownList() {
            List<DFScriptController.ObjectiveData> objectives = this.dfScriptController.objectives;
            List<string> strings = new List<string>();

            // The placeholder occupies index 0, so dropDownItems sits one behind the option
            // indices.
            strings.Add("<Select>");

            this.dropDownItems.Clear();
            for (int i = 0; i < objectives.Count; i++) {
                if (!this.selectedItems.Contains(objectives[i])) {
                    this.dropDownItems.Add(objectives[i]);
                    strings.Add(objectives[i].displayName);
                }
            }
            this.multiSelectorReferences.dropDown.options.Clear();
            this.multiSelectorReferences.dropDown.AddOptions(strings);

            this.multiSelectorReferences.dropDown.value = 0;
        }

        /// <summary>
        /// Example: selected [O1, O2], O2 deleted from objectives. O2 leaves selectedItems, has a
        /// row, and is not in itemsToAdd, so its row is removed below.
        /// </summary>
        public override void updateSelectedsList() {
            List<DFScriptController.ObjectiveData> objectives = this.dfScriptController.objectives;
            List<object> itemsToRemove = new List<object>();

            //remove any items that aren't in the giant list anymore
            for (int i = 0; i < this.selectedItems.Count; i++) {
                if (!objectives.Contains(this.selectedItems[i])) {
                    itemsToRemove.Add(this.selectedItems[i]);
                }
            }
            for (int i = 0; i < itemsToRemove.Count; i++) {
                this.selectedItems.Remove(itemsToRemove[i]);
            }

            //add to the list if the new data item doesn't already exist
            List<object> selectedItemsUIDataItems = new List<object>();
            for (int i = 0; i < this.selectedItemsUI.Count; i++) {
                selectedItemsUIDataItems.Add(this.selectedItemsUI[i].dataItem);
            }

            List<object> itemsToAdd = new List<object>();
            for (int i = 0; i < this.selectedItems.Count; i++) {
                if (!selectedItemsUIDataItems.Contains(this.selectedItems[i])) {
                    itemsToAdd.Add(this.selectedItems[i]);
                }
            }

            // Rows are removed before new ones are added.
            for (int i = 0; i < itemsToRemove.Count; i++) {
                this.removeSelectedItemFromList(itemsToRemove[i]);
            }
            for (int i = 0; i < itemsToAdd.Count; i++) {
                this.addSelectedItemToList(itemsToAdd[i]);
            }

        }
    
    }
}
