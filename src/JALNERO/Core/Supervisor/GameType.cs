namespace JALNERO.Core.Supervisor
{
    /// <summary>What kind of match the game starts.</summary>
    public enum GameType
    {
        /// <summary>A game of a campaign.</summary>
        Game,
        /// <summary>A quick test of a scene, started by the scene itself.</summary>
        QUICKTEST
    }
}
