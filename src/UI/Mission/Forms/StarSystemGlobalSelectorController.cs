using System.Collections.Generic;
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
	public class StarSystemGlobalSelectorController : DropDownController {
        private State state;
        private CampaignData campaignData;

        private void Awake() {
            Service< EditorEvents >.GetInstance().MissionStarSystemChange += this.changeHandler;
        }

        private void OnDestroy() {
            Service< EditorEvents >.GetInstance().MissionStarSystemChange -= this.changeHandler;
        }

        public void init(string labelText, State state, CampaignData campaignData) {
            this.init();
            this.state = state;
            this.campaignData = campaignData;
            this.label.text = labelText;
            this.populateOptions();
        }

        /// <summary>
        /// objectsFromOptions runs parallel to the options: index 0 is null for the placeholder,
        /// and index n is the nth star system.
        /// </summary>
        private void populateOptions() {
            List< string > optionStrings = new List< string >();
            this.dropDownField.options.Clear();
            this.objectsFromOptions.Clear();
            optionStrings.Add("<none selected>");
            this.objectsFromOptions.Add(null);

            if (this.state.starMap != null) {
                foreach (StarSystem starSystem in this.state.starMap.starSystems) {
                    optionStrings.Add(starSystem.name);
                    this.objectsFromOptions.Add(starSystem);
                }
            }

            this.dropDownField.AddOptions(optionStrings);
            this.dropDownField.value = 0;
        }

        /// <summary>
        /// Rebuilding sets the drop-down back to index 0, so the earlier choice is not kept after a
        /// star system change.
        /// </summary>
        public void changeHandler(object sender, EditorEventArgsStarSystem e) {
            this.populateOptions();
        }

        /// <summary>
        /// A refName with no match leaves the current index unchanged, and the null placeholder is
        /// skipped.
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
