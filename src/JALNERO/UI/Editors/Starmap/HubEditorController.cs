/*
 * Edits one selected star system of the starmap through a form, and toggles links between systems.
 * SelectStarSystem copies the system's values into the form while _formIsBeingManaged is set, so
 * the change listeners wired once in Start ignore that fill. Any later edit runs
 * formChangeDelegate, which writes the whole form back, marks the file dirty and redraws the hub.
 * OnEnable clears the selection and rebuilds the owner dropdown from the active factions, with
 * indexToFactionId mapping each row to a faction id. Mission assignment, fleet editing, start
 * setting and deletion all act on the selected starSystem.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Starmap;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Starmap;
using DF.Sys;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.Common.Starmap;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.UI.Editors.Starmap
{
    public class HubEditorController : MonoBehaviour, IFileRequester, IHubDataDisplayer,  IFleetRequester
    {
        public StarmapEditorManager starmapEditorManager;
        public LoadBoxController loadBoxController;
        public FleetEditorController fleetEditorController;
        /// <summary>
        /// The system being edited; null means nothing is selected, and formChangeDelegate then
        /// writes nothing.
        /// </summary>
        public StarSystem starSystem;
        public StarmapUI starMapUI;

        //editor
        public GameObject nothingSelectedMessage;
        /// <summary>
        /// Parent of every form control; addEventsToForm wires the InputFields, Toggles and
        /// GBDropdowns found under it.
        /// </summary>
        public GameObject formContainer;
        /// <summary>
        /// Guards addEventsToForm so that each control gets its change listener once, however often
        /// the method is called.
        /// </summary>
        bool _formEventsAdded;
        /// <summary>
        /// Set while SelectStarSystem fills the fields, so the change events raised by those
        /// assignments do not write a half-filled form into the system.
        /// </summary>
        bool _formIsBeingManaged;
        Paths paths;
        /// <summary>
        /// Maps an owner dropdown row to a faction id; it is rebuilt in OnEnable, and only active
        /// factions get rows.
        /// </summary>
        Dictionary<int, int> indexToFactionId;
        /// <summary>
        /// The owner row shown when the system was selected. An edit writes the owner only once
        /// another row is picked, so an owner with no row (an inactive faction) is kept.
        /// </summary>
        int ownerRowAtSelect;

        [Header("Form elements")]
        public InputField nameField;
        public InputField xPosField;
        public InputField yPosField;
        public InputField sizeField;
        public Toggle visibleField;
        public Toggle usableField;
        public Toggle spawnField;
        public Toggle buildStationField;
        public GBDropdown spaceField;
        public TextMeshProUGUI missionField;
        public Button setStartButton;
        public GBDropdown itemOwnerField;
        public TextMeshProUGUI populateItemsField;
        public GameObject deleteButton;
        public GameObject deleteButtonConfirm;
        public GameObject deleteButtonCancel;
        public GameObject cannotDeleteMessage;

        public LocationEffectFormItem locationEffectFormItemTemplate;
        /// <summary>
        /// Holds one row for each entry of LocationEffect.list, created in Start from the template.
        /// </summary>
        public List<LocationEffectFormItem> locationEffectFormItems = new List<LocationEffectFormItem>();

        void Start()
        {
            // The template stays hidden; only its copies appear in the form.
            locationEffectFormItemTemplate.gameObject.SetActive(false);

            paths = new Paths();
            nothingSelectedMessage.SetActive(true);

            // The options hold SpaceData prefab names in the order of SpaceData.list. A row's text
            // is how formChangeDelegate and getSpaceDataOption map between rows and SpaceData.
            spaceField.options = new List<TMP_Dropdown.OptionData>();
            List<SpaceData> spaceList = SpaceData.list.Values.ToList<SpaceData>();
            for (int i = 0; i < spaceList.Count; i++)
            {
                spaceField.options.Add(new TMP_Dropdown.OptionData(spaceList[i].prefabName));
            }

            foreach (KeyValuePair<string, LocationEffect> item in LocationEffect.list)
            {
                LocationEffectFormItem instance = UIController.createFromTemplate<LocationEffectFormItem>(locationEffectFormItemTemplate.gameObject, true, true);
                instance.init(item.Value);
                locationEffectFormItems.Add(instance);
            }

            // GetComponentsInChildren skips controls under an inactive object. The container is
            // therefore shown only while the listeners are wired, then hidden again until a system
            // is selected.
            formContainer.SetActive(true);
            addEventsToForm();
            formContainer.SetActive(false);
        }

        void OnEnable()
        {
            // The map is loaded anew on each enable, so no system of the last one stays selected.
            starSystem = null;
            formContainer.SetActive(false);
            nothingSelectedMessage.SetActive(true);
            // Rebuilt here rather than in Start, so the rows follow the factions in the current
            // state each time the editor is shown.
            itemOwnerField.options = new List<TMP_Dropdown.OptionData>();
            indexToFactionId = new Dictionary<int, int>();
            // Rows are numbered over active factions only. For example, factions with ids 3, 5 and
            // 8, where 5 is inactive, give row 0 to id 3 and row 1 to id 8.
            for (int i = 0; i < starmapEditorManager.state.factionStates.factionDataCollection.factions.Count; i++)
            {
                if (starmapEditorManager.state.factionStates.factionDataCollection.factions[i].active)
                {
                    indexToFactionId.Add(itemOwnerField.options.Count, starmapEditorManager.state.factionStates.factionDataCollection.factions[i].factionId);
                    itemOwnerField.options.Add(new TMP_Dropdown.OptionData(starmapEditorManager.state.factionStates.factionDataCollection.factions[i].name));
                }
            }
        }

        void addEventsToForm()
        {
            if (!_formEventsAdded)
            {
                // Every control's listener calls the same formChangeDelegate, so a change to any
                // one field writes back the whole form.
                InputField[] inputFields = formContainer.GetComponentsInChildren<InputField>();
                foreach (InputField item in inputFields)
                {
                    item.onValueChanged.AddListener(delegate { formChangeDelegate(); });
                }

                Toggle[] toggles = formContainer.GetComponentsInChildren<Toggle>();
                foreach (Toggle item in toggles)
                {
                    item.onValueChanged.AddListener(delegate { formChangeDelegate(); });
                }

                GBDropdown[] dropdowns = formContainer.GetComponentsInChildren<GBDropdown>();
                foreach (GBDropdown item in dropdowns)
                {
                    item.onValueChanged.AddListener(delegate { formChangeDelegate(); });
                }

                _formEventsAdded = true;
            }
        }

        /// <summary>
        /// Writes every field back at once. A position or size field holding no number, for example
        /// while it is retyped, keeps the system's value.
        /// </summary>
        public void formChangeDelegate()
        {
            // Skips the write when nothing is selected, or while SelectStarSystem is filling the
            // fields.
            if (starSystem != null && !_formIsBeingManaged)
            {
                starSystem.name = nameField.text;
                // For example, an emptied x field keeps the old x, while y is still taken from its
                // own field.
                starSystem.coords = new Vector2(float.TryParse(xPosField.text, out float x) ? x : starSystem.coords.x, float.TryParse(yPosField.text, out float y) ? y : starSystem.coords.y);
                starSystem.mapSize = float.TryParse(sizeField.text, out float size) ? size : starSystem.mapSize;
                starSystem.isVisibleOnStarmap = visibleField.isOn;
                starSystem.isUsable = usableField.isOn;
                starSystem.shipsCanSpawnHere = spawnField.isOn;
                starSystem.canBuildStationHere = buildStationField.isOn;
                // The row's text is a prefab name, so the SpaceData is looked up again by that
                // name.
                starSystem.spaceData = GameDataGlobal.find<SpaceData>(spaceField.options[spaceField.value].text);
                // Example: a system owned by an inactive faction has no matching row, so the
                // dropdown keeps an old row. Renaming the system then leaves the owner as it was;
                // only picking another row writes that row's faction id. After that, -1 makes
                // every later change write the owner.
                if (itemOwnerField.value != ownerRowAtSelect)
                {
                    starSystem.populateItemsOwnerId = indexToFactionId[itemOwnerField.value];
                    ownerRowAtSelect = -1;
                }
                // Brings locationEffects in line with the checkboxes: a checked effect is added if
                // absent and an unchecked one is removed if present, so repeated calls add no
                // duplicate.
                for (int i = 0; i < locationEffectFormItems.Count; i++)
                {
                    if (locationEffectFormItems[i].checkBox.isOn)
                    {
                        if (!starSystem.locationEffects.Contains(locationEffectFormItems[i].locationEffect))
                        {
                            starSystem.locationEffects.Add(locationEffectFormItems[i].locationEffect);
                        }
                    }
                    else
                    {
                        if (starSystem.locationEffects.Contains(locationEffectFormItems[i].locationEffect))
                        {
                            starSystem.locationEffects.Remove(locationEffectFormItems[i].locationEffect);
                        }
                    }
                }
                // Marks the file as unsaved, then redraws the system along with its hub's state
                // and link lines.
                starmapEditorManager.setFileDirty(true);
                starMapUI.updateStarSystem(starSystem);
                starMapUI.findHub(starSystem).updateState();
                starMapUI.findHub(starSystem).updateLinkLines();
            }
        }

        public void OnPointerDownDelegate(PointerEventData data)
        {
            // Only logs the call.
            Debug.Log("OnPointerDownDelegate called.");
        }

        #region IDataDisplayer implementations
        public void PrimaryAction(object item)
        {
            // A null item clears the selection; an item of any type other than StarSystem throws
            // InvalidCastException.
            SelectStarSystem((StarSystem)item);
        }

        /// <summary>
        /// Null is "nothing selected": it forgets the system, hides the form, shows the
        /// nothing-selected message and clears the highlight.
        /// </summary>
        public void SelectStarSystem(StarSystem newStarSystem)
        {
            if (newStarSystem != null)
            {
                // Resetting the delete buttons first means a confirm shown for the previous system
                // is not left open for this one.
                resetDeleteButtons();
                formContainer.SetActive(true);
                nothingSelectedMessage.SetActive(false);
                // Raised before any field is assigned, since each assignment fires its change
                // listener, and lowered only after the last field is set.
                _formIsBeingManaged = true;
                starSystem = newStarSystem;
                nameField.text = newStarSystem.name;
                xPosField.text = newStarSystem.coords.x.ToString();
                yPosField.text = newStarSystem.coords.y.ToString();
                sizeField.text = newStarSystem.mapSize.ToString();
                visibleField.isOn = newStarSystem.isVisibleOnStarmap;
                usableField.isOn = newStarSystem.isUsable;
                spawnField.isOn = newStarSystem.shipsCanSpawnHere;
                buildStationField.isOn = newStarSystem.canBuildStationHere;
                // getSpaceDataOption returns row 0 when no option matches the system's space.
                spaceField.value = getSpaceDataOption(starSystem.spaceData);
                if (newStarSystem.missionData != null)
                {
                    missionField.text = newStarSystem.missionData.refName;
                }
                else
                {
                    missionField.text = "[none]";
                }
                // The button is disabled only when this system is already the start.
                if (starmapEditorManager.getStart() == newStarSystem)
                {
                    setStartButton.interactable = false;
                }
                else
                {
                    setStartButton.interactable = true;
                }
                // Selects the row of the faction that owns the populate items; with no matching
                // row, the dropdown keeps the row it showed before.
                foreach (KeyValuePair<int, int> item in indexToFactionId)
                {
                    if (item.Value == newStarSystem.populateItemsOwnerId)
                    {
                        itemOwnerField.value = item.Key;
                    }
                }
                // Taken after the match, so an unmatched owner is compared against the leftover
                // row.
                ownerRowAtSelect = itemOwnerField.value;
                // The count is one per ship, since recieveFleetData stores each ship as its own
                // entry.
                populateItemsField.text = "Edit... (" + newStarSystem.populateItems.Count.ToString() + " ships)";
                for (int i = 0; i < locationEffectFormItems.Count; i++)
                {
                    locationEffectFormItems[i].checkBox.isOn = starSystem.locationEffects.Contains(locationEffectFormItems[i].locationEffect);
                }
                // From here on, field changes come from the user and are written back.
                _formIsBeingManaged = false;
                starMapUI.highlightStarSystem(starSystem);
            }
            else
            {
                starSystem = null;
                formContainer.SetActive(false);
                nothingSelectedMessage.SetActive(true);
                starMapUI.highlightStarSystem(null);
            }
        }

        public void setStart()
        {
            // The refresh re-runs SelectStarSystem, which now finds this system is the start and
            // disables the set-start button.
            starmapEditorManager.setStart(starSystem);
            starmapEditorManager.setFileDirty(true);
            refreshSelectedHub();
        }

        public int getSpaceDataOption(SpaceData spaceData)
        {
            // Returns the first row whose text equals the prefab name, or 0 if none does; a null
            // spaceData throws NullReferenceException.
            for (int i = 0; i < spaceField.options.Count; i++)
            {
                if (spaceField.options[i].text == spaceData.prefabName)
                {
                    return i;
                }
            }
            return 0;
        }

        public void loadHandler()
        {
            // The local paths map hides the field of the same name. Its "Custom missions" folder
            // is created if missing, so the load box has a folder to open.
            Dictionary<string, string> paths = this.paths.getMissionPaths(true);
            Directory.CreateDirectory(paths["Custom missions"]);
            // The filter offers only files ending in MissionData's extension.
            loadBoxController.init("Load mission", paths["Custom missions"], this, "*." + MissionData.extension, paths);
        }

        public void receiveLoadedFile(FileInfo file)
        {
            // Only the first JSON object loaded from the file becomes the mission; a file that
            // yields none throws at dataList[0].
            List<Defective.JSON.JSONObject> dataList = GameData.load<MissionData>(file);
            MissionData missionData = new MissionData();
            missionData.parse(dataList[0]);
            missionField.text = missionData.refName;
            starSystem.missionData = missionData;
            starmapEditorManager.setFileDirty(true);
        }

        public void clearMission()
        {
            // Uses the same "[none]" text that SelectStarSystem shows for a system without a
            // mission.
            missionField.text = "[none]";
            starSystem.missionData = null;
            starmapEditorManager.setFileDirty(true);
        }

        public StarSystem getSelectedStarSystem()
        {
            return starSystem;
        }

        public void refreshSelectedHub()
        {
            // Re-reads the form from the selected system; with none selected, it hides the form
            // and clears the highlight.
            SelectStarSystem(starSystem);
        }

        /// <summary>
        /// Clicking another system toggles a link with it; clicking the selected system only
        /// redraws it. With nothing selected it does nothing.
        /// </summary>
        public void secondaryAction(StarSystem actionStarSystem)
        {
            if (starSystem == null)
            {
                return;
            }
            //Create or destroy a link
            if (starSystem != actionStarSystem)
            {
                // Works as a toggle: an existing link is removed from the drawn links and then
                // from the system, and a missing link is added. The file is marked dirty only when
                // a link changed.
                if (!starSystem.links.Contains(actionStarSystem))
                {
                    starSystem.AddLink(actionStarSystem);
                }
                else
                {
                    starMapUI.links.remove(starSystem, actionStarSystem);
                    starSystem.RemoveLink(actionStarSystem);
                }
                starmapEditorManager.setFileDirty(true);
            }
            // Runs even when the selected system itself was clicked; that changes nothing but
            // redraws the system.
            starMapUI.updateStarSystem(starSystem);
        }

        public void CheckDeleteIsSafe()
        {
            // A system still referenced in the campaign package shows the cannot-delete message;
            // otherwise the confirm and cancel buttons replace the delete button.
            StarmapCheck starmapCheck = new StarmapCheck();
            if (starmapCheck.StarSystemIsReferenced(starSystem.refName, starmapEditorManager.editorLauncherManager.campaignPackage))
            {
                showCannotDelete();
                return;
            }
            showDeleteConfirm();
        }

        public void showCannotDelete()
        {
            deleteButton.SetActive(true);
            deleteButtonConfirm.SetActive(false);
            deleteButtonCancel.SetActive(false);
            cannotDeleteMessage.SetActive(true);
        }

        public void showDeleteConfirm()
        {
            deleteButton.SetActive(false);
            deleteButtonConfirm.SetActive(true);
            deleteButtonCancel.SetActive(true);
            cannotDeleteMessage.SetActive(false);
        }

        /// <summary>
        /// Idle state: only the delete button shows, with no confirm, cancel or message.
        /// </summary>
        public void resetDeleteButtons()
        {
            deleteButton.SetActive(true);
            deleteButtonConfirm.SetActive(false);
            deleteButtonCancel.SetActive(false);
            cannotDeleteMessage.SetActive(false);
        }


        public void deleteSelectedHub()
        {
            resetDeleteButtons();
            // Deleted before SelectStarSystem(null) clears starSystem, because this call still
            // needs it.
            starmapEditorManager.deleteStarSystem(starSystem);

            SelectStarSystem(null);
            starmapEditorManager.setFileDirty(true);
        }

        public void receiveSaveFilename(string fullName)
        {
        }

        public void registerChange()
        {
            starmapEditorManager.setFileDirty(true);
        }

        #endregion

        #region IFleetRequester implementation
        public void fleetEditorButtonClickHandler()
        {
            // Opens the fleet editor on the selected system's populateItems, with this controller
            // as the requester.
            fleetEditorController.init("Edit starting fleet", this, starSystem.populateItems);
        }

        public void receiveLoadedFile(AssetBundleFileInfo file)
        {
        }

        public void receiveLoadedFile(DirectoryInfo file)
        {
        }

        public void recieveFleetData(ItemGroupData ships)
        {
            // Replaces the list and expands each group into one entry per ship: a group of preset
            // A with count 3 adds A three times, and a count of 0 adds nothing.
            starSystem.populateItems = new List<ShipPresetData>();
            for (int i = 0; i < ships.items.Count; i++)
            {
                for (int j = 0; j < ships.items[i].count; j++)
                {
                    starSystem.populateItems.Add(ships.items[i].shipPresetData);
                }
            }
            populateItemsField.text = "Edit... (" + starSystem.populateItems.Count.ToString() + " ships)";
            starmapEditorManager.setFileDirty(true);
        }

        public List<StarFleet> getSelectedFleets()
        {
            // Always returns a new, empty list.
            return new List<StarFleet>();
        }
        #endregion

        public void PointerEnterHub(StarSystem starSystem)
        {
        }

        public void PointerExitHub(StarSystem starSystem)
        {
        }

        //end class
    }
}
