/*
 * Adds input and output ports; both methods take a DFScriptController.Input.
 */
using JALNERO.Core.Data.DFScript;

namespace JALNERO.Editors.UI.CommonFormElements
{
    public interface IHasPorts
    {
        void addInputPort(DFScriptController.Input input);
        void addOutputPort(DFScriptController.Input output);
    }
}
