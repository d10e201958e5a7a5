using JALNERO.UI.WindowTools.Window;
using UnityEngine;

namespace JALNERO.UI.WindowTools
{
    /// <summary>
    /// Keeps an editor's windows: the root window and the windows configured under it, found by
    /// their configuration id. init brings them back to their first layout.
    /// </summary>
    public class GBWindowManager : MonoBehaviour
    {
        public WindowController rootWindow;
        /// <summary>
        /// Either key, held while a window is dragged, makes the drag take the windows linked from
        /// it along.
        /// </summary>
        public KeyCode dragModifier = KeyCode.LeftControl;
        public KeyCode dragModifier2 = KeyCode.RightControl;

        /// <summary>
        /// Each configured window (and the root) returns to its first position, shown, with the
        /// windows made inside it closed; the helpers set on them are kept.
        /// </summary>
        public void init()
        {
            if (rootWindow == null)
            {
                rootWindow = GetComponentInChildren<WindowController>(true);
            }
            foreach (WindowController window in rootWindow.GetComponentsInChildren<WindowController>(true))
            {
                if (window != null && (window == rootWindow || !string.IsNullOrEmpty(window.configurationId)))
                {
                    window.resetLayout(this);
                }
            }
        }

        public Vector3 getCanvasScale()
        {
            Canvas canvas = GetComponentInParent<Canvas>();
            return canvas != null ? canvas.transform.lossyScale : Vector3.one;
        }
    }
}
