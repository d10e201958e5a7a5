namespace JALNERO.Core.Data.Ship
{
    /// <summary>Names a hull by its ShipData prefab name.</summary>
    public class ShipDataReference
    {
        public string shipDataPrefabName;
    }
}
