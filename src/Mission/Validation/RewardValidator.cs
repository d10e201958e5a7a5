/*
 * Checks mission rewards by award type. validate picks one check from the reward's rewardType and
 * returns that check's errors, and each check reads only the field its type relies on.
 * validateGroup runs after every reward has been validated and always returns an empty list.
 */
using System.Collections.Generic;
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.Data;
using JALNERO.Editors.UI.Common.Validation;

namespace JALNERO.Editors.Mission.Validation {
    public class RewardValidator {
        public List<ValidationError> validate(MissionData.MissionRewardData reward) {
            List<ValidationError> rewardErrors = new List<ValidationError>();

            // A reward type that has no case here falls out of the switch, which has no default,
            // so it produces no errors.
            switch (reward.rewardType) {
                // Blueprint, turret (Blockbuster) and module awards all need a prefab name, so they
                // share one check and one message.
                case AwardFactory.AwardType.BlueprintAward:
                    rewardErrors.AddRange(blueprintExistCheck(reward));
                    break;
                case AwardFactory.AwardType.BlockbusterAward:
                    rewardErrors.AddRange(blueprintExistCheck(reward));
                    break;
                case AwardFactory.AwardType.ModuleAward:
                    rewardErrors.AddRange(blueprintExistCheck(reward));
                    break;
                case AwardFactory.AwardType.ResourcesAward:
                    rewardErrors.AddRange(resourceExistCheck(reward));
                    break;
                case AwardFactory.AwardType.ShipAward:
                    rewardErrors.AddRange(shipExistCheck(reward));
                    break;
            }

            return rewardErrors;
        }

        private List<ValidationError> blueprintExistCheck(MissionData.MissionRewardData reward) {
            List<ValidationError> errors = new List<ValidationError>();
            // Only rewardPrefabName is read here, so a blank name for turrets or modules also
            // reports a missing blueprint type.
            if (reward.rewardPrefabName.Trim().Length == 0) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.RewardError, reward, "Mission blueprint reward is missing blueprint type."));
            }
            return errors;
        }
        private List<ValidationError> resourceExistCheck(MissionData.MissionRewardData reward) {
            List<ValidationError> errors = new List<ValidationError>();
            // Only a value equal to 0 is reported, and any other value passes this check.
            if (reward.value == 0) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.RewardError, reward, "Mission resource reward is set to zero."));
            }
            return errors;
        }
        private List<ValidationError> shipExistCheck(MissionData.MissionRewardData reward) {
            List<ValidationError> errors = new List<ValidationError>();
            // The ship name is read from the nested shipPresetData and trimmed, so a name made
            // only of whitespace counts as missing. Example: "  " trims to "" and gives one
            // RewardError.
            if (reward.shipPresetData.shipPrefabName.Trim().Length == 0) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.RewardError, reward, "Mission ship reward is missing ship type."));
            }
            return errors;
        }

        /// <summary>
        /// Returns a new empty list, so the caller's AddRange adds nothing.
        /// </summary>
        public List<ValidationError> validateGroup(List<MissionData.MissionRewardData> rewards) {
            List<ValidationError> errors = new List<ValidationError>();
            return errors;
        }
    }
}
