namespace JALNERO.Core.Data
{
    /// <summary>Names a faction by its id.</summary>
    public class FactionReference
    {
        public int factionId;
    }
}
