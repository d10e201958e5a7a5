namespace JALNERO.Core.Common.DropAwards
{
    /// <summary>Makes the awards the game hands out.</summary>
    public class AwardFactory
    {
        public enum AwardType
        {
            /// <summary>Unlocks a turret (TurretData).</summary>
            BlockbusterAward,
            /// <summary>Unlocks a hull (ShipData).</summary>
            BlueprintAward,
            /// <summary>Unlocks a module (ModuleData).</summary>
            ModuleAward,
            ResourcesAward,
            ResearchAward,
            ProtomatterAward,
            /// <summary>Gives a ship (a ShipPresetData).</summary>
            ShipAward,
            /// <summary>Picked by the game; not offered in the editor.</summary>
            Random
        }
    }
}
