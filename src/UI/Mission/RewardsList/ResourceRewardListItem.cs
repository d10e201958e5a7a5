/*
 * Reward row for a resource amount. Typing edits the reward's integer value, and configure shows
 * that value in the field and notifies editor listeners that the mission's data changed.
 */
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static JALNERO.Core.Data.MissionData;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public class ResourceRewardListItem : BaseRewardListItem
    {

        public InputField resourceAmount;

        void Start()
        {

            //fire on value change as each letter typed in
            resourceAmount.onValueChanged.AddListener((string str) =>
            {
                onChange();
            });
            




        }

        public override void configure()
        {
            base.configure();

            resourceAmount.text = missionRewardData.value.ToString();
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData, null, true);
        }





        public void onChange()
        {


			int amount;
			// Non-integer text such as an empty field or "5k" keeps the previous value. "010"
			// parses to 10, and configure then shows "10".
			if (int.TryParse(resourceAmount.text, out amount))
			{
				missionRewardData.value = amount;
				configure();
			}

        }
        

        public override void init(MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {

            this.missionRewardData = missionRewardData;

            this.rewardsListController = rewardsListController;
            // The data is bound before configure, since configure reads the reward and the owning
            // list.
            initObjectiveSelector(missionRewardData, rewardsListController);


            configure();
        }



    }
}
