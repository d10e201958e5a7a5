using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.UI.WindowTools.Window;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors {
	/// <summary>
	/// Row for one selected objective; it renames its label when that same objective object
	/// reports a data change.
	/// </summary>
	public class ObjectiveMultiSelectorListItem : MultiSelectorListItem {

        private void Awake() {
            JALNERO.Service<EditorEvents>.GetInstance().EditorObjectiveDataChange += updateListHandler;
        }

        private void OnDestroy() {
            JALNERO.Service<EditorEvents>.GetInstance().EditorObjectiveDataChange -= updateListHandler;
        }
        /// <summary>
        /// Refreshes the label when the changed objective is this row's item.
        /// </summary>
        public void updateListHandler(object sender, EditorEventArgsObjective e) {
            // Reference comparison, so only the entry holding this exact objective instance
            // updates.
            if(e.objectiveData == dataItem) {
                this.references.itemNameLabel.text = ((DFScriptController.ObjectiveData)this.dataItem).displayName;
            }
        }
    
    }
}
