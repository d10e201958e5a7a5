using System.Collections.Generic;

namespace JALNERO.Core.Data
{
    /// <summary>A tech tree of a campaign (one file in its tech tree folder).</summary>
    public class TechTreeData : GameData
    {
        public string description = "";
        /// <summary>Position among the campaign's tech trees.</summary>
        public int order;
        /// <summary>Techs a faction can also gain by salvaging them.</summary>
        public List<GameDataTechUnlockReference> reverseEngineerableTech = new List<GameDataTechUnlockReference>();
        public List<TechTreeItemData> techTreeItems = new List<TechTreeItemData>();
    }
}
