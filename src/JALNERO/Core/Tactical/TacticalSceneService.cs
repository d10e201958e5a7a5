// Stands in for the game: the tactical space (the 3D scene a star system's battles take place in)
// is the game's world, a host that is not rebuilt here. createSpace does nothing.
using JALNERO.Core.Data;

namespace JALNERO.Core.Tactical
{
    /// <summary>The tactical space of the star system being shown.</summary>
    public class TacticalSceneService : Service<TacticalSceneService>
    {
        /// <summary>Replaces the tactical space by one of this kind.</summary>
        public void createSpace(SpaceData spaceData)
        {
        }
    }
}
