using JALNERO.Core.DFScript.Common;

namespace JALNERO.Core.DFScript.Missions.Conditions
{
    /// <summary>
    /// Base of the mission condition classes, each named &lt;Type&gt;Condition and deriving from
    /// this class directly.
    /// </summary>
    public abstract class BaseMissionCondition : BaseCondition
    {
    }
}
