using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Editors.Events;
using JALNERO.UI;
using TMPro;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class StarSystemLocalSelectorController : DropDownController {
        private State            state;
        private MissionData missionData;

        private void Awake() {
            Service< EditorEvents >.GetInstance().MissionStarSystemChange += this.changeHandler;
        }

        private void OnDestroy() {
            Service< EditorEvents >.GetInstance().MissionStarSystemChange -= this.changeHandler;
        }

        public void init(string labelText, State state, MissionData missionData) {
            this.init();
            this.state = state;
            this.missionData = missionData;
            this.label.text = labelText;
            this.populateOptions();
        }

        /// <summary>
        /// Options and objectsFromOptions stay parallel, with a null at index 0 for the
        /// placeholder.
        /// </summary>
        private void populateOptions() {
            List< string > optionStrings = new List< string >();
            this.dropDownField.options.Clear();
            this.objectsFromOptions.Clear();
            optionStrings.Add("<none selected>");
            this.objectsFromOptions.Add(null);

            if (this.state.starMap != null) {
                // If the mission's star system refName is not on the map, only the placeholder is
                // offered.
                var missionStarSystem = this.state.starMap.findByRefName(this.missionData.starSystem);
                if (missionStarSystem != null) {
                    foreach (StarSystem starSystem in this.state.starMap.starSystems) {
                        if (starSystem.links.Contains(missionStarSystem)) {
                            optionStrings.Add(starSystem.name);
                            this.objectsFromOptions.Add(starSystem);
                        }
                    }
                }
                
            }

            this.dropDownField.AddOptions(optionStrings);
            this.dropDownField.value = 0;
        }

        public void changeHandler(object sender, EditorEventArgsStarSystem e) {
            this.populateOptions();
        }

        /// <summary>
        /// A refName with no match leaves the index unchanged.
        /// </summary>
        public override void setValue(string stringVersion) {
            for (int i = 0; i < this.objectsFromOptions.Count; i++) {
                var starSystem = (StarSystem) this.objectsFromOptions[i];
                if (starSystem != null && starSystem.refName == stringVersion) {
                    if (this.dropDownField.value != i) {
                        this.dropDownField.value = i;
                    }
                }
            }
        }
    }
}
