using System.Collections.Generic;
using JALNERO.Core.Attributes;
using JALNERO.Core.Data;

namespace JALNERO.Core.DFScript.Missions.Conditions
{
    /// <summary>Met when count ships of the item groups have been destroyed.</summary>
    public class ShipDestroyedCondition : BaseMissionCondition
    {
        /// <summary>Kept in the objective's or trigger's own itemGroups.</summary>
        [ExposeInEditor, EditorFieldName]
        public List<ItemGroupData> itemGroups;

        [ExposeInEditor, MapsToParameter]
        public int count = 1;
    }
}
