using System.Collections.Generic;

namespace JALNERO.Core.DFScript.Campaigns.Conditions
{
    /// <summary>
    /// Base of the campaign condition classes, each named &lt;Type&gt;Condition and deriving from
    /// this class directly.
    /// </summary>
    public abstract class BaseCampaignCondition
    {
        /// <summary>True when the condition must be watched from the start of the campaign.</summary>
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
