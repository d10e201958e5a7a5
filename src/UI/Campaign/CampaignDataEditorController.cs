/*
 * Shows one campaign's settings in a form and writes each user edit back into the campaign data
 * held by campaignEditorManager. Listeners are attached once in Start. init fills the widgets
 * while a guard flag stops those writes from echoing back. After that, every widget change reruns
 * formChangeDelegate, which rereads the whole form and marks the file dirty. The starting system
 * and the arrival system are picked on a starmap modal: a click handler first sets selectionMode,
 * then the picked system arrives through PrimaryAction and selectStarSystem. The fleet and tech
 * editors return their results through recieveFleetData and recieveTechData, and
 * ScriptControllerDataChange events for a CampaignData also mark the file dirty.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.GameState.StateData;
using JALNERO.Core.Events.Args;
using static JALNERO.Core.GameState.GameOptions;
using JALNERO.Core.Starmap;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Tech;
using DF.Sys;
using JALNERO.UI.Common.Starmap;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Campaign
{
    /// <summary>
    /// Manages the Campaign data editor form.
    /// </summary>
    public class CampaignDataEditorController : MonoBehaviour, IHubDataDisplayer, IFleetRequester, ITechRequester
    {
        /// <summary>
        /// Supplies the campaign data that edits are written to, the campaign starmap, the starmap
        /// modal, the game state passed to the sub-lists, and setFileDirty.
        /// </summary>
        public CampaignEditorManager campaignEditorManager;
        public Files.LoadBoxController loadBoxController;
        public Fleet.FleetEditorController fleetEditorController;
        public TechEditorController techEditorController;
        public Common.ItemGroups.ItemGroupsListController itemGroupsListController;

        public GameObject formContainer;
        /// <summary>
        /// Set once listeners are attached, so a later call of addEventsToForm adds no duplicate
        /// listeners.
        /// </summary>
        private bool _formEventsAdded = false;
        /// <summary>
        /// True while init writes widget values. Each of those writes fires onValueChanged, and
        /// formChangeDelegate returns early, so loading a campaign neither writes half-filled
        /// values back nor marks the file dirty.
        /// </summary>
        private bool _formIsBeingManaged = false;
        private Paths paths;
        public CommonFormElements.DFScript.ObjectivesListController objectivesListController;
        public CommonFormElements.DFScript.TriggersListController triggersListController;

        public Dictionary<string, List<Defective.JSON.JSONObject>> missionDataJsonObjects;

        [Header("Form elements")]
        public InputField nameField;
        public InputField prefabNameField;
        public InputField descriptionField;
        public InputField authorField;
        public InputField emailField;
        public InputField playerFundsField;
        public Toggle threatMeterField;
        public Toggle threatMeterHiddenField;
        public InputField maxThreatField;
        public Toggle hideInBuildsField;
        public Toggle startInTacticalField;
        public Text startField;
        public Toggle startUseMapStartField;
        public Text startArrivingFromField;
        public Text startingFleetField;
        public Toggle hullLootDrops;
        public Toggle turretLootDrops;
        public Toggle moduleLootDrops;
        public Toggle resourceLootDrops;

        /// <summary>
        /// With None, a system picked on the starmap changes nothing. SelectStart and
        /// SelectArriveFrom decide which label a picked system fills.
        /// </summary>
        public enum SelectionModes { None, SelectStart, SelectArriveFrom };

        /// <summary>
        /// Set by init to the object it loaded, or to null. formChangeDelegate and the fleet and
        /// tech callbacks write to campaignEditorManager.campaignData instead.
        /// </summary>
        public CampaignData campaignData;
        public SelectionModes selectionMode = SelectionModes.None;

        void Awake()
        {
            // Subscribed here and removed in OnDestroy, so the service keeps no handler for a
            // destroyed controller.
            Service<EditorEvents>.GetInstance().ScriptControllerDataChange += campaignDataChangeHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().ScriptControllerDataChange -= campaignDataChangeHandler;
        }


        /// <summary>
        /// Only changes to a CampaignData (its nodes, item groups) mark the file dirty; other
        /// script controllers on the same event are ignored.
        /// </summary>
        private void campaignDataChangeHandler(object sender, EditorEventArgsScriptControllerData e)
        {
            CampaignData campaignData = e.scriptController as CampaignData;
            if (campaignData != null)
            {
                campaignEditorManager.setFileDirty(true);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            paths = new Paths();
            // The container is active while listeners are attached. It is hidden again only when
            // the launcher's campaign package has no campaign data, and init shows it later.
            formContainer.SetActive(true);
            addEventsToForm();

            if (campaignEditorManager.editorLauncherManager.campaignPackage.campaignData == null)
            {
                formContainer.SetActive(false);
            }
        }

        private void addEventsToForm()
        {
            if (!this._formEventsAdded)
            {
                // includeInactive is true, so widgets on inactive child objects get listeners too.
                // Each listener ignores the new value and reruns formChangeDelegate, which rereads
                // every widget.
                InputField[] inputFields = formContainer.GetComponentsInChildren<InputField>(true);
                foreach (InputField inputField in inputFields)
                {
                    inputField.onValueChanged.AddListener((a) => { this.formChangeDelegate(); });
                }

                Toggle[] toggles = formContainer.GetComponentsInChildren<Toggle>(true);
                foreach (Toggle toggle in toggles)
                {
                    toggle.onValueChanged.AddListener((a) => { this.formChangeDelegate(); });
                }

                Dropdown[] dropdowns = formContainer.GetComponentsInChildren<Dropdown>(true);
                foreach (Dropdown dropdown in dropdowns)
                {
                    dropdown.onValueChanged.AddListener((a) => { this.formChangeDelegate(); });
                }
                this._formEventsAdded = true;
            }
        }


        public void formChangeDelegate()
        {
            // Returns early when no campaign is loaded or while init is filling the form.
            if (campaignEditorManager.campaignData != null && !_formIsBeingManaged)
            {
                campaignEditorManager.campaignData.displayName = nameField.text;
                campaignEditorManager.campaignData.campaignId = prefabNameField.text;
                campaignEditorManager.campaignData.campaignDescription = descriptionField.text;
                campaignEditorManager.campaignData.campaignAuthorName = authorField.text;
                campaignEditorManager.campaignData.campaignAuthorEmail = emailField.text;
                // A failed parse (empty text, "12a", or a number beyond Int32) leaves the stored
                // value unchanged; the same holds for maxThreat below.
                int playerStartingValue;
                if (Int32.TryParse(playerFundsField.text, out playerStartingValue))
                {
                    campaignEditorManager.campaignData.playerStartingValue = playerStartingValue;
                }
                campaignEditorManager.campaignData.threatMeter = threatMeterField.isOn;
                campaignEditorManager.campaignData.threatMeterHidden = threatMeterHiddenField.isOn;
                int maxThreat;
                if (Int32.TryParse(maxThreatField.text, out maxThreat))
                {
                    campaignEditorManager.campaignData.maxThreat = maxThreat;
                }
                campaignEditorManager.campaignData.hideInBuilds = hideInBuildsField.isOn;
                campaignEditorManager.campaignData.startInTacticalMode = startInTacticalField.isOn;

                // With map start on, the start label is overwritten with the starmap's starting
                // system, so the check below matches it.
                if (startUseMapStartField.isOn && campaignEditorManager.campaignStarmap != null && campaignEditorManager.campaignStarmap.startingSystem != null)
                {
                    startField.text = campaignEditorManager.campaignStarmap.startingSystem.refName;
                }

                // MapStart is stored only when the toggle is on and the label equals the starmap's
                // starting system. Otherwise the label text is stored as a specific system.
                // Example: the toggle is on but no starmap is loaded, which gives SpecificSystem
                // with whatever the label shows, possibly empty text.
                if (campaignEditorManager.campaignStarmap != null &&
                    campaignEditorManager.campaignStarmap.startingSystem != null &&
                    startField.text == campaignEditorManager.campaignStarmap.startingSystem.refName &&
                    startUseMapStartField.isOn)
                {
                    campaignEditorManager.campaignData.startLocation = StartLocation.MapStart;
                    campaignEditorManager.campaignData.startLocationSystem = campaignEditorManager.campaignStarmap.startingSystem.refName;
                }
                else
                {
                    campaignEditorManager.campaignData.startLocation = StartLocation.SpecificSystem;
                    campaignEditorManager.campaignData.startLocationSystem = startField.text;
                }

                campaignEditorManager.campaignData.startingFleetArrivedFrom = startArrivingFromField.text;
                campaignEditorManager.campaignData.lootDropHulls = hullLootDrops.isOn;
                campaignEditorManager.campaignData.lootDropTurrets = turretLootDrops.isOn;
                campaignEditorManager.campaignData.lootDropModules = moduleLootDrops.isOn;
                campaignEditorManager.campaignData.lootDropResources = resourceLootDrops.isOn;

                // Every accepted widget change marks the file dirty, even when the new value
                // equals the old one.
                campaignEditorManager.setFileDirty(true);
            }
        }

        public void OnPointerDownDelegate(PointerEventData data)
        {
            Debug.Log("OnPointerDownDelegate called.");
        }

        /// <summary>
        /// A null cd only clears campaignData; the widgets keep their last values and the sub-lists
        /// are not reinitialized.
        /// </summary>
        public void init(CampaignData cd)
        {
            if (cd != null)
            {
                campaignData = cd;

                formContainer.SetActive(true);

                _formIsBeingManaged = true;
                nameField.text = cd.displayName;
                prefabNameField.text = cd.campaignId;
                descriptionField.text = cd.campaignDescription;
                authorField.text = cd.campaignAuthorName;
                emailField.text = cd.campaignAuthorEmail;
                playerFundsField.text = cd.playerStartingValue.ToString();
                threatMeterField.isOn = cd.threatMeter;
                threatMeterHiddenField.isOn = cd.threatMeterHidden;
                maxThreatField.text = cd.maxThreat.ToString();
                hideInBuildsField.isOn = cd.hideInBuilds;
                startInTacticalField.isOn = cd.startInTacticalMode;

                hullLootDrops.isOn = cd.lootDropHulls;
                moduleLootDrops.isOn = cd.lootDropModules;
                turretLootDrops.isOn = cd.lootDropTurrets;
                resourceLootDrops.isOn = cd.lootDropResources;

                // The map-start toggle is read from campaignEditorManager.campaignData rather than
                // cd. It is set before the start label so that the label can show the starmap's
                // starting system.
                startUseMapStartField.isOn = campaignEditorManager.campaignData.startLocation == StartLocation.MapStart;

                if (startUseMapStartField.isOn && campaignEditorManager.campaignStarmap != null && campaignEditorManager.campaignStarmap.startingSystem != null)
                {
                    startField.text = campaignEditorManager.campaignStarmap.startingSystem.refName;
                }
                else
                {
                    startField.text = campaignEditorManager.campaignData.startLocationSystem;
                }

                startArrivingFromField.text = cd.startingFleetArrivedFrom;
                // The label shows the fleet size; for example, three entries give "Edit... (3
                // ships)".
                startingFleetField.text = "Edit... (" + cd.startingFleet.Count + " ships)";

                // The guard is cleared before the sub-lists are initialized, so only the widget
                // writes above are suppressed.
                this._formIsBeingManaged = false;

                objectivesListController.init(cd, campaignEditorManager.state);
                triggersListController.init(cd, campaignEditorManager.state);
                itemGroupsListController.init(cd);
            }
            else
            {
                this.campaignData = null;
            }

        }

        /// <summary>
        /// Marks the file dirty without rereading any widget.
        /// </summary>
        public void registerChange()
        {
            campaignEditorManager.setFileDirty(true);
        }

        public void selectStartingSystemClick()
        {
            // Records which label the next starmap pick fills, then opens the modal with a title.
            selectionMode = SelectionModes.SelectStart;
            campaignEditorManager.starmapModalContainer.init("Select a starting system");
            campaignEditorManager.starmapModalContainer.gameObject.SetActive(true);
        }

        public void selectArrivingSystemClick()
        {
            selectionMode = SelectionModes.SelectArriveFrom;
            campaignEditorManager.starmapModalContainer.init("Select a system to arrive from");
            campaignEditorManager.starmapModalContainer.gameObject.SetActive(true);
        }

        public void showStarmapClick()
        {
            // Opens the starmap for viewing only; with mode None, selectStarSystem ignores any
            // pick.
            selectionMode = SelectionModes.None;
            campaignEditorManager.starmapModalContainer.init("Campaign starmap");
            campaignEditorManager.starmapModalContainer.gameObject.SetActive(true);
        }

        public void PrimaryAction(object item)
        {
            // The item is cast directly, so an object that is not a StarSystem throws
            // InvalidCastException.
            selectStarSystem((StarSystem)item);
        }

        public void selectStarSystem(StarSystem starSystem)
        {
            // Each accepted pick resets the mode to None, so one opening of the modal sets at most
            // one label.
            switch (selectionMode)
            {
                case SelectionModes.SelectStart:
                    selectionMode = SelectionModes.None;
                    startField.text = starSystem.refName;
                    // Turning map start off makes formChangeDelegate store SpecificSystem with the
                    // picked name.
                    startUseMapStartField.isOn = false;

                    // When no starmap is loaded, the modal stays open and the arrival label is
                    // left as it is.
                    if (campaignEditorManager.campaignStarmap != null)
                    {
                        campaignEditorManager.starmapModalContainer.gameObject.SetActive(false);

                        // The arrival system must be a neighbour of the start system. If the
                        // current arrival name is unknown, or is not in the new start's links, it
                        // is cleared. Example: a new start that has no link to the old arrival
                        // system empties the arrival label.
                        StarSystem arrivingSystem = campaignEditorManager.campaignStarmap.findByRefName(startArrivingFromField.text);
                        if (arrivingSystem == null || !starSystem.links.Contains(arrivingSystem))
                        {
                            startArrivingFromField.text = "";
                            formChangeDelegate();
                        }
                    }
                    formChangeDelegate();

                    break;

                case SelectionModes.SelectArriveFrom:
                    selectionMode = SelectionModes.None;

                    if (campaignEditorManager.campaignStarmap != null)
                    {
                        campaignEditorManager.starmapModalContainer.gameObject.SetActive(false);

                        StarSystem startingSystem = campaignEditorManager.campaignStarmap.findByRefName(startField.text);
                        // An arrival pick is kept only if the current start exists on the starmap
                        // and links to the picked system; otherwise only the mode changes.
                        if (startingSystem != null && startingSystem.links.Contains(starSystem))
                        {
                            startArrivingFromField.text = starSystem.refName;
                            formChangeDelegate();
                        }
                    }
                    break;
            }
        }

        public StarSystem getSelectedStarSystem()
        {
            return null;
        }

        public void fleetEditorButtonClickHandler()
        {
            // Passes this controller as the requester, so the fleet editor returns its result
            // through recieveFleetData.
            this.fleetEditorController.init("Edit starting fleet", this, campaignEditorManager.campaignData.startingFleet, true, false, false, true, false, false);
        }

        public void techEditorButtonClickHandler()
        {
            // Passes this controller as the requester, so the tech editor returns its result
            // through recieveTechData.
            this.techEditorController.init(this, campaignEditorManager.campaignData.startingTech, campaignEditorManager.state, "Set starting tech", true, false, false);
        }

        public void recieveFleetData(ItemGroupData ships)
        {
            // Replaces the list as a whole. Each group's preset is added count times, the same
            // object each time. Example: groups A×2 and B×1 give [A, A, B] and the label "Edit...
            // (3 ships)". A count of zero or less adds nothing.
            campaignEditorManager.campaignData.startingFleet = new List<ShipPresetData>();
            for (int i = 0; i < ships.items.Count; i++)
            {
                for (int c = 0; c < ships.items[i].count; c++)
                {
                    campaignEditorManager.campaignData.startingFleet.Add(ships.items[i].shipPresetData);
                }
            }

            startingFleetField.text = "Edit... (" + campaignEditorManager.campaignData.startingFleet.Count + " ships)";
            campaignEditorManager.setFileDirty(true);
        }

        public void recieveTechData(List<TechFactionData> techFactionData)
        {
            // The received list is stored as it is, replacing the previous starting tech.
            campaignEditorManager.campaignData.startingTech = techFactionData;
            campaignEditorManager.setFileDirty(true);
        }

        public List<StarFleet> getSelectedFleets()
        {
            // A new empty list, so no fleets are reported as selected.
            return new List<StarFleet>();
        }

        /// <summary>
        /// Secondary actions and pointer enter and exit on a hub do nothing in this form.
        /// </summary>
        public void secondaryAction(StarSystem starSystem)
        {
        }

        public void PointerEnterHub(StarSystem starSystem)
        {
        }

        public void PointerExitHub(StarSystem starSystem)
        {
        }
    }
}
