using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.UI;
using TMPro;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms {
    public class TriggerSelectorController : DropDownController {
        private DFScriptController scriptController;

        private void Awake() {
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange += this.changeHandler;
        }

        private void OnDestroy() {
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange -= this.changeHandler;
        }

        public void init(string labelText, DFScriptController scriptController) {
            this.init();
            this.scriptController = scriptController;
            this.label.text = labelText;
            this.populateOptions();
        }

        private void populateOptions() {
            this.dropDownField.options.Clear();
            this.objectsFromOptions.Clear();
            List<string> optionStrings = new List<string>();

            optionStrings.Add("<none selected>");
            this.objectsFromOptions.Add(null);

            foreach (DFScriptController.TriggerData triggerData in this.scriptController.triggers) {
                // Triggers with an empty display name get no option, so they cannot be chosen or
                // restored.
                if (triggerData.displayName != "") {
                    optionStrings.Add(triggerData.displayName);
                    this.objectsFromOptions.Add(triggerData);
                }
            }

            this.dropDownField.AddOptions(optionStrings);
        }

        /// <summary>
        /// Returns null while the placeholder is selected.
        /// </summary>
        public DFScriptController.TriggerData getSelection() {
            return ((DFScriptController.TriggerData)this.objectsFromOptions[this.dropDownField.value]);
        }

        public void changeHandler(object sender, EditorEventArgsTrigger e) {
            //update the new selections, but see if we currently have a selection to keep
            DFScriptController.TriggerData currentSelection = this.getValue<DFScriptController.TriggerData>();
            this.populateOptions();


            // Contains looks for the old selection among the rebuilt options, and setValue then
            // finds its new index by refName.
            if (currentSelection != null && this.objectsFromOptions.Contains(currentSelection)) {
                setValue(currentSelection.refName);
            } else {
                //set empty
                setValue("");
            }

        }

        /// <summary>
        /// When several triggers share a refName, the last one wins.
        /// </summary>
        public override void setValue(string stringVersion) {
            bool set = false;

            for (int i = 0; i < this.objectsFromOptions.Count; i++) {
                var triggerData = (DFScriptController.TriggerData)this.objectsFromOptions[i];
                if (triggerData != null && triggerData.refName == stringVersion) {
                    if (this.dropDownField.value != i) {
                        this.dropDownField.value = i;
                    }
                    set = true;
                }
            }

            //set to no selection if no value was set
            if (!set) {
                // An unmatched name clears the selection rather than keeping a stale index.
                this.dropDownField.value = 0;
            }
        }
    }
}
