/*
 * Runs the faction editor screen. It loads the launcher package's faction data into the list
 * controller and tracks unsaved changes. It revalidates the whole faction collection after every
 * faction change event. Awake creates the validator and subscribes to the change event before
 * OnEnable loads the data, so editors created during loading already reach the handler. save
 * writes the faction data as JSON, and FileManagerController sends it the package's faction data
 * path.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNERO.UI;
using System.IO;
using JALNERO.Editors.Events;
using JALNERO.Core.Data.Mission.NodeData;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.NodeEditor;
using JALNERO.UI.Shared;
using JALNERO.Editors.UI.Campaign;
using JALNERO.UI.WindowTools;
using JALNERO.UI.WindowTools.Window;
using JALNERO.UI.WindowTools.Grid;
using JALNERO.Core.Data;
using DF.Sys;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.Mission.Validation;

namespace JALNERO.Editors.UI.Faction
{
    public class FactionEditorManager : MonoBehaviour
    {
        public Core.Data.FactionData factionData;
        public FactionListController factionListController;
        public FileManagerController fileManagerController;
        public EditorLauncherManager editorLauncherManager;
        public BackConfirmModal backConfirmModal;

        public GBWindowManager GBWindowManager;
        public WindowController nodeWindow;
        public NodeEditorHelper nodeEditorHelper;

        /// <summary>
        /// Unsaved-changes flag, mirrored by the file manager's dirty icon through setFileDirty.
        /// </summary>
        bool dirty;
        public FileInfo currentFile;

        public ValidationMessageListController validationMessageList;

        FactionCollectionValidator factionCollectionValidator;

        private void Awake()
        {

            factionCollectionValidator = new FactionCollectionValidator();

            // Unsubscribed in OnDestroy so the service holds no handler of a destroyed manager.
            Service<EditorEvents>.GetInstance().EditorFactionDataChange += factionDataChangeHandler;
        }

        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorFactionDataChange -= factionDataChangeHandler;
        }

        /// <summary>
        /// Each faction change marks the file dirty and reruns validation over all factions, not
        /// just the changed one.
        /// </summary>
        private void factionDataChangeHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsFaction e)
        {
            setFileDirty(true);

            RunValidation();
        }

        void OnEnable()
        {
            Service<SystemService>.GetInstance().boot();
            loadFile();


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
                backConfirmModal.gameObject.SetActive(true);
            }
        }

        public void backToHomeConfirmed()
        {
            editorLauncherManager.launchLauncher();
        }

        public void loadFile()
        {
            factionData = editorLauncherManager.campaignPackage.factionData;

            factionListController.init(this);

            // This must come after the list init, because each editor's init fires a faction
            // change event whose handler sets the flag back to dirty.
            setFileDirty(false);

            // Broadcasts the package's campaign data with null and true, the same call the
            // campaign editor makes after its setup.
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(editorLauncherManager.campaignPackage.campaignData, null, true);

            // Validates after loading so the message list matches the loaded data even when no
            // faction exists to trigger an event.
            RunValidation();
        }

        public void createNew()
        {
            factionData = new FactionData();
            factionListController.init(this);
            setFileDirty(true);
            fileManagerController.loadedFile = null;

            // A new collection has no saved file, so it stays dirty; validation runs here because
            // an empty list fires no change event.
            RunValidation();
        }

        public void save(string fullName)
        {
            string toFile = factionData.getJSONObject(false).ToString();
            // WriteAllText replaces the existing file; the dirty flag is cleared only if the write
            // returns.
            File.WriteAllText(fullName, toFile);
            Debug.Log(fullName);
            setFileDirty(false);
        }

        /// <summary>
        /// The validator's error list replaces the contents of the message list.
        /// </summary>
        public void RunValidation()
        {
            List<JALNERO.Editors.UI.Common.Validation.ValidationError> errors = factionCollectionValidator.validate(factionData);

            validationMessageList.init(errors);
        }

    }
}
