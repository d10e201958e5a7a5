/*
 * Opens the configured url with Application.OpenURL when its onClick handler runs.
 */
using UnityEngine;

namespace JALNERO.Editors.UI.Launcher
{
    public class LinkLauncher : MonoBehaviour
    {
        public string url;

        public void onClick()
        {
            Application.OpenURL(url);
        }
    }
}
