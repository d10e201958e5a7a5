using System.Collections.Generic;

namespace JALNERO.Core.Data.GameState.StateData
{
    /// <summary>The techs one faction has.</summary>
    public class TechFactionData
    {
        public int factionId;
        public List<TechLevelData> levelData = new List<TechLevelData>();
    }

    /// <summary>One tech of a faction, by the tech's prefab name.</summary>
    public class TechLevelData
    {
        public string techPrefabName;
        public int level = 1;
    }
}
