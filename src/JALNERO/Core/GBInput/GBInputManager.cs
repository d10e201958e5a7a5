using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Core.GBInput
{
    /// <summary>The game's input: actions by name, bound to keys and mouse buttons.</summary>
    public static class GBInputManager
    {
        private static readonly Dictionary<string, KeyCode> bindings = new Dictionary<string, KeyCode>
        {
            { "Select", KeyCode.Mouse0 }
        };

        /// <summary>True while the pointer is over the UI, where clicks are not meant for the world; set by the UI under the pointer.</summary>
        public static bool isOverGUI;

        /// <summary>True in the frame after the action's key was let go; false for an unbound action.</summary>
        public static bool getUp(string action)
        {
            KeyCode key;
            return bindings.TryGetValue(action, out key) && Input.GetKeyUp(key);
        }
    }
}
