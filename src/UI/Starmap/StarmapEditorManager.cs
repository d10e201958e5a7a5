/*
 * Runs the starmap editor on the State shared with the launcher. Enabling it rebuilds the starmap
 * UI in editor mode, and edits such as a new map or a deleted system re-run starmapUI.init and
 * mark the file dirty. save writes the map's JSON and marks the file clean, and the dirty flag
 * decides whether leaving shows the confirmation modal first.
 */
using System.IO;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Editors.UI.Launcher;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.Editors.Starmap;
using UnityEngine;

namespace JALNERO.Editors.UI.Starmap {
    public class StarmapEditorManager : MonoBehaviour {
        public StarmapUI starmapUI;
        public FileManagerController fileManagerController;
        public EditorLauncherManager editorLauncherManager;
        public State state;
        
        public BackConfirmModal backConfirmModal;

        private bool dirty;

        public FileInfo currentFile;

        private void OnEnable() {
            state = editorLauncherManager.state;
            loadFile();
        }

        public void setFileDirty(bool newState) {
            dirty = newState;
            fileManagerController.updateDirtyIcon(dirty);
        }

        public bool getDirtyState() {
            return dirty;
        }

        public void backToHome() {
            // A clean file leaves at once; a dirty one only opens the modal.
            if (!dirty) {
                backToHomeConfirmed();
                return;
            }
            backConfirmModal.gameObject.SetActive(true);
        }

        public void backToHomeConfirmed() {
            editorLauncherManager.launchLauncher();
        }

        /// <summary>
        /// Reads no file: it rebuilds the UI from the starmap already in the shared state and marks
        /// it clean.
        /// </summary>
        public void loadFile() {
            var starmapData = editorLauncherManager.campaignPackage.starmapData;
            
            //Add the starmap UI
            starmapUI.init(state, StarmapUI.Mode.editor);
            starmapUI.updateVisiblityUI(state.factionStates.localPlayerFaction);
            
            setFileDirty(false);
        }

        public void createNew() {
            //Setup clean GameState
            state.starMap = new StarMap(state);
            
            // The UI is rebuilt on the empty StarMap just placed in the state, and the hub's
            // selection is cleared so no old system stays shown.
            starmapUI.init(state, StarmapUI.Mode.editor);
            ((HubEditorController)starmapUI.hubDataDisplayer).SelectStarSystem(null);
            
            setFileDirty(true);
            fileManagerController.loadedFile = null;
        }

        public void deleteStarSystem(StarSystem starSystem) {
            // Margins are fixed after the removal and before the UI rebuild, so the UI is built
            // from the adjusted map.
            state.starMap.removeStarSystem(starSystem);
            state.starMap.fixMargins();
            
            starmapUI.init(state, StarmapUI.Mode.editor);
            setFileDirty(true);
        }

        public void save(string fullName) {
            //Get the JSON
            string jsonString = state.starMap.getData().getJSONObject(false).ToString();
            // File.WriteAllText replaces any existing file at fullName.
            File.WriteAllText(fullName, jsonString);
            Debug.Log(fullName);
            
            //Mark clean
            setFileDirty(false);
        }

        public void setStart(StarSystem starSystem) {
            state.starMap.startingSystem = starSystem;
        }

        public StarSystem getStart() {
            return state.starMap.startingSystem;
        }
    }
}
