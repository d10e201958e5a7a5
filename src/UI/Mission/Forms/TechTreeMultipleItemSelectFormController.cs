/*
 * Form field holding a whole TechFactionData selection. The button opens the tech editor on the
 * current selection, and recieveTechData stores the first returned faction. The label shows how
 * many levels it holds.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.GameState.StateData;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Chars;
using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.UI.TechTree;
using JALNERO.UI.Dialogues;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms {
    /// <summary>
    /// Selects multiple tech items
    /// </summary>
	public class TechTreeMultipleItemSelectFormController : BaseFormElement, ITechRequester {
        
        public TextMeshProUGUI formName;
        public TextMeshProUGUI requestButtonLabel;
        private TechFactionData techData;
        private TechTreeData currentTechTree;

        [Header("External")]
        public TechEditorController techEditorController;

        public void Awake() {

        }

        public void init(TechTreeData currentTechTree) {
            this.currentTechTree = currentTechTree;
        }

        public TechFactionData getValue() {
            return this.techData;
        }
        public void selectTechButtonHandler() {
            // Passes a one-element list holding the current value, which is null until setValue
            // has run.
            techEditorController.init(this, new List<TechFactionData> { this.techData }, null, "Select tech", false, false, false);
        }

        public void setValue(TechFactionData techData) {
            this.techData = techData;
            // Expects a non-null value; the label shows a count, for example "Selected tech: 3"
            // for three levels.
            this.requestButtonLabel.text = "Selected tech: " + techData.levelData.Count.ToString();
        }

        public void recieveTechData(List<TechFactionData> techFactionData) {
            // Only the first returned faction is kept, then listeners are told.
            setValue(techFactionData[0]);
            this.fireValueChangedEvent();
        }
    }
}
