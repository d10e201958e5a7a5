/*
 * Lets an actuator editor check for a command, open its event editor, or remove itself from its
 * list.
 */
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.UI.CommonFormElements.DFScript;

namespace JALNERO.Editors.UI.CommonFormElements
{
    public interface IActuatorListController
    {
        bool containsCommand(DFScriptController.CommandData commandData);
        void openEventEditor(DFScriptController.CommandData commandData);
        void removeActuator(BaseEditor editor);
    }
}
