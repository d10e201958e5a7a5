/*
 * Drives the mission editor: loading, creating and saving a MissionData, tracking unsaved changes,
 * and keeping the starmap UI, map editor, event groups and node windows in step with the mission.
 * loadFile and createNew run the same order: build the mission, attach the campaign package,
 * rebuild the starmap from the launcher's State, init the form, reset event groups, map editor and
 * windows, then fill the node windows in a coroutine. While that coroutine runs, Update shows a
 * setup overlay with progress.
 */
using System.IO;
using JALNERO.Service;
using DF.Sys;
using JALNERO.WebTools;
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Enums;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission.NodeEditor;
using JALNERO.Editors.UI.Mission.Play;
using JALNERO.Editors.UI.Unity.Mission;
using JALNERO.Editors.Unity.Mission;
using JALNERO.Editors.Unity.Mission.SetupTestWindow;
using JALNERO.Editors.Settings;
using Defective.JSON;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.WindowTools;
using JALNERO.UI.WindowTools.GBWindow;
using JALNERO.UI.WindowTools.Window;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission {
    public class MissionEditorManager : MonoBehaviour {
        

        public MissionData missionData;
        public MissionDataEditorController missionDataEditorController;
        public MissionMapEditorManager mapEditorController;
        public FileManagerController fileManagerController;
        public GameObject starmapUIContainer;
        public StarmapUI starmapUI;

        public GameObject missionEditorUi;

        public GameObject actuatorsAndEventsContainer;
        public EventGroupListController eventGroupListController;

        public State state;
        
        public BackConfirmModal backConfirmModal;

        public PlaySettingsController playSettingsController;

        public GBWindowManager GBWindowManager;

        public WindowController nodeWindow;

        public NodeEditorHelper nodeEditorHelper;

        /// <summary>
        /// True while there are unsaved changes; change it only through setFileDirty so the file
        /// manager's icon stays in step.
        /// </summary>
        private bool dirty;

        public FileInfo currentFile;
        public EditorLauncherManager editorLauncherManager;
        public StarSystem missionStarSystemData;
        public StarMap missionStarmap;
        public GameObject setUpUi;
        public Image setUpProgressBar;

        /// <summary>
        /// The map editor starts hidden and is only shown once refreshMapEditor resolves a star
        /// system.
        /// </summary>
        private void Awake() {
            mapEditorController.gameObject.SetActive(false);
        }
        
        private void OnEnable() {
            //Make sure services are booted before anyone tries to use them
            Service<SystemService>.GetInstance().boot();
            
            // Takes the launcher's State object, so the starmap UI and the map editor work on the
            // state the launcher holds.
            state = editorLauncherManager.state;
            //Setup the window tools
            resetWindowState();
            
            //Start us off with a blank map
            missionData = null;
            setFileDirty(false);

            if (nodeEditorHelper != null) {
                nodeEditorHelper.registerEvents();
            }
        }

        /// <summary>
        /// Undoes OnEnable. It clears the mission and the form, and drops the loaded file, which
        /// switches AssetBundleMessageController to willNotFind. It also empties the event groups
        /// and unregisters the node editor events that OnEnable registered.
        /// </summary>
        private void OnDisable() {
            missionData = null;
            missionDataEditorController.init(missionData);
            fileManagerController.loadedFile = null;
            eventGroupListController.clearExisting();
            if (nodeEditorHelper != null) {
                nodeEditorHelper.unregisterEvents();
            }
        }

        private void Update() {
            // While the node windows are being built, the setup overlay stays up and its bar is
            // filled from setupProgress, since an Image fillAmount runs from 0 to 1.
            if (!nodeEditorHelper.setupComplete) {
                if (!setUpUi.activeSelf) {
                    setUpUi.SetActive(true);
                }
                
                setUpProgressBar.fillAmount = nodeEditorHelper.setupProgress;
            }
            else {
                if (setUpUi.activeSelf) {
                    setUpUi.SetActive(false);
                }
            }
        }

        public void setFileDirty(bool newState) {
            dirty = newState;
            fileManagerController.updateDirtyIcon(dirty);
        }

        public bool getDirtyState() {
            return dirty;
        }

        /// <summary>
        /// A clean file leaves at once; a dirty one only opens the confirmation modal and does not
        /// leave here.
        /// </summary>
        public void backToHome() {
            if (!dirty) {
                backToHomeConfirmed();
                return;
            }
            backConfirmModal.gameObject.SetActive(true);
        }

        public void backToHomeConfirmed() {
            mapEditorController.cleanUp();
            editorLauncherManager.launchLauncher();
        }

        /// <summary>
        /// Rebuilds the starmap UI in mission mode from the shared state, applies the local player
        /// faction's visibility and records that state's starmap as missionStarmap.
        /// </summary>
        public void updateStarmap(StarmapData starmapData) {
            //Add the starmap UI
            starmapUI.init(state, StarmapUI.Mode.mission);
            starmapUI.updateVisiblityUI(state.factionStates.localPlayerFaction);
            missionStarmap = state.starMap;
        }
        
        public void loadFile(FileInfo newFile) {

            currentFile = newFile;
            
            var loadedObjects = GameData.load<MissionData>(currentFile);
            // An empty file is logged and the method returns with the previous mission still in
            // place, although currentFile already names the new file.
            if (loadedObjects.Count == 0) {
                Debug.LogError("No data found in this file");
                return;
            }
            else if (loadedObjects.Count > 1) {
                // Extra items are only logged; loading continues with the first one.
                Debug.LogError("Multiple items were found in this file");
            }

            missionData = new MissionData();
            missionData.parse(loadedObjects[0]);
            missionData.setCampaignPackage(editorLauncherManager.campaignPackage);
            updateStarmap(editorLauncherManager.campaignPackage.starmapData);
            missionDataEditorController.init(missionData);
            
            setFileDirty(false);
            eventGroupListController.clearExisting();
            
            eventGroupListController.closeButton();

            refreshMapEditor();
            
            resetWindowState();

            Service<EditorSettingsService>.GetInstance().editorSettings.lastMissionPath = newFile.FullName;
            Service<EditorSettingsService>.GetInstance().save();
            
            setupWindowsFromSave();
        }

        /// <summary>
        /// Follows loadFile's order but with an empty mission and no file. The mission starts
        /// dirty, loadedFile is cleared, and the windows are filled with no callback, so the
        /// mission stays dirty until saved.
        /// </summary>
        public void createNew() {
            missionData = new MissionData();
            missionData.setCampaignPackage(editorLauncherManager.campaignPackage);
            updateStarmap(editorLauncherManager.campaignPackage.starmapData);
            missionDataEditorController.init(missionData);
            setFileDirty(true);
            fileManagerController.loadedFile = null;
            eventGroupListController.clearExisting();
            
            eventGroupListController.closeButton();

            refreshMapEditor();
            
            resetWindowState();
            setupWindowsFromBlank();
        }

        public void save(string fullName) {
            // The ref name is the path relative to the campaign package, using forward slashes.
            // For a package path C:\Camp and C:\Camp\missions\m1.json, Remove(0, 8) leaves
            // missions\m1.json, which becomes missions/m1.json. fullName must start with the
            // package path plus a separator; a string shorter than that makes Remove throw.
            missionData.refName = fullName.Remove(0, editorLauncherManager.campaignPackage.path.Length + 1).Replace("\\", "/");
            //Get the JSON
            string jsonString = missionDataEditorController.missionData.getJSONObject(false).ToString(true);
            File.WriteAllText(fullName, jsonString);
            Debug.Log(fullName);
            
            //Mark clean
            setFileDirty(false);
            
            Service<EditorSettingsService>.GetInstance().editorSettings.lastMissionPath = fullName;
            Service<EditorSettingsService>.GetInstance().save();
        }

        /// <summary>
        /// Re-initialises the window manager and gives the node window a new NodeEditorHelper only
        /// when it has none, so an existing helper is reused. The local nodeWindow hides the field
        /// of the same name, which stays unchanged.
        /// </summary>
        public void resetWindowState() {
            GBWindowManager.init();

            //Create the windows
            var nodeWindow = GBWindowManager.rootWindow.getByConfigurationId("nodeWindow");
            if (nodeWindow.GetWindowHelper() == null) {
                nodeEditorHelper = new NodeEditorHelper(nodeWindow);
                nodeWindow.SetWindowHelper(nodeEditorHelper);
            }
        }
        

        /// <summary>
        /// The null callback leaves the dirty flag as createNew set it.
        /// </summary>
        public void setupWindowsFromBlank() { 
            StartCoroutine(nodeEditorHelper.setupFromMissionData(missionData, state, null));
        }

        public void setupWindowsFromSave() {
            // Building the nodes reports script changes, so the file is marked clean once they are built.
            StartCoroutine(nodeEditorHelper.setupFromMissionData(missionData, state, () => setFileDirty(false)));
        }

        public void refreshMapEditor() {
            // Resolves the mission's star system, falling back to the test override start system;
            // if neither is in the package starmap, the map editor is hidden.
            StarmapData.StarSystemData current = editorLauncherManager.campaignPackage.starmapData.findStarSystem(missionData.starSystem);
            if (current == null) {
                current = editorLauncherManager.campaignPackage.starmapData.findStarSystem(missionData.testOverrides.startLocationSystem);
            }
            
            
            if (current != null) {
                mapEditorController.gameObject.SetActive(true);
                mapEditorController.setupStarSystem(state, missionData, current);
            }
            else {
                mapEditorController.gameObject.SetActive(false);
            }
        }
    }
}
