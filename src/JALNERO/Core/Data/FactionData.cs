/*
 * Holds a campaign's factions; getActiveFactions filters lazily, so each enumeration reads the
 * current list and active flags.
 */
using System.Collections.Generic;
using System.Linq;

namespace JALNERO.Core.Data
{
    /// <summary>The factions of a campaign.</summary>
    public class FactionData : GameData
    {
        public List<Faction> factions = new List<Faction>();

        public IEnumerable<Faction> getActiveFactions()
        {
            return factions.Where(f => f.active);
        }
    }
}
