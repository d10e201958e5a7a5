/*
 * Edits one star system's launch override in the mission play settings by showing the system name
 * and a ship count, and letting the user replace the system's fleet. init must run first to bind
 * the override record. The edit button hides the play settings panel and gives the fleet editor
 * that record's ship list. The editor returns the result through recieveFleetData, which rebuilds
 * the list, marks the file dirty and shows the panel again.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFEditor;
using static JALNERO.Core.Data.StarmapData;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;
using JALNERO.UI.Animation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649


namespace JALNERO.Editors.UI.Mission.Play
{
    public class LocationSettingsController : MonoBehaviour, IFleetRequester
    {

        public PlaySettingsController playSettingsController;
        public FleetEditorController fleetEditorController;



        /// <summary>
        /// Override record bound by init; the fleet button reads its populateItems and
        /// recieveFleetData replaces them.
        /// </summary>
        LaunchOverridesData.StarSystemOverrideData starSystemOverrideData;

		#region Form Elements
		[Header("Form elements")]
		public TextPrinter locationNameField;
		public TextPrinter locationFleetField;
		#endregion

        public void init(StarSystemData starSystemData, LaunchOverridesData.StarSystemOverrideData starSystemOverrideData)
        {
            this.starSystemOverrideData = starSystemOverrideData;
            locationNameField.text = starSystemData.displayName;
            locationFleetField.text = "Edit... (" + starSystemOverrideData.populateItems.Count + " ships)";
            Debug.Log("INIT");


        }


        public void starSystemFleetEditorButtonClickHandler()
        {

            playSettingsController.gameObject.SetActive(false);
            fleetEditorController.init("Edit location fleet", this, starSystemOverrideData.populateItems, singleMode: false);
        }

        public void recieveFleetData(Core.Data.ItemGroupData ships)
        {

            // A fresh list is built, so the override ends up holding exactly the returned ships in
            // their returned order, e.g. three ships give "Edit... (3 ships)".
            starSystemOverrideData.populateItems = new List<ShipPresetData>();

            for (int i = 0; i < ships.items.Count; i++)
            {
                starSystemOverrideData.populateItems.Add(ships.items[i].shipPresetData);
			}

			locationFleetField.text = "Edit... (" + starSystemOverrideData.populateItems.Count + " ships)";
            playSettingsController.missionDataEditorController.missionEditorManager.setFileDirty(true);

            playSettingsController.gameObject.SetActive(true);
        }

	}
}
