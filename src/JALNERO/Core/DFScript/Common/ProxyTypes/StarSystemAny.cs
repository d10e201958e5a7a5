namespace JALNERO.Core.DFScript.Common.ProxyTypes
{
    /// <summary>
    /// Field type of a script parameter naming any star system of the campaign's map (a mission's
    /// StarSystem fields offer only its own system and neighbours). The value is the system's refName.
    /// </summary>
    public sealed class StarSystemAny
    {
        private StarSystemAny() { }
    }
}
