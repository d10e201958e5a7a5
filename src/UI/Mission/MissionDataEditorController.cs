/*
 * Binds the mission-level settings form to the MissionData held by the mission editor manager, and
 * keeps the form and the mission in step in both directions. init copies a mission into the form
 * fields and hands the same mission to the item group, reward, objective, trigger and timer list
 * controllers. Any later edit to a form control runs formChangeDelegate, which copies every field
 * back into the mission and fires a script-controller change event. That event returns through
 * missionDataChangeHandler, which marks the file dirty and reruns validation. Choosing a star
 * system goes through the starmap: selectMissionSystemClick arms a selection mode that
 * SelectStarSystem uses up on the next pick.
 */
using System.Collections.Generic;
using JALNERO.Core.Starmap;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using System.IO;
using System.Linq;

using JALNERO.Core.Data.DFScript;
using JALNERO.Core.Data;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.Mission.Validation;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Editor;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Mission.RewardsList;
using JALNERO.UI.Common.Starmap;
using JALNERO.UI.Widgets.Tabs;
using JALNERO.Core.Events.Args;
using static JALNERO.Core.Data.StarmapData;
using JALNERO.Core.Supervisor;
using DF.Sys;

namespace JALNERO.Editors.UI.Mission
{
    public class MissionDataEditorController : MonoBehaviour, IFleetRequester, IHubDataDisplayer 
    {
        public MissionEditorManager missionEditorManager;
        public LoadBoxController loadBoxController;
        public FleetEditorController fleetEditorController;
        public ObjectivesListController objectivesListController;
        public TriggersListController triggersListController;
        public TimersListController timersListController;
        public ItemGroupsListController itemGroupsListController;
        public RewardsListController rewardsListController;

        public GameObject formContainer;
        public GameObject formWindow;
        public GameObject formButton;
        
        /// <summary>
        /// Set once addEventsToForm has subscribed the form controls, so a second call adds no
        /// duplicate listeners.
        /// </summary>
        private bool _formEventsAdded;
        /// <summary>
        /// True while init writes mission values into the form. Those writes raise the controls'
        /// change events, and this flag makes formChangeDelegate ignore them, so a half-filled form
        /// is never copied back into the mission.
        /// </summary>
        private bool _formIsBeingManaged;
        private Paths paths;

        public ValidationMessageListController validationMessageList;

        /// <summary>
        /// Only SelectMissionLocation makes SelectStarSystem act. selectMissionSystemClick sets it,
        /// and SelectStarSystem resets it to None after one pick.
        /// </summary>
        public enum SelectionModes
        {
            None,
            SelectMissionLocation
        }
        public SelectionModes selectionMode;

        [Header("Form elements")]
        public InputField nameField;
        public InputField prefabNameField;
        public InputField descriptionField;
        public InputField teaserField;
        public InputField authorField;
        public InputField emailField;

        public Toggle showMissionReportField;

        public InputField missionCompleteTextHeadlineField;
        public InputField missionCompleteTextDescriptionField;

        public InputField threatReductionField;

        public Toggle wormholeExitField;
        public Toggle excessShipsField;

        public GBDropdown missionPopulateModeField;

        public ButtonWithData starmapField;
        public ButtonWithData starSystemField;

        [Header("Form elements: Starmap preview")]
        public ItemGroupSelectorController itemGroupsInPreview;
        public FactionSelectorController itemGroupsFactionPreview;
        public TechTreeMultipleItemSelectFormController techInPreview;

        [Header("Form elements: Generate ships")]
        public Toggle gsActiveField;
        public Toggle gsActiveVisibleField;
        public ButtonWithData gsFleetField;
        public FactionSelectorController gsFactionField;
        public InputField gsTurnsField;
        public InputField gsTurnsRandomiseField;
        public InputField gsScaleField;
        
        [Header("Form elements: Start caption")]
        public Toggle showMissionStartCaptionField;
        public Toggle showMissionNameCaptionField;
        public Toggle showMissionDescriptionCaptionField;

        [Header("Form elements: Start camera")]
        public Toggle useMissionStartCameraField;
        public Text missionStartCameraReadoutField;
        public Button missionStartCameraSetField;
        public Button missionStartCameraRecallField;

        [Header("Other UI Items")]
        public TabButtonGroup actuatorTabButtonGroup;
        
        /// <summary>
        /// The mission last passed to init, or null after init(null). init also stores it as the
        /// manager's missionData. The camera handlers read this field, while most other code reads
        /// the manager's.
        /// </summary>
        public MissionData missionData;
        private MissionValidator missionValidator;
        
        /// <summary>
        /// Runs after Awake, so the event handlers are subscribed before any recovered mission is
        /// loaded.
        /// </summary>
        private void Start()
        {
            paths = new Paths();
            // The listeners must exist before init fills the form; init relies on
            // _formIsBeingManaged, not on missing listeners, to suppress copies back into the
            // mission.
            addEventsToForm();
            gsFactionField.init("Faction:", missionEditorManager.editorLauncherManager.campaignPackage.factionData);
            gsFactionField.setValue("0");
            // The mission UI stays hidden until init receives a non-null mission.
            missionEditorManager.missionEditorUi.SetActive(false);
            // A non-empty recovery path is loaded through the file manager and then reset to an
            // empty string, so the recovery runs only once.
            if (SupervisorService.recoverToMission != "")
            {
                missionEditorManager.fileManagerController.receiveLoadedFile(new FileInfo(SupervisorService.recoverToMission));
                SupervisorService.recoverToMission = "";
            }
        }
        
        public void toggleForm()
        {
            formWindow.SetActive(!formWindow.activeSelf);
        }

        /// <summary>
        /// Subscribes before any Start runs, so changes fired while the first mission loads already
        /// reach the handlers. OnDestroy removes the same three handlers, so the shared event
        /// source keeps no reference to a destroyed controller.
        /// </summary>
        private void Awake()
        {
            EditorEvents.GetInstance().ScriptControllerDataChange += missionDataChangeHandler;
            EditorEvents.GetInstance().CommandSelectExternal += commandSelectHandler;
            EditorEvents.GetInstance().CommandChangeExternal += externalDataChangeHandler;
            missionValidator = new MissionValidator();
            formWindow.SetActive(false);
        }

        private void OnDestroy()
        {
            EditorEvents.GetInstance().ScriptControllerDataChange -= missionDataChangeHandler;
            EditorEvents.GetInstance().CommandSelectExternal -= commandSelectHandler;
            EditorEvents.GetInstance().CommandChangeExternal -= externalDataChangeHandler;
        }

        /// <summary>
        /// Routes an externally selected command to whichever actuator list owns it, switching to
        /// that tab and opening its event editor. The three checks are independent, so a command
        /// found in more than one list opens each editor and leaves the last matching tab active.
        /// </summary>
        void commandSelectHandler(object sender, EditorEventArgsCommand e)
        {
            if (objectivesListController.containsCommand(e.commandData))
            {
                actuatorTabButtonGroup.activateTab("Objectives"); 
                objectivesListController.openEventEditor(e.commandData);
            }
            if (triggersListController.containsCommand(e.commandData))
            {
                actuatorTabButtonGroup.activateTab("Triggers");
                triggersListController.openEventEditor(e.commandData);
            }
            if (timersListController.containsCommand(e.commandData))
            {
                actuatorTabButtonGroup.activateTab("Timers");
                timersListController.openEventEditor(e.commandData);
            }
        }
        
        /// <summary>
        /// Reacts only to changes whose script controller is a MissionData; changes from other
        /// script controllers are ignored. formChangeDelegate fires this event, so each form edit
        /// marks the file dirty and revalidates.
        /// </summary>
        void missionDataChangeHandler(object sender, EditorEventArgsScriptControllerData e)
        {
            if (e.scriptController is MissionData)
            {
                missionEditorManager.setFileDirty(true);
                RunValidation();
            }
        }

        /// <summary>
        /// External command edits only mark the file dirty; they do not rerun validation.
        /// </summary>
        void externalDataChangeHandler(object sender, EditorEventArgsCommand e)
        {
            missionEditorManager.setFileDirty(true);
        }
        
        /// <summary>
        /// Validates the manager's current mission and replaces the whole message list with the
        /// result.
        /// </summary>
        public void RunValidation()
        {
            List<ValidationError> errors = missionValidator.validate(missionEditorManager.missionData);
            validationMessageList.init(errors);
        }

        /// <summary>
        /// Subscribes every input field, toggle, dropdown and selector under formContainer,
        /// inactive ones included, to formChangeDelegate. Any single edit therefore copies the
        /// whole form back into the mission.
        /// </summary>
        private void addEventsToForm()
        {
            if (!_formEventsAdded)
            {
                // Collects the dropdowns that belong to item group selectors, so the TMP dropdown
                // pass below can skip them; those selectors already report changes through their
                // own onValueChanged.
                List<GBDropdown> listValueChanged = new List<GBDropdown>();

                foreach (InputField inputField in formContainer.GetComponentsInChildren<InputField>(true))
                {
                    inputField.onValueChanged.AddListener(delegate(string a) { formChangeDelegate(); });
                }

                foreach (Toggle toggle in formContainer.GetComponentsInChildren<Toggle>(true))
                {
                    toggle.onValueChanged.AddListener(delegate(bool a) { formChangeDelegate(); });
                }

                ItemGroupSelectorController[] itemFormSelectors = formContainer.GetComponentsInChildren<ItemGroupSelectorController>(true);
                for (int i = 0; i < itemFormSelectors.Length; i++)
                {
                    itemFormSelectors[i].onValueChanged.AddListener(delegate { formChangeDelegate(); });
                    listValueChanged.Add(itemFormSelectors[i].itemGroupsDropDown);
                }

                foreach (TechTreeMultipleItemSelectFormController itemFormSelector in
                    formContainer.GetComponentsInChildren<TechTreeMultipleItemSelectFormController>(true))
                {
                    itemFormSelector.onValueChanged.AddListener(delegate { formChangeDelegate(); });
                }

                foreach (Dropdown dropDown in formContainer.GetComponentsInChildren<Dropdown>(true))
                {
                    dropDown.onValueChanged.AddListener(delegate(int a) { formChangeDelegate(); });
                }

                TMP_Dropdown[] tmpeDropDowns = formContainer.GetComponentsInChildren<TMP_Dropdown>(true);
                for (int i = 0; i < tmpeDropDowns.Length; i++)
                {
                    // Skipping them keeps one edit from running formChangeDelegate twice.
                    if (!listValueChanged.Contains(tmpeDropDowns[i]))
                    {
                        tmpeDropDowns[i].onValueChanged.AddListener(delegate(int a)
                        {
                            formChangeDelegate();
                        });
                    }
                }

                _formEventsAdded = true;
            }
        }

        /// <summary>
        /// Copies every form field into the manager's mission, then fires a script-controller
        /// change, which missionDataChangeHandler turns into a dirty flag and a validation run.
        /// Does nothing when no mission is loaded or while init is filling the form.
        /// </summary>
        public void formChangeDelegate()
        {
            if (missionEditorManager.missionData != null && !_formIsBeingManaged)
            {
                missionEditorManager.missionData.displayName = nameField.text;
                missionEditorManager.missionData.description = descriptionField.text;
                missionEditorManager.missionData.teaser = teaserField.text;
                missionEditorManager.missionData.authorName = authorField.text;
                missionEditorManager.missionData.authorEmail = emailField.text;
                missionEditorManager.missionData.showMissionReport = showMissionReportField.isOn;
                missionEditorManager.missionData.missionCompleteTextHeadline = missionCompleteTextHeadlineField.text;
                missionEditorManager.missionData.missionCompleteTextDescription = missionCompleteTextDescriptionField.text;
                
                // Unparseable text stores 0. Example: "12a" stores 0 and "12" stores 12.
                if (!int.TryParse(threatReductionField.text, out missionEditorManager.missionData.threatReduction))
                {
                    missionEditorManager.missionData.threatReduction = 0;
                }

                missionEditorManager.missionData.wormholeExitAvailable = wormholeExitField.isOn;
                missionEditorManager.missionData.allowExcessShips  = excessShipsField.isOn;
                
                // The dropdown index is cast straight to PopulateMode, so the option order must
                // match the enum order. init writes the index back without raising the change
                // event.
                missionEditorManager.missionData.populateMode = (MissionData.PopulateMode) missionPopulateModeField.value;

                // The button's data is the StarSystemData set by SelectStarSystem or by init; a
                // cleared field gives null.
                StarSystemData newStarSystem = (StarSystemData)starSystemField.data;

                // A null selection stores an empty reference. When init showed "[missing]" for an
                // unknown reference, the data is also null, so the next edit to any field replaces
                // that unknown reference with an empty one.
                if (newStarSystem == null)
                {
                    missionEditorManager.missionData.starSystem = "";
                    starSystemField.clear();
                }
                else
                {
                    // The star system change event fires only when the reference actually changes,
                    // so edits to unrelated fields do not resend it.
                    if (missionEditorManager.missionData.starSystem != newStarSystem.refName)
                    {
                        missionEditorManager.missionData.starSystem = newStarSystem.refName;
                        EditorEvents.GetInstance().FireMissionStarSystemChange(missionEditorManager.state.starMap.findByRefName(newStarSystem.refName));
                    }
                }
                
                missionEditorManager.missionData.generateShipsActive = gsActiveField.isOn;
                missionEditorManager.missionData.generateShipsOnlyIfVisible  = gsActiveVisibleField.isOn;
                // With no faction selected, the id falls back to 0.
                missionEditorManager.missionData.generateShipsFleetFactionId = gsFactionField.getValue<Core.Data.Faction>()?.factionId ?? 0;
                int validateTest;
                // Unparseable turn counts store 0. Example: "" gives 0 and "5" gives 5; the
                // randomise field below follows the same rule.
                if (!int.TryParse(gsTurnsField.text, out validateTest))
                {
                    missionEditorManager.missionData.generateShipsTurns = 0;
                }
                else
                {
                    missionEditorManager.missionData.generateShipsTurns = validateTest;
                }
                
                if (!int.TryParse(gsTurnsRandomiseField.text, out validateTest))
                {
                    missionEditorManager.missionData.generateShipsTurnsRandomise = 0;
                }
                else
                {
                    missionEditorManager.missionData.generateShipsTurnsRandomise = validateTest;
                }

                float validateTestFloat;
                // An unparseable scale falls back to 1, not 0. Example: "abc" gives 1 and "0.5"
                // gives 0.5; parsing uses the current culture's decimal separator.
                if (!float.TryParse(gsScaleField.text, out validateTestFloat))
                {
                    missionEditorManager.missionData.generateShipsScale = 1f;
                }
                else
                {
                    missionEditorManager.missionData.generateShipsScale = validateTestFloat;
                }
                missionEditorManager.missionData.showMissionStartCaption = showMissionStartCaptionField.isOn;
                missionEditorManager.missionData.showMissionNameCaption = showMissionNameCaptionField.isOn;
                missionEditorManager.missionData.showMissionDescriptionCaption = showMissionDescriptionCaptionField.isOn;

                missionEditorManager.missionData.useStartCameraPosition = useMissionStartCameraField.isOn;

                missionEditorManager.missionData.itemGroupsInPreview = itemGroupsInPreview.getValue();
               
                missionEditorManager.missionData.itemGroupsFactionInPreview = itemGroupsFactionPreview.getValue<Core.Data.Faction>()?.factionId ?? 0;
                missionEditorManager.missionData.techInPreview = techInPreview.getValue();
                
                // Fired last, after every field is written, so handlers see the complete mission.
                EditorEvents.GetInstance().FireScriptControllerDataChange(missionEditorManager.missionData);
            }
        }

        public void OnPointerDownDelegate(UnityEngine.EventSystems.PointerEventData data)
        {
            Debug.Log("OnPointerDownDelegate called.");
        }

        /// <summary>
        /// Loads a mission into the form; with null, hides the mission UI and the form instead.
        /// _formIsBeingManaged is raised before the first field write and lowered only after the
        /// last, and validation then runs once on the fully loaded mission.
        /// </summary>
        public void init(MissionData md)
        {
            if (md != null)
            {
                missionData = md;
                formContainer.SetActive(true);
                formButton.SetActive(true);
                _formIsBeingManaged = true;
                nameField.text = md.displayName;
                descriptionField.text = md.description;
                teaserField.text = md.teaser;
                authorField.text = md.authorName;
                emailField.text = md.authorEmail;
                showMissionReportField.isOn = md.showMissionReport;
                missionCompleteTextHeadlineField.text = md.missionCompleteTextHeadline;
                missionCompleteTextDescriptionField.text = md.missionCompleteTextDescription;
                threatReductionField.text = md.threatReduction.ToString();
                wormholeExitField.isOn = md.wormholeExitAvailable;
                excessShipsField.isOn = md.allowExcessShips;
                // SetValueWithoutNotify skips the dropdown's change event; the other fields rely
                // on _formIsBeingManaged instead.
                missionPopulateModeField.SetValueWithoutNotify((int) md.populateMode);

                // The star system is looked up in the campaign starmap. With no campaign package
                // or starmap it stays null and falls through to the empty or "[missing]" cases.
                StarSystemData foundStarSystem = null;
                if (missionEditorManager.editorLauncherManager.campaignPackage != null &&
                    missionEditorManager.editorLauncherManager.campaignPackage.starmapData != null)
                {
                    foundStarSystem = missionEditorManager.editorLauncherManager.campaignPackage.starmapData.findStarSystem(md.starSystem);
                }

                if (foundStarSystem != null)
                {
                    starSystemField.setValue(foundStarSystem.displayName, foundStarSystem);
                }
                else if (md.starSystem == "")
                {
                    starSystemField.clear();
                }
                else
                {
                    starSystemField.setValue("[missing]", null);
                }

                // This must be set before the fields below that read the manager's missionData.
                missionEditorManager.missionData = missionData;
                missionEditorManager.missionEditorUi.SetActive(true);
                itemGroupsListController.init(md);
                rewardsListController.init(md);
                objectivesListController.init(md, missionEditorManager.state);
                triggersListController.init(md, missionEditorManager.state);
                timersListController.init(md, missionEditorManager.state);
                
                gsActiveField.isOn = md.generateShipsActive;
                gsActiveVisibleField.isOn = md.generateShipsOnlyIfVisible;
                // Example: a generated fleet with 3 items shows "Edit... (3 ships)".
                gsFleetField.buttonText.text = "Edit... (" + missionEditorManager.missionData.generateShipsFleet.items.Count.ToString() + " ships)";
                gsFactionField.init("Faction:", missionEditorManager.editorLauncherManager.campaignPackage.factionData);
                gsFactionField.setValue(md.generateShipsFleetFactionId.ToString());
                gsTurnsField.text = md.generateShipsTurns.ToString();
                gsTurnsRandomiseField.text = md.generateShipsTurnsRandomise.ToString();
                gsScaleField.text = md.generateShipsScale.ToString();
                
                showMissionStartCaptionField.isOn = missionEditorManager.missionData.showMissionStartCaption;
                showMissionNameCaptionField.isOn = missionEditorManager.missionData.showMissionNameCaption;
                showMissionDescriptionCaptionField.isOn = missionEditorManager.missionData.showMissionDescriptionCaption;
                
                useMissionStartCameraField.isOn = missionEditorManager.missionData.useStartCameraPosition;
                // The stored camera values are always shown; the map camera moves to them only
                // when the mission uses a start camera.
                updateCameraStartReadout();
                if (missionEditorManager.missionData.useStartCameraPosition)
                {
                    recallStartingCameraPositionHandler();
                }

                // The selector receives the reference names of the preview item groups;
                // formChangeDelegate reads the groups back through getValue.
                itemGroupsInPreview.init(missionEditorManager.missionData,
                    missionEditorManager.missionData.itemGroupsInPreview.Select(x => x.refName).ToList());
                itemGroupsFactionPreview.init("Faction:", missionEditorManager.editorLauncherManager.campaignPackage.factionData);
                itemGroupsFactionPreview.setValue(md.itemGroupsFactionInPreview.ToString());

                techInPreview.setValue(missionEditorManager.missionData.techInPreview);
                
                _formIsBeingManaged = false;
                RunValidation();
            }
            else
            {
                missionData = null;
                missionEditorManager.missionEditorUi.SetActive(false);
                formContainer.SetActive(false);
                formButton.SetActive(false);
            }
        }

        /// <summary>
        /// Example: position (1, 2, 3) and rotation (0, 90, 0) read "Pos: 1, 2, 3  ||  Rot: 0, 90,
        /// 0". It reads the manager's mission, so a mission must be loaded.
        /// </summary>
        private void updateCameraStartReadout()
        {
            missionStartCameraReadoutField.text = "Pos: " + missionEditorManager.missionData.startCameraPosition.x.ToString() + ", " + missionEditorManager.missionData.startCameraPosition.y.ToString() + ", " + missionEditorManager.missionData.startCameraPosition.z.ToString() + 
                                "  ||  Rot: " + missionEditorManager.missionData.startCameraRotation.x.ToString() + ", " + missionEditorManager.missionData.startCameraRotation.y.ToString() + ", " + missionEditorManager.missionData.startCameraRotation.z.ToString();
        }

        /// <summary>
        /// Marks the file dirty without firing a data change, so validation does not rerun. Fleet
        /// and camera edits use this path.
        /// </summary>
        public void registerChange()
        {
            missionEditorManager.setFileDirty(true);
        }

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
        /// Opens the fleet editor on the generated-ships fleet with this controller as requester;
        /// the edited fleet returns through recieveFleetData.
        /// </summary>
        public void fleetEditorButtonClickHandler()
        {
            fleetEditorController.init("Edit generated ships", this, missionEditorManager.missionData.generateShipsFleet, true, false, false, true, false);
        }
        
        /// <summary>
        /// Replaces the generated ships fleet, refreshes the count on the button and marks the
        /// file dirty.
        /// </summary>
        public void recieveFleetData(ItemGroupData ships)
        {
            missionEditorManager.missionData.generateShipsFleet = ships;
            gsFleetField.buttonText.text = "Edit... (" + missionEditorManager.missionData.generateShipsFleet.items.Count.ToString() + " ships)";
            registerChange();
        }

        /// <summary>
        /// This and setMissionStarSystem only fire the star system change event. Neither writes the
        /// mission's starSystem field; formChangeDelegate does that.
        /// </summary>
        public void clearMissionStarSystem()
        {
            EditorEvents.GetInstance().FireMissionStarSystemChange(null);
        }

        public void setMissionStarSystem(StarSystem starSystem)
        {
            EditorEvents.GetInstance().FireMissionStarSystemChange(starSystem);
        }

        /// <summary>
        /// Arms the one-shot selection mode and opens the starmap, so the next SelectStarSystem
        /// call takes the chosen system.
        /// </summary>
        public void selectMissionSystemClick()
        {
            selectionMode = SelectionModes.SelectMissionLocation;
            missionEditorManager.starmapUIContainer.SetActive(true);
        }

        /// <summary>
        /// The item must be a StarSystem; any other type makes the cast throw an
        /// InvalidCastException.
        /// </summary>
        public void PrimaryAction(object item)
        {
            SelectStarSystem((StarSystem)item);
        }

        /// <summary>
        /// Ignored unless the selection mode is armed, and the mode is reset first so only one pick
        /// is taken. The picked system is looked up by reference name in the campaign starmap and
        /// shown on the button. The button is cleared if the system is not found or no campaign is
        /// loaded. formChangeDelegate then writes the choice into the mission, and the map editor
        /// is refreshed.
        /// </summary>
        public void SelectStarSystem(StarSystem starSystem, bool isChangedSelection = false)
        {
            if (selectionMode == SelectionModes.SelectMissionLocation)
            {
                selectionMode = SelectionModes.None;
                if (missionEditorManager.editorLauncherManager.campaignPackage != null)
                {
                    StarSystemData newStarSystem = missionEditorManager.editorLauncherManager.campaignPackage.starmapData.findStarSystem(starSystem.refName);
                    if (newStarSystem == null)
                    {
                        starSystemField.clear();
                    }
                    else
                    {
                        starSystemField.setValue(newStarSystem.displayName, newStarSystem);
                    }
                    missionEditorManager.starmapUIContainer.SetActive(false);
                }
                else
                {
                    starSystemField.clear();
                    missionEditorManager.starmapUIContainer.SetActive(false);
                }
                formChangeDelegate();
                missionEditorManager.refreshMapEditor();
            }
        }

        /// <summary>
        /// Captures the map camera's focus rotation, focus point position and distance into the
        /// loaded mission; recallStartingCameraPositionHandler applies the same three values back.
        /// </summary>
        public void setStartingCameraPositionHandler()
        {
            missionData.startCameraRotation = missionEditorManager.mapEditorController.cameraPosition.cameraFocusPointRotation;
            missionData.startCameraPosition = missionEditorManager.mapEditorController.cameraPosition.cameraFocusPoint.transform.position;
            missionData.startCameraDistance = missionEditorManager.mapEditorController.cameraPosition.cameraDistance;
            updateCameraStartReadout();
            registerChange();
        }
        
        /// <summary>
        /// Moves the map camera to the stored start view through its instant setters.
        /// </summary>
        public void recallStartingCameraPositionHandler()
        {
            missionEditorManager.mapEditorController.cameraPosition.setCameraRotationInstant(missionData.startCameraRotation);
            missionEditorManager.mapEditorController.cameraPosition.setCameraPositionInstant(missionData.startCameraPosition);
            missionEditorManager.mapEditorController.cameraPosition.setCameraDistanceInstant(missionData.startCameraDistance);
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
