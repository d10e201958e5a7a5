using System.Collections.Generic;
using DFUIUtils;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.UI.WindowTools.Window
{
    /// <summary>
    /// A window's right-click menu, placed where it was opened: one button per entry, captioned
    /// with the entry's menu path (submenu and entry separated by a backslash).
    /// </summary>
    public class WindowContextMenu : MonoBehaviour
    {
        public WindowController window;

        private readonly Dictionary<string, object> options = new Dictionary<string, object>();

        public static WindowContextMenu open(WindowController window, Vector3 position, Dictionary<string, object> entries)
        {
            WindowContextMenu menu = UIFactory.child<WindowContextMenu>(window.transform, "Context menu");
            menu.transform.position = position;
            menu.window = window;
            foreach (KeyValuePair<string, object> entry in entries)
            {
                string key = entry.Key;
                menu.options.Add(key, entry.Value);
                Button button = UIFactory.button(menu.transform, key, key);
                button.onClick.AddListener(() => menu.select(key));
            }
            return menu;
        }

        /// <summary>
        /// Picks an entry by its menu path; a slash may stand for the backslash. An unknown path
        /// is logged and leaves the menu open.
        /// </summary>
        public void select(string path)
        {
            object value;
            if (!options.TryGetValue(path, out value) && !options.TryGetValue(path.Replace('/', '\\'), out value))
            {
                Debug.LogWarning("No menu entry " + path);
                return;
            }
            window.menuOptionChosen(value);
        }
    }
}
