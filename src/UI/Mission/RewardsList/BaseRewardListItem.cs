/*
 * Shared base for one row in the mission rewards list. It holds the bound reward record and the
 * owning list, keeps the show-before toggle and the objective link in step with that record, and
 * hands removal to the list. Subclasses implement init, which must set missionRewardData and
 * rewardsListController before configure runs, because configure and the handlers read both.
 */
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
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
    public abstract class BaseRewardListItem : MonoBehaviour
    {

        public MissionRewardData missionRewardData;
        /// <summary>
        /// Owning list, set by the subclass init; used for removal and to reach the mission's data.
        /// </summary>
        protected RewardsListController rewardsListController;

        public TextMeshProUGUI displayNameText;

        public JALNERO.Editors.UI.Mission.Forms.ObjectiveSelectorController objectiveSelectorController;
        public Toggle showRewardBefore;

        public abstract void init(MissionRewardData missionRewardData, RewardsListController rewardsListController);

        /// <summary>
        /// Pushes stored data into the UI; overrides call it first.
        /// </summary>
        public virtual void configure()
        {
            showRewardBefore.isOn = missionRewardData.showRewardBefore;

        }

        public void removeButtonHandler()
        {
            rewardsListController.removeReward(this);
        }




        public void initObjectiveSelector(MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {
            objectiveSelectorController.init("Link to objective", rewardsListController.missionData);
            objectiveSelectorController.setValue(missionRewardData.objectiveLink);
        }

        public void objectiveLinkSetHandler()
        {
            DFScriptController.ObjectiveData objectiveLinkData = objectiveSelectorController.getValue<DFScriptController.ObjectiveData>();
            // When no objective is selected, the link is stored as an empty string rather than
            // keeping a stale name.
            if (objectiveLinkData != null)
            {
                missionRewardData.objectiveLink = objectiveLinkData.refName;
            }
            else
            {
                missionRewardData.objectiveLink = "";
            }
            configure();
        }


        public void showRewardBeforeChangeHandler()
        {
            // Writes back only once init has bound a reward record; before that, the toggle change
            // is ignored.
            if (missionRewardData != null)
            {
                missionRewardData.showRewardBefore = showRewardBefore.isOn;
                configure();
            }
        }


    }
}
