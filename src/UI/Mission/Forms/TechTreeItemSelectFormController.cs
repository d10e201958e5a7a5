/*
 * Form field holding one tech unlock reference. The button opens the tech editor on the current
 * tech tree, converted to faction data, or on an empty list. The editor's answer comes back
 * through recieveTechData. That method wraps the first tech prefab name and passes it to setValue,
 * which keeps it only if the global tech list knows it.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.GameState.StateData;
using JALNERO.Editors.UI.Chars;
using JALNERO.Editors.UI.Tech;
using JALNERO.UI.Dialogues;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms {
    /// <summary>
    /// Select a tech item
    /// </summary>
	public class TechTreeItemSelectFormController : BaseFormElement, ITechRequester {
        
        public TextMeshProUGUI formName;
        public TextMeshProUGUI requestButtonLabel;
        private GameDataTechUnlockReference techData;
        
        private TechTreeData currentTechTree;

        [Header("External")]
        public TechEditorController techEditorController;
        public void Awake() {

        }

        /// <summary>
        /// A null tree is ignored, so an earlier tree stays in use.
        /// </summary>
        public void init(TechTreeData currentTechTree) {
            if (currentTechTree != null) {
                this.currentTechTree = currentTechTree;
            }
        }

        public GameDataTechUnlockReference getValue() {
            return this.techData;
        }
        /// <summary>
        /// Passes this object as requester, so the chosen tech comes back to recieveTechData.
        /// </summary>
        public void selectTechButtonHandler() {
            List<TechFactionData> techTreeData;

            //If we have a tech tree, show that
            if (currentTechTree != null) {
                techTreeData = JALNERO.Editors.UI.TechTree.TechTreeEditorManager.convertTechTreeToTechFactionData(currentTechTree);
            } else {
                techTreeData = new List<TechFactionData>();
            }
            techEditorController.init(this, techTreeData, null, "Select tech", false, true, true);
        }
        public void setValue(GameDataTechUnlockReference techData) {
            // The reference is kept and the label set only for a prefab name found in
            // GameData.globalTechList. Otherwise the previous value and label stay as they were.
            if(techData != null && techData.gameDataPrefabName != null && GameData.globalTechList.ContainsKey(techData.gameDataPrefabName)) {
                this.techData = techData;
                this.requestButtonLabel.text = GameData.globalTechList[techData.gameDataPrefabName].getDisplayName();
                Debug.Log("Labelling..." + GameData.globalTechList[techData.gameDataPrefabName].getDisplayName());
            } else {
                Debug.Log("Select...");
            }
        }

        public void recieveTechData(List<TechFactionData> techFactionData) {
            // Expects at least one faction with at least one level, and uses only the first of
            // each. The change event fires whether or not setValue kept the name.
            setValue(new GameDataTechUnlockReference() { gameDataPrefabName = techFactionData[0].levelData[0].techPrefabName });
            this.fireValueChangedEvent();
        }
    }
}
