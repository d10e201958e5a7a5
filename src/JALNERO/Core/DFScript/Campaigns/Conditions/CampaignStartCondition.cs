using System.Collections.Generic;

namespace JALNERO.Core.DFScript.Campaigns.Conditions
{
    /// <summary>Met once, when the campaign starts.</summary>
    public class CampaignStartCondition : BaseCampaignCondition
    {
        public override bool isAlwaysActiveAtStart()
        {
            return true;
        }

        /// <summary>The start cannot fail.</summary>
        public override List<string> getFieldsToHide()
        {
            return new List<string> { "onFail" };
        }
    }
}
