using JALNERO;
using JALNERO.Core.Data;

namespace DF.Sys
{
    /// <summary>Boots what the game's services need before anyone uses them.</summary>
    public class SystemService : Service<SystemService>
    {
        private bool booted;

        /// <summary>Loads the game's content (ships, turrets, modules, spaces, location effects) the first time only.</summary>
        public void boot()
        {
            if (booted)
            {
                return;
            }
            GameDataGlobal.loadContent(GameDataGlobal.contentPath);
            booted = true;
        }
    }
}
