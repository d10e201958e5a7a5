namespace JALNERO.Core.GameState
{
    /// <summary>The options a new game starts with.</summary>
    public class GameOptions
    {
        /// <summary>Where the player's fleet starts.</summary>
        public enum StartLocation
        {
            /// <summary>In the star map's starting system.</summary>
            MapStart,
            /// <summary>In the system the campaign names.</summary>
            SpecificSystem,
            /// <summary>In the system picked for the game, as a test run from the editor does.</summary>
            Picked
        }
    }
}
