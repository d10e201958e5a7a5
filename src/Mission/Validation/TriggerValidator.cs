/*
 * Holds the trigger checks that MissionValidator calls. Both validate and validateGroup return new
 * empty lists, so the trigger section adds no errors of its own.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.UI.Common.Validation;

namespace JALNERO.Editors.Mission.Validation {
    public class TriggerValidator {
        public List<ValidationError> validate(DFScriptController.TriggerData trigger) {
            List<ValidationError> triggerErrors = new List<ValidationError>();

            // The list is returned without running any check, so every trigger yields no errors
            // here.
            return triggerErrors;
        }
        
        private List<ValidationError> triggerNameExistCheck(DFScriptController.TriggerData trigger) {
            List<ValidationError> errors = new List<ValidationError>();
            if (trigger.displayName.Trim().Length == 0) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, trigger, "Trigger is missing a display name. This isn't displayed in the game, but recommended for your reference."));
            }
            return errors;
        }

        public List<ValidationError> validateGroup(List<DFScriptController.TriggerData> triggers) {
            List<ValidationError> errors = new List<ValidationError>();
            return errors;
        }
    }
}
