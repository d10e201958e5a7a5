using UnityEngine;

namespace JALNERO.UI.WindowTools.Window.Content
{
    /// <summary>
    /// Marks the scrolled and zoomed area of a window: the windows made inside it and its
    /// connector layer are its children, and its scale is the window's zoom.
    /// </summary>
    public class WindowContent : MonoBehaviour
    {
    }
}
