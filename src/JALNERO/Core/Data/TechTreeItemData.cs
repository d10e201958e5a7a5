using System.Collections.Generic;
using JALNERO.Core.Attributes;

namespace JALNERO.Core.Data
{
    /// <summary>One place in a tech tree: a tech on a row (treeLevel), or an empty spacer.</summary>
    public class TechTreeItemData : GameData
    {
        /// <summary>The tech; null for a spacer.</summary>
        [ExposeInEditor]
        public GameDataTechUnlockReference techReference;
        /// <summary>Researched from the start.</summary>
        [ExposeInEditor]
        public bool unlocked;
        public int treeLevel;
        public bool isSpacer;
        /// <summary>Prefab names of the techs on the row above that lead to this one.</summary>
        public List<string> parentItems = new List<string>();
    }
}
