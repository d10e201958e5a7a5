/*
 * Row type the mission selector creates for each chosen mission. Its handler relabels the row with
 * the mission's display name when an objective event carries this row's own data object.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors {
	public class MissionMultiSelectorListItem : MultiSelectorListItem {

        private new void Awake() {
        }

        private new void OnDestroy() {
        }
        public void updateListHandler(object sender, EditorEventArgsObjective e) {
            if(e.objectiveData == dataItem) {
                this.references.itemNameLabel.text = ((MissionData)this.dataItem).displayName;
            }
        }
    }
}
