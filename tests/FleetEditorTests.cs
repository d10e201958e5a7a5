/*
 * Drives the fleet editor with scripted editor commands and checks the rows it shows, their
 * loadout slots, and what a submit writes back. Each xUnit test gets its own instance, so the
 * constructor's new-campaign steps run before every test, and Dispose ends that run afterward. The
 * dialog, campaign and row accessors look their objects up again on each use, so they always read
 * the state left by the latest command. Tests open the editor either from the campaign form's
 * fleet button, which passes preset loadouts, or from the ships multi-select form, which passes
 * only hull references and switches the editor to its grid.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Mission.Forms;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>The fleet editor as the campaign form, its item groups and a preferred-ships form field open it.</summary>
    [Collection("persistent data")]
    public class FleetEditorTests : System.IDisposable
    {
        /// <summary>
        /// There is one run per test instance. The constructor's commands and every later Do call
        /// go through it, and Dispose releases it after the test.
        /// </summary>
        private readonly EditorRun run = new EditorRun();
        /// <summary>
        /// The controller is looked up anew on each access, so assertions read it as the last
        /// command left it, with no stale reference.
        /// </summary>
        private FleetEditorController dialog => EditorRun.Find<FleetEditorController>();
        private CampaignData campaign => EditorRun.Find<CampaignEditorManager>().campaignData;
        /// <summary>
        /// Rows are indexed in the dialog's order. row(0) is the first row the editor built, merged
        /// or kept after a delete.
        /// </summary>
        private Ship row(int i) => dialog.ships[i];

        public FleetEditorTests()
        {
            // Creates a campaign file named Fleet, launches the campaign editor on it and makes a
            // new campaign, so every test starts from this same state.
            run.Do("call FileManager newHandler", "set LoadBoxController.fileNameField Fleet", "call LoadBoxController confirm",
                "call launcher launchCampaignEditor", "call CampaignEditorManager createNew");
        }

        public void Dispose() => run.Dispose();

        /// <summary>
        /// Builds a starting-fleet entry from the named hull's default loadout, as the campaign
        /// would hold it.
        /// </summary>
        private static ShipPresetData preset(string hull) => ShipData.list[hull].defaultLoadout.shipPresetData.Clone();

        /// <summary>
        /// Returns the display texts of the row's hull drop-down in option order, so a test can
        /// turn the selected index into a name or check which hulls are offered.
        /// </summary>
        private static List<string> options(Ship ship) => ship.shipDropDown.options.Select(o => o.text).ToList();

        [Fact]
        public void OpensMergedRowsWithLoadoutsOrAGridWithout()
        {
            // Two light corvettes are split by a heavy frigate. The editor is expected to merge
            // equal presets into one row, giving counts 2 and 1 instead of three rows.
            campaign.startingFleet = new List<ShipPresetData> { preset("corvette_light"), preset("frigate_heavy"), preset("corvette_light") };
            run.Do("call CampaignDataEditorController fleetEditorButtonClickHandler");

            // Presets carry loadouts, so the vertical list with slots is shown rather than the
            // grid.
            Assert.True(dialog.verticalList.activeSelf);
            Assert.False(dialog.gridList.activeSelf);
            Assert.Equal(new[] { 2, 1 }, dialog.ships.Select(s => s.getMissionItemData().count));
            // The heavy frigate row shows three loadout slots.
            Assert.Equal(3, row(1).GetComponentsInChildren<ShipSlot>().Length);

            // Reopening from the ships form with only a hull reference switches to the grid.
            // There, rows carry no slots and hide the count field.
            EditorRun.Find<ShipDataMultiSelectFormController>().setValue(new List<ShipDataReference> { new ShipDataReference { shipDataPrefabName = "interceptor" } });
            run.Do("call ShipDataMultiSelectFormController selectShipsButtonHandler");

            Assert.True(dialog.gridList.activeSelf);
            Assert.False(dialog.verticalList.activeSelf);
            Assert.Equal("Interceptor", options(row(0))[row(0).shipDropDown.value]);
            Assert.Empty(row(0).GetComponentsInChildren<ShipSlot>());
            Assert.False(row(0).countField.gameObject.activeInHierarchy);
        }

        [Fact]
        public void ShipIsAddedChangedCountedAndDeleted()
        {
            run.Do("call CampaignDataEditorController fleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler");
            // A newly added row is expected to start as Light Corvette.
            Assert.Equal("Light Corvette", options(row(0))[row(0).shipDropDown.value]);

            // Choosing the carrier rebuilds the row's slots (four for this hull), and the later
            // count of 3 is stored.
            run.Do("set Ship.shipDropDown Carrier", "call Ship countChangeHandler 3");
            Assert.Equal("carrier", row(0).getShipPresetData().shipPrefabName);
            Assert.Equal(4, row(0).GetComponentsInChildren<ShipSlot>().Length);
            Assert.Equal(3, row(0).getMissionItemData().count);

            // A count of 0 is raised to 1. Text that is not a number puts the field back to "1",
            // so both cases end at one ship.
            run.Do("call Ship countChangeHandler 0");
            Assert.Equal(1, row(0).getMissionItemData().count);
            run.Do("call Ship countChangeHandler many");
            Assert.Equal("1", row(0).countField.text);

            // After a second row is added, one row is deleted. The remaining row is the light
            // corvette, so the delete removed the carrier row.
            run.Do("call FleetEditorController addShipButtonClickHandler", "call Ship deleteButtonClickHandler");
            Assert.Single(dialog.ships);
            Assert.Equal("corvette_light", row(0).getShipPresetData().shipPrefabName);
        }

        [Fact]
        public void StationsAreLimitedUnlessTheCallerAllowsSeveral()
        {
            // An Outpost Station's count of 4 is held at 1. Once a station is in the fleet, the
            // next row no longer offers it.
            run.Do("call CampaignDataEditorController fleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler",
                "set Ship.shipDropDown \"Outpost Station\"", "call Ship countChangeHandler 4", "call FleetEditorController addShipButtonClickHandler");
            Assert.Equal(1, row(0).getMissionItemData().count);
            Assert.DoesNotContain("Outpost Station", options(row(1)));

            // Opening the editor from the ships form instead lets the second row still list
            // Outpost Station, even after the first row picks one.
            run.Do("call ShipDataMultiSelectFormController selectShipsButtonHandler", "call FleetEditorController addShipButtonClickHandler",
                "set Ship.shipDropDown \"Outpost Station\"", "call FleetEditorController addShipButtonClickHandler");
            Assert.Contains("Outpost Station", options(row(1)));
        }

        [Fact]
        public void SlotsFitTurretsModulesAndFighters()
        {
            run.Do("call CampaignDataEditorController fleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler",
                "set Ship.shipDropDown \"Heavy Frigate\"");
            List<ShipSlot> slots = row(0).shipSlots;
            // The heavy frigate's first slot offers Default followed by its turret choices.
            Assert.Equal(new[] { "Default", "Light Cannon", "Railgun" }, slots[0].slotOptions.options.Select(o => o.text));
            // Index 1 is the first non-default choice. Afterward the preset lists light cannons on
            // ports 0 and 1, shown sorted as port:name, and a basic shield on port 2.
            slots[0].dropDownChangeHandler(1);
            slots[2].dropDownChangeHandler(1);
            ShipPresetData frigate = row(0).getShipPresetData();
            Assert.Equal(new[] { "0:cannon_light", "1:cannon_light" }, frigate.turrets.Select(t => t.port + ":" + t.turretPrefabName).OrderBy(s => s));
            Assert.Equal("2:shield_basic", frigate.modules.Select(m => m.port + ":" + m.modulePrefabName).Single());
            // Setting the slot back to Default (index 0) removes the module entry. The preset
            // fetched before shows the change, so it reflects later slot edits.
            slots[2].dropDownChangeHandler(0);
            Assert.Empty(frigate.modules);

            // Swapping the hull rebuilds the slots, so the list is fetched again. The carrier's
            // hangar slot starts on the Interceptor choice.
            run.Do("set Ship.shipDropDown Carrier");
            slots = row(0).shipSlots;
            Assert.Equal(new[] { "Default", "Interceptor" }, slots[3].slotOptions.options.Select(o => o.text));
            Assert.Equal(1, slots[3].slotOptions.value);
            // Default on the hangar slot stores a single interceptor in hangar slot 0, while
            // picking Interceptor stores two fighter entries.
            slots[3].dropDownChangeHandler(0);
            Assert.Equal("0:interceptor", row(0).getShipPresetData().fighters.Select(f => f.hangarSlot + ":" + f.fighterPrefabName).Single());
            slots[3].dropDownChangeHandler(1);
            Assert.Equal(2, row(0).getShipPresetData().fighters.Count);
        }

        [Fact]
        public void NoShipsGivenOpensAnEmptyEditor()
        {
            // Each init overload is given null in turn, the last one with the display-name field
            // shown. The editor still opens with no rows and an empty name.
            IFleetRequester form = EditorRun.Find<CampaignDataEditorController>();
            dialog.init("Edit", form, (List<ShipDataReference>)null);
            dialog.init("Edit", form, (List<ShipData>)null);
            dialog.init("Edit", form, (List<ShipPresetData>)null);
            dialog.init("Edit", form, (ItemGroupData)null, useDisplayName: true);

            Assert.True(dialog.fleetEditorUI.activeSelf);
            Assert.Empty(dialog.ships);
            Assert.Equal("", dialog.displayNameField.text);
        }

        [Fact]
        public void SubmitFillsTheFleetTellsTheCallerAndHides()
        {
            ItemGroupData changed = null;
            // Keeps the group carried by the change event so it can be checked after submit.
            System.EventHandler<JALNERO.Core.Events.Args.EditorEventArgsItemGroup> seen = (s, e) => changed = e.missionItemGroupData;
            run.Do("call CampaignDataEditorController fleetEditorButtonClickHandler", "call FleetEditorController addShipButtonClickHandler",
                "call Ship countChangeHandler 3");
            // The handler is subscribed only around submitFleet and removed right after, so it
            // does not outlive this test.
            EditorEvents.GetInstance().MissionItemGroupDataChange += seen;
            run.Do("call FleetEditorController submitFleet");
            EditorEvents.GetInstance().MissionItemGroupDataChange -= seen;

            // The single row of count 3 arrives as one item. The campaign's starting fleet gets
            // one entry per ship, three in all, and the form's button text reports that total.
            Assert.Equal(3, changed.items.Single().count);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Equal(3, campaign.startingFleet.Count);
            Assert.Equal("Edit... (3 ships)", EditorRun.Find<CampaignDataEditorController>().startingFleetField.text);
        }
    }
}
