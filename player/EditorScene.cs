using System;
using System.Collections.Generic;
using JALNERO.Editors.Unity.Mission;
using JALNERO.Editors.UI;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.Faction;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Launcher.Auth;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.Play;
using JALNERO.Editors.UI.Mission.RewardsList;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.Starmap;
using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.UI.TechTree;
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
            { "addButtonTemplate", typeof(EventTrigger) },
            { "techTreeRowTemplate", typeof(HorizontalLayoutGroup) },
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
            add<CampaignEditorManager>(shared, launcher.campaignEditor, "CampaignEditor");
            launcher.missionEditor = container(canvas, "missionEditor");
            add<MissionEditorManager>(shared, launcher.missionEditor, "MissionEditor");
            add<MissionMapEditorManager>(shared, launcher.missionEditor, "MissionMap");
            launcher.techTreeEditor = container(canvas, "techTreeEditor");
            add<TechTreeEditorManager>(shared, launcher.techTreeEditor, "TechTreeEditor");
            add<TechTreeFormPanelController>(shared, launcher.techTreeEditor, "TechTreeFormPanel");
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
            TechEditorController techPicker = add<TechEditorController>(shared, container(modals, "techPicker"), null);
            child(canvas, "quit", typeof(QuitButtonController));

            SceneLoader.Fill(scene, shared, templates);
            // The tech tree's own fields sit in its form container, where the form looks for them;
            // the tech picker's faction dropdown switches the faction shown.
            TechTreeDataEditorController techTreeForm = scene.GetComponentInChildren<TechTreeDataEditorController>(true);
            foreach (Component field in new Component[] { techTreeForm.nameField, techTreeForm.descriptionField, techTreeForm.orderField, techTreeForm.reverseEngineeredTechField })
            {
                field.transform.SetParent(techTreeForm.formContainer.transform, false);
            }
            techPicker.factionSelector.onValueChanged.AddListener(techPicker.selectFaction);
            scene.SetActive(true);
            return scene;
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
