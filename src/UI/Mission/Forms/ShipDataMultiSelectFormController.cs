/*
 * A form element for a list of preferred ships, shown as a button whose label gives the count. The
 * button opens the shared fleet editor with this form as requester and the current ship
 * references. recieveFleetData turns the ships of the ItemGroupData it receives into references by
 * prefab name, stores them through setValue and fires the value-changed event.
 */
using System.Collections.Generic;

using TMPro;
using UnityEngine;

using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Editors.UI.Fleet;


namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ShipDataMultiSelectFormController : BaseFormElement, IFleetRequester
    {
        public TextMeshProUGUI formName;
        public TextMeshProUGUI requestButtonLabel;

        [Header("External")]
        public FleetEditorController fleetEditorController;

        private List<ShipDataReference> shipData = new List<ShipDataReference>();

        public void Awake()
        {

        }

        public List<ShipDataReference> getValue()
        {
            return shipData;
        }

        public void selectShipsButtonHandler()
        {
            fleetEditorController.init("Edit preferred ships",
            this, shipData, false, false, false, false, true, true);
        }

        public void recieveFleetData(ItemGroupData ships)
        {
            List < ShipDataReference > newData = new List<ShipDataReference>();

            for (int i = 0; i < ships.items.Count; i++)
            {
                ShipDataReference shipData = new ShipDataReference();
                shipData.shipDataPrefabName = ships.items[i].shipPresetData.shipPrefabName;
                newData.Add(shipData);
            }

            setValue(newData);
            fireValueChangedEvent();
        }

        public void setValue(List<ShipDataReference> shipData)
        {
            this.shipData = shipData;
            // Stores the given list itself, not a copy. Example: three references give the label
            // "Select... (3 ships)".
            requestButtonLabel.text = "Select... (" + shipData.Count.ToString() + " ships)";
        }
    }
}
