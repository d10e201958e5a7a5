using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Editors.Events.Args;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors {
	/// <summary>
	/// Row for one selected objective.
	/// </summary>
	public class ObjectiveMultiSelectorListItem : MultiSelectorListItem {

        private void Awake() {
        }

        private void OnDestroy() {
        }
        /// <summary>
        /// Refreshes the label when the changed objective is this row's item.
        /// </summary>
        public void updateListHandler(object sender, EditorEventArgsObjective e) {
            if(e.objectiveData == dataItem) {
                this.references.itemNameLabel.text = ((DFScriptController.ObjectiveData)this.dataItem).displayName;
            }
        }
    
    }
}
