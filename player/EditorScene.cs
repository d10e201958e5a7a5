using System;
using System.Collections.Generic;
using System.Linq;
using JALNERO.Editors.Unity.Mission;
using JALNERO.Editors.UI;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Faction;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Launcher.Auth;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Mission.NodeEditor;
using JALNERO.Editors.UI.Mission.Play;
using JALNERO.Editors.UI.Mission.RewardsList;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.Starmap;
using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.UI.TechTree;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.UI.WindowTools;
using JALNERO.UI.WindowTools.Window;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.Editors.Player
{
    /// <summary>
    /// The editor scene, as Unity would load it: the launcher, the five editor containers, the
    /// shared dialogs and the modals, with their references filled.
    /// </summary>
    public static class EditorScene
    {
        /// <summary>The components that a GameObject template of that field name carries.</summary>
        private static readonly Dictionary<string, Type> templates = new Dictionary<string, Type>
        {
            { "shipTemplate", typeof(Ship) },
            { "slotTemplate", typeof(ShipSlot) },
            { "itemGroupTemplate", typeof(ItemGroupsListItem) },
            { "resourceRewardTemplate", typeof(ResourceRewardListItem) },
            { "researchRewardTemplate", typeof(ResearchRewardListItem) },
            { "protomatterRewardTemplate", typeof(ProtomatterRewardListItem) },
            { "shipRewardTemplate", typeof(ShipRewardListItem) },
            { "blueprintRewardTemplate", typeof(BlueprintRewardListItem) },
            { "agreeLinkTemplate", typeof(Text) },
            { "addButtonTemplate", typeof(Button) },
            { "dropDownTemplate", typeof(GBDropdown) },
        };

        public static GameObject Load()
        {
            GameObject scene = new GameObject("Scene");
            scene.SetActive(false);
            child(scene, "EventSystem", typeof(EventSystem));
            child(scene, "Main Camera", typeof(Camera)).tag = "MainCamera";
            GameObject canvas = child(scene, "Canvas", typeof(Canvas));

            Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
            // The launcher panel carries its manager, which reloads the package when shown again.
            EditorLauncherManager launcher = add<EditorLauncherManager>(shared, canvas, "launcher");
            launcher.launcher = launcher.gameObject;
            add<UI.Launcher.FileManagerController>(shared, launcher.launcher, "FileManager");
            launcher.starmapEditor = container(canvas, "starmapEditor");
            add<StarmapEditorManager>(shared, launcher.starmapEditor, "StarmapEditor");
            launcher.campaignEditor = container(canvas, "campaignEditor");
            add<CampaignEditorManager>(shared, launcher.campaignEditor, "CampaignEditor").nodeWindow = nodeWindow(launcher.campaignEditor);
            launcher.missionEditor = container(canvas, "missionEditor");
            add<MissionEditorManager>(shared, launcher.missionEditor, "MissionEditor").nodeWindow = nodeWindow(launcher.missionEditor);
            add<MissionMapEditorManager>(shared, launcher.missionEditor, "MissionMap");
            launcher.techTreeEditor = container(canvas, "techTreeEditor");
            add<TechTreeEditorManager>(shared, launcher.techTreeEditor, "TechTreeEditor");
            launcher.factionEditor = container(canvas, "factionEditor");
            add<FactionEditorManager>(shared, launcher.factionEditor, "FactionEditor");

            GameObject modals = child(canvas, "Modals", typeof(ModalBackgroundController));
            GameObject upload = container(modals, "upload");
            foreach (Type type in new[] { typeof(UploaderManager), typeof(Authenticator), typeof(AuthScreens), typeof(EmailAuth), typeof(SteamAuth) })
            {
                shared[type] = upload.AddComponent(type);
            }
            add<BackConfirmModal>(shared, container(modals, "backConfirm"), null);
            add<GenericModalController>(shared, container(modals, "genericModal"), null);
            add<PlaySettingsController>(shared, container(modals, "playSettings"), null);
            add<LoadBoxController>(shared, container(modals, "fileBox"), null);
            add<FleetEditorController>(shared, container(modals, "fleetEditor"), null);
            add<TechEditorController>(shared, container(modals, "techPicker"), null);
            child(canvas, "quit", typeof(QuitButtonController));

            SceneLoader.Fill(scene, shared, templates);
            foreach (BaseEditorFormReferences refs in scene.GetComponentsInChildren<BaseEditorFormReferences>(true))
            {
                child(refs.dropDownTemplate, "label", typeof(TextMeshProUGUI));
                refs.audioSelectorTemplate.gameObject.AddComponent<AudioSource>();
            }
            foreach (ScrollRect scroll in scene.GetComponentsInChildren<ScrollRect>(true))
            {
                // A scroll view's viewport holds its content.
                scroll.viewport = scroll.viewport ?? (RectTransform)child(scroll.gameObject, "viewport").transform;
                scroll.content = scroll.content ?? (RectTransform)child(scroll.viewport.gameObject, "content").transform;
            }
            foreach (BaseEditor editor in scene.GetComponentsInChildren<BaseEditor>(true))
            {
                // A form's fields sit in its contents, which collapse; its summary in the line shown instead.
                UnityEngine.Object.Destroy(editor.collapsibleArea.gameObject);
                editor.collapsibleArea = editor.contents;
                editor.contents.gameObject.AddComponent<VerticalLayoutGroup>();
                editor.formRefs.transform.SetParent(editor.contents, false);
                editor.description.transform.SetParent(editor.descriptionContainer.transform, false);
            }
            foreach (ValidationMessageController message in scene.GetComponentsInChildren<ValidationMessageController>(true))
            {
                GBWindowManager windows = message.GetComponentsInParent<GBWindowManager>(true).FirstOrDefault();
                if (windows == null) continue;
                UnityEngine.Object.Destroy(message.nodeEditorWindow.gameObject);
                message.nodeEditorWindow = windows.rootWindow.getByConfigurationId("nodeWindow");
            }
            scene.SetActive(true);
            return scene;
        }

        /// <summary>
        /// An editor's windows (kept by the container's window manager) with the node graph window
        /// and the templates of its node windows, each a form in node mode with a label.
        /// </summary>
        private static WindowController nodeWindow(GameObject editor)
        {
            GBWindowManager windows = editor.AddComponent<GBWindowManager>();
            windows.rootWindow = child(editor, "windows", typeof(WindowController)).GetComponent<WindowController>();
            GameObject node = child(windows.rootWindow.gameObject, "nodeWindow", typeof(WindowController), typeof(NodeTemplates));
            node.GetComponent<WindowController>().configurationId = "nodeWindow";
            NodeTemplates nodeTemplates = node.GetComponent<NodeTemplates>();
            nodeTemplates.objectiveEditorTemplate = nodeTemplate(node, "objectiveNode", typeof(ObjectiveEditorController));
            nodeTemplates.triggerEditorTemplate = nodeTemplate(node, "triggerNode", typeof(TriggerEditorController));
            nodeTemplates.timerEditorTemplate = nodeTemplate(node, "timerNode", typeof(TimerEditorController));
            nodeTemplates.commandEditorTemplate = nodeTemplate(node, "commandNode", typeof(CommandEditorController));
            return node.GetComponent<WindowController>();
        }

        private static WindowController nodeTemplate(GameObject nodeWindow, string name, Type editorType)
        {
            GameObject window = container(nodeWindow, name);
            BaseEditor editor = (BaseEditor)window.AddComponent(editorType);
            editor.nodesMode = true;
            editor.formRefs = child(window, "formRefs").AddComponent<BaseEditorFormReferences>();
            editor.nodePortsArea = (RectTransform)child(window, "ports").transform;
            editor.formRefs.inputPortTemplate = container(editor.nodePortsArea.gameObject, "inputPortTemplate").AddComponent<InputPortController>();
            editor.formRefs.outputPortTemplate = container(editor.nodePortsArea.gameObject, "outputPortTemplate").AddComponent<OutputPortController>();
            child(window, "nodeLabel", typeof(NodeLabelHelper));
            return window.AddComponent<WindowController>();
        }

        private static GameObject child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static GameObject container(GameObject parent, string name)
        {
            GameObject go = child(parent, name);
            go.SetActive(false);
            return go;
        }

        /// <summary>Adds the one instance of T, on a child of that name or else on the parent itself.</summary>
        private static T add<T>(Dictionary<Type, Component> shared, GameObject parent, string name) where T : Component
        {
            T component = (name == null ? parent : child(parent, name)).AddComponent<T>();
            shared[typeof(T)] = component;
            return component;
        }
    }
}
