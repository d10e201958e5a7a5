using System.Collections.Generic;
using JALNERO.Core.Attributes;

namespace JALNERO.Core.Data
{
    /// <summary>One faction slot of a campaign.</summary>
    public class Faction : GameData
    {
        [ExposeInEditor]
        public int factionId;
        [ExposeInEditor]
        public string name = "";
        /// <summary>Only active factions take part in the campaign.</summary>
        [ExposeInEditor]
        public bool active;
        [ExposeInEditor]
        public FactionUniqueType uniqueType;
        /// <summary>The factions this one is at war with.</summary>
        [ExposeInEditor]
        public List<FactionReference> enemies = new List<FactionReference>();

        public Faction() { }

        public Faction(int factionId)
        {
            this.factionId = factionId;
        }

        public bool hasEnemy(int factionId)
        {
            return enemies.Exists(e => e.factionId == factionId);
        }
    }
}
