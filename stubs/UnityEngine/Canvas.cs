// Stand-in for the Unity engine (a host that is not rebuilt): the canvas a UI hierarchy is drawn on.
// Nothing is drawn; it marks the root of a UI.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
