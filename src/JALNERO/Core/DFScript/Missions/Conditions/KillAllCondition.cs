using System.Collections.Generic;
using JALNERO.Core.Attributes;
using JALNERO.Core.Data;

namespace JALNERO.Core.DFScript.Missions.Conditions
{
    /// <summary>Met when every ship of the item groups has been destroyed.</summary>
    public class KillAllCondition : BaseMissionCondition
    {
        /// <summary>Kept in the objective's or trigger's own itemGroups.</summary>
        [ExposeInEditor, EditorFieldName]
        public List<ItemGroupData> itemGroups;
    }
}
