using System.Collections.Generic;

namespace JALNERO.Core.DFScript.Common
{
    /// <summary>
    /// Base of the mission and campaign condition bases. A condition class describes the fields of
    /// an objective or trigger.
    /// </summary>
    public abstract class BaseCondition
    {
        /// <summary>True when the condition must be watched from the start of the mission or campaign.</summary>
        public virtual bool isAlwaysActiveAtStart()
        {
            return false;
        }

        /// <summary>Fields and event lists of the objective or trigger that do not apply to this condition.</summary>
        public virtual List<string> getFieldsToHide()
        {
            return new List<string>();
        }
    }
}
