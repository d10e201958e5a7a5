namespace JALNERO.Core.Data
{
    /// <summary>Content a faction can own and unlock through tech or rewards: ships, turrets and modules.</summary>
    public class GameDataLootable : GameDataGlobal, IGameDataTechUnlock
    {
        /// <summary>Whether a mission can award it.</summary>
        public bool canBeUnlocked;
        public bool visibleOnTechTree;

        public string getDisplayName()
        {
            return displayName;
        }

        public bool getVisibleOnTechTree()
        {
            return visibleOnTechTree;
        }
    }
}
