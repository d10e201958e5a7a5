/*
 * Checks mission timers. validate runs only the display-name check on each timer, and
 * validateGroup returns an empty list.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Editors.UI.Common.Validation;

namespace JALNERO.Editors.Mission.Validation {
    public class TimerValidator {
        public List<ValidationError> validate(MissionData.MissionTimerData timer) {
            List<ValidationError> timerErrors = new List<ValidationError>();
            timerErrors.AddRange(timerNameExistCheck(timer));

            return timerErrors;
        }
        
        private List<ValidationError> timerNameExistCheck(MissionData.MissionTimerData timer) {
            List<ValidationError> errors = new List<ValidationError>();
            // A name of only whitespace trims to length 0 and is reported as MissingInfo with the
            // timer as subject. A null name throws at Trim here, and MissionValidator catches that
            // as an Unknown error for its timer section.
            if (timer.displayName.Trim().Length == 0) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.MissingInfo, timer, "Timer is missing a display name."));
            }
            return errors;
        }

        public List<ValidationError> validateGroup(List<MissionData.MissionTimerData> timers) {
            List<ValidationError> errors = new List<ValidationError>();
            return errors;
        }
    }
}
