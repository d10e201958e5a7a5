using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Campaigns;
using JALNERO.Core.GameState.Stock;
using JALNERO.Core.Starmap;

namespace JALNERO.Core.GameState
{
    /// <summary>The state of a game of a campaign package: its factions, its star map, its campaign and the ships in play.</summary>
    public class State
    {
        public FactionStates factionStates;
        /// <summary>Empty until filled from the package's star map data.</summary>
        public StarMap starMap { get; set; }
        public Campaign campaign { get; set; }
        public List<ShipStock> shipStock = new List<ShipStock>();

        /// <summary>A package without faction data gives a state without factions.</summary>
        public State(CampaignPackage campaignPackage)
        {
            factionStates = new FactionStates(campaignPackage.factionData != null ? campaignPackage.factionData : new FactionData());
            starMap = new StarMap(this);
        }
    }
}
