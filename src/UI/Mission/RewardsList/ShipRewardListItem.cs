/*
 * Reward row that grants one preset ship. It shows the ship's image and name and opens the fleet
 * editor on that single preset. The fleet editor reports back through recieveFleetData, which
 * takes the first returned ship as the new preset and refreshes the row.
 */
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static JALNERO.Core.Data.MissionData;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public class ShipRewardListItem : BaseRewardListItem, IFleetRequester
    {

        public Image thumbnailImage;
        public FleetEditorController fleetEditorController;

		public override void configure()
        {
            base.configure();

            // A reward with no ship yet gets the first entry of ShipData.list written into its
            // data, so the lookup below has a name to find.
            if (missionRewardData.shipPresetData.shipPrefabName == "")
            {
                missionRewardData.shipPresetData.shipPrefabName = ShipData.list.First().Value.prefabName;
            }
            
            
            thumbnailImage.gameObject.SetActive(true);
            ShipData shipData = GameDataGlobal.find<ShipData>(missionRewardData.shipPresetData.shipPrefabName);
            thumbnailImage.sprite = shipData.renderedSprite;
            displayNameText.text = shipData.displayName;
            


            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData, null, true);
        }
        

        public override void init(MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {

            this.missionRewardData = missionRewardData;

            this.rewardsListController = rewardsListController;

            initObjectiveSelector(missionRewardData,rewardsListController);
            configure();
        }




        public void fleetEditorButtonClickHandler()
        {
            for (int i = 0; i < missionRewardData.shipPresetData.turrets.Count; i++)
            {
                Debug.Log(missionRewardData.shipPresetData.turrets[i].turretPrefabName);
            }
            // The editor receives a one-element list holding the current preset, with this row as
            // the requester.
            fleetEditorController.init("Edit ship", this,new List<ShipPresetData>() { missionRewardData.shipPresetData }, false, false, true, true, false, false);
        }



        public void recieveFleetData(ItemGroupData ships)
        {
            // Only the first returned item is kept, matching the single preset sent to the editor.
            missionRewardData.shipPresetData = ships.items[0].shipPresetData;
            configure();
        }

    }
}
