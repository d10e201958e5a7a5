/*
 * Builds and maintains the editor rows for a mission's rewards. Start hides the row templates and
 * fills the add dropdown with award type names. init binds a mission and rebuilds one row per
 * existing reward, the add button creates a reward of the selected type along with its row, and
 * rows call removeReward to drop both themselves and their reward. These methods keep
 * missionData.rewards and rewardListItems in step.
 */
using System.Collections.Generic;
using System.Linq;
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;
using static JALNERO.Core.Data.MissionData;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
	public class RewardsListController : MonoBehaviour
	{

		public List<BaseRewardListItem> rewardListItems = new List<BaseRewardListItem>();

		public GameObject resourceRewardTemplate;
		public GameObject researchRewardTemplate;
		public GameObject protomatterRewardTemplate;
		public GameObject shipRewardTemplate;
		public GameObject blueprintRewardTemplate;

		public GameObject addRewardButtonContainer;

		public MissionData missionData;
		public Dropdown addRewardDropDown;



		void Start()
		{
			// The templates only serve as sources for addRewardEditor and are hidden from the
			// list.
			resourceRewardTemplate.SetActive(false);
			researchRewardTemplate.SetActive(false);
			protomatterRewardTemplate.SetActive(false);
			shipRewardTemplate.SetActive(false);
			blueprintRewardTemplate.SetActive(false);


			List<string> opts = new List<string>();
			foreach (AwardFactory.AwardType award in System.Enum.GetValues(typeof(AwardFactory.AwardType)).Cast<AwardFactory.AwardType>())
			{
				string at = award.ToString();
				// Random is left out, so dropdown indexes do not match enum values and the choice
				// is read back by name.
				if (at != "Random")
				{
					opts.Add(at);
				}

			}

			addRewardDropDown.AddOptions(opts);


		}

		public void init(MissionData missionData)
		{

			this.missionData = missionData;


			// Rows from a previously bound mission are destroyed before rebuilding, so calling
			// init again does not duplicate rows.
			for (int i = 0; i < rewardListItems.Count; i++)
			{
				Destroy(rewardListItems[i].gameObject);
			}


			rewardListItems.Clear();

			for (int i = 0; i < missionData.rewards.Count; i++)
			{
				addRewardEditor(missionData.rewards[i]);
			}



		}

		public void addRewardButtonClick()
		{
			MissionRewardData mRewardData = new MissionRewardData();
			// Parses the selected label back into the enum; this works because every label is an
			// enum name.
			mRewardData.rewardType = (AwardFactory.AwardType)System.Enum.Parse(typeof(AwardFactory.AwardType), addRewardDropDown.options[addRewardDropDown.value].text);


			missionData.rewards.Add(mRewardData);
			addRewardEditor(mRewardData);
		}


		BaseRewardListItem addRewardEditor(MissionRewardData mr)
		{

			GameObject template = null;

			// Blockbuster, blueprint and module awards share one template, and the row's init
			// tells them apart by rewardType.
			switch (mr.rewardType)
			{
				case AwardFactory.AwardType.BlockbusterAward:
				case AwardFactory.AwardType.BlueprintAward:
				case AwardFactory.AwardType.ModuleAward:
					template = blueprintRewardTemplate;
					break;

				case AwardFactory.AwardType.ResourcesAward:
					template = resourceRewardTemplate;
					break;


				case AwardFactory.AwardType.ResearchAward:
					template = researchRewardTemplate;
					break;

				case AwardFactory.AwardType.ProtomatterAward:
					template = protomatterRewardTemplate;
					break;

				case AwardFactory.AwardType.ShipAward:
					template = shipRewardTemplate;
					break;
			}



			GameObject go = UIController.createFromTemplate(template, true, true);
			BaseRewardListItem item = go.GetComponent<BaseRewardListItem>();


			item.init(mr, this);


			rewardListItems.Add(item);
			// Keeps the add-reward controls below the newest row.
			addRewardButtonContainer.transform.SetAsLastSibling();
			return item;

		}






		public void removeReward(BaseRewardListItem itm)
		{
			rewardListItems.Remove(itm);
			Destroy(itm.gameObject);
			missionData.rewards.Remove(itm.missionRewardData);
			Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(missionData, null, true);
		}





	}
}
