/*
 * Reward row for a protomatter amount. The input field edits the reward's integer value, and
 * configure writes that value back into the field and tells editor listeners that the mission
 * changed.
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
    public class ProtomatterRewardListItem : BaseRewardListItem
    {

        public InputField protomatterAmount;

        void Start()
        {

            //fire on value change as each letter typed in
            protomatterAmount.onValueChanged.AddListener((string str) =>
            {
                onChange();
            });
            




        }

        public override void configure()
        {
            base.configure();
            protomatterAmount.text = missionRewardData.value.ToString();
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData, null, true);
        }





        public void onChange()
        {
			int amount;
			// Text that is not a whole number, such as an empty field or "12a", leaves the value
			// untouched. "007" is stored as 7, and configure then rewrites the field as "7".
			if (int.TryParse(protomatterAmount.text, out amount))
			{
				missionRewardData.value = amount;
				configure();
			}

        }
        

        public override void init(MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {

            this.missionRewardData = missionRewardData;

            this.rewardsListController = rewardsListController;
            // The data is bound before configure, which reads both the reward and the list.
            initObjectiveSelector(missionRewardData, rewardsListController);


            configure();
        }



    }
}
