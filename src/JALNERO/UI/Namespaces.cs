// Namespaces of the game's UI that editor files import but take no type from (the types they use
// live in the namespaces beside these). Declared so that those imports resolve.
namespace JALNERO.UI.Common.Tabs { }            // imported by PlaySettingsController
namespace JALNERO.UI.CommonFormTools { }        // ItemGroupsListController, ValidationMessage(List)Controller, TechTreeEditorController
namespace JALNERO.UI.Dialogues { }              // SpriteSelectorController, TechTree(Multiple)ItemSelectFormController
namespace JALNERO.UI.Shared { }                 // FactionEditorManager
namespace JALNERO.UI.WindowTools.GBWindow { }   // MissionEditorManager
namespace JALNERO.UI.WindowTools.Grid { }       // FactionEditorManager
