/*
 * Covers the quit button's timed confirmation, the modal backdrop, the faction editor's
 * back-confirm modal and quick boot. Each test drives the UI through EditorRun commands. The quit
 * test also runs Program.Main with scripted console input and checks that the player loop ends.
 * Dispose resets Application.quitRequested through reflection before disposing the run, so a quit
 * requested in one test does not carry into the next test of the shared collection.
 */
using JALNERO;
using JALNERO.Core.Supervisor;
using JALNERO.Editors.Player;
using JALNERO.Editors.UI;
using JALNERO.Editors.UI.Faction;
using JALNERO.Editors.UI.Launcher;
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace JALNERO.Editor.Tests
{
    [Collection("persistent data")]
    public class ModalsQuitQuickBootTests : IDisposable
    {
        private readonly EditorRun run = new EditorRun();
        private GameObject backdrop => EditorRun.Find<ModalBackgroundController>().modalBackGround;

        public void Dispose()
        {
            // quitRequested is static, so null is the target; it is set back to false for the
            // tests that follow.
            typeof(Application).GetProperty("quitRequested").SetValue(null, false);
            run.Dispose();
        }

        [Fact]
        public void QuitNeedsTheConfirmWithinTheTimeAndEndsThePlayer()
        {
            QuitButtonController quit = EditorRun.Find<QuitButtonController>();
            // After 2.9 seconds the confirm is still offered. After 0.2 more, 3.1 in total, it has
            // reverted, so the window closes between those two times.
            run.Do("call QuitButtonController quitBegin", "wait 2.9");
            Assert.True(quit.quitConfirmContainer.activeSelf);
            Assert.False(quit.quitButton.activeSelf);
            run.Do("wait 0.2");
            Assert.False(quit.quitConfirmContainer.activeSelf);
            Assert.True(quit.quitButton.activeSelf);

            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter screen = new StringWriter();
            try
            {
                // Three scripted lines: begin and confirm the quit, then a show command that must
                // never be read.
                Console.SetIn(new StringReader("call QuitButtonController quitBegin\ncall QuitButtonController quitConfirm\nshow quit\n"));
                Console.SetOut(screen);
                // Program.Main reads commands from Console.In until the loop ends. The finally
                // block restores both streams even if it throws.
                Program.Main();
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            Assert.True(Application.quitRequested);
            // No "> show" echo means the loop stopped right after quitConfirm, before reading the
            // third line.
            Assert.DoesNotContain("> show", screen.ToString());
        }

        /// <summary>The faction editor of a new campaign, with unsaved changes, asked to go back.</summary>
        private EditorLauncherManager askBackFromFactionEditor()
        {
            // Creates campaign First, opens the faction editor and marks it dirty, so backToHome
            // raises the confirm modal instead of leaving at once.
            run.Do("call FileManager newHandler", "set LoadBoxController.fileNameField First", "call LoadBoxController confirm",
                "call launcher launchFactionEditor", "call FactionEditorManager setFileDirty true", "call FactionEditorManager backToHome");
            return EditorRun.Find<EditorLauncherManager>();
        }

        [Fact]
        public void BackdropFollowsTheModals()
        {
            EditorLauncherManager launcher = askBackFromFactionEditor();
            Assert.True(backdrop.activeSelf);
            // Cancelling hides the backdrop and keeps the faction editor open.
            run.Do("call BackConfirmModal cancel");
            Assert.False(backdrop.activeSelf);
            Assert.True(launcher.factionEditor.activeSelf);
        }

        [Fact]
        public void BackConfirmRunsTheEditorsOnConfirmAndReturnsHome()
        {
            EditorLauncherManager launcher = askBackFromFactionEditor();
            BackConfirmModal modal = EditorRun.Find<FactionEditorManager>().backConfirmModal;
            Assert.True(modal.gameObject.activeSelf);
            // The scene's listener, the editor's backToHomeConfirmed, runs before this one.
            bool homeWhenConfirmed = false;
            // Captures whether the launcher is already shown at the moment onConfirm reaches this
            // listener.
            modal.onConfirm.AddListener(() => homeWhenConfirmed = launcher.launcher.activeSelf);
            run.Do("call BackConfirmModal backHome");
            Assert.True(homeWhenConfirmed);
            Assert.True(launcher.launcher.activeSelf);
            Assert.False(launcher.factionEditor.activeSelf);
            Assert.False(modal.gameObject.activeSelf);
        }

        [Fact]
        public void QuickBootAsksForTheMatchOnlyWithoutARunningHolder()
        {
            SupervisorService game = Service<SupervisorService>.GetInstance();
            foreach (string scene in new[] { "quickboot", "quickboot false", "quickboot true" })
            {
                // Each case starts with no match loaded, so matchRunning reflects that scene
                // alone.
                game.matchUnload();
                run.Do(scene);
                // Plain "quickboot" and "quickboot false" start a match; "quickboot true" does
                // not.
                Assert.Equal(scene != "quickboot true", game.matchRunning);
            }
            // The quick-boot runs started the game with the QUICKTEST type.
            Assert.Equal(GameType.QUICKTEST, game.startedGameType);
        }
    }
}
