/*
 * Lets a command editor ask its list to remove it.
 */
using JALNERO.Editors.UI.CommonFormElements.DFScript;

namespace JALNERO.Editors.UI.CommonFormElements
{
    public interface ICommandListController
    {
        void removeCommand(CommandEditorController editor);
    }
}
