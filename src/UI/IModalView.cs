using UnityEngine;

namespace JALNERO.Editors.UI
{
    /// <summary>
    /// A modal that the shared backdrop (ModalBackgroundController) tracks: the object whose
    /// active state tells whether the modal is shown, and the object placed in the sibling order.
    /// </summary>
    public interface IModalView
    {
        GameObject getModalGameObject();

        GameObject getMyGameObject();
    }
}
