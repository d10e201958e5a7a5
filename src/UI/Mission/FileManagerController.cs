/*
 * Runs the mission editor's file and play toolbar: creating, loading, saving and test-running the
 * current mission. Load and save-as open the shared load box with this object as the requester,
 * and the box calls back into receiveLoadedFile or receiveSaveFilename. Both callbacks record
 * loadedFile, so later saves write straight to that path. Play first checks the mission's test
 * overrides and opens play settings if they are invalid. If the mission has unsaved changes, it
 * saves first and carries the launch request across the save through launchMissionAfterSave. The
 * launch builds a separate campaign and star map from the package data, whose only trigger spawns
 * this mission, and hands them to the supervisor.
 */
using System;
using System.IO;
using System.Linq;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.GameState;
using JALNERO.Core.Supervisor;
using JALNERO.Editors.UI.Files;
using DF.Sys;
using UnityEngine;
using UnityEngine.UI;


namespace JALNERO.Editors.UI.Mission
{
    public class FileManagerController : MonoBehaviour, IFileRequester
    {
        public MissionEditorManager missionEditorManager;
        public LoadBoxController loadBoxController;
        /// <summary>
        /// Null until a file is loaded or saved; while it is null, saveHandler falls through to the
        /// save-as dialog.
        /// </summary>
        public FileInfo loadedFile;
        public GameObject dirtyIcon;
        public Button saveButton;
        public Button saveAsButton;
        public Button playSettingsButton;
        public Button playButton;
        /// <summary>
        /// Set by setMissionToLaunchOnSave and cleared by whichever save path launches the mission.
        /// </summary>
        public bool launchMissionAfterSave;

        private Paths paths;

        private void Start()
        {
            paths = new Paths();
        }

        public void OnEnable()
        {
            updateButtonStates();
        }

        public void newHandler()
        {
            missionEditorManager.createNew();

            updateButtonStates();
        }

        /// <summary>
        /// The four buttons are enabled exactly when missionData is non-null, so save and play need
        /// a created or loaded mission.
        /// </summary>
        public void updateButtonStates()
        {
            if (missionEditorManager.missionData != null)
            {
                saveButton.interactable = true;
                saveAsButton.interactable = true;
                playSettingsButton.interactable = true;
                playButton.interactable = true;
            }
            else
            {
                saveButton.interactable = false;
                saveAsButton.interactable = false;
                playSettingsButton.interactable = false;
                playButton.interactable = false;
            }
        }

        public void loadHandler()
        {
            // The load box opens in the campaign package's mission folder, filtered to the mission
            // extension, and answers through receiveLoadedFile(FileInfo).
            loadBoxController.init("Load mission", missionEditorManager.editorLauncherManager.campaignPackage.missionPath, this,
                "*." + Core.Data.MissionData.extension);
        }

        public void updateDirtyIcon(bool dirtyState)
        {
            dirtyIcon.SetActive(dirtyState);
        }

        public void saveHandler()
        {
            if (loadedFile != null)
            {
                missionEditorManager.save(loadedFile.FullName);
                // This launches only when a launch was requested through setMissionToLaunchOnSave;
                // the request is used up, so later saves only save.
                if (launchMissionAfterSave)
                {
                    launchMissionAfterSave = false;
                    doLaunchMission();
                }
            }
            else
            {
                // With no file known the user must pick a name, so any pending launch waits for
                // receiveSaveFilename.
                saveAsHandler();
            }
        }

        public void saveAsHandler()
        {
            // Same folder and filter as loading, but in Save mode, so the box answers through
            // receiveSaveFilename.
            loadBoxController.init("Save mission", missionEditorManager.editorLauncherManager.campaignPackage.missionPath, this,
                "*." + Core.Data.MissionData.extension, null, LoadBoxController.FileboxMode.Save);
        }

        public void receiveLoadedFile(FileInfo file)
        {
            loadedFile = file;
            missionEditorManager.loadFile(file);

            //set the save button to active once the user has loaded a map
            saveButton.interactable = true;
            saveAsButton.interactable = true;
            playSettingsButton.interactable = true;
            playButton.interactable = true;
        }

        public void receiveSaveFilename(string fileName)
        {
            missionEditorManager.save(fileName);
            // Remembering the chosen path makes the next Save write here without asking again.
            loadedFile = new FileInfo(fileName);
            if (launchMissionAfterSave)
            {
                launchMissionAfterSave = false;
                doLaunchMission();
            }
        }

        /// <summary>
        /// Only plain files are handled; asset bundle and directory results throw.
        /// </summary>
        public void receiveLoadedFile(AssetBundleFileInfo file)
        {
            throw new NotSupportedException();
        }

        public void receiveLoadedFile(DirectoryInfo file)
        {
            throw new NotSupportedException();
        }

        public void setMissionToLaunchOnSave()
        {
            launchMissionAfterSave = true;
        }

        public void launchMission()
        {
            // Overrides that do not fit the package's star map send the user to play settings
            // instead of launching.
            if (missionEditorManager.missionData.testOverrides.isValid(missionEditorManager.editorLauncherManager.campaignPackage.starmapData)) {
                if (missionEditorManager.getDirtyState())
                {
                    // The flag must be set before saving: with a known file, saveHandler launches
                    // right after writing, otherwise the launch runs once save-as returns a name.
                    setMissionToLaunchOnSave();
                    saveHandler();
                }
                else
                {
                    doLaunchMission();
                }
            } else
            {
                showPlaySettings();
            }
            
        }

        private void doLaunchMission()
        {
            missionEditorManager.editorLauncherManager.campaignPackage.refreshMissions();
            // The test run is built on copies of the campaign data and the star map, so the
            // campaign being edited keeps its own.
            CampaignData runCampaignData = new CampaignData();
            // The copy is made by serialising the package campaign with getJSONObject(false) and
            // parsing the first entry of its "CampaignData" list into a new object; the star map
            // below is copied the same way.
            runCampaignData.parse(missionEditorManager.editorLauncherManager.campaignPackage.campaignData.getJSONObject(false).GetField("CampaignData").list[0]);
            runCampaignData.setCampaignPackage(missionEditorManager.editorLauncherManager.campaignPackage);
            StarmapData runStarmapData = new StarmapData();
            runStarmapData.parse(missionEditorManager.editorLauncherManager.campaignPackage.starmapData.getJSONObject(false).GetField("StarmapData").list[0]);

            // Only the Campaign value assigned just before the jump is passed on.
            SupervisorService.GameMode gameMode = SupervisorService.GameMode.TacticalMap;

            // The test overrides replace the campaign's starting resources, fleet, start system,
            // arrival point and tech.
            runCampaignData.playerStartingValue = missionEditorManager.missionData.testOverrides.playerResources;
            runCampaignData.startingFleet = missionEditorManager.missionData.testOverrides.playerStartingFleet.getFullList();
           
            //defaults for missions
            runCampaignData.startLocation = GameOptions.StartLocation.Picked;
            runCampaignData.startLocationSystem = missionEditorManager.missionData.testOverrides.startLocationSystem;
            runCampaignData.startingFleetArrivedFrom = missionEditorManager.missionData.testOverrides.startingFleetArrivedFrom;
            runCampaignData.startingTech = missionEditorManager.missionData.testOverrides.startingTech;
            // With triggers, objectives, random missions and enemy populating removed, the spawn
            // trigger added below is the only scripted event in the run.
            runCampaignData.triggers.Clear();
            runCampaignData.objectives.Clear();
            runCampaignData.populateRandomMissions = false;
            runCampaignData.populateEnemies = false;
            runCampaignData.startInTacticalMode = true;
            // A trigger active at campaign start whose output fires the command's "execute" input;
            // the output targets command.refName, which links the two.
            DFScriptController.TriggerData startTrigger = new DFScriptController.TriggerData();
            startTrigger.activeAtStart = true;
            startTrigger.conditionType = "CampaignStart";
            startTrigger.displayName = "Test run mission spawn trigger";
            DFScriptController.CommandData command = new DFScriptController.CommandData();
            command.displayName = "Test run mission spawn command";
            command.command = "SpawnMission";
            // The spawn command places this mission, by its refName, in the override start system.
            command.parameterData.setValue("mission", missionEditorManager.missionData.refName);
            command.parameterData.setValue("starSystem", missionEditorManager.missionData.testOverrides.startLocationSystem);
            runCampaignData.commands.Add(command);
            startTrigger.onActivate.Add(new DFScriptController.Output() { targetRefName = command.refName, targetInputName = "execute" });
            runCampaignData.triggers.Add(startTrigger);
            runCampaignData.setRunningFromEditor(true);

            // The start system is looked up in the copied star map, so changes here stay out of
            // the package's own map.
            StarmapData.StarSystemData starSystem = runStarmapData.findStarSystem(missionEditorManager.missionData.testOverrides.startLocationSystem);
            // The start system's populate list is emptied when its populate owner is an enemy of
            // the player faction, or when the mission populates in Defend or Assault mode. First()
            // throws if no active faction is Player.
            if (missionEditorManager.editorLauncherManager.campaignPackage.factionData.getActiveFactions().Where(x => x.uniqueType == FactionUniqueType.Player).First().hasEnemy(starSystem.populateItemsOwnerId))
            {
                starSystem.populateItems = new System.Collections.Generic.List<ShipPresetData>();
            }
            else if ((missionEditorManager.missionData.populateMode == Core.Data.MissionData.PopulateMode.Defend) ||
                (missionEditorManager.missionData.populateMode == Core.Data.MissionData.PopulateMode.Assault))
            {
                starSystem.populateItems = new System.Collections.Generic.List<ShipPresetData>();
            }
            StarmapData.StarSystemData nextStarSystemData = null;
            // Each system override is applied only to systems directly linked to the start system.
            // For example, with links A and B and overrides for B and C, only B gets new populate
            // items and owner, and C is ignored.
            for (int i = 0; i < missionEditorManager.missionData.testOverrides.starSystemOverrides.Count; i++)
            {
                for (int j = 0; j < starSystem.links.Count; j++)
                {
                    nextStarSystemData = runStarmapData.findStarSystem(starSystem.links[j]);
                    if (nextStarSystemData.refName == missionEditorManager.missionData.testOverrides.starSystemOverrides[i].starSystem)
                    {
                        nextStarSystemData.populateItems = missionEditorManager.missionData.testOverrides.starSystemOverrides[i].populateItems;
                        nextStarSystemData.populateItemsOwnerId = missionEditorManager.missionData.testOverrides.starSystemOverrides[i].populateItemsOwnerId;
                    }
                }
            }

            gameMode = SupervisorService.GameMode.Campaign;
            // The supervisor starts a Campaign game from the modified copies rather than the
            // package data.
            Service<SupervisorService>.GetInstance().jumpMatchInit(gameMode, GameType.Game, null, true, runStarmapData, runCampaignData);
        }

        public void showPlaySettings()
        {
            // The controller is initialised before it is shown.
            missionEditorManager.playSettingsController.init();
            missionEditorManager.playSettingsController.gameObject.SetActive(true);
        }

        public void onPlaySettingsClose()
        {
            // Closing play settings re-syncs the buttons with the current mission data.
            updateButtonStates();
        }
    }
}
