using System;
using System.Collections.Generic;
using JALNERO.Editors.Unity;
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
using JALNERO.Editors.UI.ThreeD;
using JALNERO.Editors.UI.ThreeD.Axis;
using JALNERO.Core.Tactical;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.UI.WindowTools;
using JALNERO.UI.WindowTools.Window;
using JALNERO.UI.Widgets.Tabs;
using TMPro;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.Editors.Starmap;
using UnityEngine;
using UnityEngine.Events;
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
            Camera camera = child(scene, "Main Camera", typeof(Camera)).GetComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            GameObject canvas = child(scene, "Canvas", typeof(Canvas));

            Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
            // The launcher panel carries its manager, which reloads the package when shown again.
            EditorLauncherManager launcher = add<EditorLauncherManager>(shared, canvas, "launcher");
            launcher.launcher = launcher.gameObject;
            add<UI.Launcher.FileManagerController>(shared, launcher.launcher, "FileManager");
            launcher.starmapEditor = container(canvas, "starmapEditor");
            StarmapEditorManager starmap = add<StarmapEditorManager>(shared, launcher.starmapEditor, "StarmapEditor");
            // The system panel beside the map: the map hands it the hub clicks.
            starmap.starmapUI = child(starmap.gameObject, "starmapUI").AddComponent<StarmapUI>();
            HubEditorController hubEditor = child(launcher.starmapEditor, "hubEditor").AddComponent<HubEditorController>();
            hubEditor.starMapUI = starmap.starmapUI;
            starmap.starmapUI.hubDataDisplayer = hubEditor;
            launcher.campaignEditor = container(canvas, "campaignEditor");
            CampaignEditorManager campaign = add<CampaignEditorManager>(shared, launcher.campaignEditor, "CampaignEditor");
            campaign.nodeWindow = nodeWindow(launcher.campaignEditor);
            launcher.missionEditor = container(canvas, "missionEditor");
            MissionEditorManager mission = add<MissionEditorManager>(shared, launcher.missionEditor, "MissionEditor");
            mission.nodeWindow = nodeWindow(launcher.missionEditor);
            // The mission's form and file buttons, which the play settings modal also drives.
            add<MissionDataEditorController>(shared, mission.gameObject, "missionDataEditorController");
            add<UI.Mission.FileManagerController>(shared, mission.gameObject, "fileManagerController");
            MissionMapEditorManager map = add<MissionMapEditorManager>(shared, launcher.missionEditor, "MissionMap");
            // The mission map's camera rig moves the main camera around a focus point of its own.
            map.cameraPosition = camera.gameObject.AddComponent<CameraPosition>();
            map.cameraPosition.cameraFocusPoint = child(scene, "cameraFocusPoint");
            child(launcher.missionEditor, "assetBundleMessage", typeof(AssetBundleMessageController));
            launcher.techTreeEditor = container(canvas, "techTreeEditor");
            TechTreeEditorManager techTree = add<TechTreeEditorManager>(shared, launcher.techTreeEditor, "TechTreeEditor");
            add<TechTreeFormPanelController>(shared, launcher.techTreeEditor, "TechTreeFormPanel");
            launcher.factionEditor = container(canvas, "factionEditor");
            FactionEditorManager faction = add<FactionEditorManager>(shared, launcher.factionEditor, "FactionEditor");

            GameObject modals = child(canvas, "Modals");
            // Added, not made with the object, so its Awake (which collects the modals) waits for the scene, when all are in place.
            modals.AddComponent<ModalBackgroundController>();
            GameObject upload = container(modals, "upload");
            foreach (Type type in new[] { typeof(UploaderManager), typeof(Authenticator), typeof(AuthScreens), typeof(EmailAuth), typeof(SteamAuth) })
            {
                shared[type] = upload.AddComponent(type);
            }
            // Each editor's back button opens a back-confirm modal of its own, whose onConfirm is that editor's backToHomeConfirmed.
            starmap.backConfirmModal = backConfirm(modals, "starmapBackConfirm", starmap.backToHomeConfirmed);
            campaign.backConfirmModal = backConfirm(modals, "campaignBackConfirm", campaign.backToHomeConfirmed);
            mission.backConfirmModal = backConfirm(modals, "missionBackConfirm", mission.backToHomeConfirmed);
            techTree.backConfirmModal = backConfirm(modals, "techTreeBackConfirm", techTree.backToHomeConfirmed);
            faction.backConfirmModal = backConfirm(modals, "factionBackConfirm", faction.backToHomeConfirmed);
            add<GenericModalController>(shared, container(modals, "genericModal"), null);
            PlaySettingsController play = add<PlaySettingsController>(shared, container(modals, "playSettings"), null);
            add<LoadBoxController>(shared, container(modals, "fileBox"), null);
            FleetEditorController fleetEditor = add<FleetEditorController>(shared, container(modals, "fleetEditor"), null);
            fleetEditor.fleetEditorUI = fleetEditor.gameObject;
            TechEditorController techPicker = add<TechEditorController>(shared, container(modals, "techPicker"), null);
            QuitButtonController quit = child(canvas, "quit").AddComponent<QuitButtonController>();

            SceneLoader.Fill(scene, shared, templates);
            // The launcher's rows sit in their panels: the recent campaign and mission in the one
            // shown with no campaign, the parts' status in the one shown with a campaign.
            foreach (Transform part in launcher.transform.Cast<Transform>().ToList())
            {
                GameObject panel = part.name.StartsWith("recent") ? launcher.noCampaignPanel : launcher.loadedCampaignPanel;
                if (part.gameObject != panel && part.gameObject != launcher.noCampaignPanel && part.name != "FileManager" && part.name != "uploadButton") part.SetParent(panel.transform, false);
            }
            launcher.recentCampaignName.transform.SetParent(launcher.recentCampaignContainer.transform, false);
            launcher.recentMissionName.transform.SetParent(launcher.recentMissionContainer.transform, false);
            launcher.factionsPassOkIcon.transform.SetParent(launcher.factionsPass.transform, false);
            launcher.factionsPassWarningIcon.transform.SetParent(launcher.factionsPass.transform, false);
            // Each edit button the launcher switches sits in the status row that shows it.
            foreach ((Button edit, GameObject statusRow) in new[] { (launcher.campaignEditButton, launcher.campaignPass), (launcher.starmapEditButton, launcher.starmapPass),
                (launcher.missionsEditButton, launcher.missionsPass), (launcher.noMissionsEditButton, launcher.missionsEmpty) }) edit.transform.SetParent(statusRow.transform, false);
            // The upload modal's panels hold their texts and fields and start hidden; its screens show
            // them as needed. A terms link opens its address.
            AuthScreens auth = (AuthScreens)shared[typeof(AuthScreens)];
            auth.agreeLinkTemplate.AddComponent<LinkLauncher>();
            foreach ((GameObject panel, Component[] parts) in new[] {
                (auth.busyScreen, new Component[] { auth.busyDescription }), (auth.errorScreen, new Component[] { auth.errorDescription }),
                (auth.successScreen, new Component[] { auth.successDescription }), (auth.emailRequestScreen, new Component[] { auth.emailInputField }),
                (auth.emailCodeRequestScreen, new Component[] { auth.emailCodeInputField }), (auth.loggedInScreen, new Component[] { auth.userName }),
                (auth.agreeScreen, new Component[] { auth.agreeDescription, auth.agreeLinkTemplate.transform, auth.agreeYesButtonText, auth.agreeNoButtonText, auth.agreeYesButton, auth.agreeNoButton }) })
            {
                foreach (Component part in parts) part.transform.SetParent(panel.transform, false);
                panel.SetActive(false);
            }
            // Hidden until asked for: the quit prompt.
            quit.quitConfirmContainer.SetActive(false);
            // The fleet editor's add buttons close its two lists; a row's count field and slots sit in their parts.
            fleetEditor.addShipButton.transform.SetParent(fleetEditor.verticalList.transform, false);
            fleetEditor.addShipButtonGrid.transform.SetParent(fleetEditor.gridList.transform, false);
            Ship row = fleetEditor.shipTemplate.GetComponent<Ship>();
            row.countField.transform.SetParent(row.countContainer.transform, false);
            row.slotTemplate.transform.SetParent(row.slotsList.transform, false);
            // The forms' dropdown template (a GameObject) holds its label and dropdown, as the prefab does.
            foreach (BaseEditorFormReferences refs in scene.GetComponentsInChildren<BaseEditorFormReferences>(true))
            {
                child(refs.dropDownTemplate, "label", typeof(TextMeshProUGUI));
                child(refs.dropDownTemplate, "dropDownField", typeof(GBDropdown));
                refs.audioSelectorTemplate.gameObject.AddComponent<AudioSource>();
            }
            // A faction slot's form scrolls its contents.
            FactionEditorController slot = launcher.factionEditor.GetComponentInChildren<FactionEditorController>(true);
            slot.scrollRect.content = slot.contents;
            foreach (Transform field in hubEditor.transform.Cast<Transform>().ToList())
            {
                // The system's fields sit in the form that shows once a system is selected.
                if (field.gameObject != hubEditor.nothingSelectedMessage && field.gameObject != hubEditor.formContainer) field.SetParent(hubEditor.formContainer.transform, false);
            }
            // The tech tree's own fields sit in its form container, where the form looks for them;
            // the tech picker's faction dropdown switches the faction shown.
            TechTreeDataEditorController techTreeForm = scene.GetComponentInChildren<TechTreeDataEditorController>(true);
            foreach (Component field in new Component[] { techTreeForm.nameField, techTreeForm.descriptionField, techTreeForm.orderField, techTreeForm.reverseEngineeredTechField })
            {
                field.transform.SetParent(techTreeForm.formContainer.transform, false);
            }
            techPicker.factionSelector.onValueChanged.AddListener(techPicker.selectFaction);
            // The play settings' fields call their handlers.
            play.locationDropdownField.onValueChanged.AddListener(_ => play.locationChangeHandler());
            play.arriveViaDropdownField.onValueChanged.AddListener(_ => play.arriveViaChangeHandler());
            play.playerResourcesField.onValueChanged.AddListener(_ => play.resourcesChangeHandler());
            // The campaign's own fields sit in its form container, where the form wires them; its star map
            // shows in the star map modal and hands the picks to the form; the progress bar sits in its panel.
            CampaignDataEditorController campaignForm = campaign.campaignDataEditorController;
            foreach (Transform field in campaignForm.transform.Cast<Transform>().ToList())
            {
                if (field.GetComponent<Selectable>() != null || field.GetComponent<Text>() != null) field.SetParent(campaignForm.formContainer.transform, false);
            }
            campaign.starmapUI.transform.SetParent(campaign.starmapModalContainer.transform, false);
            campaign.starmapUI.hubDataDisplayer = campaignForm;
            campaign.setUpProgressBar.transform.SetParent(campaign.setUpUi.transform, false);
            // The wormhole labels follow the main camera; the 3D editor starts with nothing hovered or dragged.
            UnityEngine.Object.Destroy(map.mapLabelTemplate.sceneCamera.gameObject);
            map.mapLabelTemplate.sceneCamera = camera;
            ThreeDEditorController gizmo = map.threeDEditorController;
            foreach (Component state in new Component[] { gizmo.hoveringAxis, gizmo.draggingAxis, gizmo.selectedItem.transform }) UnityEngine.Object.Destroy(state.gameObject);
            gizmo.hoveringAxis = gizmo.draggingAxis = null;
            gizmo.selectedItem = null;
            axisHandle(map.positionerHandle);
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
            // The mission's fields sit in its form container; the populate modes are listed in their order.
            MissionDataEditorController missionForm = mission.missionDataEditorController;
            foreach (Transform field in missionForm.transform.Cast<Transform>().ToList())
            {
                if (field.GetComponent<Selectable>() || field.GetComponent<ButtonWithData>() || field.GetComponent<BaseFormElement>() || field.GetComponent<Text>()) field.SetParent(missionForm.formContainer.transform, false);
            }
            missionForm.missionPopulateModeField.AddOptions(Enum.GetNames(typeof(JALNERO.Core.Data.MissionData.PopulateMode)).ToList());
            // The mission's star map sits in the container its system button opens, hidden until
            // then; its hub clicks go to the mission form.
            mission.starmapUI.transform.SetParent(mission.starmapUIContainer.transform, false);
            mission.starmapUI.hubDataDisplayer = missionForm;
            mission.starmapUIContainer.SetActive(false);
            // The setup progress bar shows in the panel shown while a mission's nodes are built.
            mission.setUpProgressBar.transform.SetParent(mission.setUpUi.transform, false);
            // The objectives, triggers and timers lists are the panels of the form's tabs.
            foreach ((string tab, Component list) in new (string, Component)[] { ("Objectives", missionForm.objectivesListController), ("Triggers", missionForm.triggersListController), ("Timers", missionForm.timersListController) })
            {
                child(missionForm.actuatorTabButtonGroup.gameObject, tab, typeof(TabButton)).GetComponent<TabButton>().panel = list.gameObject;
            }
            // A validation row brings up the window of the part at fault: the details form, the rewards or the item groups.
            // The validation rows sit in their list, which toggle shows and hides.
            foreach (ValidationMessageListController list in new[] { missionForm.validationMessageList, faction.validationMessageList }) list.validationMessageControllerTemplate.transform.SetParent(list.messagesList.transform, false);
            ValidationMessageController validationRow = missionForm.validationMessageList.validationMessageControllerTemplate;
            foreach (WindowController made in new[] { validationRow.missionDetailsWindow, validationRow.rewardsWindow, validationRow.itemGroupsWindow }) UnityEngine.Object.Destroy(made.gameObject);
            validationRow.missionDetailsWindow = missionForm.formContainer.AddComponent<WindowController>();
            validationRow.rewardsWindow = missionForm.rewardsListController.gameObject.AddComponent<WindowController>();
            validationRow.itemGroupsWindow = missionForm.itemGroupsListController.gameObject.AddComponent<WindowController>();
            foreach (WindowController window in new[] { validationRow.missionDetailsWindow, validationRow.rewardsWindow, validationRow.itemGroupsWindow }) window.body = window.gameObject;
            scene.SetActive(true);
            return scene;
        }

        /// <summary>A test scene holding QuickBoot, with a MissionDataHolder when runMission is given.</summary>
        public static GameObject QuickBootScene(bool? runMission)
        {
            GameObject scene = new GameObject("Scene");
            scene.SetActive(false);
            if (runMission != null)
            {
                child(scene, "MissionDataHolder").AddComponent<MissionDataHolder>().runMission = runMission.Value;
            }
            child(scene, "QuickBoot").AddComponent<QuickBoot>();
            scene.SetActive(true);
            return scene;
        }

        /// <summary>
        /// The 3-axis handle as its prefab holds it: each arrow, 2-axis plane and rotation ring is a
        /// DraggableAxis on the gizmo layer around its mesh, gripped by a box of size 2 at a point;
        /// the drag planes are flat boxes (x: the xz plane, y: xy, z: yz).
        /// </summary>
        private static void axisHandle(ThreeDAxisHandle handle)
        {
            DraggableAxis.Axis X = DraggableAxis.Axis.X, Y = DraggableAxis.Axis.Y, Z = DraggableAxis.Axis.Z;
            foreach ((Transform mesh, Vector3 grip, DraggableAxis.Axis[] axes) in new[] {
                (handle.xAxisInner, new Vector3(8, 0, 0), new[] { X }), (handle.yAxisInner, new Vector3(0, 8, 0), new[] { Y }), (handle.zAxisInner, new Vector3(0, 0, 8), new[] { Z }),
                (handle.xzPlaneInner, new Vector3(3, 0, 3), new[] { X, Z }), (handle.xyPlaneInner, new Vector3(3, 3, 0), new[] { Y, X }), (handle.yzPlaneInner, new Vector3(0, 3, 3), new[] { Z, Y }),
                (handle.xRotAxis, new Vector3(0, 0, -12), new[] { X }), (handle.yRotAxis, new Vector3(-12, 0, 0), new[] { Y }), (handle.zRotAxis, new Vector3(0, -12, 0), new[] { Z }) })
            {
                GameObject part = child(handle.gameObject, mesh.name.Replace("Inner", "") + "Grip", typeof(BoxCollider));
                part.layer = LayerMask.NameToLayer("3DUIOverlay");
                part.GetComponent<BoxCollider>().center = grip;
                part.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
                mesh.SetParent(part.transform, false);
                mesh.gameObject.AddComponent<MeshRenderer>();
                DraggableAxis axis = part.AddComponent<DraggableAxis>();
                axis.handlerController = handle;
                axis.rotation = mesh.name.Contains("Rot");
                axis.forAxis.AddRange(axes);
            }
            foreach ((Transform plane, Vector3 size) in new[] { (handle.xDragPlane, new Vector3(20000, 0, 20000)), (handle.yDragPlane, new Vector3(20000, 20000, 0)), (handle.zDragPlane, new Vector3(0, 20000, 20000)) })
            {
                plane.gameObject.layer = LayerMask.NameToLayer("DragPlane");
                plane.gameObject.AddComponent<BoxCollider>().size = size;
            }
        }

        private static BackConfirmModal backConfirm(GameObject modals, string name, UnityAction onConfirm)
        {
            BackConfirmModal modal = container(modals, name).AddComponent<BackConfirmModal>();
            modal.onConfirm = new UnityEvent();
            modal.onConfirm.AddListener(onConfirm);
            return modal;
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
