/*
 * Opens a campaign's faction file in the faction editor through the launcher and drives its
 * per-slot forms with EditorRun command lines, checking names, unsaved state, saving and the
 * validation list. Each test writes its own factions with openFactions first, since nothing is
 * loaded before that. Forms are addressed as factionEditorTemplate#k, the k-th form in order, so
 * #1 is the first slot whatever its factionId. A new class instance per test gives each test its
 * own run, disposed at the end.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.Faction;
using JALNERO.Editors.UI.Launcher;
using System.IO;
using System.Linq;
using Xunit;

namespace JALNERO.Editor.Tests
{
    [Collection("persistent data")]
    public class FactionEditorTests : System.IDisposable
    {
        private readonly EditorRun run = new EditorRun();
        private FactionEditorManager manager => EditorRun.Find<FactionEditorManager>();
        /// <summary>
        /// A new array of the current forms on each read, so a read after adding a slot sees its
        /// form.
        /// </summary>
        private FactionEditorController[] slots => manager.factionListController.factionEditors.ToArray();
        private ValidationMessageListController messages => manager.validationMessageList;
        /// <summary>
        /// Unsaved state is read from the file manager's dirty icon, as the user sees it.
        /// </summary>
        private bool dirty => manager.fileManagerController.dirtyIcon.activeSelf;

        public void Dispose() => run.Dispose();

        /// <summary>
        /// A new Faction on each read, so no test shares or changes another's object.
        /// </summary>
        private static Faction player => new Faction(0) { name = "Humans", active = true, uniqueType = FactionUniqueType.Player };

        /// <summary>A campaign whose faction file holds these factions, opened from the launcher in the faction editor.</summary>
        private void openFactions(params Faction[] factions)
        {
            CampaignPackage package = new CampaignPackage(Path.Combine(run.campaigns, "Factions"), true);
            FactionData data = new FactionData();
            data.factions.AddRange(factions);
            File.WriteAllText(package.factionDataPath, data.getJSONObject(false).ToString());
            // The package is written first, then loaded by typing its folder name Factions into
            // the load box.
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Factions", "call LoadBoxController confirm", "call launcher launchFactionEditor");
        }

        /// <summary>Types into a control of the k-th slot's form.</summary>
        private void set(int slot, string control, string value) => run.Do("set factionEditorTemplate#" + slot + "/" + control + " " + value);

        /// <summary>
        /// The name is the second text field of a slot form, reached through its
        /// TextFieldFormController.
        /// </summary>
        private const string nameField = "textFieldTemplate#2/TextFieldFormController.textField";

        [Fact]
        public void OpeningBuildsOneCleanValidatedFormPerSlot()
        {
            openFactions(player, new Faction(3) { name = "Pirates" });

            // The label follows factionId, not position: ids 0 and 3 give Slot 0 and Slot 3.
            Assert.Equal(new[] { "Slot 0", "Slot 3" }, slots.Select(s => s.factionName.text));
            // Form values come back as strings keyed by field name, the unique type as its name
            // Player.
            Assert.Equal("Humans", slots[0].getValuesForType(typeof(Faction))["name"]);
            Assert.Equal("Player", slots[0].getValuesForType(typeof(Faction))["uniqueType"]);
            Assert.False(dirty);
            Assert.Equal("0", messages.countText.text);
        }

        [Fact]
        public void EditedSlotIsSavedAndReadBackByTheLauncher()
        {
            // Neither faction starts as Player; setting slot 1's dropdown to Player makes Humans
            // the player faction.
            openFactions(new Faction(0) { name = "Humans", active = true }, new Faction(1) { name = "Pirates", active = true });

            set(1, "DropDownController.dropDownField", "Player");
            set(2, nameField, "Raiders");
            // The enemy picker of the other slot offers the faction under its new name.
            set(1, "FactionMultiSelectorController.factionsDropDown", "Raiders");
            // factionOnSelect adds the chosen Raiders as an enemy of Humans, seen below as
            // factionId 1 once the launcher rereads the file.
            run.Do("call factionEditorTemplate#1/FactionMultiSelectorController factionOnSelect");
            Assert.True(dirty);
            Assert.Equal("Raiders", manager.factionData.factions[1].name);

            run.Do("call factionEditor/FileManagerController saveHandler");
            Assert.False(dirty);
            // Taken after saving and before leaving, to compare with what the launcher reads back.
            string saved = manager.factionData.getJSONObject(false).ToString();
            run.Do("call FactionEditorManager backToHome");

            EditorLauncherManager launcher = EditorRun.Find<EditorLauncherManager>();
            Assert.True(launcher.launcher.activeInHierarchy);
            Assert.Equal(saved, launcher.campaignPackage.factionData.getJSONObject(false).ToString());
            Assert.Equal(1, launcher.campaignPackage.factionData.factions[0].enemies.Single().factionId);
            Assert.True(launcher.factionsPassOkIcon.gameObject.activeSelf);
            Assert.True(launcher.campaignEditButton.interactable);
        }

        [Fact]
        public void UnsavedEditAsksBeforeLeavingAndIsDroppedOnReopening()
        {
            openFactions(player);

            set(1, nameField, "Renamed");
            // The unsaved rename makes backToHome show the confirm modal while the editor stays
            // open.
            run.Do("call FactionEditorManager backToHome");
            Assert.True(manager.backConfirmModal.gameObject.activeInHierarchy);
            Assert.True(manager.gameObject.activeInHierarchy);

            run.Do("call BackConfirmModal backHome", "call launcher launchFactionEditor");
            // backHome drops the rename, so the reopened editor reads Humans from disk.
            Assert.Equal("Humans", manager.factionData.factions[0].name);
            Assert.Equal("Humans", slots.Single().getValuesForType(typeof(Faction))["name"]);
            Assert.False(dirty);
        }

        [Fact]
        public void AddedSlotGetsItsFormAndMarksTheFileUnsaved()
        {
            openFactions(player);

            run.Do("call FactionListController addFactionButtonClick");

            Assert.Equal(2, slots.Length);
            Assert.Equal("Slot -1", slots[1].factionName.text);
            // An added slot gets factionId -1, hence the label Slot -1.
            Assert.Equal(-1, manager.factionData.factions[1].factionId);
            Assert.True(dirty);
        }

        [Fact]
        public void NewFactionDataShowsOnlyItsOwnSlots()
        {
            openFactions(player, new Faction(3) { name = "Pirates" });

            // createNew replaces the loaded factions, so the slot added next is the only form and
            // #1 addresses it.
            run.Do("call FactionEditorManager createNew", "call FactionListController addFactionButtonClick");
            set(1, nameField, "Settlers");

            Assert.Equal(new[] { "Slot -1" }, slots.Select(s => s.factionName.text));
            Assert.Equal("Settlers", manager.factionData.factions.Single().name);
            Assert.True(dirty);
        }

        [Fact]
        public void TwoActivePlayerFactionsAreReportedAndOneIsAccepted()
        {
            openFactions(player, new Faction(1) { name = "Pirates", active = true });

            set(2, "DropDownController.dropDownField", "Player");
            // Making Pirates a Player too gives two active Player factions, reported as one
            // FactionDataError row.
            ValidationMessageController row = messages.validationMessages.Single();
            Assert.Equal("1", messages.countText.text);
            Assert.Equal("There must be one active faction of type 'Player'.", row.messageText.text);
            Assert.Equal(ValidationError.ErrorCodes.FactionDataError, row.code);
            Assert.True(messages.newMessages.gameObject.activeSelf);

            // A faction row opens no window: clicking it only closes the list again.
            run.Do("call ValidationMessageListController toggle");
            Assert.True(messages.messagesList.activeSelf);
            run.Do("call ValidationMessageController OnClick");
            Assert.False(messages.messagesList.activeSelf);

            set(2, "CheckboxController.toggleField", "false");
            // Unticking slot 2's checkbox just above clears the report on revalidation.
            Assert.Equal("0", messages.countText.text);
            Assert.Empty(messages.validationMessages);
        }

        [Fact]
        public void ExceptionRowsOutliveRevalidationAndComeOnlyWhileTheListIsShown()
        {
            openFactions(player);

            // A fired exception adds a row joining the text and the exception message with a
            // colon, as Cannot build: bad field; the rename after it revalidates yet keeps that
            // row.
            EditorEvents.GetInstance().FireEditorException("Cannot build", new System.Exception("bad field"));
            set(1, nameField, "Renamed");
            Assert.Equal("Cannot build: bad field", messages.validationMessages.Single().messageText.text);
            Assert.Equal("1", messages.countText.text);

            run.Do("call factionEditor/FileManagerController saveHandler", "call FactionEditorManager backToHome");
            // After leaving the editor a new exception adds no row, so the list still holds one.
            EditorEvents.GetInstance().FireEditorException("Elsewhere", new System.Exception("later"));
            Assert.Single(messages.validationMessages);
        }
    }
}
