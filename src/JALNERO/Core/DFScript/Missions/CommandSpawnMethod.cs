namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>Where a spawned item group appears in the mission's star system.</summary>
    public enum CommandSpawnMethod
    {
        /// <summary>At the system's hub.</summary>
        atHub,
        /// <summary>Arriving through the wormhole from a neighbouring system.</summary>
        atWormhole
    }
}
