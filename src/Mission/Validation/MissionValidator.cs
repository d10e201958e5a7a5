/*
 * Validates a whole mission by running one section for each part of MissionData (star system,
 * objectives, item groups, triggers, timers, commands, rewards and startup state) and gathering
 * every ValidationError into one list. Each list section builds the matching per-type validator
 * and validates the elements in order; most sections then add that validator's whole-list checks.
 * validate wraps each section in its own try/catch, so a failure in one section becomes a single
 * Unknown error and the remaining sections still run. The order of the result follows the order of
 * the sections in validate.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.UI.Common.Validation;

namespace JALNERO.Editors.Mission.Validation {
    public class MissionValidator {
        public List<ValidationError> validate(MissionData missionData) {
            List<ValidationError> missionErrors = new List<ValidationError>();

            // Each try block catches any exception and turns it into an Unknown error, with the
            // mission as subject and the exception text in the message. For example, if objectives
            // is null, the objectives section fails on objectives.Count and the startup section
            // fails the same way. That gives two Unknown errors, while item groups, triggers and
            // the rest are still checked.
            try {
                missionErrors.AddRange(validateMissionData(missionData));
            } catch (Exception ex) {
                missionErrors.Add(new ValidationError(ValidationError.ErrorCodes.Unknown, missionData, "ERROR when validating mission data. Exception: " + ex));
            }

            try {
                missionErrors.AddRange(validateObjectives(missionData.objectives));
            } catch (Exception ex) {
                missionErrors.Add(new ValidationError(ValidationError.ErrorCodes.Unknown, missionData, "ERROR when validating Objectives. Exception: " + ex));
            }

            try {
                missionErrors.AddRange(validateItemGroups(missionData.itemGroups));
            } catch (Exception ex) {
                missionErrors.Add(new ValidationError(ValidationError.ErrorCodes.Unknown, missionData, "ERROR when validating Item Groups. Exception: " + ex));
            }

            try {
                missionErrors.AddRange(validateTriggers(missionData.triggers));
            } catch (Exception ex) {
                missionErrors.Add(new ValidationError(ValidationError.ErrorCodes.Unknown, missionData, "ERROR when validating Triggers. Exception: " + ex));
            }

            try {
                missionErrors.AddRange(validateTimers(missionData.missionTimers));
            } catch (Exception ex) {
                missionErrors.Add(new ValidationError(ValidationError.ErrorCodes.Unknown, missionData, "ERROR when validating Timers. Exception: " + ex));
            }

            try {
                missionErrors.AddRange(validateCommands(missionData.commands));
            } catch (Exception ex) {
                missionErrors.Add(new ValidationError(ValidationError.ErrorCodes.Unknown, missionData, "ERROR when validating Commands. Exception: " + ex));
            }

            try {
                missionErrors.AddRange(validateRewards(missionData.rewards));
            } catch (Exception ex) {
                missionErrors.Add(new ValidationError(ValidationError.ErrorCodes.Unknown, missionData, "ERROR when validating Rewards. Exception: " + ex));
            }

            try {
                // Startup is checked last and takes both lists, because one active objective or
                // one active trigger is enough to satisfy it.
                missionErrors.AddRange(validateStartup(missionData.objectives, missionData.triggers));
            } catch (Exception ex) {
                missionErrors.Add(new ValidationError(ValidationError.ErrorCodes.Unknown, missionData, "ERROR when validating startup. Exception: " + ex));
            }

            return missionErrors;
        }

        public List<ValidationError> validateObjectives(List<DFScriptController.ObjectiveData> objectives) {
            List<ValidationError> errors = new List<ValidationError>();

            ObjectiveValidator objectiveValidator = new ObjectiveValidator();

            // Errors for single elements come first, in list order, and the whole-list checks are
            // appended after them.
            for (int i = 0; i < objectives.Count; i++) {
                errors.AddRange(objectiveValidator.validate(objectives[i]));
            }

            errors.AddRange(objectiveValidator.validateGroup(objectives));
            return errors;
        }

        public List<ValidationError> validateItemGroups(List<ItemGroupData> itemGroups) {
            List<ValidationError> errors = new List<ValidationError>();

            ItemGroupValidator itemGroupValidator = new ItemGroupValidator();

            for (int i = 0; i < itemGroups.Count; i++) {
                errors.AddRange(itemGroupValidator.validate(itemGroups[i]));
            }

            // With no item groups the loop adds nothing, and validateGroup adds its single "no
            // item groups" error.
            errors.AddRange(itemGroupValidator.validateGroup(itemGroups));
            return errors;
        }

        public List<ValidationError> validateTriggers(List<DFScriptController.TriggerData> triggers) {
            List<ValidationError> errors = new List<ValidationError>();

            TriggerValidator triggerValidator = new TriggerValidator();

            for (int i = 0; i < triggers.Count; i++) {
                errors.AddRange(triggerValidator.validate(triggers[i]));
            }

            errors.AddRange(triggerValidator.validateGroup(triggers));
            return errors;
        }
        
        public List<ValidationError> validateTimers(List<MissionData.MissionTimerData> timers) {
            List<ValidationError> errors = new List<ValidationError>();

            TimerValidator timerValidator = new TimerValidator();

            for (int i = 0; i < timers.Count; i++) {
                errors.AddRange(timerValidator.validate(timers[i]));
            }

            errors.AddRange(timerValidator.validateGroup(timers));
            return errors;
        }

        public List<ValidationError> validateCommands(List<DFScriptController.CommandData> commands) {
            List<ValidationError> errors = new List<ValidationError>();

            CommandValidator commandValidator = new CommandValidator();

            // Each command goes through CommandValidator.validate in list order, and its errors
            // are appended as returned.
            for (int i = 0; i < commands.Count; i++) {
                errors.AddRange(commandValidator.validate(commands[i]));
            }

            return errors;
        }
        
        public List<ValidationError> validateRewards(List<MissionData.MissionRewardData> rewards) {
            List<ValidationError> errors = new List<ValidationError>();

            RewardValidator rewardValidator = new RewardValidator();

            for (int i = 0; i < rewards.Count; i++) {
                errors.AddRange(rewardValidator.validate(rewards[i]));
            }
            
            // The whole-list reward checks run only after every single reward has been checked.
            errors.AddRange(rewardValidator.validateGroup(rewards));

            return errors;
        }

        private List<ValidationError> validateMissionData(MissionData missionData) {
            List<ValidationError> errors = new List<ValidationError>();

            // Only an exactly empty string is reported, because there is no Trim here and a value
            // made of spaces passes. The error has no subject object, so its message points the
            // user to MISSION DETAILS instead.
            if (missionData.starSystem == "") {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.MissionDataError, null, "No star system has been selected. Select a star system in MISSION DETAILS."));
            }

            return errors;
        }

        private List<ValidationError> validateStartup(List<DFScriptController.ObjectiveData> objectives, List<DFScriptController.TriggerData> triggers) {
            List<ValidationError> errors = new List<ValidationError>();

            // The loops do not stop early and only raise the flag, so the result is the same
            // whichever item is active. Example: with no objectives and two triggers, one of them
            // active at start, no error is added. With both lists empty, one Nodes error is added.
            bool activeAtStartExists = false;
            for (int i = 0; i < objectives.Count; i++) {
                if (objectives[i].activeAtStart) {
                    activeAtStartExists = true;
                }
            }
            for (int i = 0; i < triggers.Count; i++) {
                if (triggers[i].activeAtStart) {
                    activeAtStartExists = true;
                }
            }

            if (!activeAtStartExists) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.Nodes, null, "No objectives/truggers are active at start. At least one objective/trigger should be active at the start of a mission."));
            }

            return errors;
        }
    }
}
