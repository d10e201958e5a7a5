// Stands in for the game: the tactical space (the 3D scene a star system's battles take place in)
// is the game's world, a host that is not rebuilt here. createSpace records the space asked for.
using JALNERO.Core.Data;

namespace JALNERO.Core.Tactical
{
    /// <summary>The tactical space of the star system being shown.</summary>
    public class TacticalSceneService : Service<TacticalSceneService>
    {
        /// <summary>The space last created, or null.</summary>
        public SpaceData space { get; private set; }

        /// <summary>Replaces the tactical space by one of this kind.</summary>
        public void createSpace(SpaceData spaceData)
        {
            space = spaceData;
        }
    }
}
