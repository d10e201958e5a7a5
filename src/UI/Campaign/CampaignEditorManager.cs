/*
 * Runs the campaign editor screen. On enable it boots the system service and takes the game state
 * from the launcher. It then rebuilds the window layout and loads the launcher's campaign package
 * into the data form, the starmap view and the node editor. Node editor setup runs as a coroutine:
 * while it runs, Update shows a progress overlay, and when it ends, afterSetupWindowsFromSave
 * broadcasts the campaign data and clears the dirty flag. The dirty flag decides whether leaving
 * asks for confirmation. save writes the form's campaign data as JSON to the given path.
 */
using JALNERO.Core.Data;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.Faction;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission.NodeEditor;
using DF.Sys;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.WindowTools;
using JALNERO.UI.WindowTools.Window;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Campaign
{ 
    public class CampaignEditorManager : MonoBehaviour
    {
        public CampaignData campaignData;

        public StarMap campaignStarmap;

        public CampaignDataEditorController campaignDataEditorController;

        public FileManagerController fileManagerController;

        public EditorLauncherManager editorLauncherManager;

        public StarmapUI starmapUI;
        public GenericModalController starmapModalContainer;
        public State state;

        public BackConfirmModal backConfirmModal;
        public GBWindowManager GBWindowManager;
        public WindowController nodeWindow;

        public NodeEditorHelper nodeEditorHelper;

        /// <summary>
        /// Unsaved-changes flag; set it only through setFileDirty so the file manager's dirty icon
        /// stays in step with it.
        /// </summary>
        bool dirty;
        public FileInfo currentFile;

        public GameObject setUpUi;
        public Image setUpProgressBar;

        void OnEnable()
        {
            Service<SystemService>.GetInstance().boot();
            // The state must be set before loadFile, because updateStarmap and the node editor
            // setup both read it.
            state = editorLauncherManager.state;

            resetWindowState();
            loadFile();

            // Paired with unregisterEvents in OnDisable, so each enable and disable cycle
            // registers and unregisters once.
            nodeEditorHelper.registerEvents();
        }

        private void OnDisable()
        {
            nodeEditorHelper.unregisterEvents(); 
        }

        private void Update()
        {
            // While the helper reports setup incomplete, the overlay stays visible and its bar is
            // filled from setupProgress; the activeSelf checks skip redundant SetActive calls on
            // every frame.
            if (!nodeEditorHelper.setupComplete)
            {
                if (!setUpUi.activeSelf)
                {
                    setUpUi.SetActive(true);
                }

                setUpProgressBar.fillAmount = nodeEditorHelper.setupProgress;
            } else
            {
                if (setUpUi.activeSelf)
                {
                    setUpUi.SetActive(false);
                }
            }
        }

        public void setFileDirty(bool newState)
        {
            dirty = newState;
            fileManagerController.updateDirtyIcon(dirty);
        }

        public bool getDirtyState()
        {
            return dirty;
        }

        public void backToHome()
        {
            // With no unsaved changes the launcher opens at once; otherwise only the confirm modal
            // is shown and nothing else happens here.
            if (!dirty)
            {
                backToHomeConfirmed();
            }
            else
            {
                backConfirmModal.gameObject.SetActive(true);
            }
        }

        public void backToHomeConfirmed()
        {
            editorLauncherManager.launchLauncher();
        }

        public void updateStarmap(StarmapData starmapData)
        {
            starmapUI.init(state, StarmapUI.Mode.editor);
            starmapUI.updateVisiblityUI(state.factionStates.localPlayerFaction);

            // campaignStarmap is read from the shared state after the view has been initialised
            // from that state.
            campaignStarmap = state.starMap;


        }

        public void loadFile()
        {
            campaignData = editorLauncherManager.campaignPackage.campaignData;
            // The map first: the form shows the map's start when the campaign uses it.
            updateStarmap(editorLauncherManager.campaignPackage.starmapData);
            campaignDataEditorController.init(campaignData);            

            resetWindowState();

            // Starts the node setup last, once the form and the windows exist; this call returns
            // before the setup finishes.
            setupWindowsFromSave();
        }

        public void afterSetupWindowsFromSave()
        {
            // Runs as the completion callback of setupFromMissionData, after the node windows are
            // built from the campaign data.
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(editorLauncherManager.campaignPackage.campaignData, null, true);
            // Cleared after the change event, which marks the campaign dirty.
            setFileDirty(false);
        }

        public void createNew()
        {
            campaignData = new CampaignData();
            campaignDataEditorController.init(campaignData);
            setFileDirty(true);
            // Clearing loadedFile leaves the new campaign with no file behind it, and it stays
            // dirty until saved.
            fileManagerController.loadedFile = null;
        }

        public void save(string fullName)
        {
            // Serialises the controller's campaignData, which is the object the form edits.
            string toFile = campaignDataEditorController.campaignData.getJSONObject(false).ToString();
            
            // WriteAllText replaces any existing file; if it throws, setFileDirty is not reached
            // and the flag stays set.
            File.WriteAllText(fullName, toFile);
            Debug.Log(fullName);
            setFileDirty(false);
        }


        public void resetWindowState()
        {
            GBWindowManager.init();


            // This local nodeWindow is the window with configuration id nodeWindow in the layout
            // that init has just rebuilt.
            WindowController nodeWindow = GBWindowManager.rootWindow.getByConfigurationId("nodeWindow");

            // A helper is created and attached only when the window has none, so the
            // nodeEditorHelper field changes only in that case.
            if(nodeWindow.GetWindowHelper() == null)
            {
                nodeEditorHelper = new NodeEditorHelper(nodeWindow);
                nodeWindow.SetWindowHelper(nodeEditorHelper);
            }
        }

        public void setupWindowsFromBlank()
        {
            nodeEditorHelper.setupFromBlank();
        }

        public void setupWindowsFromSave()
        {
            // afterSetupWindowsFromSave is passed as the callback that runs when the coroutine
            // completes.
            StartCoroutine(nodeEditorHelper.setupFromMissionData(campaignData, state, afterSetupWindowsFromSave));
        }
    }
}
