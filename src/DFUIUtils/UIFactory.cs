using UnityEngine;
using UnityEngine.UI;

namespace DFUIUtils
{
    /// <summary>
    /// Builds plain UI objects in code, for the parts of a view that a scene did not provide, and
    /// lays out the lines that join two points of a view.
    /// </summary>
    public static class UIFactory
    {
        /// <summary>
        /// A new, empty child object of the parent.
        /// </summary>
        public static RectTransform node(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        /// <summary>
        /// A new child object of the parent, holding a component of type T.
        /// </summary>
        public static T child<T>(Transform parent, string name) where T : Component
        {
            return node(parent, name).gameObject.AddComponent<T>();
        }

        /// <summary>
        /// The given component when there is one, else a new child holding one.
        /// </summary>
        public static T ensure<T>(T existing, Transform parent, string name) where T : Component
        {
            return existing != null ? existing : child<T>(parent, name);
        }

        /// <summary>
        /// The object's component of type T, added when it has none.
        /// </summary>
        public static T own<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }

        public static Text label(Transform parent, string name, string text = "")
        {
            Text label = child<Text>(parent, name);
            label.text = text;
            return label;
        }

        /// <summary>
        /// A button with its caption in a child Text.
        /// </summary>
        public static Button button(Transform parent, string name, string caption)
        {
            Button button = child<Button>(parent, name);
            button.gameObject.AddComponent<Image>();
            label(button.transform, "Caption", caption);
            return button;
        }

        /// <summary>
        /// Lays a line object out between two points given in its parent's space: centred between
        /// them, as long as their distance and turned along them.
        /// </summary>
        public static void placeLine(RectTransform line, Vector3 from, Vector3 to)
        {
            Vector3 delta = to - from;
            line.localPosition = (from + to) / 2;
            line.sizeDelta = new Vector2(delta.magnitude, line.sizeDelta.y);
            line.localRotation = Quaternion.Euler(0, 0, (float)System.Math.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
        }

        /// <summary>
        /// As placeLine, between two objects wherever they are.
        /// </summary>
        public static void placeLine(RectTransform line, Transform from, Transform to)
        {
            placeLine(line, line.parent.InverseTransformPoint(from.position), line.parent.InverseTransformPoint(to.position));
        }
    }
}
