using JALNERO;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.UI;
using JALNERO.UI.Animation;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static JALNERO.Core.Data.ItemGroupData;

namespace JALNERO.Editors.UI.Fleet
{
    // A single ship row in a ship editor
    public class Ship : MonoBehaviour
    {
        public ItemData missionItemData;

        public GameObject slotTemplate;

        public Dropdown shipDropDown;

        public Image shipImage;

        public List<ShipData> optionNameMapping;

        public List<ShipSlot> shipSlots;

        private FleetEditorController fleetEditorController;
        private bool useCounter = false;

        public GameObject countContainer;
        public InputField countField;

        public GameObject deleteButton;

        private bool allowLoadoutEdit = true;

        public GameObject slotsList;

        private bool includeFighters = false;
        private bool includeStations = true;

        private ShipData _selectedShipData;

        // Because this class is not a controller, we actually need to set this in awake
        void Awake()
        {
            slotTemplate.SetActive(false);
        }


        
        /**
         * Initialize the ship row
         * @param fleetEditorController the fleet editor controller which this ship is a part of
         * @param incomingMissionItemData The incoming ship data if we are loading one in for later editing
         * @param useCounter if true the user is allowed to add the same ship multiple times in the editor, counter defaults to null which means we do not use it
         * @param singleMode if true only allow one ship to be added
         * @param allowLoadoutEdit if true allow editing of loadouts
         * @param includeFighters if true, allow fighters to be added to this loadout table
         * @param includeStations if true, allow stations to be selected in this row
         **/
        public void init(FleetEditorController fleetEditorController, ItemData incomingMissionItemData = null, bool useCounter = false, bool singleMode = false, bool allowLoadoutEdit = true, bool includeFighters = false, bool includeStations = true)
        {
            // Remove all previously existing events
            shipDropDown.onValueChanged.RemoveAllListeners();

            this.useCounter = useCounter;

            this.fleetEditorController = fleetEditorController;
            this.allowLoadoutEdit = allowLoadoutEdit;
            this.includeFighters = includeFighters;
            this.includeStations = includeStations;

            // Uses includeFighters and includeStations, so those must be assigned above before
            // this call.
            this.optionNameMapping = getShipList();

            List<string> optionNames = new List<string>();

            // Recreated without destroying earlier slot objects, so calling init twice on one row
            // leaves the old slots in the scene.
            shipSlots = new List<ShipSlot>();

            for (int i = 0; i < optionNameMapping.Count; i++) {
                
                optionNames.Add(optionNameMapping[i].displayName);
                // Select first item
                if (i == 0 && incomingMissionItemData == null) {
                    // A new row defaults to the first listed ship. With an empty list, nothing is
                    // selected and missionItemData stays as it was.
                    configureForm(optionNameMapping[i]);
                }
                
            }

            shipDropDown.options.Clear();
            shipDropDown.AddOptions(optionNames);

            // Configure UI if we are loading a ship in and not starting fresh
            if (incomingMissionItemData != null) {
                // This must run after the options are added, because configureForm sets the
                // dropdown value as an index into them.
                configureForm(incomingMissionItemData);
            }

            // Set appropriate UI elements to be active
            if (!useCounter) {
                countContainer.SetActive(false);
            } else {
                countContainer.SetActive(true);
            }

            if (singleMode) {
                deleteButton.SetActive(false);
            }
            else {
                deleteButton.SetActive(true);
            }

            slotsList.SetActive(allowLoadoutEdit);

            // Added last so none of the setup above triggers it.
            shipDropDown.onValueChanged.AddListener(delegate {
                shipDropDownChangeHandler();
            });
        }

        /** When the ship in the dropdwon changes, configure the form with UI and data for that new ship
         **/
        public void shipDropDownChangeHandler() {
            // Use the value as an index for optionNameMapping to find our desired data
            configureForm(optionNameMapping[shipDropDown.value]);
        }

        /** If the count changes object for the ship row and whether it is being used, change the state
         * @param value the new value for what count is being set to
         **/
        public void countChangeHandler(string value) {
            int number = 0;
            if (int.TryParse(value, out number)) {
                // Stations are held to a count of 1. Zero or negative input becomes 1, and text
                // that does not parse also resets to 1.
                if (number <= 0 || (getSelectedShipData() != null && getSelectedShipData().isStation)) {
                    //Has to be at least 1
                    number = 1;
                }

                missionItemData.count = number;
                countField.text = number.ToString();
                Debug.Log("New count: " + missionItemData.count);
            } else {
                missionItemData.count = 1;
                countField.text = "1";
            }


        }

        /** Configure the form with pre-serialized ship data
         **/
        private void configureForm(ItemData incomingMissionItemData) {
            _selectedShipData = JALNERO.Core.Data.GameDataGlobal.find<ShipData>(incomingMissionItemData.shipPresetData.shipPrefabName);
            this.shipImage.sprite = _selectedShipData.renderedSprite;
            this.missionItemData = incomingMissionItemData;
            countField.text = incomingMissionItemData.count.ToString();

            // IndexOf returns -1 if the ship is not in this row's options, for example a fighter
            // when fighters are excluded, and that value is passed to the dropdown.
            shipDropDown.value = optionNameMapping.IndexOf(JALNERO.Core.Data.GameDataGlobal.find<ShipData>(incomingMissionItemData.shipPresetData.shipPrefabName));

            if(allowLoadoutEdit)
                updateSlotList();
        }

        /** Configure the form UI and data to reflect the ship data that was selected
         * @param sd the new ShipData object that the user has now selected
         **/
        public void configureForm(ShipData sd)
        {
            _selectedShipData = sd;
            this.shipImage.sprite = _selectedShipData.renderedSprite;

            // The default loadout is cloned so slot edits never change the ShipData's shared
            // default.
            ShipPresetData temporaryPresetData = _selectedShipData.defaultLoadout.shipPresetData.Clone();
            temporaryPresetData.shipPrefabName = _selectedShipData.prefabName;

            missionItemData = new ItemData();
            missionItemData.shipPresetData = temporaryPresetData;
            // A new selection resets the count to 1 in the text only. missionItemData.count keeps
            // the new ItemData's default until countChangeHandler runs.
            countField.text = "1";

            if (allowLoadoutEdit)
                updateSlotList();
        }

        /** Update the UI list of child objects for the slot list (turrets and modules)
         **/
        private void updateSlotList() {
            ShipData shipData = GameDataGlobal.find<ShipData>(missionItemData.shipPresetData.shipPrefabName);
            int slotCount = shipData.slots.Count;

            // The slots from the previous ship are destroyed so switching ships never keeps
            // another hull's slots.
            for(int j = 0; j < shipSlots.Count; j++) {
                Destroy(shipSlots[j].gameObject);
            }

            shipSlots.Clear();

            ShipSlot loopSlot = null;
            for (int i = 0; i < slotCount; i++) {

                // Slots are not parented here, so they are assumed to be placed by
                // createFromTemplate relative to the template.
                loopSlot = UIController.createFromTemplate(slotTemplate, true, true).GetComponent<ShipSlot>();

                loopSlot.init(shipData.slots[i], this);
                shipSlots.Add(loopSlot);
                
            }

            // If we have fighters in the hangar, add those slots next
            for (int j = 0; j < shipData.hangerCapacity; j++) {
                loopSlot = UIController.createFromTemplate(slotTemplate, true, true).GetComponent<ShipSlot>();
                // Hangar slots use their own index from 0 to hangerCapacity minus 1. They are
                // stored by hangarSlot, so they never collide with turret or module port numbers.
                loopSlot.init(new ShipData.Slot { subsystemType = SubsystemTypes.Hangar, slotId = j }, this);
                shipSlots.Add(loopSlot);
            }
        }

        // ************************ Below has methods for setting turret fields for the mission item on specific slots

        public void setTurret(int slotId, string prefabName) {
            bool found = false;
            for (int i = 0; i < missionItemData.shipPresetData.turrets.Count; i++) {
                // Every turret with this port gets the new prefab; a new one is added only when
                // none match.
                if (missionItemData.shipPresetData.turrets[i].port == slotId) {
                    found = true;
                    missionItemData.shipPresetData.turrets[i].turretPrefabName = prefabName;
                }
            }

            if (!found) // Create a new one
            {
                ShipPresetData.ShipPresetTurret newData = new ShipPresetData.ShipPresetTurret();
                newData.turretPrefabName = prefabName;
                newData.port = slotId;
                missionItemData.shipPresetData.turrets.Add(newData);
            }
        }

        public void clearTurret(int slotId) {
            // Only the last turret matching this port is removed. Clearing an empty port does
            // nothing.
            int foundIndex = 0;
            bool found = false;
            for (int i = 0; i < missionItemData.shipPresetData.turrets.Count; i++) {
                if (missionItemData.shipPresetData.turrets[i].port == slotId) {
                    found = true;
                    foundIndex = i;
                }
            }

            if (found) {
                missionItemData.shipPresetData.turrets.RemoveAt(foundIndex);
            }
        }

        // ************************ Below has methods for setting module fields for the mission item on specific slots
        public void setModule(int slotId, string prefabName) {
            bool found = false;
            for (int i = 0; i < missionItemData.shipPresetData.modules.Count; i++) {
                if (missionItemData.shipPresetData.modules[i].port == slotId) {
                    found = true;
                    missionItemData.shipPresetData.modules[i].modulePrefabName = prefabName;
                }
            }

            if (!found) // Create a new one
            {
                ShipPresetData.ShipPresetModule newData = new ShipPresetData.ShipPresetModule();
                newData.modulePrefabName = prefabName;
                newData.port = slotId;
                missionItemData.shipPresetData.modules.Add(newData);
            }
        }

        public void clearModule(int slotId) {
            int foundIndex = 0;
            bool found = false;
            for (int i = 0; i < missionItemData.shipPresetData.modules.Count; i++) {
                if (missionItemData.shipPresetData.modules[i].port == slotId) {
                    found = true;
                    foundIndex = i;
                }
            }

            if (found) {
                missionItemData.shipPresetData.modules.RemoveAt(foundIndex);
            }
        }

        // ************************ Below has methods for setting fighter fields for the mission item on specific hangar slots
        public void setFighter(int slotId, string prefabName) {
            bool found = false;
            for (int i = 0; i < missionItemData.shipPresetData.fighters.Count; i++) {
                if (missionItemData.shipPresetData.fighters[i].hangarSlot == slotId) {
                    found = true;
                    missionItemData.shipPresetData.fighters[i].fighterPrefabName = prefabName;
                }
            }

            if (!found) // Create a new one
            {
                ShipPresetData.ShipPresetFighter newData = new ShipPresetData.ShipPresetFighter();
                newData.fighterPrefabName = prefabName;
                newData.hangarSlot = slotId;
                missionItemData.shipPresetData.fighters.Add(newData);
            }
        }

        public void clearFighter(int slotId) {
            int foundIndex = 0;
            bool found = false;
            for (int i = 0; i < missionItemData.shipPresetData.fighters.Count; i++) {
                if (missionItemData.shipPresetData.fighters[i].hangarSlot == slotId) {
                    found = true;
                    foundIndex = i;
                }
            }

            if (found) {
                missionItemData.shipPresetData.fighters.RemoveAt(foundIndex);
            }
        }

        /** Get the list of ships that are allowed in this fleet ship editor (types of ships only, this isn't per-fleet)
         * @return the list ShipData objects representing the players available ships in this fleet editor
         **/
        public List<ShipData> getShipList() {

            List<ShipData> allShipData = new List<ShipData>();

            // we want all ship weight classes!
            List<WeightClass> allowedWeightClasses = new List<WeightClass> { WeightClass.Small, WeightClass.Medium, WeightClass.Civilian, WeightClass.Large, WeightClass.Extreme };

            if(includeFighters) {
                allowedWeightClasses.Add(WeightClass.Fighter);
            }

            foreach (KeyValuePair<string, ShipData> data in ShipData.list) {
                // Jump gates are never listed, and fighters are listed only when includeFighters
                // is set.
                if (allowedWeightClasses.Contains(data.Value.weightClass) && !data.Value.isJumpGate)
                {
                    if (data.Value.isStation && !includeStations) {
                        // skip if we don't want stations but this is a station
                    }
                    else {
                        allShipData.Add(data.Value);
                    }
                }
            }

            return allShipData;
        }

        /** Get the built ShipPresetData object based on the current form, meant to be used to build into an ItemGroupData
         * @return the ShipPresetData object built by this Ship object
         **/
        public ShipPresetData getShipPresetData() {
            return missionItemData.shipPresetData;
        }

        public ItemData getMissionItemData() {
            return missionItemData;
        }

        //Tells the parent to delete this ship object
        public void deleteButtonClickHandler() {
            fleetEditorController.removeShip(this);
        }

        public ShipData getSelectedShipData() {
            return _selectedShipData;
        }
    }
}
