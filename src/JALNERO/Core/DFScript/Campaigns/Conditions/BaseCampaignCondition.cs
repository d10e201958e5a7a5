using JALNERO.Core.DFScript.Common;

namespace JALNERO.Core.DFScript.Campaigns.Conditions
{
    /// <summary>
    /// Base of the campaign condition classes, each named &lt;Type&gt;Condition and deriving from
    /// this class directly.
    /// </summary>
    public abstract class BaseCampaignCondition : BaseCondition
    {
    }
}
