using System.Collections.Generic;
using JALNERO.Core.Attributes;
using JALNERO.Core.Data;

namespace JALNERO.Core.DFScript.Campaigns.Conditions
{
    /// <summary>Met when all the missions are complete.</summary>
    public class MissionsCompleteCondition : BaseCampaignCondition
    {
        [ExposeInEditor, MapsToParameter, EditorFieldName]
        public List<MissionData> missions;
    }
}
