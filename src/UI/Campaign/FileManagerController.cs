/*
 * Saves the campaign and shows whether there are unsaved changes. saveHandler passes the campaign
 * package's data path to receiveSaveFilename, which hands it to campaignEditorManager.save.
 * updateDirtyIcon shows or hides the dirty icon.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Files;
using DF.Sys;
using JALNERO.UI.Common.Starmap;
using System.IO;
using UnityEngine;

namespace JALNERO.Editors.UI.Campaign
{
    public class FileManagerController : MonoBehaviour
    {
        public CampaignEditorManager campaignEditorManager;
        public LoadBoxController loadBoxController;
        public FileInfo loadedFile;
        public GameObject dirtyIcon;
        private Paths paths;

        // Start is called before the first frame update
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
            receiveSaveFilename(campaignEditorManager.editorLauncherManager.campaignPackage.campaignDataPath);
        }

        /// <summary>
        /// Any path given here goes straight to campaignEditorManager.save; saveHandler is the
        /// caller shown, passing the package path.
        /// </summary>
        public void receiveSaveFilename(string fileName)
        {
            campaignEditorManager.save(fileName);
        }

    }
}
