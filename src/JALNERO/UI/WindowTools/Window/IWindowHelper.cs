using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.UI.WindowTools.Window
{
    /// <summary>
    /// What a window hands its work to: the entries of its right-click menu (a backslash in a
    /// key separates submenu and entry) and the pick, its every frame, and its drags.
    /// </summary>
    public interface IWindowHelper
    {
        Dictionary<string, object> getMenuData();

        void menuOptionSelected(object selectedOption);

        void Update();

        void OnBeginDrag(WindowController windowController);

        /// <param name="distanceMoved">the old position minus the new one, in world space</param>
        void OnDrag(WindowController windowController, Vector3 distanceMoved);

        void OnEndDrag(WindowController windowController);
    }
}
