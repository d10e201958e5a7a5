/*
 * Checks a faction collection: each unique faction type, meaning every enum value above zero, must
 * have exactly one active faction. Any exception thrown while counting is caught in validate and
 * turned into a single UnknownError entry, so the caller only ever gets a list.
 */
using System;
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Utilities.Validation;
using JALNERO.Editors.UI.Common.Validation;

namespace JALNERO.Editors.Mission.Validation
{
    public class FactionCollectionValidator
    {
        public List<ValidationError> validate(FactionData factionData)
        {
            List<ValidationError> errors = new List<ValidationError>();

            try
            {
                errors.AddRange(validateCollectionData(factionData));
            }
            catch (Exception e)
            {
                errors.Add(new ValidationError((ValidationError.ErrorCodes)ValidatorCommon.ErrorCodes.UnknownError,
                    factionData, "ERROR when validating faction collection data. Exception: " + e, false));
            }
            
            return errors;
        }

        private List<ValidationError> validateCollectionData(FactionData factionData)
        {
            List<ValidationError> errors = new List<ValidationError>();

            var factionCount = new Dictionary<FactionUniqueType, int>();

            // Counters start at zero for each FactionUniqueType value greater than zero, so a type
            // with no active faction still reports an error.
            foreach (int q in Enum.GetValues(typeof(JALNERO.Core.Data.FactionUniqueType)))
            {
                if(q>0){
                    factionCount.Add((FactionUniqueType)q, 0);
                }                
            }

            for (int i = 0; i < factionData.factions.Count; i++)
            {
                if(factionData.factions[i].uniqueType != FactionUniqueType.None && factionData.factions[i].active){
                    factionCount[factionData.factions[i].uniqueType]++;
                }
            }

            // A count of 0 or of 2 or more both fail. For example, two active factions of one type
            // give a count of 2 and one error. These errors carry no source object, only the
            // message naming the type.
            foreach(var pair in factionCount){
                if(pair.Value != 1){
                    errors.Add(new ValidationError((ValidationError.ErrorCodes)ValidatorCommon.ErrorCodes.InvalidFormat,
                        null, "There must be one active faction of type '" + pair.Key + "'.", false));
                }
            }

            return errors;
        }
    }
}
