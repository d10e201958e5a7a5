using System;
using JALNERO.Core.Data.DFScript;

namespace JALNERO.Core.DFScript.Common
{
    /// <summary>Completes new objectives and triggers from their condition class.</summary>
    public static class ConditionInfo
    {
        /// <summary>
        /// Gives the item a refName if it has none, and every parameter it lacks the default value
        /// of the condition class found through conditionsPool.
        /// </summary>
        public static void fillUnspecifiedFields(DFScriptController.ConditionData data, string conditionsPool)
        {
            if (string.IsNullOrEmpty(data.refName))
            {
                data.refName = Guid.NewGuid().ToString("N");
            }
            CommandInfo.fillParameters(data.parameterData, Type.GetType(string.Format(conditionsPool, data.conditionType)));
        }
    }
}
