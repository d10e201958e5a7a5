// Stand-in for the mod hosting service's Unity plug-in: namespaces the callers import but use
// no type from.
namespace ModIO.UI { internal class ModIOUIMarker { } }
namespace ModIO.Implementation { internal class ModIOImplementationMarker { } }
namespace ModIO.Implementation.Platform { internal class ModIOPlatformMarker { } }
