using System.Collections.Generic;

namespace JALNERO.Core.Data
{
    /// <summary>A lasting effect a star system can have on the ships in it.</summary>
    public class LocationEffect : GameDataGlobal
    {
        public static Dictionary<string, LocationEffect> list = new Dictionary<string, LocationEffect>();
    }
}
