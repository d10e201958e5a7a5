using System.Collections.Generic;
using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;

namespace JALNERO.Core.DFScript.Missions.Conditions
{
    /// <summary>Met when count ships of the hulls, owned by the factions, have been destroyed.</summary>
    public class HullsDestroyedCondition : BaseMissionCondition
    {
        [ExposeInEditor, MapsToParameter]
        public List<ShipDataReference> hulls;

        [ExposeInEditor, MapsToParameter]
        public List<FactionReference> factions;

        [ExposeInEditor, MapsToParameter]
        public int count = 1;
    }
}
