using JALNERO.Editors.UI.Files;
using DF.Sys;
using System.IO;
using UnityEngine;

namespace JALNERO.Editors.UI.Starmap {
    /// <summary>
    /// Save controls and unsaved-change icon for the star map editor.
    /// </summary>
    public class FileManagerController : MonoBehaviour {
        public StarmapEditorManager starmapEditorManager;
        public LoadBoxController loadBoxController;
        public FileInfo loadedFile;
        public GameObject dirtyIcon;

        private Paths paths;

        private void Start() {
            paths = new Paths();
        }

        public void updateDirtyIcon(bool dirtyState) {
            dirtyIcon.SetActive(dirtyState);
        }
        

        /// <summary>
        /// Saves the starmap to the campaign package's starmap path.
        /// </summary>
        public void saveHandler() {
            // Always saves to the package's starmap path.
            receiveSaveFilename(starmapEditorManager.editorLauncherManager.campaignPackage.starmapPath);
        }

        /// <summary>
        /// Saves the starmap to the given filename.
        /// </summary>
        public void receiveSaveFilename(string fileName) {
            starmapEditorManager.save(fileName);
        }
    }
}
