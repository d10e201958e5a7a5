/*
 * Runs the editor launcher. It opens a campaign package from disk, builds a game State from it,
 * switches between the launcher and five editor containers, and shows a status checklist of the
 * package's parts. New and loaded campaigns arrive from FileManagerController and the
 * recent-campaign buttons, and both go through loadFile. loadFile unloads the previous assets,
 * rebuilds state, refreshes the checklist and stores the path in editor settings. With no campaign
 * loaded, the status view offers the last campaign and mission from those settings. On Awake, a
 * pending recovery path reopens that campaign straight into the mission editor.
 */
using JALNERO.Core;
using JALNERO.UI.WindowTools.Window;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Core.GameState;
using DF.Sys;
using JALNERO.Core.Supervisor;
using TMPro;
using JALNERO.UI.Animation;
using JALNERO.Core.Data;
using JALNERO.Editors.Mission.Validation;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.Settings;
using Defective.JSON;

namespace JALNERO.Editors.UI.Launcher
{
    public class EditorLauncherManager : MonoBehaviour
    {
        public CampaignPackage campaignPackage;
        public FileManagerController fileManagerController;
        /// <summary>
        /// Rebuilt on each loadFile from the loaded package, with its star map created from the
        /// package's starmap data.
        /// </summary>
        public State state;
        public DirectoryInfo currentFile;

        [Header("Editor containers")]
        public GameObject launcher;
        public GameObject starmapEditor;
        public GameObject campaignEditor;
        public GameObject missionEditor;
        public GameObject techTreeEditor;
        public GameObject factionEditor;

        [Header("Editors")]
        public CampaignEditorManager campaignEditorManager;

        [Header("UI")]
        public Button uploadButton;

        
        [Header("No loaded campaign UI")]
        public GameObject noCampaignPanel;
        public GameObject recentCampaignContainer;
        public TextMeshProUGUI recentCampaignName;
        public GameObject recentMissionContainer;
        public TextMeshProUGUI recentMissionName;

        [Header("Loaded campaign UI")]
        public GameObject loadedCampaignPanel;
        public TextPrinter campaignName;
        public Image campaignImage;
        public GameObject campaignNoImage;
        public GameObject campaignPass;
        public GameObject campaignFail;
        public Button campaignEditButton;
        public GameObject starmapPass;
        public GameObject starmapFail;
        public Button starmapEditButton;
        public GameObject assetsPass;
        public GameObject assetsFail;
        public GameObject missionsPass;
        public GameObject missionsFail;
        public GameObject missionsEmpty;
        public Button missionsEditButton;
        public Button noMissionsEditButton;
        public GameObject techTreePass;
        public GameObject techTreeFail;
        public GameObject techTreeEmpty;
        public Button techTreeEditButton;       
        public GameObject factionsPass;
        public Image factionsPassOkIcon;
        public Image factionsPassWarningIcon;
        public GameObject factionsFail;
        public GameObject factionsEmpty;
        public Button factionsEditButton;

        private Texture2D pointerTexture_normal;

        private void Awake()
        {
            // Boots the system service and unloads any match before the launcher is used. Upload
            // stays disabled until a campaign loads.
            Service<SystemService>.GetInstance().boot();
            Service<SupervisorService>.GetInstance().matchUnload();
            uploadButton.interactable = false;

            // A non-empty recovery path reopens that campaign through the file controller, which
            // calls loadFile. The path is then cleared so later launcher starts don't reopen it,
            // and the view goes to the mission editor.
            if (SupervisorService.recoverToCampaign != "")
            {
                Debug.Log("Loading " + SupervisorService.recoverToCampaign);
                fileManagerController.receiveLoadedFile(new DirectoryInfo(SupervisorService.recoverToCampaign));
                SupervisorService.recoverToCampaign = "";
                launchMissionEditor();
            }

            pointerTexture_normal = Resources.Load<Texture2D>("UI/mouse/texture/normal");
            // The cursor hotspot is the texture's top-left corner.
            Cursor.SetCursor(pointerTexture_normal, Vector2.zero, CursorMode.Auto);
            
        }        

        public void createFactionDataFile()
        {
            campaignPackage.createFactionDataFile();
            // The checklist is refreshed so the faction row reflects the newly created file.
            updateStatus();
        }

        private void OnEnable()
        {
            // When the launcher is re-enabled with a package open, the package and state are
            // rebuilt from that package's path through loadFile.
            if (campaignPackage != null)
            {
                fileManagerController.receiveLoadedFile(new DirectoryInfo(campaignPackage.path));
            }
            updateStatus();
        }

        /// <summary>
        /// Each launch method activates exactly one of the six containers and deactivates the other
        /// five.
        /// </summary>
        public void launchLauncher()
        {
            launcher.SetActive(true);
            starmapEditor.SetActive(false);
            campaignEditor.SetActive(false);
            missionEditor.SetActive(false);
            techTreeEditor.SetActive(false);
            factionEditor.SetActive(false);

        }

        public void launchStarmapEditor()
        {
            launcher.SetActive(false);
            starmapEditor.SetActive(true);
            campaignEditor.SetActive(false);
            missionEditor.SetActive(false);
            techTreeEditor.SetActive(false);
            factionEditor.SetActive(false);
        }

        public void launchCampaignEditor()
        {
            launcher.SetActive(false);
            starmapEditor.SetActive(false);
            campaignEditor.SetActive(true);
            missionEditor.SetActive(false);
            techTreeEditor.SetActive(false);
            factionEditor.SetActive(false);
        }

        public void launchMissionEditor()
        {
            launcher.SetActive(false);
            starmapEditor.SetActive(false);
            campaignEditor.SetActive(false);
            missionEditor.SetActive(true);
            techTreeEditor.SetActive(false);
            factionEditor.SetActive(false);
        }

        public void launchTechTreeEditor()
        {
            launcher.SetActive(false);
            starmapEditor.SetActive(false);
            campaignEditor.SetActive(false);
            missionEditor.SetActive(false);
            techTreeEditor.SetActive(true);
            factionEditor.SetActive(false);
        }

        public void launchFactionEditor()
        {
            launcher.SetActive(false);
            starmapEditor.SetActive(false);
            campaignEditor.SetActive(false);
            missionEditor.SetActive(false);
            techTreeEditor.SetActive(false);
            factionEditor.SetActive(true);
        }

        public void updateStatus()
        {
            // With a package loaded, the checklist panel is shown. Otherwise only the
            // recent-campaign panel is considered, and the method returns early.
            if(campaignPackage != null)
            {
                loadedCampaignPanel.SetActive(true);
                noCampaignPanel.SetActive(false);
            } else
            {
                loadedCampaignPanel.SetActive(false);
                EditorSettings settings = Service<EditorSettingsService>.GetInstance().editorSettings;
                Debug.Log(settings.lastCampaignPath);
                // The recent panel appears only when a last campaign path is set and its
                // main.campaign file still exists. The name shown is the displayName of the first
                // CampaignData entry in that JSON.
                if (settings.lastCampaignPath != "" && File.Exists(settings.lastCampaignPath + "/main.campaign"))
                {
                    noCampaignPanel.SetActive(true);
                    JSONObject json = new JSONObject(File.ReadAllText(settings.lastCampaignPath + "/main.campaign"));
                    recentCampaignName.text = json.GetField("CampaignData").list[0].GetField("displayName").stringValue;

                    // The recent mission row appears only if its file still exists, and it shows
                    // the file name without its directory.
                    if (settings.lastMissionPath != "" && File.Exists(settings.lastMissionPath))
                    {
                        recentMissionContainer.SetActive(true);
                        recentMissionName.text = Path.GetFileName(settings.lastMissionPath);
                    } else
                    {
                        recentMissionContainer.SetActive(false);
                    }

                } else
                {
                    noCampaignPanel.SetActive(false);
                }         

                return;
            }

            // Faction errors gate the edit buttons below. Campaign, starmap and mission editing
            // are enabled only when the faction data has zero validation errors, so a single
            // faction error disables all of them.
            FactionCollectionValidator factionValidator = new FactionCollectionValidator();
            List<ValidationError> factionErrors = factionValidator.validate(campaignPackage.factionData);

            if (campaignPackage.campaignData != null)
            {
                campaignPass.SetActive(true);
                campaignFail.SetActive(false);
                campaignName.text = campaignPackage.campaignData.displayName;
                campaignEditButton.interactable = factionErrors.Count == 0;
            }
            else 
            {
                campaignPass.SetActive(false);
                campaignFail.SetActive(true);
                campaignName.text = "[no data]";
            }

            if (campaignPackage.starmapData != null)
            {
                starmapPass.SetActive(true);
                starmapFail.SetActive(false);
                starmapEditButton.interactable = factionErrors.Count == 0;
            }
            else 
            {
                starmapPass.SetActive(false);
                starmapFail.SetActive(true);
            }

            if (File.Exists(campaignPackage.assetPath))
            {
                assetsPass.SetActive(true);
                assetsFail.SetActive(false);

                // The placeholder is shown first and swapped out only if getCampaignImage returns
                // a sprite, so an image from earlier is not left visible.
                campaignNoImage.SetActive(true);
                campaignImage.gameObject.SetActive(false);
                Sprite campaignSprite = campaignPackage.getCampaignImage();
                if (campaignSprite != null)
                {
                    campaignImage.sprite = campaignSprite;
                    campaignNoImage.SetActive(false);
                    campaignImage.gameObject.SetActive(true);
                }
            }
            else
            {
                assetsPass.SetActive(false);
                assetsFail.SetActive(true);
                campaignImage.gameObject.SetActive(false);
                campaignNoImage.SetActive(true);
            }

            // Missions have three states. A missing directory is fail, a directory with no entries
            // is empty, and one or more entries is pass. The empty state uses its own edit button.
            if (Directory.Exists(campaignPackage.missionPath))
            {
                if(campaignPackage.missionData.Values.Count > 0)
                {
                    missionsPass.SetActive(true);
                    missionsFail.SetActive(false);
                    missionsEmpty.SetActive(false);
                    missionsEditButton.interactable = factionErrors.Count == 0;
                } else
                {
                    missionsPass.SetActive(false);
                    missionsFail.SetActive(false);
                    missionsEmpty.SetActive(true);
                    noMissionsEditButton.interactable = factionErrors.Count == 0;
                }             
            }
            else 
            {
                missionsPass.SetActive(false);
                missionsFail.SetActive(true);
                missionsEmpty.SetActive(false);
            }

            if (File.Exists(campaignPackage.factionDataPath))
            {
                // A faction file with at least one faction passes. It shows the ok icon when there
                // are zero validation errors and the warning icon otherwise.
                if (campaignPackage.factionData.factions.Count > 0)
                {
                    factionsPass.SetActive(true);
                    factionsFail.SetActive(false);
                    factionsEmpty.SetActive(false);

                    factionsPassOkIcon.gameObject.SetActive(factionErrors.Count == 0);
                    factionsPassWarningIcon.gameObject.SetActive(factionErrors.Count != 0);
                } else
                {
                    factionsPass.SetActive(false);
                    factionsFail.SetActive(false);
                    factionsEmpty.SetActive(true);
                }
            }
            else
            {
                factionsPass.SetActive(false);
                factionsFail.SetActive(true);
                factionsEmpty.SetActive(false);
            }           

            // The tech tree uses the same three-state check as missions, based on its directory
            // and loaded entries, and no edit button is set here.
            if (Directory.Exists(campaignPackage.techTreePath))
            {
                if(campaignPackage.techTreeData.Count > 0)
                {
                    techTreePass.SetActive(true);
                    techTreeFail.SetActive(false);
                    techTreeEmpty.SetActive(false);
                } else
                {
                    techTreePass.SetActive(false);
                    techTreeFail.SetActive(false);
                    techTreeEmpty.SetActive(true);
                }
            }
            else 
            {
                techTreePass.SetActive(false);
                techTreeFail.SetActive(true);
                techTreeEmpty.SetActive(false);
            }           
        }  

        public void loadRecentCampaign(bool withMission)
        {
            // loadFile may clear lastMissionPath when it lies outside this campaign's mission
            // folder. The mission path is read only after loading, so a foreign mission is passed
            // on as an empty string.
            loadFile(new DirectoryInfo(Service<EditorSettingsService>.GetInstance().editorSettings.lastCampaignPath));
            if(withMission)
            {
                // The supervisor's recoverToMission field carries the mission path for the mission
                // editor to open.
                JALNERO.Core.Supervisor.SupervisorService.recoverToMission = Service<EditorSettingsService>.GetInstance().editorSettings.lastMissionPath;
                launchMissionEditor();
            }
        }

        public void loadFile(DirectoryInfo newFile)
        {
            if(campaignPackage != null)
            {
                // The previous package's assets are released before its replacement is built.
                campaignPackage.unloadAssets();
            }          
            // Opened with false here, unlike createNew.
            campaignPackage = new CampaignPackage(newFile.FullName, false);
            campaignPackage.loadAssets();
            state = new State(campaignPackage);
            // The star map is built from the package's starmap data and fully explored before the
            // campaign object is constructed against this state.
            state.starMap.createFromData(campaignPackage.starmapData);
            state.starMap.setExplored();
            state.campaign = new JALNERO.Core.DFScript.Campaigns.Campaign(campaignPackage.campaignData, state);

            updateStatus();
            uploadButton.interactable = true;
            Service<EditorSettingsService>.GetInstance().editorSettings.lastCampaignPath = newFile.FullName;
            
            // A remembered mission outside this campaign's mission folder is forgotten. For
            // example, a mission path under another campaign's folder does not start with this
            // missionPath, so it becomes empty.
            if(!Service<EditorSettingsService>.GetInstance().editorSettings.lastMissionPath.StartsWith(campaignPackage.missionPath))
            {
                Service<EditorSettingsService>.GetInstance().editorSettings.lastMissionPath = "";
            }      
            
            // Settings are saved after both paths have been updated.
            Service<EditorSettingsService>.GetInstance().save();
        }

        public void createNew(string fullName)
        {
           
            // Constructing with true creates the new package on disk; loadFile then unloads the
            // open package's assets and loads the new package from that path.
            new CampaignPackage(fullName, true);
            loadFile(new DirectoryInfo(fullName));

            uploadButton.interactable = true;

            Service<EditorSettingsService>.GetInstance().editorSettings.lastCampaignPath = fullName;
            // Unlike loadFile, this always clears the mission path, so a new campaign never starts
            // with a remembered mission.
            Service<EditorSettingsService>.GetInstance().editorSettings.lastMissionPath = "";
            Service<EditorSettingsService>.GetInstance().save();
        }

        public void save(string fullName)
        {
        }
    }


}
