/*
 * Base of the generic multi-selectors: a drop-down of candidates plus a list of rows, one per
 * chosen data object. init clones a hidden row template and wires the drop-down. Subclasses fill
 * the drop-down and reconcile rows in updateDropDownList and updateSelectedsList. A drop-down pick
 * adds to selectedItems and refreshes both. A row's remove button calls back into
 * removeSelectedItemFromList. getValue hands out the chosen objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
	public class MultiSelectorController : BaseFormElement {
        public MultiSelectorReferences multiSelectorReferences;
        protected DFScriptController dfScriptController;
        /// <summary>
        /// Candidates in drop-down order, without the placeholder at option 0.
        /// </summary>
        protected List<object> dropDownItems;

        public MultiSelectorListItem listItemTemplate;

        /// <summary>
        /// selectedItems holds the chosen data objects that getValue returns. selectedItemsUI holds
        /// the rows, each row's dataItem pointing at one of those objects.
        /// </summary>
        protected List<MultiSelectorListItem> selectedItemsUI;
        protected List<object> selectedItems;


        private void Awake() {

        }

        private void OnDestroy() {

        }

        //used by subclasses

        public virtual Type GetListItemControllerType() {
            return typeof(MultiSelectorListItem);
        }
        /// <summary>
        /// The template must exist before the first refresh, because any added row is cloned from
        /// it. The lists are created here, so refresh methods called before init find no controller
        /// and do nothing.
        /// </summary>
        public virtual void init(string labelText, DFScriptController dfScript, List<string> selectedItemsStr) {
            MultiSelectorListItemReferences elements = base.gameObject.GetComponentInChildren<MultiSelectorListItemReferences>();
            // The row component type comes from the subclass, so clones carry the subclass's label
            // handling.
            this.listItemTemplate = elements.gameObject.AddComponent(this.GetListItemControllerType()) as MultiSelectorListItem;
            this.listItemTemplate.references = elements;
            // The template stays inactive. Clones are activated when created.
            this.listItemTemplate.gameObject.SetActive(false);

            this.dfScriptController = dfScript;

            this.selectedItems = new List<object>();
            this.dropDownItems = new List<object>();
            this.selectedItemsUI = new List<MultiSelectorListItem>();

            this.updateListHandler(null, null);

            // Removing before adding keeps one registration if init runs again on the same object.
            this.multiSelectorReferences.dropDown.onValueChanged.RemoveListener(this.dropDownOnSelect);
            this.multiSelectorReferences.dropDown.onValueChanged.AddListener(this.dropDownOnSelect);
            this.multiSelectorReferences.formName.text = labelText;
        }

        /// <summary>
        /// Cast throws InvalidCastException when a chosen object is not a T.
        /// </summary>
        public virtual List<T> getValue<T>() {
            return this.selectedItems.Cast<T>().ToList();
        }
        public virtual void updateListHandler(object sender, EditorEventArgsObjective e) {
            // Null until init sets it, which makes this a no-op for events that arrive earlier.
            if (this.dfScriptController != null) {
                this.updateDropDownList();
                this.updateSelectedsList();
            }

        }

        public virtual void updateDropDownList() {
        }
        public virtual void updateSelectedsList() {
        }
        /// <summary>
        /// Example: options [&lt;Select&gt;, A, B], index 2 adds dropDownItems[1], which is B. B
        /// then leaves the drop-down, gets a row, and listeners hear the change.
        /// </summary>
        public virtual void dropDownOnSelect(int selectedIndex) {
            if (selectedIndex > 0) {
                this.selectedItems.Add(this.dropDownItems[selectedIndex - 1]);

                this.updateDropDownList();
                this.updateSelectedsList();
                this.fireValueChangedEvent();
            }
        }

        //used when the list gets modified.
        protected virtual void addSelectedItemToList(object selectedDataItem) {
            // The clone is made active from the hidden template. row.init sets its label and hooks
            // its remove button to this controller.
            var uiItem = UIController.createFromTemplate(this.listItemTemplate.gameObject, worldPositionStays: true, activate: true).GetComponent<MultiSelectorListItem>();
            this.selectedItemsUI.Add(uiItem);
            uiItem.init(this, selectedDataItem);
        }

        /// <summary>
        /// The item leaves both lists and the drop-down is rebuilt so it can be picked again. No
        /// change event is raised here; the row's remove method fires it.
        /// </summary>
        public virtual void removeSelectedItemFromList(MultiSelectorListItem listItemToRemove) {
            this.selectedItemsUI.Remove(listItemToRemove);
            Debug.Log(listItemToRemove.dataItem);
            Debug.Log(this.selectedItems.Contains(listItemToRemove.dataItem));
            this.selectedItems.Remove(listItemToRemove.dataItem);
            Debug.Log(this.selectedItems.Contains(listItemToRemove.dataItem));

            this.updateDropDownList();
            Destroy(listItemToRemove.gameObject);
        }

        /// <summary>
        /// The match is by reference, and when several rows match, the last one is used.
        /// </summary>
        public virtual void removeSelectedItemFromList(object dataItemToRemove) {
            MultiSelectorListItem selectedItemToRemove = null;
            for (int i = 0; i < this.selectedItemsUI.Count; i++) {
                if (this.selectedItemsUI[i].dataItem == dataItemToRemove) {
                    selectedItemToRemove = this.selectedItemsUI[i];
                }
            }

            this.removeSelectedItemFromList(selectedItemToRemove);
        }
    }
}
