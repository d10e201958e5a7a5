using System.Collections.Generic;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.UI;
using TMPro;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms {
    public class TimerSelectorController : DropDownController {
        private MissionData missionData;

        private void Awake() {
            Service< EditorEvents >.GetInstance().MissionTimerDataChange += this.changeHandler;
        }

        private void OnDestroy() {
            Service< EditorEvents >.GetInstance().MissionTimerDataChange -= this.changeHandler;
        }

        public void init(string labelText, MissionData missionData) {
            this.init();
            this.missionData = missionData;
            this.label.text = labelText;
            this.populateOptions();
        }

        /// <summary>
        /// objectsFromOptions parallels the option list, with a null at index 0 for the
        /// placeholder.
        /// </summary>
        private void populateOptions() {
            this.dropDownField.options.Clear();
            this.objectsFromOptions.Clear();
            List< string > optionStrings = new List< string >();

            optionStrings.Add("<none selected>");
            this.objectsFromOptions.Add(null);

            // Timers are listed in mission order, each by its display name.
            foreach (MissionData.MissionTimerData timerData in this.missionData.missionTimers) {
                optionStrings.Add(timerData.displayName);
                this.objectsFromOptions.Add(timerData);
            }

            // The selected index is not reset here; changeHandler points it back at the same timer.
            this.dropDownField.AddOptions(optionStrings);
        }

        public void changeHandler(object sender, EditorEventArgsTimer e) {
            // Example: timer T at index 2. If T moves to index 1, the value becomes 1. If T was
            // removed, IndexOf gives -1, and Max turns that into 0.
            var currentSelection = this.getValue< MissionData.MissionTimerData >();
            this.populateOptions();
            // The same timer at its new index, or none when it was removed.
            this.dropDownField.value = System.Math.Max(0, this.objectsFromOptions.IndexOf(currentSelection));
        }

        /// <summary>
        /// A refName with no match leaves the current index as it is.
        /// </summary>
        public override void setValue(string stringVersion) {
            for (int i = 0; i < this.objectsFromOptions.Count; i++) {
                var timerData = (MissionData.MissionTimerData) this.objectsFromOptions[i];
                if (timerData != null && timerData.refName == stringVersion) {
                    if (this.dropDownField.value != i) {
                        this.dropDownField.value = i;
                    }
                }
            }
        }
    }
}
