using System.Linq;
using JALNERO.Core.Data;

namespace JALNERO.Core.GameState
{
    /// <summary>The factions of a game.</summary>
    public class FactionStates
    {
        public FactionData factionDataCollection;

        public FactionStates(FactionData factionDataCollection)
        {
            this.factionDataCollection = factionDataCollection;
        }

        /// <summary>The active faction the local player plays, or null when there is none.</summary>
        public Faction localPlayerFaction
        {
            get { return factionDataCollection.getActiveFactions().FirstOrDefault(f => f.uniqueType == FactionUniqueType.Player); }
        }
    }
}
