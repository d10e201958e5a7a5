using System.Collections.Generic;

namespace JALNERO.Core.DFScript.Missions.Conditions
{
    /// <summary>
    /// Base of the mission condition classes, each named &lt;Type&gt;Condition and deriving from
    /// this class directly. A condition class describes the fields of an objective or trigger.
    /// </summary>
    public abstract class BaseMissionCondition
    {
        /// <summary>True when the condition must be watched from the start of the mission.</summary>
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
