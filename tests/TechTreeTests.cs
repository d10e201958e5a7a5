/*
 * Exercises the tech tree editor and the tech picker through EditorRun command strings on a
 * campaign with three factions. Each test starts from a blank tree that newHandler makes in the
 * constructor. Techs are added to a row through the picker, selected with a left click, and linked
 * or unlinked to an item in an adjacent row with a right click; Shift with the add button inserts
 * a spacer. row flattens one level into prefab names so order can be asserted, and save goes
 * through the load box so files land in the campaign's techtrees folder. The class also serves as
 * the picker's requester, so it can capture what the picker submits.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.GameState.StateData;
using JALNERO.Editors.UI;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.UI.TechTree;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>The tech tree editor and the tech picker, run from the launcher's "edit tech tree".</summary>
    [Collection("persistent data")]
    public class TechTreeTests : System.IDisposable, ITechRequester
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own run and campaign folder.
        /// </summary>
        private readonly EditorRun run = new EditorRun();
        private TechTreeEditorManager manager => EditorRun.Find<TechTreeEditorManager>();
        /// <summary>
        /// Items of every row in one list; row filters it by level, so reordering within a row
        /// shows up in this list's order.
        /// </summary>
        private List<TechTreeItemData> items => manager.techTreeData.techTreeItems;
        /// <summary>
        /// Set by recieveTechData when the picker submits; null until then.
        /// </summary>
        private List<TechFactionData> received;

        public TechTreeTests()
        {
            CampaignPackage package = new CampaignPackage(Path.Combine(run.campaigns, "Tree"), true);
            FactionData factions = new FactionData();
            // Ghost (id 0) is inactive, and Earth (id 2) is the player faction, which the picker
            // selects first.
            factions.factions.Add(new Faction(0) { name = "Ghost" });
            factions.factions.Add(new Faction(1) { name = "Rebels", active = true });
            factions.factions.Add(new Faction(2) { name = "Earth", active = true, uniqueType = FactionUniqueType.Player });
            File.WriteAllText(package.factionDataPath, factions.getJSONObject(false).ToString());
            // Loads the Tree campaign, opens the editor and starts a new tree, so every test edits
            // an empty tree.
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Tree", "call LoadBoxController confirm",
                "call launcher launchTechTreeEditor", "call techTreeEditor/FileManagerController newHandler");
        }

        public void Dispose() => run.Dispose();

        /// <summary>
        /// The picker hands its result back through this method; the test keeps the list to check
        /// that it is the same one passed to init.
        /// </summary>
        void ITechRequester.recieveTechData(List<TechFactionData> techFactionData) => received = techFactionData;

        /// <summary>Adds a tech to a row through the picker: list is shipList, turretList or moduleList.</summary>
        private void add(int row, string list, int nth)
        {
            // The first click opens the picker for that row, and the second picks the nth item of
            // the list. In these tests turretList items 1 to 3 are cannon_light, railgun_medium
            // and lance_heavy, shipList items 1 and 2 are corvette_light and frigate_heavy, and
            // moduleList item 1 is shield_basic.
            run.Do($"call \"Row {row}/addButtonTemplate(Clone)\" OnPointerClick left", $"call \"{list}/templateItem#{nth}\" OnPointerClick left");
        }

        /// <summary>
        /// Saves through the load box; the name is written as name.json in the campaign's techtrees
        /// folder, the path SaveAfterSaveAs reads.
        /// </summary>
        private void save(string name) => run.Do("call techTreeEditor/FileManagerController saveHandler", "set LoadBoxController.fileNameField " + name, "call LoadBoxController confirm");

        /// <summary>
        /// Spacers show as "-" so their place within a row can be asserted.
        /// </summary>
        private string[] row(int level) => items.Where(i => i.treeLevel == level).Select(i => i.isSpacer ? "-" : i.techReference.gameDataPrefabName).ToArray();

        [Fact]
        public void NewTreeIsSavedAndLoadedBackEqual()
        {
            // "x2" is not a number and leaves order at 0; the module picked and submitted becomes
            // the single reverse-engineerable tech.
            run.Do("set TechTreeDataEditorController.nameField Weapons", "set TechTreeDataEditorController.orderField x2",
                "call reverseEngineeredTechField selectTechButtonHandler", "call \"moduleList/templateItem#1\" OnPointerClick left", "call TechEditorController submitTech");
            add(0, "turretList", 2);
            // Shift held over row 0's add button inserts the spacer that later shows as "-".
            run.Do("key LeftShift down", "call \"Row 0/addButtonTemplate(Clone)\" OnPointerClick left", "key LeftShift up");
            add(1, "shipList", 1);
            // The right click on railgun_medium makes it the parent of the row 1 item, as asserted
            // after the reload.
            run.Do("call \"Row 0/railgun_medium\" OnPointerClick right");
            Assert.Equal(0, manager.techTreeData.order);
            Assert.Equal("shield_basic", manager.techTreeData.reverseEngineerableTech.Single().gameDataPrefabName);
            // JSON captured before saving; the reload must reproduce it exactly.
            string json = manager.techTreeData.getJSONObject().ToString();

            save("weapons");
            Assert.False(manager.getDirtyState());
            // newHandler empties the editor first, so what is checked comes from the load and not
            // from leftover state.
            run.Do("call techTreeEditor/FileManagerController newHandler", "call techTreeEditor/FileManagerController loadHandler",
                "set LoadBoxController.fileNameField weapons.json", "call LoadBoxController confirm");

            Assert.Equal(json, manager.techTreeData.getJSONObject().ToString());
            Assert.Equal(new[] { "railgun_medium", "-" }, row(0));
            Assert.Equal("railgun_medium", items.Single(i => i.treeLevel == 1).parentItems.Single());
            Assert.Equal("Weapons", manager.techTreeDataEditorController.nameField.text);
            // Loading keeps the tech tree editor open in the launcher.
            Assert.True(EditorRun.Find<EditorLauncherManager>().techTreeEditor.activeSelf);
        }

        [Fact]
        public void SaveAfterSaveAsWritesTheNewFile()
        {
            save("first");
            // After save-as the editor's current file is second, so the plain save writes there
            // and first.json keeps the old name.
            run.Do("call techTreeEditor/FileManagerController saveAsHandler", "set LoadBoxController.fileNameField second", "call LoadBoxController confirm",
                "set TechTreeDataEditorController.nameField Changed", "call techTreeEditor/FileManagerController saveHandler");

            string folder = Path.Combine(run.campaigns, "Tree", "techtrees");
            Assert.DoesNotContain("Changed", File.ReadAllText(Path.Combine(folder, "first.json")));
            Assert.Contains("Changed", File.ReadAllText(Path.Combine(folder, "second.json")));
        }

        [Fact]
        public void ItemsAreAddedMovedAndDeletedWithABlankRowKept()
        {
            add(0, "turretList", 1);
            add(0, "turretList", 2);
            add(0, "turretList", 3);
            // A tech already in the tree is shown locked and a click on it picks nothing.
            run.Do("call \"Row 0/addButtonTemplate(Clone)\" OnPointerClick left", "call \"turretList/templateItem#1\" OnPointerClick left");
            // The picker stays open because nothing was picked, so it is closed by hand before the
            // next clicks.
            Assert.True(EditorRun.Find<TechEditorController>().gameObject.activeSelf);
            run.Do("call techPicker SetActive false");

            // reorder 1 moves the selection one place right: [cannon, railgun, lance] becomes
            // [railgun, cannon, lance], then [railgun, lance, cannon]; the third call finds it at
            // the end of the row and leaves it there.
            run.Do("call \"Row 0/cannon_light\" OnPointerClick left", "call TechTreeFormPanelController reorder 1", "call TechTreeFormPanelController reorder 1", "call TechTreeFormPanelController reorder 1");
            Assert.Equal(new[] { "railgun_medium", "lance_heavy", "cannon_light" }, row(0));
            // reorder -1 on lance_heavy swaps it with railgun_medium, its left neighbour.
            run.Do("call \"Row 0/lance_heavy\" OnPointerClick left", "call TechTreeFormPanelController reorder -1");
            Assert.Equal(new[] { "lance_heavy", "railgun_medium", "cannon_light" }, row(0));

            // Deletes the selected item, lance_heavy.
            run.Do("call TechTreeFormPanelController deleteClick");
            Assert.Equal(new[] { "railgun_medium", "cannon_light" }, row(0));
            // Row 1 has no techs but is kept after the last used row; it still holds one event
            // trigger and no tree items.
            Assert.Equal(2, manager.techTreeUiEditor.techTreeRows.Count);
            Assert.Single(manager.techTreeUiEditor.techTreeRows[1].GetComponentsInChildren<UnityEngine.EventSystems.EventTrigger>());
            Assert.Empty(manager.techTreeUiEditor.techTreeRows[1].GetComponentsInChildren<JALNERO.UI.CampaignManager.TechTree.TechTreeUIItem>());
        }

        [Fact]
        public void LinksJoinOnlyAdjacentRowsAndToggle()
        {
            add(0, "turretList", 1);
            add(1, "turretList", 2);
            add(2, "shipList", 1);
            run.Do("key LeftShift down", "call \"Row 1/addButtonTemplate(Clone)\" OnPointerClick left", "key LeftShift up");
            // Items are listed in the order they were added: cannon_light, railgun_medium,
            // corvette_light, then the spacer.
            TechTreeItemData middle = items[1], bottom = items[2];

            // With corvette_light selected, right clicks on a tech two rows up and on the spacer
            // link nothing.
            run.Do("call \"Row 2/corvette_light\" OnPointerClick left", "call \"Row 0/cannon_light\" OnPointerClick right", "call Spacer OnPointerClick right");
            Assert.Empty(bottom.parentItems);
            // A right click on the adjacent row above links railgun_medium as the parent.
            run.Do("call \"Row 1/railgun_medium\" OnPointerClick right");
            Assert.Equal(new[] { "railgun_medium" }, bottom.parentItems);
            // With railgun_medium selected, a right click on row 0 gives it a parent, and a right
            // click on its existing child in row 2 removes that link.
            run.Do("call \"Row 1/railgun_medium\" OnPointerClick left", "call \"Row 0/cannon_light\" OnPointerClick right", "call \"Row 2/corvette_light\" OnPointerClick right");
            Assert.Equal(new[] { "cannon_light" }, middle.parentItems);
            Assert.Empty(bottom.parentItems);
        }

        [Fact]
        public void RenamedTechIsRenamedInItsChildrensParents()
        {
            add(0, "turretList", 1);
            add(1, "shipList", 1);
            add(1, "shipList", 2);
            // cannon_light becomes the parent of both row 1 ships.
            run.Do("call \"Row 0/cannon_light\" OnPointerClick left", "call corvette_light OnPointerClick right", "call frigate_heavy OnPointerClick right");

            // Swaps the selected item's tech for lance_heavy through the item field's picker; the
            // children's parent names follow the change.
            run.Do("call \"Row 0/cannon_light\" OnPointerClick left", "call techTreeItemFieldTemplate selectTechButtonHandler", "call \"turretList/templateItem#3\" OnPointerClick left");

            Assert.Equal("lance_heavy", items[0].techReference.gameDataPrefabName);
            Assert.All(items.Skip(1), i => Assert.Equal(new[] { "lance_heavy" }, i.parentItems));
        }

        [Fact]
        public void PickerLocksAndUnlocksPerFaction()
        {
            TechEditorController picker = EditorRun.Find<TechEditorController>();
            List<TechFactionData> tech = new List<TechFactionData>();
            // Opened directly, with this test as requester and an empty list; the faction selector
            // starts on Earth, the player faction.
            picker.init(this, tech, EditorRun.Find<EditorLauncherManager>().state, "Set starting tech");
            Assert.Equal("Earth", picker.factionSelector.options[picker.factionSelector.value].text);

            // A click toggles a tech for the shown faction: corvette_light on, frigate_heavy on
            // and then off; after switching to Rebels, cannon_light is picked for them, and picks
            // are kept per faction id.
            run.Do("call \"shipList/templateItem#1\" OnPointerClick left", "call \"shipList/templateItem#2\" OnPointerClick left",
                "call \"shipList/templateItem#2\" OnPointerClick left", "set TechEditorController.factionSelector Rebels",
                "call \"turretList/templateItem#1\" OnPointerClick left", "call TechEditorController submitTech");

            // submitTech fills the list given to init, hands that same list back and hides the
            // picker.
            Assert.Same(tech, received);
            Assert.Equal(new[] { "corvette_light" }, tech.Single(f => f.factionId == 2).levelData.Select(l => l.techPrefabName));
            Assert.Equal(new[] { "cannon_light" }, tech.Single(f => f.factionId == 1).levelData.Select(l => l.techPrefabName));
            Assert.False(picker.gameObject.activeSelf);
        }

        [Fact]
        public void LinkingMarksTheTreeDirty()
        {
            add(0, "turretList", 1);
            add(1, "shipList", 1);
            run.Do("call \"Row 0/cannon_light\" OnPointerClick left");
            // Saving clears the dirty flag, so the link made afterwards is the only change.
            save("marks");
            run.Do("call corvette_light OnPointerClick right");
            Assert.True(manager.getDirtyState());
        }

        [Fact]
        public void LeavingAsksOnlyWhenThereAreUnsavedChanges()
        {
            // The constructor's new tree counts as unsaved, so leaving asks first.
            run.Do("call TechTreeEditorManager backToHome");
            Assert.True(manager.backConfirmModal.gameObject.activeSelf);
            run.Do("call BackConfirmModal backHome");
            Assert.True(EditorRun.Find<EditorLauncherManager>().launcher.activeSelf);

            // A fresh launch with no edits leaves at once and deactivates the editor.
            run.Do("call launcher launchTechTreeEditor", "call TechTreeEditorManager backToHome");
            Assert.False(manager.backConfirmModal.gameObject.activeSelf);
            Assert.False(manager.gameObject.activeInHierarchy);
        }
    }
}
