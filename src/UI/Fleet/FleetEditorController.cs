using JALNERO;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.UI;
using JALNERO.UI.Animation;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Fleet
{
    /**
     * This object is the controller for the Fleet editor UI.
     **/ 
    public class FleetEditorController : MonoBehaviour
    {
        // List of "Ship" objects, which are essentially UI controllers in themselves and represent one row in the UI to select a ship with client-defined loadouts
        public List<Ship> ships;

        public GameObject fleetEditorUI;

        public GameObject shipTemplate;

        public GameObject addShipButton;
        public GameObject addShipButtonGrid;

        // The parent requesting to edit this fleet
        private IFleetRequester fleetRequester;

        // Configuration settings
        private bool allowLoadoutEdit = true;
        private bool useCounters = false;
        private bool useDisplayName = false;
        private bool includeFighters = false;
        private bool allowMultipleStations = false;

        public InputField displayNameField;
        public TextPrinter title;

        private JALNERO.Core.Data.ItemGroupData missionItemGroupData;

        public GameObject verticalList;
        public GameObject gridList;

        void Awake()
        {
            shipTemplate.SetActive(false);
        }

        /** Overrload of init for existing ships and fleet editor in general to initialize things
         * @param title The title used on the top of the UI
         * @param fleetRequester The parent requesting the edit of this fleet
         * @param existingShips The existing ships for this fleet, can be used to preload the fleet editor, defaults to an empty list otherwise
         * @param useCounters If true, uses counters to allow a ship to appear multiple times in the fleet instead of being limited to one instance per table row, defaults to false
         * @param useDisplayName if true use a display name editor component, defaults to false
         * @param singleMode if true only select a single ship, used when making/editing formations, defaults to false
         * @param allowLoadoutEdit if true, allow editing loadouts of ships, disabled when making formations, defaults to true
         * @param includeFighters if true include fighters as options in this fleet editor, defaults to false
         * @param allowMultipleStations if true allow more than one station, defaults to false
         **/
        public void init(string title, IFleetRequester fleetRequester, List<ShipDataReference> existingShips = null, bool useCounters = false, bool useDisplayName = false, bool singleMode = false, bool allowLoadoutEdit = true, bool includeFighters = false, bool allowMultipleStations = false)
        {
            List<ShipPresetData> tmpShips = new List<ShipPresetData>();
            for(int i = 0; existingShips != null && i < existingShips.Count; i++) {
                ShipPresetData tmpData = new ShipPresetData();
                tmpData.shipPrefabName = existingShips[i].shipDataPrefabName;
                tmpShips.Add(tmpData);
            }
            init(title, fleetRequester, tmpShips, useCounters, useDisplayName, singleMode, allowLoadoutEdit, includeFighters, allowMultipleStations);
        }

        /** Overrload
         * @param title The title used on the top of the UI
         * @param fleetRequester The parent requesting the edit of this fleet
         * @param existingShips The existing ships for this fleet, can be used to preload the fleet editor, defaults to an empty list otherwise
         * @param useCounters If true, uses counters to allow a ship to appear multiple times in the fleet instead of being limited to one instance per table row, defaults to false
         * @param useDisplayName if true use a display name editor component, defaults to false
         * @param singleMode if true only select a single ship, used when making/editing formations, defaults to false
         * @param allowLoadoutEdit if true, allow editing loadouts of ships, disabled when making formations, defaults to true
         * @param includeFighters if true include fighters as options in this fleet editor, defaults to false
         * @param allowMultipleStations if true allow more than one station, defaults to false
         **/
        public void init(string title, IFleetRequester fleetRequester, List<ShipData> existingShips = null, bool useCounters = false, bool useDisplayName = false, bool singleMode = false, bool allowLoadoutEdit = true, bool includeFighters = false, bool allowMultipleStations = false)
        {
            List<ShipPresetData> tmpShips = new List<ShipPresetData>();
            // Only the prefab name carries over, so rows start with an empty loadout, not the
            // ship's own.
            for(int i = 0; existingShips != null && i < existingShips.Count; i++) {
                ShipPresetData tmpData = new ShipPresetData();
                tmpData.shipPrefabName = existingShips[i].prefabName;
                tmpShips.Add(tmpData);
            }
            init(title, fleetRequester, tmpShips, useCounters, useDisplayName, singleMode, allowLoadoutEdit, includeFighters, allowMultipleStations);
        }


        /** Overrload
         * @param title The title used on the top of the UI
         * @param fleetRequester The parent requesting the edit of this fleet
         * @param existingShips The existing ships for this fleet, can be used to preload the fleet editor, defaults to an empty list otherwise
         * @param useCounters If true, uses counters to allow a ship to appear multiple times in the fleet instead of being limited to one instance per table row, defaults to false
         * @param useDisplayName if true use a display name editor component, defaults to false
         * @param singleMode if true only select a single ship, used when making/editing formations, defaults to false
         * @param allowLoadoutEdit if true, allow editing loadouts of ships, disabled when making formations, defaults to true
         * @param includeFighters if true include fighters as options in this fleet editor, defaults to false
         * @param allowMultipleStations if true allow more than one station, defaults to false
         **/
        public void init(string title, IFleetRequester fleetRequester, List<ShipPresetData> existingShips = null, bool useCounters = false, bool useDisplayName = false, bool singleMode = false, bool allowLoadoutEdit = true, bool includeFighters = false, bool allowMultipleStations = false)
        {
            this.useCounters = useCounters;
            this.useDisplayName = useDisplayName; // Currently only used for formations
            // Transform this to an ItemGroupData
            ItemGroupData newItemGroupData = new ItemGroupData();
            // Identical presets, as judged by Matches, are merged into one item with a count. For
            // example, three matching presets become one row with count 3. The first match wins
            // even if a later item also matches.
            for(int i = 0; existingShips != null && i < existingShips.Count; i++) {
                bool found = false;
                for(int j = 0; j < newItemGroupData.items.Count; j++) {
                    if(!found && newItemGroupData.items[j].shipPresetData.Matches(existingShips[i])) {
                        newItemGroupData.items[j].count += 1;

                        found = true;
                    }
                }

                if(!found) { // Add a new item, we did not find a preset data match so this is a new addition
                    ItemGroupData.ItemData newItemData = new ItemGroupData.ItemData();
                    newItemData.shipPresetData = existingShips[i];
                    newItemData.count = 1;
                    newItemGroupData.items.Add(newItemData);
                }
            }
            // useCounters is passed through, but the merged counts are built whether or not
            // counters are shown.
            init(title, fleetRequester, newItemGroupData, useCounters, useDisplayName, singleMode, allowLoadoutEdit, includeFighters, allowMultipleStations);
        }

        /** Overrload
         * @param title The title used on the top of the UI
         * @param fleetRequester The parent requesting the edit of this fleet
         * @param existingShips The existing ships for this fleet, can be used to preload the fleet editor, defaults to an empty list otherwise
         * @param useCounters If true, uses counters to allow a ship to appear multiple times in the fleet instead of being limited to one instance per table row, defaults to false
         * @param useDisplayName if true use a display name editor component, defaults to false
         * @param singleMode if true only select a single ship, used when making/editing formations, defaults to false
         * @param allowLoadoutEdit if true, allow editing loadouts of ships, disabled when making formations, defaults to true
         * @param includeFighters if true include fighters as options in this fleet editor, defaults to false
         * @param allowMultipleStations if true allow more than one station, defaults to false
         **/
        public void init(string title, IFleetRequester fleetRequester, ItemGroupData existingShips = null, bool useCounters = false, bool useDisplayName = false, bool singleMode = false, bool allowLoadoutEdit = true, bool includeFighters = false, bool allowMultipleStations = false)
        {
            // Keeps the caller's object, so submitFleet clears and refills that same instance.
            this.missionItemGroupData = existingShips;
            this.useCounters = useCounters;
            this.useDisplayName = useDisplayName;
            this.allowLoadoutEdit = allowLoadoutEdit;
            this.includeFighters = includeFighters;
            this.allowMultipleStations = allowMultipleStations;

            this.title.setText(title);

            fleetEditorUI.SetActive(true);

            if (this.useDisplayName) {
                displayNameField.gameObject.SetActive(true);
                displayNameField.text = existingShips != null ? existingShips.displayName : "";
            }
            else {
                displayNameField.gameObject.SetActive(false);
            }

            if (ships == null)
            {
                ships = new List<Ship>();
            }
            else
            {
                for(int i = 0; i < ships.Count; i++) {
                    Destroy(ships[i].gameObject);
                }
                ships.Clear();
            }

            

            if(existingShips != null) {
                for(int i = 0; i < existingShips.items.Count; i++) {
                    Ship newShip = UIController.createFromTemplate<Ship>(shipTemplate, true, true);

                    if (allowLoadoutEdit) {
                        newShip.transform.SetParent(verticalList.transform);
                    }
                    else {
                        newShip.transform.SetParent(gridList.transform);
                    }

                    // Preloaded rows always allow stations, whatever allowMultipleStations says,
                    // so a loaded fleet can hold more than one station.
                    newShip.init(this, existingShips.items[i], useCounters, singleMode, allowLoadoutEdit, includeFighters, true);
                    ships.Add(newShip);
                }

                // Keeps the add buttons after the newly added rows in both lists.
                addShipButton.transform.SetAsLastSibling();
                addShipButtonGrid.transform.SetAsLastSibling();
            }

            this.fleetRequester = fleetRequester;

            if (singleMode)
            {
                addShipButton.SetActive(false);
                addShipButtonGrid.SetActive(false);
            }
            else
            {
                addShipButton.SetActive(true);
                addShipButtonGrid.SetActive(true);
            }

            // Only one of these two will ever be used at once, if a formation is being edited, we get the grid list, if a loadout is being edit, we get the vertical list
            if (allowLoadoutEdit) {
                verticalList.SetActive(true);
                gridList.SetActive(false);
            } else {
                verticalList.SetActive(false);
                gridList.SetActive(true);
            }
        }

        /** Is a station present already
         * @return true if a station has been selected already
         **/
        // Used for stations
        public bool StationIsPresent() {
            for (int i = 0; i < ships.Count; i++) {
                // Rows with no selected ship are skipped, not treated as stations.
                if (ships[i].getSelectedShipData() != null && ships[i].getSelectedShipData().isStation) {
                    return true;
                }
            }
            return false;
        }

        /**
         * Add a new ship row in the fleet when the addshipbutton is clicked
         **/
        public void addShipButtonClickHandler()
        {

            Ship newShip = UIController.createFromTemplate<Ship>(shipTemplate, true, true);
            
            if (allowLoadoutEdit)
            {
                newShip.transform.SetParent(verticalList.transform);
            }
            else
            {
                newShip.transform.SetParent(gridList.transform);
            }

            // Stations stay allowed for a new row only when multiples are allowed or none is
            // selected yet. This is checked once when the row is made, so later changes to other
            // rows are not reflected.
            newShip.init(this, null, useCounters, false, allowLoadoutEdit, includeFighters, allowMultipleStations || !StationIsPresent());
            ships.Add(newShip);
            addShipButton.transform.SetAsLastSibling();
            addShipButtonGrid.transform.SetAsLastSibling();
        }

        /** Remove a ship from the lsit
         * @param ship the ship row object to remove
         **/
        public void removeShip(Ship ship)
        {
            // The row is removed from the list before it is destroyed, so submitFleet never reads
            // a destroyed row.
            ships.Remove(ship);
            Destroy(ship.gameObject);
        }

        /** Submit the fleet edited with this fleet UI editor
         **/
        public void submitFleet()
        {
            // Clearing and refilling keeps the caller's object identity. Rows hand in their own
            // ItemData objects, so later row edits still change the submitted data.
            if (missionItemGroupData == null) {
                missionItemGroupData = new ItemGroupData();
            }
            else {
                // Clear out the dictionary so we can re-add it
                missionItemGroupData.items.Clear();
            }

            for(int i = 0; i < ships.Count; i++) {
                // Each row adds one item even if another row has the same preset; duplicate rows
                // are not merged here.
                missionItemGroupData.items.Add(ships[i].getMissionItemData());
            }

            if (useDisplayName)
                missionItemGroupData.displayName = displayNameField.text;

            fleetRequester.recieveFleetData(missionItemGroupData);
            // The requester is called before the change event fires, so listeners see the data
            // after the requester has handled it.
            Service<JALNERO.Editors.Events.EditorEvents>.GetInstance().FireMissionItemGroupDataChange(missionItemGroupData);

            fleetEditorUI.SetActive(false);
        }
    }
}
