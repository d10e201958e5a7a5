/*
 * Shows or hides the faction editor's dirty icon, and saves the faction data to the campaign
 * package's faction data path.
 */
using UnityEngine;
using System.IO;
using JALNERO.Editors.UI.Files;
using DF.Sys;

namespace JALNERO.Editors.UI.Faction
{
    public class FileManagerController : MonoBehaviour
    {
        public FactionEditorManager factionEditorManager;
        public LoadBoxController loadBoxController;
        public FileInfo loadedFile;

        public GameObject dirtyIcon;

        Paths paths;

        void Start()
        {
            paths = new Paths();
        }

        public void updateDirtyIcon(bool dirtyState)
        {
            dirtyIcon.SetActive(dirtyState);
        }

        public void saveHandler()
        {
            // Saving always overwrites the package's own faction file; no file name is asked for.
            receiveSaveFilename(factionEditorManager.editorLauncherManager.campaignPackage.factionDataPath);
        }

        public void receiveSaveFilename(string fileName)
        {
            factionEditorManager.save(fileName);
        }

    }
}
