/*
 * Reward row for award types that unlock a single item: turrets for BlockbusterAward, ships for
 * BlueprintAward and modules for ModuleAward. init builds a dropdown of every unlockable item of
 * the reward's type, and configure then shows the stored choice. Picking an entry writes that
 * item's prefab name into the reward and runs configure again. The dropdown index and
 * optionsToObjects line up one to one, and index 0 stands for no item and an empty prefab name.
 */
using System.Collections.Generic;
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static JALNERO.Core.Data.MissionData;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public class BlueprintRewardListItem : BaseRewardListItem
    {

        public GBDropdown blueprintDropDown;
        public Image thumbnailImage;

        List<GameDataLootable> optionsToObjects = new List<GameDataLootable>();

        void Start()
        {
            // Every selection change goes through onChange, which stores the choice and refreshes
            // the row.
            blueprintDropDown.onValueChanged.AddListener((int a) =>
            {
                onChange();
            });
        }

        public override void configure()
        {
            base.configure();
			if (missionRewardData.rewardPrefabName == "")
            {
                thumbnailImage.gameObject.SetActive(false);
                blueprintDropDown.value = 0;
            }
            else
            {
                thumbnailImage.gameObject.SetActive(true);

                if (missionRewardData.rewardType == AwardFactory.AwardType.BlockbusterAward)
				{
					TurretData itemData = GameDataGlobal.find<TurretData>(missionRewardData.rewardPrefabName);
					thumbnailImage.sprite = itemData.largeIcon;
					// IndexOf finds the item's dropdown index in the list built by
					// populateOptions, so that list must be filled before configure runs.
					blueprintDropDown.value = optionsToObjects.IndexOf(itemData);
				}
                else if (missionRewardData.rewardType == AwardFactory.AwardType.BlueprintAward)
				{
					ShipData shipData = GameDataGlobal.find<ShipData>(missionRewardData.rewardPrefabName);
                    thumbnailImage.sprite = shipData.renderedSprite;
					blueprintDropDown.value = optionsToObjects.IndexOf(shipData);
				}

                else if (missionRewardData.rewardType == AwardFactory.AwardType.ModuleAward)
				{
					ModuleData moduleData = GameDataGlobal.find<ModuleData>(missionRewardData.rewardPrefabName);
					thumbnailImage.sprite = moduleData.icon;
					blueprintDropDown.value = optionsToObjects.IndexOf(moduleData);
				}

            }



            // Tells editor listeners that the mission's data changed after each refresh.
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData, null, true);
        }





        public void onChange()
        {
            if (blueprintDropDown.value == 0)
            {
                missionRewardData.rewardPrefabName = "";
            }
            else
            {
                if (missionRewardData.rewardType == AwardFactory.AwardType.BlockbusterAward)
                {
                    // The cast matches the list built for this reward type. For example, with
                    // turrets A and B unlockable the list is [null, A, B], and index 2 stores B's
                    // prefab name.
                    TurretData itemData = (TurretData)optionsToObjects[blueprintDropDown.value];
                    missionRewardData.rewardPrefabName = itemData.prefabName;
                }
                else if (missionRewardData.rewardType == AwardFactory.AwardType.BlueprintAward)
                {
                    ShipData itemData = (ShipData)optionsToObjects[blueprintDropDown.value];
                    missionRewardData.rewardPrefabName = itemData.prefabName;

                }
                else if (missionRewardData.rewardType == AwardFactory.AwardType.ModuleAward)
                {
                    ModuleData itemData = (ModuleData)optionsToObjects[blueprintDropDown.value];
                    missionRewardData.rewardPrefabName = itemData.prefabName;

                }
            }
            configure();

        }
        

        public override void init(MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {

            this.missionRewardData = missionRewardData;

            this.rewardsListController = rewardsListController;
            // Options are built before configure because configure looks up the stored item's
            // index in them.
            populateOptions();
            initObjectiveSelector(missionRewardData, rewardsListController);


            configure();
        }


        void populateOptions()
        {
            //build options, send to form
            List<GameDataLootable> options = new List<GameDataLootable>();

            // Only entries whose canBeUnlocked flag is set are offered; any other award type
            // leaves the list empty, giving just the none entry.
            if (missionRewardData.rewardType == AwardFactory.AwardType.BlockbusterAward)
            {
                foreach (KeyValuePair<string,TurretData> activeTurret in TurretData.list)
                {
                    if (activeTurret.Value.canBeUnlocked)
					{
                        options.Add(activeTurret.Value);
                    }
                    

                }
            }
			else if (missionRewardData.rewardType == AwardFactory.AwardType.BlueprintAward)
			{
				foreach (KeyValuePair<string, ShipData> activeShip in ShipData.list)
				{
					if (activeShip.Value.canBeUnlocked)
					{
						options.Add(activeShip.Value);
					}
						
				}
			}

            
            else if (missionRewardData.rewardType == AwardFactory.AwardType.ModuleAward)
            {
                foreach (KeyValuePair<string, ModuleData> activeModule in ModuleData.list)
                {
                    if (activeModule.Value.canBeUnlocked)
                    {
                        options.Add(activeModule.Value);
                    }
                    

                }
            }

            List<string> labels = new List<string>();
            // Clearing first keeps the two lists aligned when options are rebuilt; the null slot
            // pairs with the none label.
            optionsToObjects.Clear();
            labels.Add("<none selected>");
            optionsToObjects.Add(null);
            for (int i = 0; i < options.Count; i++)
            {
                labels.Add(options[i].displayName);
                optionsToObjects.Add(options[i]);
			}
            blueprintDropDown.options.Clear();
            blueprintDropDown.AddOptions(labels);






        }

    }
}
