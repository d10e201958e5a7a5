/*
 * Checks mission objectives. validate runs the single name check on one objective. validateGroup,
 * which runs after all objectives have been checked, adds no errors.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.UI.Common.Validation;

namespace JALNERO.Editors.Mission.Validation {
    public class ObjectiveValidator {
        public List<ValidationError> validate(DFScriptController.ObjectiveData objective) {
            List<ValidationError> objectiveErrors = new List<ValidationError>();
            objectiveErrors.AddRange(objectiveNameExistCheck(objective));

            return objectiveErrors;
        }


        private List<ValidationError> objectiveNameExistCheck(DFScriptController.ObjectiveData objective) {
            List<ValidationError> errors = new List<ValidationError>();
            // Trimming before the length test makes a name of only whitespace count as missing.
            // The error uses MissingInfo and carries the objective as its subject.
            if (objective.displayName.Trim().Length == 0) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, objective, "Objective is missing a display name."));
            }
            return errors;
        }

        public List<ValidationError> validateGroup(List<DFScriptController.ObjectiveData> objectives) {
            List<ValidationError> errors = new List<ValidationError>();
            return errors;
        }
    }
}
