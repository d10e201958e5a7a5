namespace JALNERO.Core.Starmap
{
    /// <summary>A fleet moving on the star map.</summary>
    public class StarFleet
    {
    }
}
