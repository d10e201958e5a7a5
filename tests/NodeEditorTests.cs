/*
 * Exercises the node-graph editors of missions and campaigns. Nodes are added from the node
 * window's context menu at given points, linked by dragging ports, edited through their form
 * controllers, then saved and reloaded. The helpers wrap these UI sequences. add right-clicks the
 * window at a point and picks an entry, drag replays begin, drag, an optional drop and end with a
 * (10,-10) move, and file runs a load or save dialog. graph, mission and connectors look up the
 * live editor on every access, so they follow reloads.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Mission.NodeEditor;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static JALNERO.Core.Data.DFScript.DFScriptController;

namespace JALNERO.Editor.Tests
{
    [Collection("persistent data")]
    public class NodeEditorTests : System.IDisposable
    {
        private readonly EditorRun run = new EditorRun();
        private static NodeEditorHelper graph => EditorRun.Find<MissionEditorManager>().nodeEditorHelper;
        private static MissionData mission => EditorRun.Find<MissionEditorManager>().missionData;
        /// <summary>
        /// Counts drawn links, one ConnectorItem per link under the connector manager.
        /// </summary>
        private static int connectors => graph.nodeEditorWindow.connectorManager.GetComponentsInChildren<JALNERO.UI.WindowTools.Connectors.ConnectorItem>().Length;

        public void Dispose() => run.Dispose();

        private void newMission() => run.Do("call FileManager newHandler", "set LoadBoxController.fileNameField C", "call LoadBoxController confirm",
            "call launcher launchMissionEditor", "call missionEditor/FileManagerController newHandler");

        /// <summary>
        /// Right-clicks the node window at the given point, which defaults to 100,-50, and picks
        /// the menu entry; the new node is placed at that point.
        /// </summary>
        private void add(string entry, string at = "100,-50") => menu("missionEditor/nodeWindow OnPointerClick right@" + at, entry);

        private void menu(string click, string entry) => run.Do("call " + click, "call \"Context menu\" select " + entry);

        private void drag(string from, string to)
        {
            // The pointer moves from 0,0 to 10,-10, so a dragged node shifts by (10,-10). With no
            // target nothing is dropped, and dragging a linked input port off into nothing removes
            // its link.
            run.Do("call " + from + " OnBeginDrag left@0,0", "call " + from + " OnDrag left@10,-10");
            if (to != null) run.Do("call " + to + " OnDrop left");
            run.Do("call " + from + " OnEndDrag left");
        }

        private void file(string action, string name) => run.Do("call missionEditor/FileManagerController " + action, "set LoadBoxController.fileNameField " + name, "call LoadBoxController confirm");

        /// <summary>
        /// Node is an index into the editors dictionary in insertion order. The field is matched by
        /// its Name, and First throws if the node has no such field.
        /// </summary>
        private static T form<T>(int node, string field) where T : Component =>
            graph.editors.Keys.ElementAt(node).allFieldGameObjects.First(p => p.Key.Name == field).Value.GetComponent<T>();

        [Fact]
        public void NodeOfEachKindIsAddedWhereAskedAndSaved()
        {
            newMission();
            add("Objective/KillAllCondition");
            add("Trigger/ShipDestroyedCondition", "400,-50");
            add("Timer", "100,-300");
            add("Command/SpawnItemGroup", "400,-300");
            file("saveAsHandler", "nodes");

            MissionData saved = new MissionData();
            // load returns a list whose first element is the mission parsed here.
            saved.parse(GameData.load<MissionData>(new FileInfo(Path.Combine(run.campaigns, "C", "missions", "nodes.json")))[0]);
            // The menu entry KillAllCondition is stored with the condition type "KillAll".
            Assert.Equal("KillAll", saved.objectives.Single().conditionType);
            // A new ShipDestroyed trigger starts with count "1", and a new SpawnItemGroup starts
            // with spawnMethod "atHub".
            Assert.Equal("1", saved.triggers.Single().parameterData.getValue("count"));
            Assert.Single(saved.missionTimers);
            Assert.Equal("atHub", saved.commands.Single().parameterData.getValue("spawnMethod"));
            // The node sits exactly at the point that was right-clicked.
            Assert.Equal(new Vector3(400, -300, 0), graph.editors.Values.Last().transform.position);
            // Saved node positions follow the editors' order one for one.
            Assert.Equal(graph.editors.Values.Select(w => (Vector3)w.GetPosition()), saved.editorInfo.nodePositions.Select(p => p.position));
        }

        [Fact]
        public void ConnectionIsMadeReplacedAndRemoved()
        {
            newMission();
            add("Trigger/KillAllCondition");
            add("Command/SpawnItemGroup");
            add("Command/SpawnItemGroupAtPosition");
            add("Trigger/KillAllCondition");
            // triggers[1] is the fourth node added.
            TriggerData trigger = mission.triggers[0], other = mission.triggers[1];

            drag("triggerNode#1/OutputPortController", "InputPortController#1");
            Assert.Equal(mission.commands[0].refName, trigger.onActivate.Single().targetRefName);
            // Dragging from a linked input port to another input moves the link; the trigger now
            // targets commands[1], still through "execute".
            drag("InputPortController#1", "InputPortController#2");
            Assert.Equal(mission.commands[1].refName, trigger.onActivate.Single().targetRefName);
            Assert.Equal("execute", trigger.onActivate[0].targetInputName);
            // Linking the other trigger into the same input replaces the old link, so the first
            // trigger loses it and only one connector remains.
            drag("triggerNode#2/OutputPortController", "InputPortController#2");
            Assert.Empty(trigger.onActivate);
            Assert.Equal(1, connectors);

            // Dropping the dragged input port onto nothing removes the replacing link as well.
            drag("InputPortController#2", null);
            Assert.Empty(other.onActivate);
            Assert.Equal(0, connectors);
        }

        [Fact]
        public void CommandFormEditLandsInParameterDataWithDelayBadge()
        {
            newMission();
            add("Command/SpawnItemGroupAtPosition");
            // Vector3FormController#1 is the position field and TextFieldFormController#2 is the
            // delay.
            run.Do("set commandNode/Vector3FormController#1.inputX 1.5", "set commandNode/Vector3FormController#1.inputZ -2",
                "set commandNode/TextFieldFormController#2.textField 2.5");

            // The position is stored with point decimals and a default y of 0.
            Assert.Equal("1.5,0,-2", mission.commands[0].parameterData.getValue("position"));
            Assert.Equal(2.5f, mission.commands[0].delay);
            CommandEditorController node = (CommandEditorController)graph.editors.Keys.Single();
            // A non-zero delay shows the delay badge with its value.
            Assert.True(node.delayContainer.activeSelf);
            Assert.Equal("2.5", node.delayText.text);
        }

        [Fact]
        public void ShowIfHidesAndShowsField()
        {
            newMission();
            add("Command/SpawnItemGroup");
            // sourceWormhole stays hidden while spawnMethod is atHub and appears only for
            // atWormhole.
            GameObject wormhole = form<TextFieldFormController>(0, "sourceWormhole").gameObject;
            Assert.False(wormhole.activeSelf);

            run.Do("set DropDownController.dropDownField atWormhole");
            Assert.True(wormhole.activeSelf);
            run.Do("set DropDownController.dropDownField atHub");
            Assert.False(wormhole.activeSelf);
        }

        [Fact]
        public void VectorKeepsPointDecimalsUnderACommaLocale()
        {
            newMission();
            add("Command/SpawnItemGroupAtPosition");
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, yet the field still parses "1.5" and
            // stores it with a point.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                run.Do("set commandNode/Vector3FormController#1.inputX 1.5", "set commandNode/Vector3FormController#1.inputZ -2");
                Assert.Equal(new Vector3(1.5f, 0, -2), form<Vector3FormController>(0, "position").getValue());
                Assert.Equal("1.5,0,-2", mission.commands[0].parameterData.getValue("position"));
            }
            finally
            {
                // The thread culture is restored so later tests parse numbers as before.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TriggerChangeIsAnnouncedWithTheEditedValues()
        {
            newMission();
            add("Trigger/KillAllCondition");
            string announced = null;
            System.EventHandler<JALNERO.Core.Events.Args.EditorEventArgsTrigger> seen = (s, e) => announced = e.missionTriggerData.displayName;
            // EditorEvents is a shared service, so the handler is detached again right after the
            // edit.
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange += seen;
            run.Do("set triggerNode/TextFieldFormController.textField Ambush");
            Service<EditorEvents>.GetInstance().EditorTriggerDataChange -= seen;
            Assert.Equal("Ambush", announced);
        }

        [Fact]
        public void CloneCopiesParametersAndDeleteUnlinks()
        {
            newMission();
            add("Trigger/ShipDestroyedCondition");
            add("Command/SpawnItemGroup");
            // TextFieldFormController#2 is the trigger's count field, set to 3 before cloning.
            run.Do("set triggerNode/TextFieldFormController#2.textField 3");
            drag("triggerNode/OutputPortController", "InputPortController");

            menu("triggerNode OnPointerClick right", "Clone");
            TriggerData copy = mission.triggers[1];
            Assert.Equal("3", copy.parameterData.getValue("count"));
            // The clone owns its own parameter data, copied rather than shared, and starts with no
            // links.
            Assert.NotSame(mission.triggers[0].parameterData, copy.parameterData);
            Assert.Empty(copy.onActivate);
            // The clone is placed at the source node offset by (20,-20).
            Assert.Equal(graph.editors.Values.First().GetPosition() + new Vector2(20, -20), graph.editors.Values.Last().GetPosition());

            // Deleting the command also removes the trigger's link to it and destroys its node.
            menu("commandNode OnPointerClick right", "Delete");
            Assert.Empty(mission.commands);
            Assert.Empty(mission.triggers[0].onActivate);
            Assert.Empty(graph.nodeEditorWindow.content.GetComponentsInChildren<CommandEditorController>());
        }

        [Fact]
        public void NodeMovesAloneOrWithDownstreamAndPositionsAreSaved()
        {
            newMission();
            add("Trigger/KillAllCondition", "0,0");
            add("Command/SpawnItemGroup", "100,0");
            drag("triggerNode/OutputPortController", "InputPortController");
            Vector3 command = graph.editors.Values.Last().transform.position;

            // A plain drag moves only the trigger; the linked command stays put.
            drag("triggerNode", null);
            Assert.Equal(command, graph.editors.Values.Last().transform.position);
            // Holding LeftControl drags the downstream command along by the same (10,-10).
            run.Do("key LeftControl down");
            drag("triggerNode", null);
            run.Do("key LeftControl up");
            Assert.Equal(command + new Vector3(10, -10, 0), graph.editors.Values.Last().transform.position);
            // Node positions are written to the mission's editor info right away, without a save.
            Assert.Equal(graph.editors.Values.Select(w => (Vector3)w.GetPosition()), mission.editorInfo.nodePositions.Select(p => p.position));
        }

        [Fact]
        public void GraphIsRebuiltFromDiskEqual()
        {
            newMission();
            add("Objective/KillAllCondition");
            add("Command/SpawnItemGroupAtPosition", "300,-50");
            // Links the objective's second output port, as the saved file holds it.
            drag("objectiveNode/OutputPortController#2", "InputPortController");
            // The entry is quoted so the two words reach the menu as one argument.
            menu("objectiveNode OnPointerClick right", "\"Show label\"");
            // Collapses the command node and types a label, so open state and label text must also
            // survive the round trip.
            run.Do("set commandNode/Vector3FormController#1.inputX 7", "call commandNode toggleExpand", "set NodeLabelHelper.inputField note");
            file("saveAsHandler", "graph");
            string path = Path.Combine(run.campaigns, "C", "missions", "graph.json"), before = File.ReadAllText(path);

            file("loadHandler", "graph.json");
            run.Do("call missionEditor/FileManagerController saveHandler");
            // Saving right after a reload yields the same file text, so loading loses nothing.
            Assert.Equal(before, File.ReadAllText(path));
            BaseEditor command = graph.editors.Keys.Last();
            Assert.False(command.isOpen());
            Assert.Equal("note", graph.editors.Values.First().GetComponentInChildren<NodeLabelHelper>().inputField.text);
            Assert.Equal(1, connectors);
        }

        [Fact]
        public void NodeThatFailsIsReportedAndSkipped()
        {
            newMission();
            add("Trigger/KillAllCondition");
            // An unknown command is added straight to the data, so only the load has to cope with
            // it.
            mission.commands.Add(new CommandData { command = "NoSuchCommand", displayName = "Broken" });
            file("saveAsHandler", "broken");

            file("loadHandler", "broken.json");
            // Only the trigger gets an editor; the broken command is skipped and reported by its
            // display name and command name.
            Assert.Single(graph.editors);
            Assert.Single(graph.nodeEditorWindow.content.GetComponentsInChildren<BaseEditor>());
            Assert.Contains(EditorRun.Find<ValidationMessageListController>().validationMessages,
                m => m.messageText.text.StartsWith("Unable to create editor for Command: Broken NoSuchCommand"));
        }

        [Fact]
        public void StickyDragPassesOverALinkToANodeThatFailed()
        {
            newMission();
            add("Trigger/KillAllCondition", "0,0");
            add("Command/SpawnItemGroup", "100,0");
            drag("triggerNode/OutputPortController", "InputPortController");
            CommandData broken = new CommandData { command = "NoSuchCommand" };
            mission.commands.Add(broken);
            // Links the trigger to the command that will fail to load, so the trigger has one link
            // without a node.
            mission.triggers[0].onActivate.Add(new Output { targetRefName = broken.refName, targetInputName = "execute" });
            file("saveAsHandler", "broken");
            file("loadHandler", "broken.json");
            Vector3 command = graph.editors.Values.Last().transform.position;

            run.Do("key LeftControl down");
            drag("triggerNode", null);
            run.Do("key LeftControl up");
            // With LeftControl held the working command still moves, even though the trigger also
            // links to a node that was never built.
            Assert.Equal(command + new Vector3(10, -10, 0), graph.editors.Values.Last().transform.position);
        }

        [Fact]
        public void ConditionNotInThePoolIsReportedAndTheRestLoads()
        {
            newMission();
            add("Command/SpawnItemGroup");
            mission.objectives.Add(new ObjectiveData { conditionType = "NoSuch", displayName = "Lost" });
            // Both condition types are unknown, so neither an objective nor a trigger editor can
            // be built for them.
            mission.triggers.Add(new TriggerData { conditionType = "NoSuch", displayName = "Gone" });
            file("saveAsHandler", "unknown");

            file("loadHandler", "unknown.json");
            // The command editor is still bound to the very command object in the loaded mission.
            Assert.Same(mission.commands.Single(), ((CommandEditorController)graph.editors.Keys.Single()).commandData);
            // No trigger editor is built, and the trigger is reported under its display name and
            // condition type.
            Assert.Empty(EditorRun.Find<MissionDataEditorController>().triggersListController.triggerEditors);
            Assert.Contains(EditorRun.Find<ValidationMessageListController>().validationMessages,
                m => m.messageText.text.StartsWith("Unable to create editor for Trigger: Gone (NoSuch)"));
        }

        [Fact]
        public void ListModeCommandEditorsLeaveTheirNodesAlone()
        {
            newMission();
            add("Trigger/KillAllCondition", "0,0");
            add("Command/SpawnItemGroup", "300,0");
            add("Command/SpawnItemGroup", "300,-300");
            drag("triggerNode/OutputPortController", "commandNode#1/InputPortController");
            drag("triggerNode/OutputPortController", "commandNode#2/InputPortController");
            file("saveAsHandler", "listed");
            file("loadHandler", "listed.json");
            // Node open flags as they are right after the load.
            bool[] open = mission.editorInfo.nodePositions.Select(p => p.open).ToArray();

            run.Do("call triggersListController/TriggerEditorController editEventsButtonClick");
            // The event is fired directly, so RunUntilIdle runs the frames it schedules before the
            // checks.
            Service<JALNERO.Editors.Events.EditorEvents>.GetInstance().FireCommandSelectExternal(mission.commands[1]);
            FrameLoop.RunUntilIdle();
            Assert.Equal(open, mission.editorInfo.nodePositions.Select(p => p.open));
            // Only the selected command's list editor opens, and the node open flags stay as they
            // were.
            Assert.Equal(new[] { false, true }, EditorRun.Find<MissionDataEditorController>().triggersListController.triggerEditors[0]
                .eventGroupListController.eventGroupList[0].commandEditors.Select(e => e.isOpen()));
        }

        [Fact]
        public void HKeyAndValidationMessageScrollToTheirNodes()
        {
            newMission();
            add("Command/SpawnItemGroup", "100,-50");
            add("Trigger/KillAllCondition", "300,-200");
            run.Do("set triggerNode/CheckboxController.toggleField true");
            RectTransform content = graph.nodeEditorWindow.scrollRect.content;

            // H resets the zoom to 1 and scrolls so the last node, the trigger, lines up with the
            // content origin; x is compared to 3 decimal places.
            run.Do("key H");
            Assert.Equal(Vector3.one, content.localScale);
            Assert.Equal(-graph.editors.Values.Last().GetPosition().x, content.localPosition.x, 3);

            // Clicking the command's validation message scrolls to the command node, the first
            // one.
            EditorRun.Find<ValidationMessageListController>().validationMessages.First(m => m.item == mission.commands[0]).OnClick();
            FrameLoop.RunUntilIdle();
            Assert.Equal(-graph.editors.Values.First().GetPosition().x, content.localPosition.x, 3);
        }

        [Fact]
        public void TimerFormTakesAnEmptyNumberAndAnnouncesTheNewValues()
        {
            newMission();
            add("Timer");
            string announced = null;
            System.EventHandler<JALNERO.Core.Events.Args.EditorEventArgsTimer> listener = (s, e) => announced = e.missionTimerData.displayName;
            Service<JALNERO.Editors.Events.EditorEvents>.GetInstance().MissionTimerDataChange += listener;
            // The seconds field is set to 12.5 and then emptied; the empty text is taken as 0
            // instead of being rejected.
            run.Do("set timerNode/TextFieldFormController#1.textField 12.5", "set timerNode/TextFieldFormController#1.textField \"\"",
                "set timerNode/TextFieldFormController#2.textField Clock");
            Service<JALNERO.Editors.Events.EditorEvents>.GetInstance().MissionTimerDataChange -= listener;
            Assert.Equal(0, mission.missionTimers[0].seconds);
            Assert.Equal("Clock", mission.missionTimers[0].displayName);
            Assert.Equal("Clock", announced);
        }

        [Fact]
        public void CampaignGraphAndListEditorsEditTheCampaignScript()
        {
            // Creates campaign C on disk so the launcher can load it.
            new CampaignPackage(Path.Combine(run.campaigns, "C"), true);
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField C", "call LoadBoxController confirm", "call launcher launchCampaignEditor",
                "call campaignEditor/nodeWindow OnPointerClick right");
            // The campaign graph's context menu offers no Timer node.
            Assert.DoesNotContain("Timer", EditorRun.Find<CampaignEditorManager>().nodeEditorHelper.getMenuData().Keys);
            // One trigger comes from the graph and one from the list. The list trigger's event
            // editor adds two commands, which it links in the order they were added.
            run.Do("call \"Context menu\" select Trigger/CampaignStartCondition", "call campaignEditor/TriggersListController addTriggerButtonClick",
                "call triggersListController/TriggerEditorController editEventsButtonClick",
                "call triggersListController/CommandListController addCommandButtonClick", "call triggersListController/CommandListController addCommandButtonClick");
            CampaignData campaign = EditorRun.Find<CampaignEditorManager>().campaignData;
            TriggerData listed = campaign.triggers[1];
            Assert.Equal(campaign.commands.Select(c => c.refName), listed.onActivate.Select(o => o.targetRefName));

            TriggersListController list = EditorRun.Find<TriggersListController>();
            // Opening the event editor for the second command opens only that command's editor.
            list.openEventEditor(campaign.commands[1]);
            FrameLoop.RunUntilIdle();
            Assert.Equal(new[] { false, true }, list.triggerEditors[0].eventGroupListController.eventGroupList[0].commandEditors.Select(e => e.isOpen()));
            // Removing a command in list mode drops both the command and its link, leaving one of
            // each.
            run.Do("call triggersListController/CommandEditorController#1 removeSelf");
            Assert.Equal(campaign.commands.Single().refName, listed.onActivate.Single().targetRefName);

            run.Do("call campaignEditor/FileManagerController saveHandler", "call CampaignEditorManager backToHome", "call launcher launchCampaignEditor");
            // After save, home and relaunch, the graph rebuilds three nodes: the two triggers and
            // the remaining command.
            Assert.Equal(3, EditorRun.Find<CampaignEditorManager>().nodeEditorHelper.editors.Count);
        }
    }
}
