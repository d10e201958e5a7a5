/*
 * Form field for one sprite taken from the campaign package's asset bundle. The load button opens
 * the file box on that bundle, with this object as requester. The chosen file's real path is
 * turned into a mission asset path, which becomes the stored value, the shown filename and the
 * preview source. setValue restores a stored path the same way without raising a change event.
 */
using System.IO;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Missions;
using JALNERO.Editors.UI.Tech;
using DF.Sys;
using JALNERO.UI;
using JALNERO.UI.Dialogues;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class SpriteSelectorController : BaseFormElementAsset, IFileRequester {
        [Header("External")] public LoadBoxController loadBoxController;

        [Space] [SerializeField] public TextMeshProUGUI formName;
        [SerializeField]         public Button          loadButton;
        [SerializeField] public TextMeshProUGUI filename;

        private Paths paths;
        private Sprite sprite;
        /// <summary>
        /// The stored mission asset path, which getValue returns; it starts empty before any sprite
        /// is chosen.
        /// </summary>
        private string spriteFileName = "";
        public Image spritePreview;

        public void Awake() {
            this.paths = new Paths();
        }

        public string getValue() {
            return this.spriteFileName;
        }

        public void setValue(string stringVersion) {
            this.filename.text = stringVersion;
            this.spriteFileName = stringVersion;

            // An empty value only clears the shown name; the preview keeps whatever sprite it had.
            if (stringVersion != "") {
                this.loadAsset(stringVersion);
            }
        }

        public void loadHandler() {
            // Without an asset bundle the button does nothing, as there is nowhere to pick a
            // sprite from.
            if (this.editorLauncherManager.campaignPackage.assetBundle != null) {
                // Makes sure the custom campaigns folder exists before the file box opens.
                Directory.CreateDirectory(this.paths.getCampaignPaths(true)["Custom campaigns"]);

                this.loadBoxController.init(
                    "Load sprite file",
                    "",
                    this,
                    "png,jpg,jpeg,tiff,tif,tga,bmp,psd",
                    null,
                    LoadBoxController.FileboxMode.Open,
                    true,
                    this.editorLauncherManager.campaignPackage.assetBundle
                );
            }
        }

        /// <summary>
        /// The plain-file, save-name and directory callbacks do nothing; only the asset bundle
        /// callback sets a value.
        /// </summary>
        public void receiveLoadedFile(FileInfo file) {
        }

        public void receiveSaveFilename(string fileName) {
        }

        public void loadAsset(string fileName) {
            if (this.editorLauncherManager.campaignPackage.assetBundle != null) {
                this.sprite = this.editorLauncherManager.campaignPackage.assetBundle.LoadAsset<Sprite>(fileName);
                this.spritePreview.sprite = this.sprite;
            }
        }

        public void receiveLoadedFile(JALNERO.Editors.UI.Files.AssetBundleFileInfo file) {
            // The converted path goes into the preview load, the label and the stored value, then
            // listeners are told.
            this.loadAsset(MissionAssetPath.FromRealPath(file.FullName));
            this.filename.text = MissionAssetPath.FromRealPath(file.FullName);
            this.spriteFileName = MissionAssetPath.FromRealPath(file.FullName);
            this.fireValueChangedEvent();
        }

        public void receiveLoadedFile(DirectoryInfo file) {
        }
    }
}
