using DFUIUtils;
using JALNERO.UI.WindowTools.Window.Content;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.UI.WindowTools.Window
{
    /// <summary>
    /// The scroll view of a window that holds other windows, with a movable pivot and zoom.
    /// </summary>
    public class WindowScrollRect : ScrollRect
    {
        /// <summary>
        /// Makes the viewport and the content (a WindowContent) that a scene did not give.
        /// </summary>
        public void ensureContent()
        {
            if (viewport == null)
            {
                viewport = UIFactory.node(transform, "Viewport");
            }
            if (content == null)
            {
                content = UIFactory.node(viewport, "Content");
            }
            UIFactory.own<WindowContent>(content.gameObject);
        }

        /// <summary>
        /// Moves the content's pivot without moving the content: the local position moves by the
        /// pivot's shift across the scaled content.
        /// </summary>
        public void SetContentPivot(Vector2 pivot)
        {
            Vector2 shift = pivot - content.pivot;
            Vector3 scale = content.localScale;
            content.pivot = pivot;
            content.localPosition += new Vector3(shift.x * content.sizeDelta.x * scale.x, shift.y * content.sizeDelta.y * scale.y, 0);
        }

        /// <summary>
        /// Zooms the content to the scale (at once, as nothing is drawn in between) and reports
        /// the change to the scroll listeners.
        /// </summary>
        public void setTargetScale(Vector3 scale)
        {
            content.localScale = scale;
            onValueChanged.Invoke(content.localPosition);
        }
    }
}
