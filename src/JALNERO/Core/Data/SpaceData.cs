using System.Collections.Generic;

namespace JALNERO.Core.Data
{
    /// <summary>A kind of space a star system's tactical map is made of.</summary>
    public class SpaceData : GameDataGlobal
    {
        public static Dictionary<string, SpaceData> list = new Dictionary<string, SpaceData>();
    }
}
