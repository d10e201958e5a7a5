// Namespaces of the game and the editor that editor files import but take no type from. Declared
// so that those imports resolve.
namespace JALNERO.Service { }                                   // MissionEditorManager, LocationEffectFormItem, StarmapCheck, TechTreeUIEditor
namespace JALNERO.Sys.Platform { }                              // Audio/CutsceneSelectorController
namespace JALNERO.WebTools { }                                  // MissionEditorManager
namespace JALNERO.Modding { }                                   // ValidationMessageController
namespace JALNERO.Core.Config { }                               // Audio/CutsceneSelectorController
namespace JALNERO.Core.Enums { }                                // MissionEditorManager, StarmapCheck
namespace JALNERO.Core.Exceptions { }                           // PlaySettingsController
namespace JALNERO.Core.Factions { }                             // BaseEditor
namespace JALNERO.Core.Generic { }                              // PlaySettingsController
namespace JALNERO.Core.Data.InventoryParts { }                  // BaseForm
namespace JALNERO.Core.Data.Mission.NodeData { }                // FactionEditorManager
namespace JALNERO.Core.DFScript.CampaignParameters.ProxyTypes { } // TechTreeUIEditor
namespace JALNERO.Core.DFScript.Missions.TimedEvent { }         // PlaySettingsController
namespace JALNERO.Editors.Config { }                            // PlaySettingsController
namespace JALNERO.Editors.Controllers.Mission.Actions { }       // PlaySettingsController
namespace JALNERO.Editors.Controllers.Mission.Policies { }      // PlaySettingsController
namespace JALNERO.Editors.UI.Chars { }                          // TechTree(Multiple)ItemSelectFormController
namespace JALNERO.Editors.UI.Editor { }                         // MissionDataEditorController
namespace JALNERO.Editors.UI.Missions { }                       // SpriteSelectorController
namespace JALNERO.Editors.UI.Sounds { }                         // PlaySettingsController
namespace JALNERO.Editors.UI.Unity.Mission { }                  // MapLabel, MissionEditorManager
namespace JALNERO.Editors.UI.Mission.Events { }                 // PlaySettingsController
namespace JALNERO.Editors.UI.Mission.Policies { }               // PlaySettingsController
namespace JALNERO.Editors.UI.Mission.Play.Actions { }           // PlaySettingsController
namespace JALNERO.Editors.UI.Mission.Forms.TimedEvents { }      // PlaySettingsController
namespace JALNERO.Editors.Unity.Mission.SetupTestWindow { }     // MissionEditorManager
