namespace JALNERO.Core.Data
{
    /// <summary>A role that exactly one active faction of a campaign must have; None for the others.</summary>
    public enum FactionUniqueType
    {
        None = 0,
        /// <summary>The player's own faction.</summary>
        Player = 1
    }
}
