/*
 * Edits the test-launch overrides of the mission being edited: the start system, the system the
 * starting fleet arrived from, player resources, the starting fleet, starting tech and settings
 * for each neighbouring star system. init builds the location options, then fills the arrive-via
 * options and the form values from missionData.testOverrides. Each change handler writes straight
 * into testOverrides, marks the file dirty and rechecks the launch button, so closing needs no
 * separate apply step. The fleet and tech editors are opened by hiding this panel and return their
 * data through recieveFleetData and recieveTechData, which show it again. Starmap clicks arrive
 * through PrimaryAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Generic;
using JALNERO.UI.Common.Starmap;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.CampaignManager.Starmap.Views;
using JALNERO.Core.Data;
using JALNERO.Core.Starmap;
using JALNERO.Core.Data.GameState.StateData;
using JALNERO.UI.Common.Tabs;
using DFWindowTools.Scripts.Modules.ObjectPool;
using DFWindowTools.Scripts.Venues;
using TMPro;
using static JALNERO.Core.Data.StarmapData;
using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Data.DFEditor;
using DFWindowTools.Scripts.Venues.Directions;
using DFWindowTools.Scripts.Windows;
using DFWindowTools.Modules.ObjectPool;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Editors.UI.Mission.Play;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission.Play.Actions;
using JALNERO.Editors.UI.Sounds;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.Events;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Controllers.Mission.Actions;
using JALNERO.Editors.UI.Mission.Events;
using JALNERO.Editors.Config;
using JALNERO.Core.Exceptions;
using JALNERO.Editors.UI.Mission.Forms.TimedEvents;
using JALNERO.Core.DFScript.Missions.TimedEvent;
using JALNERO.Editors.UI.Mission.Policies;
using JALNERO.Editors.Controllers.Mission.Policies;
using DFWindowTools.Scripts.Examples.ModalWindow;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Tech;

namespace JALNERO.Editors.UI.Mission.Play
{
    public class PlaySettingsController : MonoBehaviour, IFleetRequester, IModalView, ITechRequester, IHubDataDisplayer
    {
        public MissionDataEditorController missionDataEditorController;
        public FleetEditorController fleetEditorController;
        public TechEditorController techEditorController;

        public List<StarSystemData> starSystems;
        public CampaignPackage campaignPackage;
        public StarmapUI starmapUI;

        public FileManagerController fileManagerController;

        [Header("Form elements")]
        public LocationSettingsController locationSettingsControllerTemplate;
        /// <summary>
        /// Holds one row for each resolvable neighbour of the start system;
        /// updateLocationSettingsList rebuilds it from scratch.
        /// </summary>
        public List<LocationSettingsController> locationSettingsItems = new List<LocationSettingsController>();
        public Dropdown locationDropdownField;
        /// <summary>
        /// Parallel to the location dropdown options: entry i is the system for option i, or null
        /// for the placeholder and the blank spacer.
        /// </summary>
        public List<StarSystemData> locationDropdownIndexes;
        public Dropdown arriveViaDropdownField;
        /// <summary>
        /// Parallel to the arrive-via options, with null at index 0 for the placeholder.
        /// </summary>
        public List<StarSystemData> arriveViaDropdownIndexes;
        public InputField playerResourcesField;
        public JALNERO.UI.Animation.TextPrinter playerStartingFleetField;

        public Button applyAndLaunchButton;


        /// <summary>
        /// Sets interactable to the result of testOverrides.isValid for the campaign starmap,
        /// writing it only when the value differs.
        /// </summary>
        void updateLaunchButton()
        {

            if (missionDataEditorController.missionData.testOverrides.isValid(missionDataEditorController.missionEditorManager.editorLauncherManager.campaignPackage.starmapData) != applyAndLaunchButton.interactable)
            {
  
                applyAndLaunchButton.interactable = missionDataEditorController.missionData.testOverrides.isValid(missionDataEditorController.missionEditorManager.editorLauncherManager.campaignPackage.starmapData);

            }
        }


        /// <summary>
        /// The change handlers have already written the values, so applying only hides the panel,
        /// which runs OnDisable.
        /// </summary>
        public void applyButtonHandler()
        {
            gameObject.SetActive(false);

        }

        public void applyAndPlayButtonHandler()
        {

            // Hiding runs OnDisable, and so onPlaySettingsClose, before launchMission is called.
            gameObject.SetActive(false);

            fileManagerController.launchMission();

        }



        /// <summary>
        /// Must run before any handler, because it sets campaignPackage and the parallel index
        /// lists that the handlers read.
        /// </summary>
        public void init()
        {

            // hide obj factory
            locationSettingsControllerTemplate.gameObject.SetActive(false);
            
            arriveViaDropdownIndexes = new List<StarSystemData>();
            locationDropdownIndexes = new List<StarSystemData>();

            // Every later lookup of systems and commands goes through this package.
            campaignPackage = missionDataEditorController.missionEditorManager.editorLauncherManager.campaignPackage;
            
            starSystems = new List<StarSystemData>(campaignPackage.starmapData.starSystems);
            // Commands from the whole campaign, scanned to find where this mission is spawned.
            List<DFScriptController.CommandData> allCommands = campaignPackage.campaignData.getAllCommands();


            List<string> dropdownOptions = new List<string>();
            locationDropdownIndexes.Clear();
            locationDropdownIndexes.Add(null);
            dropdownOptions.Add("Please select");

            // The first pass lists the systems that a SpawnMission command names for this mission,
            // prefixed "S: ". A system matched by two such commands appears twice.
            for (int i = 0; i < starSystems.Count; i++) {

                 for(int j=0; j<allCommands.Count; j++)
                 {

              
                     if (allCommands[j].command == "SpawnMission" && allCommands[j].parameterData.getValue("starSystem") == starSystems[i].refName && allCommands[j].parameterData.getValue("mission") == missionDataEditorController.missionData.refName)
                     {
                        
                        locationDropdownIndexes.Add(starSystems[i]);
                        dropdownOptions.Add("S: " + starSystems[i].displayName);
                    }

             

                 }

            }

            if(locationDropdownIndexes.Count > 0)
            {
                // A null entry with a blank label separates the spawn locations from the other
                // systems.
                locationDropdownIndexes.Add(null);
                dropdownOptions.Add(" ");
            }

            // The second pass adds the remaining systems that are visible on the starmap; hidden
            // systems appear only when a spawn command lists them.
            for(int i=0; i<starSystems.Count; i++)
            {

                if (!locationDropdownIndexes.Contains(starSystems[i]))
                {
                    if (starSystems[i].isVisibleOnStarmap)
                    {
                        locationDropdownIndexes.Add(starSystems[i]);
                        dropdownOptions.Add(starSystems[i].displayName);

                    }
                }

            }

            locationDropdownField.ClearOptions();
            locationDropdownField.AddOptions(dropdownOptions);

            // The starmap uses the mission editor state and shows visibility for the local player
            // faction.
            starmapUI.init(missionDataEditorController.missionEditorManager.state, StarmapUI.Mode.editor);
            starmapUI.updateVisiblityUI(missionDataEditorController.missionEditorManager.state.factionStates.localPlayerFaction);

            // The arrive-via options must exist before populateFormFields selects the stored value
            // in them.
            updateArriveViaOptions();
            populateFormFields();

            updateLaunchButton();

        }

        /// <summary>
        /// Runs on every hide, including when the fleet or tech editor is opened.
        /// </summary>
        private void OnDisable()
        {
            fileManagerController.onPlaySettingsClose();
        }



        /// <summary>
        /// A null entry, either the placeholder or the spacer, clears startLocationSystem; only a
        /// real system refreshes the map editor. The arrive-via options and location rows are then
        /// rebuilt for the new system. The stored arrivedFrom stays selected only if it is still a
        /// neighbour; otherwise the placeholder shows while the stored value is kept.
        /// </summary>
        public void locationChangeHandler()
        {

         

            if(locationDropdownIndexes[locationDropdownField.value] != null)
            {

                missionDataEditorController.missionData.testOverrides.startLocationSystem = locationDropdownIndexes[locationDropdownField.value].refName;
                missionDataEditorController.missionEditorManager.refreshMapEditor();

                
            }
            else
            {

                missionDataEditorController.missionData.testOverrides.startLocationSystem = "";
            }
   

            updateArriveViaOptions();
            populateFormFieldArriveVia();
            updateLocationSettingsList();

            // The highlight is applied only when a real system is chosen.
            if(locationDropdownIndexes[locationDropdownField.value] != null)
                starmapUI.highlightStarSystem(starmapUI.starMapObject.findByRefName(locationDropdownIndexes[locationDropdownField.value].refName));

            updateLaunchButton();
            missionDataEditorController.missionEditorManager.setFileDirty(true);
        }

        public void arriveViaChangeHandler()
        {

            // Follows the same placeholder rule as the location: index 0 stores an empty refName.
            if (arriveViaDropdownIndexes[arriveViaDropdownField.value] != null)
            {

                missionDataEditorController.missionData.testOverrides.startingFleetArrivedFrom = arriveViaDropdownIndexes[arriveViaDropdownField.value].refName;
            }
            else
            {
                missionDataEditorController.missionData.testOverrides.startingFleetArrivedFrom = "";
            }


            updateLaunchButton();
            missionDataEditorController.missionEditorManager.setFileDirty(true);
        }


      
        public void resourcesChangeHandler()
        {
 

            // Text that fails to parse, such as "12a", leaves the stored resources unchanged, but
            // the file is still marked dirty.
            int resources = 0;

            if(int.TryParse(playerResourcesField.text, out resources))
            {

                missionDataEditorController.missionData.testOverrides.playerResources = resources;
            }

            updateLaunchButton();
            missionDataEditorController.missionEditorManager.setFileDirty(true);
        }


        /// <summary>
        /// Uses SetValueWithoutNotify so that loading values does not trigger the change handlers
        /// or mark the file dirty. Each dropdown is reset to 0 first, so a stored system missing
        /// from the options shows as the placeholder.
        /// </summary>
        private void populateFormFields()
        {

          
            // Looked up only to highlight the stored start system.
            StarSystemData locationStarSystem = campaignPackage.starmapData.findStarSystem(missionDataEditorController.missionData.testOverrides.startLocationSystem);

       
            locationDropdownField.SetValueWithoutNotify(0);
            for (int i = 0; i < locationDropdownIndexes.Count; i++)
            {
            


                if (locationDropdownIndexes[i] != null)
                {

                    if(locationDropdownIndexes[i].refName == missionDataEditorController.missionData.testOverrides.startLocationSystem)
                    {
                        locationDropdownField.SetValueWithoutNotify(i);
                    }
                }
            }


            populateFormFieldArriveVia();

            playerResourcesField.text = missionDataEditorController.missionData.testOverrides.playerResources.ToString();


            if (locationStarSystem != null)
            {
                starmapUI.highlightStarSystem(starmapUI.starMapObject.findByRefName(locationStarSystem.refName));

            }

            // Totals the ships across all groups; groups of 3 and 4 give "Edit... (7 ships)".
            int count = 0;
            for (int i = 0; i < missionDataEditorController.missionData.testOverrides.playerStartingFleet.items.Count; i++)
            {
                count += missionDataEditorController.missionData.testOverrides.playerStartingFleet.items[i].count;

            }

            playerStartingFleetField.text = "Edit... (" + count + " ships)";
            

    

            updateLocationSettingsList();
        }


        /// <summary>
        /// Selects the option whose system matches startingFleetArrivedFrom, or the placeholder
        /// when none does, without firing the handler.
        /// </summary>
        public void populateFormFieldArriveVia()
        {

            arriveViaDropdownField.SetValueWithoutNotify(0);

            for (int i = 0; i < arriveViaDropdownIndexes.Count; i++)
            {
               
                if (arriveViaDropdownIndexes[i] != null)
                {
                    if (arriveViaDropdownIndexes[i].refName == missionDataEditorController.missionData.testOverrides.startingFleetArrivedFrom)
                    {
                        arriveViaDropdownField.SetValueWithoutNotify(i);
                    }
                }
            }
        }


        /// <summary>
        /// The options are the start system's links that resolve to a known system, in link order.
        /// Links with no match are skipped, and with no start system only the placeholder remains.
        /// </summary>
        public void updateArriveViaOptions()
        {
            

            List<string> arriveViaDropdownOptions = new List<string>();
            arriveViaDropdownIndexes.Clear();
            arriveViaDropdownIndexes.Add(null);
            arriveViaDropdownOptions.Add("Please select");

            StarSystemData locationStarSystem = campaignPackage.starmapData.findStarSystem(missionDataEditorController.missionData.testOverrides.startLocationSystem);
            StarSystemData arriveViaStarSystem = null; 

            if(locationStarSystem != null)
            {
                for(int i=0; i<locationStarSystem.links.Count; i++)
                {

                    arriveViaStarSystem = campaignPackage.starmapData.findStarSystem(locationStarSystem.links[i]);

                    if (arriveViaStarSystem != null)
                    {
                        arriveViaDropdownIndexes.Add(arriveViaStarSystem);
                        arriveViaDropdownOptions.Add(arriveViaStarSystem.displayName);

                    }
                }
            }

            arriveViaDropdownField.ClearOptions();
            arriveViaDropdownField.AddOptions(arriveViaDropdownOptions);
        }




        /// <summary>
        /// Replaces all rows with one row for each resolvable neighbour of the start system. Each
        /// row gets the override whose starSystem matches that neighbour, taking the last one if
        /// several match. When none matches, a new override owned by the local player faction is
        /// appended to testOverrides, so displaying the list can add overrides to the mission data.
        /// </summary>
        public void updateLocationSettingsList()
        {
            StarSystemData locationStarSystem = campaignPackage.starmapData.findStarSystem(missionDataEditorController.missionData.testOverrides.startLocationSystem);

            

            Debug.Log(missionDataEditorController.missionData.testOverrides.startLocationSystem);

            Debug.Log(locationSettingsItems.Count);

            for(int i=0; i<locationSettingsItems.Count; i++)
            {
                // Destroy completes at the end of the frame; the list is cleared at once so only
                // the new rows are tracked.
                Destroy(locationSettingsItems[i].gameObject);
            }

            locationSettingsItems.Clear();

            Debug.Log(locationSettingsItems.Count);

            if (locationStarSystem != null)
            {

                List<StarSystemData> locationStarSystems = new List<StarSystemData>();
                StarSystemData linkedStarSystem;
                for (int i = 0; i < locationStarSystem.links.Count; i++)
                {
                    linkedStarSystem = campaignPackage.starmapData.findStarSystem(locationStarSystem.links[i]);
                    if (linkedStarSystem != null)
                    {
                        locationStarSystems.Add(linkedStarSystem);
                    }
                }

                LaunchOverridesData.StarSystemOverrideData ssOverride = null;
                for (int i = 0; i < locationStarSystems.Count; i++)
                {
                    ssOverride = null;

                    for (int j = 0; j < missionDataEditorController.missionData.testOverrides.starSystemOverrides.Count; j++)
                    {

                        if (missionDataEditorController.missionData.testOverrides.starSystemOverrides[j].starSystem == locationStarSystems[i].refName)
                        {
                            ssOverride = missionDataEditorController.missionData.testOverrides.starSystemOverrides[j];
                        }


                    }

                    if (ssOverride == null)
                    {
                        ssOverride = new LaunchOverridesData.StarSystemOverrideData();
                        ssOverride.starSystem = locationStarSystems[i].refName;
                        ssOverride.populateItemsOwnerId = missionDataEditorController.missionEditorManager.state.factionStates.localPlayerFaction.factionId;

                        missionDataEditorController.missionData.testOverrides.starSystemOverrides.Add(ssOverride);

                    }

                    LocationSettingsController controller = JALNERO.UI.UIController.createFromTemplate<LocationSettingsController>(locationSettingsControllerTemplate.gameObject, true, true);
                    controller.init(locationStarSystems[i], ssOverride);
                    locationSettingsItems.Add(controller);
                
                }
            }

            Debug.Log(locationSettingsItems.Count);
        }




        public GameObject getModalGameObject()
        {
            return gameObject;
        }




        /// <summary>
        /// Hides this panel and opens playerStartingFleet in the fleet editor, which answers
        /// through recieveFleetData.
        /// </summary>
        public void playerFleetEditorButtonClickHandler()
        {
            gameObject.SetActive(false);
            fleetEditorController.init("Edit player fleet", this, missionDataEditorController.missionData.testOverrides.playerStartingFleet, true, false, false, true, false, false);

        }

        public void recieveFleetData(ItemGroupData ships)
        {

            gameObject.SetActive(true);
            // Stores a new list holding the returned items, so later changes to the editor's list
            // do not alter it.
            missionDataEditorController.missionData.testOverrides.playerStartingFleet.items = new List<ItemGroupData.ItemData>(ships.items);
            playerStartingFleetField.text = "Edit... (" + ships.items.Sum(x => x.count) + " ships)";

            missionDataEditorController.missionEditorManager.setFileDirty(true);
        }


        public void techEditorButtonClickHandler()
        {
            gameObject.SetActive(false);
            // Hides this panel and opens the tech editor on startingTech; the result comes back
            // through recieveTechData.
            techEditorController.init(this, missionDataEditorController.missionData.testOverrides.startingTech, missionDataEditorController.missionEditorManager.state, "Set starting tech", true, false, false);

        }

        public void recieveTechData(List<TechFactionData> techFactionData)
        {

            gameObject.SetActive(true);
            // Stores the returned list itself, not a copy.
            missionDataEditorController.missionData.testOverrides.startingTech = techFactionData;

            missionDataEditorController.missionEditorManager.setFileDirty(true);
        }



        public void PrimaryAction(object item)
        {
            // The item must be a StarSystem, or the cast throws InvalidCastException.
            SelectStarSystem((StarSystem)item);
        }

        /// <summary>
        /// Selects the matching location option without firing its handler, then calls
        /// locationChangeHandler once so starmap clicks and dropdown picks share one update path. A
        /// system missing from the options, such as a hidden one that no spawn command names,
        /// selects the placeholder and clears the start location.
        /// </summary>
        public void SelectStarSystem(StarSystem starSystem)
        {

            locationDropdownField.SetValueWithoutNotify(0);
            for (int i = 0; i < locationDropdownIndexes.Count; i++)
            {

                if (locationDropdownIndexes[i] != null)
                {

                    if (locationDropdownIndexes[i].refName == starSystem.refName)
                    {
                        locationDropdownField.SetValueWithoutNotify(i);
                    }
                }
            }

            locationChangeHandler();

        }

        public void registerChange()
        {
        }

        /// <summary>
        /// Returns null, so no star system is reported as selected.
        /// </summary>
        public StarSystem getSelectedStarSystem()
        {
            return null;
        }

        public void refreshSelectedHub()
        {
        }

        public void secondaryAction(StarSystem starSystem)
        {
    
        }

        /// <summary>
        /// Both this method and getModalGameObject return the panel's own GameObject.
        /// </summary>
        public GameObject getMyGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        public List<StarFleet> getSelectedFleets()
        {
            return new List<StarFleet>();
        }

        public void PointerEnterHub(StarSystem starSystem)
        {
        }

        public void PointerExitHub(StarSystem starSystem)
        {
        }
    }
}
