/*
 * Checks mission item groups and reports each problem as a ValidationError in a returned list
 * instead of throwing. validate runs the per-group checks on one group and joins their results,
 * emptiness first and then name. validateGroup checks the collection as a whole.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Editors.UI.Common.Validation;

namespace JALNERO.Editors.Mission.Validation {
    public class ItemGroupValidator {
        public List<ValidationError> validate(ItemGroupData missionItemGroup) {
            List<ValidationError> itemGroupErrors = new List<ValidationError>();
            itemGroupErrors.AddRange(itemGroupIsNotEmptyCheck(missionItemGroup));
            itemGroupErrors.AddRange(itemGroupHasNameCheck(missionItemGroup));

            return itemGroupErrors;
        }

        public List<ValidationError> itemGroupIsNotEmptyCheck(ItemGroupData missionItemGroup) {
            List<ValidationError> errors = new List<ValidationError>();
            // A group with zero items gets one ItemGroupError, and that error carries the group
            // itself as its subject.
            if (missionItemGroup.items.Count == 0) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.ItemGroupError, missionItemGroup, "Item group does not contain any items."));
            }
            return errors;
        }

        public List<ValidationError> itemGroupHasNameCheck(ItemGroupData missionItemGroup) {
            List<ValidationError> errors = new List<ValidationError>();
            // Trimming first makes a name of only spaces, such as "   ", count as blank. A group
            // that is both empty and unnamed therefore yields two errors, in that order.
            if (missionItemGroup.displayName.Trim() == "") {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.ItemGroupError, missionItemGroup, "Item group does not have a display name."));
            }
            return errors;
        }

        public List<ValidationError> validateGroup(List<ItemGroupData> itemGroups) {
            List<ValidationError> errors = new List<ValidationError>();
            errors.AddRange(itemGroupAtLeastOneExistsCheck(itemGroups));
            return errors;
        }

        private List<ValidationError> itemGroupAtLeastOneExistsCheck(List<ItemGroupData> itemGroups) {
            List<ValidationError> errors = new List<ValidationError>();
            // The subject is null because the error concerns the whole list rather than any one
            // group. A list with one or more groups passes.
            if (itemGroups.Count == 0) {
                errors.Add(new ValidationError(ValidationError.ErrorCodes.ItemGroupError, null, "No item groups have been created. There should be least one item group."));
            }
            return errors;
        }
    }
}
