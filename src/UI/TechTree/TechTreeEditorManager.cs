/*
 * Owns the tech tree being edited and its dirty flag, and drives the data editor, the form panel,
 * the tree view and the file manager. Each enable boots the system service and resets all four to
 * an empty state. createNew and loadFile then install a tree and re-init the same parts, and save
 * writes the tree's JSON to a path. Any item change event marks the file dirty, which the file
 * manager shows as an icon. While the flag is set, leaving for the launcher first shows a
 * confirmation modal.
 */
using UnityEngine;
using System.IO;
using JALNERO.Core.Data;
using JALNERO.Core.Data.GameState.StateData;
using System.Collections.Generic;
using DF.Sys;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.Events;
using JALNERO.UI.CampaignManager.TechTree;
using JALNERO.Core.Events.Args;

namespace JALNERO.Editors.UI.TechTree
{
    public class TechTreeEditorManager : MonoBehaviour
    {
        public TechTreeData techTreeData;
        public TechTreeDataEditorController techTreeDataEditorController;
        public TechTreeFormPanelController formPanelController;
        public TechTreeUIEditor techTreeUiEditor;
        public FileManagerController fileManagerController;
        public JALNERO.Editors.UI.Launcher.EditorLauncherManager editorLauncherManager;
        private bool dirty;
        public FileInfo currentFile;

        public BackConfirmModal backConfirmModal;

        void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so changes are tracked even while the
            // object is disabled.
            EditorEvents.GetInstance().EditorTechTreeItemDataChange += techTreeDataChangeHandler;
        }

        void OnDestroy() 
        {
            EditorEvents.GetInstance().EditorTechTreeItemDataChange -= techTreeDataChangeHandler;
        }

        private void techTreeDataChangeHandler(object sender, EditorEventArgsTechTreeItemData e)
        {
            setFileDirty(true);
        }

        void OnEnable() 
        {
            JALNERO.Service<SystemService>.GetInstance().boot();
            techTreeData = null;
            techTreeDataEditorController.init(null);
            techTreeUiEditor.cleanUp();
            formPanelController.removeEditor();
            // A freshly reset editor is clean, so the back button leaves without the modal.
            setFileDirty(false);
            fileManagerController.updateButtonStates();
        }

        public void setFileDirty(bool newState)
        {
            dirty = newState;
            fileManagerController.updateDirtyIcon(dirty);
        }

        public bool getDirtyState()
        {
            return dirty;
        }
        public void backToHome()
        {
            if (!dirty)
            {
                backToHomeConfirmed();
            }
            else
            {
                // Leaving then goes through backToHomeConfirmed, which neither checks nor clears
                // the flag.
                backConfirmModal.gameObject.SetActive(true);
            }
        }

        public void backToHomeConfirmed()
        {
            editorLauncherManager.launchLauncher();
        }

        public void loadFile(FileInfo newFile)
        {
            //load the file
            List<Defective.JSON.JSONObject> loadSources = GameData.load<TechTreeData>(newFile);
            // Leaving the tree unchanged on an empty file lets FileManagerController see that
            // currentFile differs from the chosen file.
            if (loadSources.Count == 0)
            {
                Debug.LogError("No data found in this file");
                // If the file has no entries, the previous tree and its file stay loaded.
                return;
            }
            else if (loadSources.Count > 1)
                Debug.LogError("Multiple items were found in this file");
            // When the file holds several entries, the error is logged and only the first is
            // parsed.
            TechTreeData mo = new TechTreeData();
            mo.parse(loadSources[0]);
            // The campaign package is set on the tree before it is handed to the editors.
            mo.setCampaignPackage(editorLauncherManager.campaignPackage);
            // currentFile changes only once a tree has parsed; FileManagerController compares
            // against it to tell a successful load.
            currentFile = newFile;
            techTreeData = mo;

            techTreeDataEditorController.init(techTreeData);
            formPanelController.init(this);
            formPanelController.removeEditor();

            setFileDirty(false);
            techTreeUiEditor.init(techTreeData, formPanelController);
        }

        public void createNew()
        {
            TechTreeData newTree = new TechTreeData();
            newTree.setCampaignPackage(editorLauncherManager.campaignPackage);
            techTreeData = newTree;
            techTreeDataEditorController.init(techTreeData);
            formPanelController.init(this);
            formPanelController.removeEditor();
            // A new tree starts dirty because it has no file yet, so leaving asks for
            // confirmation.
            setFileDirty(true);
            techTreeUiEditor.init(techTreeData, formPanelController);
            // Clearing loadedFile sends the next plain Save through Save As.
            fileManagerController.loadedFile = null;
        }

        public void save(string fullName)
        {
            Defective.JSON.JSONObject jsonOb = techTreeData.getJSONObject();
            string json = jsonOb.ToString();
            // WriteAllText creates or overwrites the file, and the dirty flag is cleared only
            // after it returns.
            File.WriteAllText(fullName, json);
            Debug.Log(fullName);
            setFileDirty(false);
        }

        public static List<TechFactionData> convertTechTreeToTechFactionData(TechTreeData currentTechTree)
        {
            List<TechFactionData> techFactionDataList = new List<TechFactionData>();
            for (var i = 0; i < currentTechTree.techTreeItems.Count; i++)
            {
                // Spacer items are skipped. Each other item gives one TechFactionData with a
                // single level-1 entry for its tech and factionId 0; for example, three items of
                // which one is a spacer give a list of two.
                if (!currentTechTree.techTreeItems[i].isSpacer)
                {
                    TechFactionData tfd = new TechFactionData();
                    tfd.levelData = new List<TechLevelData>();
                    tfd.levelData.Add(new TechLevelData() { techPrefabName = currentTechTree.techTreeItems[i].techReference.gameDataPrefabName, level = 1 });
                    tfd.factionId = 0;
                    techFactionDataList.Add(tfd);
                }
            }
            return techFactionDataList;
        }
    }
}
