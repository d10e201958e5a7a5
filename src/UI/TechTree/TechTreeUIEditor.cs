/*
 * Adds editing to the tech tree view. Each row gets an add button that adds a spacer when Shift is
 * held, or otherwise opens the tech picker, whose choice returns through recieveTechData as a new
 * item on that row. New items go into the editor manager's techTreeData and the form panel opens
 * on them. updateIcons then redraws and ensureBlankRow keeps an empty last row. LateUpdate
 * rebuilds connections and layout once an update is pending.
 */
using System.Collections.Generic;
using Defective.JSON;
using JALNERO.Core.Data;
using JALNERO.Core.Data.GameState.StateData;
using JALNERO.Core.DFScript.CampaignParameters.ProxyTypes;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.UI.Tech;
using JALNERO.Service;
using JALNERO.UI.CampaignManager.TechTree;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.TechTree {
    public class TechTreeUIEditor: TechTreeUI, ITechRequester {
        [Header("Editor items")]
        public GameObject addButtonTemplate;
        public TechTreeFormPanelController techTreeFormPanelController;
        public TechTreeEditorManager techTreeEditorManager;
        public TechEditorController techEditorController;
        
        /// <summary>
        /// Row of the last add click; the picker reports its choice in a separate call, so
        /// recieveTechData reads the row from here.
        /// </summary>
        private int lastAddButtonClickRow = 0;
        
        public override void Awake() {
            base.Awake();
            addButtonTemplate.SetActive(false);
            
            // Data changes raised by the item editor redraw the icons; the handler is removed in
            // OnDestroy so the service stops calling a destroyed component.
            Service<EditorEvents>.GetInstance().EditorTechTreeItemDataChange += techTreeDataChangeHandler;
        }

        public override bool isEditor() {
            return true;
        }

        private void OnDestroy() {
            Service<EditorEvents>.GetInstance().EditorTechTreeItemDataChange -= techTreeDataChangeHandler;
        }

        private void techTreeDataChangeHandler(object sender, EditorEventArgsTechTreeItemData e) {
            updateIcons();
        }

        public override void init(TechTreeData techTreeData, ITechTreeDataDisplayer techTreeDataDisplayer = null) {
            base.init(techTreeData, techTreeDataDisplayer);
            
            // Each row's button captures its own index, which becomes the treeLevel of items added
            // from it.
            for (int i = 0; i < techTreeRows.Count; i++) {
                addAddButtonToRow(techTreeRows[i], i);
            }

            foreach (var techUiItem in techTreeUiItems) {
                techUiItem.Value.setResearchedState(techUiItem.Key.unlocked);
            }
            ensureBlankRow();
        }
        
        public override void updateIcons() {
            base.updateIcons();
            
            ensureBlankRow();

            foreach (var techUiItem in techTreeUiItems) {
                techUiItem.Value.setResearchedState(techUiItem.Key.unlocked);
            }
        }

        /// <summary>
        ///  Adds the Add New button to a row.
        /// </summary>
        private void addAddButtonToRow(GameObject row, int rowId) {
            // The button is instantiated inside the row, and the template stays inactive; rowId is
            // a parameter, so each listener keeps its own value.
            GameObject button = Instantiate(addButtonTemplate, row.transform);
            button.SetActive(true);
            EventTrigger trigger = button.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((eventData) => { addItemButtonClick(rowId); });
            
            trigger.triggers.Add(entry);
        }

        /// <summary>
        ///  Adds a new row when all rows are already populated.
        /// </summary>
        private void ensureBlankRow() {

            // An empty tree needs just one row, created only when none exists yet.
            if (techTreeData.techTreeItems.Count == 0) {
                if (techTreeRows.Count == 0) {
                    GameObject newRow = addRow();
                    addAddButtonToRow(newRow, 0);
                }
                return;
            }
            
            // Adds a row only when the highest treeLevel is on the last row. With rows 0 to 2
            // (Count 3) and a top level of 2, row 3 is added with button id 3; with a top level of
            // 1, row 2 is already blank and nothing is added. At most one row is added per call.
            int maxRowId = techTreeData.techTreeItems.OrderByDescending((item) => item.treeLevel).ToList().First().treeLevel;
            if (maxRowId == techTreeRows.Count - 1) {
                GameObject newRow = addRow();
                addAddButtonToRow(newRow, maxRowId + 1);
                Debug.Log("Adding row");
            }
        }
        
        /// <summary>
        ///  Handles the button press by opening the Tech Selection screen.
        /// </summary>
        public void addItemButtonClick(int row) {
            // Holding either Shift key adds a spacer instead of opening the picker.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
                addSpacer(row);
            }
            else {
                techEditorController.init(this, TechTreeEditorManager.convertTechTreeToTechFactionData(techTreeEditorManager.techTreeData), null, "Select tech", false, true, true);
            }

            lastAddButtonClickRow = row;
        }

        /// <summary>
        ///  Receives a selected Tech from the Tech Selection Screen
        ///  and adds it to the desired row, and opens the TechTreeFormPanelController.
        /// </summary>
        public void recieveTechData(List<TechFactionData> techFactionData) {
            TechTreeItemData newTechItemData = new TechTreeItemData();
            newTechItemData.techReference = new GameDataTechUnlockReference();
            // Only the first level of the first selected tech is used, so the list must hold at
            // least one entry with at least one level.
            newTechItemData.techReference.gameDataPrefabName = techFactionData[0].levelData[0].techPrefabName;
            newTechItemData.treeLevel = lastAddButtonClickRow;

            //Add to tree data here
            techTreeEditorManager.techTreeData.techTreeItems.Add(newTechItemData);

            //Open editor window from selected
            techTreeFormPanelController.showTechTreeEditor(newTechItemData);
            
            updateIcons();
            // Forces the layout of the rows' parent to rebuild now, so the new item has its final
            // position at once.
            LayoutRebuilder.ForceRebuildLayoutImmediate(techTreeRowTemplate.transform.parent.GetComponent<RectTransform>());
        }

        /// <summary>
        ///  Adds a spacer to the Tech Tree in the given row.
        /// </summary>
        /// <param name="row"></param>
        public void addSpacer(int row) {
            TechTreeItemData newTechItemData = new TechTreeItemData();
            // A spacer has no tech reference and only fills a slot in its row.
            newTechItemData.techReference = null;
            newTechItemData.treeLevel = row;
            newTechItemData.isSpacer = true;

            techTreeEditorManager.techTreeData.techTreeItems.Add(newTechItemData);
            
            techTreeFormPanelController.showTechTreeEditor(newTechItemData);
            
            updateIcons();
            LayoutRebuilder.ForceRebuildLayoutImmediate(techTreeRowTemplate.transform.parent.GetComponent<RectTransform>());
        }

        protected override GameObject addRow() {
            GameObject row = base.addRow();
            // Right padding equal to the add button's width keeps room for it; a width of 48.6
            // gives 49.
            row.GetComponent<HorizontalLayoutGroup>().padding.right = Mathf.RoundToInt(addButtonTemplate.GetComponent<RectTransform>().sizeDelta.x);

            return row;
        }

        public void LateUpdate() {
            // Connections are created or removed first, then research states are set and the
            // layout is rebuilt. Only after that are connections updated, so they use the final
            // item positions. The flag is then cleared so this runs once per request.
            if (connectionUpdatePending) {
                
                foreach (var techUiItem in techTreeUiItems) {
                    techUiItem.Value.createOrRemoveConnections();
                }

                foreach (var techUiItem in techTreeUiItems) {
                    techUiItem.Value.updateResearchState();
                }

                LayoutRebuilder.ForceRebuildLayoutImmediate(
                    techTreeRowTemplate.transform.parent.GetComponent<RectTransform>());

                foreach (var techUiItem in techTreeUiItems) {
                    techUiItem.Value.updateConnections();
                }

                connectionUpdatePending = false;
            }
        }
    }
}
