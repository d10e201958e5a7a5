// Namespaces of the window toolkit that PlaySettingsController imports but takes no type from (the
// editor's windows are in JALNERO.UI.WindowTools). Declared so that those imports resolve.
namespace DFWindowTools.Modules.ObjectPool { }
namespace DFWindowTools.Scripts.Examples.ModalWindow { }
namespace DFWindowTools.Scripts.Modules.ObjectPool { }
namespace DFWindowTools.Scripts.Venues { }
namespace DFWindowTools.Scripts.Venues.Directions { }
namespace DFWindowTools.Scripts.Windows { }
