/*
 * Shows one tech tree's name, description, order and reverse-engineerable tech in a form and
 * writes edits back into techTreeEditorManager.techTreeData. Listeners attached once in Start send
 * every widget change to formChangeDelegate, which rereads all fields and marks the file dirty.
 * init fills the widgets with a guard flag set, so its writes are not copied back. The
 * reverse-engineerable list is converted in both directions between GameDataTechUnlockReference
 * entries and a TechFactionData with factionId 0 whose levelData carries only prefab names.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.GameState.StateData;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.TechTree;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Campaign
{
    /// <summary>
    /// Manages the tech tree data editor form.
    /// </summary>
    public class TechTreeDataEditorController : MonoBehaviour
    {
        public TechTreeEditorManager techTreeEditorManager;
        public GameObject formContainer;
        private bool _formEventsAdded = false;
        /// <summary>
        /// True while init writes widgets, so formChangeDelegate ignores the onValueChanged events
        /// those writes fire.
        /// </summary>
        private bool _formIsBeingManaged = false;

        public TechTreeData techTreeData;

        [Header("Form elements")]
        public InputField nameField;
        public InputField descriptionField;
        public InputField orderField;
        public TechTreeMultipleItemSelectFormController reverseEngineeredTechField;

        void Awake()
        {
            Service<EditorEvents>.GetInstance().ScriptControllerDataChange += techDataChangeHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().ScriptControllerDataChange -= techDataChangeHandler;
        }


        private void techDataChangeHandler(object sender, EditorEventArgsScriptControllerData e)
        {
            CampaignData campaignData = e.scriptController as CampaignData;
        }

        void Start()
        {
            // Activating first matters, because the lookups in addEventsToForm are made without
            // includeInactive and find only active objects. The form is hidden again when the
            // launcher's campaign package has no campaign data.
            formContainer.SetActive(true);
            addEventsToForm();

            if (techTreeEditorManager.editorLauncherManager.campaignPackage.campaignData == null)
            {
                formContainer.SetActive(false);
            }
        }

        private void addEventsToForm()
        {
            if (!this._formEventsAdded)
            {
                InputField[] inputFields = formContainer.GetComponentsInChildren<InputField>();
                foreach (InputField inputField in inputFields)
                {
                    inputField.onValueChanged.AddListener((a) => { this.formChangeDelegate(); });
                }

                Toggle[] toggles = formContainer.GetComponentsInChildren<Toggle>();
                foreach (Toggle toggle in toggles)
                {
                    toggle.onValueChanged.AddListener((a) => { this.formChangeDelegate(); });
                }

                Dropdown[] dropdowns = formContainer.GetComponentsInChildren<Dropdown>();
                foreach (Dropdown dropdown in dropdowns)
                {
                    dropdown.onValueChanged.AddListener((a) => { this.formChangeDelegate(); });
                }

                // Custom form elements are wired too; their onValueChanged listener takes no
                // argument.
                BaseFormElement[] baseFormElements = formContainer.GetComponentsInChildren<BaseFormElement>();
                foreach (BaseFormElement baseFormElement in baseFormElements)
                {
                    baseFormElement.onValueChanged.AddListener(() => { this.formChangeDelegate(); });
                }

                this._formEventsAdded = true;
            }
        }


        public void formChangeDelegate()
        {
            // Checks the manager's techTreeData, not the techTreeData field set by init.
            if (techTreeEditorManager.techTreeData != null && !_formIsBeingManaged)
            {
                techTreeEditorManager.techTreeData.displayName = nameField.text;
                techTreeEditorManager.techTreeData.description = descriptionField.text;

                // Int32.Parse throws on empty, non-numeric or out-of-range text, and any failure
                // stores 0. Example: "7" gives 7, while "" or "7x" gives 0.
                try
                {
                    techTreeEditorManager.techTreeData.order = Int32.Parse(orderField.text);
                }
                catch
                {
                    techTreeEditorManager.techTreeData.order = 0;
                }

                TechFactionData techFactionData = reverseEngineeredTechField.getValue();
                // The list is cleared and rebuilt from the widget on every change, so entries
                // removed in the widget disappear here too, in the widget's order.
                techTreeEditorManager.techTreeData.reverseEngineerableTech.Clear();
                for (int j = 0; j < techFactionData.levelData.Count; j++)
                {
                    techTreeEditorManager.techTreeData.reverseEngineerableTech.Add(new GameDataTechUnlockReference()
                    {
                        gameDataPrefabName = techFactionData.levelData[j].techPrefabName
                    });
                }

                techTreeEditorManager.setFileDirty(true);
            }
        }

        public void OnPointerDownDelegate(PointerEventData data)
        {
            Debug.Log("OnPointerDownDelegate called.");
        }

        public void init(TechTreeData techTreeData)
        {
            if (techTreeData != null)
            {
                this.techTreeData = techTreeData;
                formContainer.SetActive(true);

                _formIsBeingManaged = true;
                nameField.text = techTreeData.displayName;
                descriptionField.text = techTreeData.description;
                orderField.text = techTreeData.order.ToString();

                // Each stored reference becomes one TechLevelData holding only its prefab name,
                // under factionId 0.
                TechFactionData techFactionData = new TechFactionData() { factionId = 0, levelData = new List<TechLevelData>() };
                for (int i = 0; i < techTreeData.reverseEngineerableTech.Count; i++)
                {
                    techFactionData.levelData.Add(new TechLevelData() { techPrefabName = techTreeData.reverseEngineerableTech[i].gameDataPrefabName });
                }
                this.reverseEngineeredTechField.setValue(techFactionData);

                _formIsBeingManaged = false;
            }
            else
            {
                // Resets the widgets to empty text, order "0" and an empty tech list. The guard
                // flag is not set in this branch.
                this.techTreeData = null;
                this.nameField.text = "";
                this.descriptionField.text = "";
                this.orderField.text = "0";
                this.reverseEngineeredTechField.setValue(new TechFactionData() { factionId = 0, levelData = new List<TechLevelData>() });
            }

        }

        /// <summary>
        /// Marks the file dirty without rereading any widget.
        /// </summary>
        public void registerChange()
        {
            techTreeEditorManager.setFileDirty(true);
        }
    }
}
