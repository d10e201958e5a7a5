/*
 * Each frame this shows exactly one of three message objects. It shows willNotFind when no mission
 * file is loaded, notFound when a file is loaded but the campaign package has no asset bundle, and
 * found otherwise.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.UI.Launcher;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission {
    public class AssetBundleMessageController : MonoBehaviour {
        public GameObject notFound;
        public GameObject found;
        public GameObject willNotFind;
        public MissionEditorManager missionEditorManager;
        public EditorLauncherManager editorLauncherManager;

        public void Update() {
            if (missionEditorManager.fileManagerController.loadedFile == null) {
                // Each SetActive call is guarded by an activeSelf check, so an object is only
                // toggled when its state has to change.
                if (notFound.activeSelf) notFound.SetActive(false);
                if (found.activeSelf) found.SetActive(false);
                if (!willNotFind.activeSelf) willNotFind.SetActive(true);
            }
            else if (editorLauncherManager.campaignPackage.assetBundle == null) {
                if (!notFound.activeSelf) notFound.SetActive(true);
                if (found.activeSelf) found.SetActive(false);
                if (willNotFind.activeSelf) willNotFind.SetActive(false);
            }
            else {
                if (notFound.activeSelf) notFound.SetActive(false);
                if (!found.activeSelf) found.SetActive(true);
                if (willNotFind.activeSelf) willNotFind.SetActive(false);
            }
        }
    }
}
