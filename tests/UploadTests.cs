/*
 * Drives the launcher's upload modal and its email and Steam sign-in. The mod service keeps its
 * state in a service folder inside the run, which the tests read directly: mailed codes under
 * mailbox, uploaded profiles and files under profiles. open builds and loads a campaign,
 * optionally with an asset bundle that holds the campaign image. Opening the upload modal
 * validates the campaign, asks for sign-in when needed and then uploads; signIn enters an email
 * and the code read from the mailbox. The folder is named in a process-wide environment variable,
 * and the xUnit collection keeps these tests from running in parallel with the others in it.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.UI.Launcher;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace JALNERO.Editor.Tests
{
    /// <summary>The launcher's upload modal and sign-in, on the mod service stand-in in a folder of the test's own.</summary>
    [Collection("persistent data")]
    public class UploadTests : IDisposable
    {
        /// <summary>
        /// A new run per test, so each test has its own service folder and campaign.
        /// </summary>
        private readonly EditorRun run = new EditorRun();
        private readonly string service;
        private static AuthScreens screens => EditorRun.Find<AuthScreens>();
        /// <summary>
        /// Written as the campaign image and compared with the logo the service stores; only
        /// byte-for-byte equality is checked.
        /// </summary>
        private static readonly byte[] image = { 1, 2, 3 };

        public UploadTests()
        {
            service = Path.Combine(run.folder, "service");
            // Set before any test action, so the service uses this test's folder.
            Environment.SetEnvironmentVariable("MODIO_STANDIN_FOLDER", service);
        }

        public void Dispose()
        {
            // Cleared before the run is disposed, so the variable does not outlive the test in
            // this process.
            Environment.SetEnvironmentVariable("MODIO_STANDIN_FOLDER", null);
            run.Dispose();
        }

        /// <summary>A campaign with its asset bundle (holding the campaign image), opened in the launcher.</summary>
        private CampaignPackage open(bool withAssets = true)
        {
            CampaignPackage package = new CampaignPackage(Path.Combine(run.campaigns, "Up"), true);
            // Without the bundle the campaign fails the upload check, the case InvalidCampaign
            // tests.
            if (withAssets)
            {
                // A zip with one entry, campaignImage.png; both using blocks close the entry and
                // the archive, so the file is complete before the load.
                using (ZipArchive zip = ZipFile.Open(package.assetPath, ZipArchiveMode.Create))
                using (Stream entry = zip.CreateEntry("campaignImage.png").Open()) entry.Write(image);
            }
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Up", "call LoadBoxController confirm");
            return package;
        }

        private void signIn(string code = null)
        {
            run.Do("set AuthScreens.emailInputField pilot@example.org", "call EmailAuth OnEmailEntered");
            // With no code given, the first line of that address's mailbox file is the code the
            // service sent; a given code is used as is, which the wrong-code test needs.
            code = code ?? File.ReadLines(Path.Combine(service, "mailbox", "pilot@example.org.txt")).First();
            run.Do("set AuthScreens.emailCodeInputField " + code, "call EmailAuth OnCodeEntered");
        }

        [Fact]
        public void FirstUploadCreatesTheProfileAndStoresItsIdTheNextEditsIt()
        {
            CampaignPackage package = open();
            // Opening the modal while signed out shows the email request, and finishing sign-in
            // carries on into the upload.
            run.Do("call upload SetActive true");
            Assert.True(screens.emailRequestScreen.activeSelf);
            signIn();

            Assert.Equal("Your campaign has been uploaded.", screens.successDescription.text);
            // The new profile's id, 1, is written into the campaign data on disk.
            Assert.Equal(1, new CampaignPackage(package.path, false).campaignData.modIoId);
            Assert.True(File.Exists(Path.Combine(service, "profiles", "1", "files", "1", "main.campaign")));
            // The image from the asset bundle becomes the profile logo, byte for byte.
            Assert.Equal(image, File.ReadAllBytes(Path.Combine(service, "profiles", "1", "logo.png")));

            File.WriteAllText(Path.Combine(package.path, "added.txt"), "x");
            // Reopening the modal while signed in uploads again at once, now including the added
            // file.
            run.Do("call AuthScreens hideSuccessScreen", "call upload SetActive false", "call upload SetActive true");

            Assert.True(screens.successScreen.activeSelf);
            Assert.True(File.Exists(Path.Combine(service, "profiles", "1", "files", "2", "added.txt")));
            // The stored id makes the second upload a new file, 2, on profile 1 rather than a
            // second profile.
            Assert.False(Directory.Exists(Path.Combine(service, "profiles", "2")));
            Assert.Equal(1, new CampaignPackage(package.path, false).campaignData.modIoId);
        }

        [Fact]
        public void ProfileTheServiceLacksShowsTheErrorAndUploadsNothing()
        {
            CampaignPackage package = open();
            package.campaignData.modIoId = 7;
            File.WriteAllText(package.campaignDataPath, package.campaignData.getJSONObject(false).ToString());
            run.Do("call FileManager loadHandler", "set LoadBoxController.fileNameField Up", "call LoadBoxController confirm", "call upload SetActive true");
            signIn();

            Assert.Equal("No mod profile with id 7", screens.errorDescription.text);
            Assert.False(screens.busyScreen.activeSelf);
            // The failure stops before anything is written: no busy screen is left and no profiles
            // folder exists.
            Assert.False(Directory.Exists(Path.Combine(service, "profiles")));
        }

        [Fact]
        public void InvalidCampaignIsStoppedWithItsMessages()
        {
            open(withAssets: false);
            run.Do("call upload SetActive true");

            // Validation runs before sign-in: the missing bundle is reported, and the email screen
            // never shows.
            Assert.True(screens.errorScreen.activeSelf);
            Assert.Equal("The asset bundle (assets) is missing.", screens.errorDescription.text);
            Assert.False(screens.emailRequestScreen.activeSelf);
        }

        [Fact]
        public void EmailSignInAsksAgainAfterAWrongCodeAndShowsTheUser()
        {
            open();
            // Signs in through the login button rather than the upload modal, so no upload
            // follows.
            run.Do("call Authenticator handleLoginButtonRequest");
            signIn("0");

            Assert.Equal("Invalid security code", screens.errorDescription.text);
            Assert.False(screens.emailCodeRequestScreen.activeSelf);
            // After the error, OnErrorClick returns to the code screen for another try.
            run.Do("call AuthScreens hideErrorScreen", "call AuthScreens OnErrorClick");
            Assert.True(screens.emailCodeRequestScreen.activeSelf);

            string code = File.ReadLines(Path.Combine(service, "mailbox", "pilot@example.org.txt")).First();
            run.Do("set AuthScreens.emailCodeInputField " + code, "call EmailAuth OnCodeEntered");
            Assert.True(screens.loggedInScreen.activeSelf);
            Assert.Equal("pilot", screens.userName.text);
            // Signing in alone creates no profile.
            Assert.False(Directory.Exists(Path.Combine(service, "profiles")));
        }

        [Fact]
        public void SignOutAndTheStateShownAfterAReload()
        {
            open();
            run.Do("call upload SetActive true");
            signIn();
            // After the reload and reopening the recent campaign, the modal still shows the user
            // as signed in.
            run.Do("call upload SetActive false", "reload", "call launcher loadRecentCampaign false", "call upload SetActive true");
            Assert.True(screens.loggedInScreen.activeSelf);
            Assert.Equal("pilot", screens.userName.text);

            run.Do("call AuthScreens hideSuccessScreen", "call Authenticator logoutRequest");
            Assert.True(screens.loggedOutScreen.activeSelf);
            Assert.False(screens.loggedInScreen.activeSelf);
            Assert.Equal("You are now logged out.", screens.successDescription.text);

            // Once logged out, reopening the modal asks for an email again.
            run.Do("call upload SetActive false", "call upload SetActive true");
            Assert.True(screens.emailRequestScreen.activeSelf);
        }

        [Fact]
        public void SteamSignInFailsWithoutSteamAndTermsMustBeAgreed()
        {
            open();
            // Steam sign-in without a Steam connection fails with this message.
            run.Do("call Authenticator startAuth Steam");
            Assert.Equal("Not connected to Steam. Please connect to Steam to use this sign-in method.", screens.errorDescription.text);
            // The busy screen startAuth shows goes when the terms cannot be had.
            run.Do("call AuthScreens hideErrorScreen", "call AuthScreens showBusyScreen Authenticating", "call Authenticator StartAuthFlowWithTerms");
            Assert.StartsWith("Failed: No terms of use", screens.errorDescription.text);
            Assert.False(screens.busyScreen.activeSelf);

            Directory.CreateDirectory(service);
            // terms.txt holds the description on its first line, then one label|url link per line;
            // the flow is called twice, and only two active links must still show.
            File.WriteAllLines(Path.Combine(service, "terms.txt"), new[] { "The terms.", "Terms|https://terms.example/t", "Privacy|https://terms.example/p" });
            run.Do("call AuthScreens hideErrorScreen", "call Authenticator StartAuthFlowWithTerms", "call Authenticator StartAuthFlowWithTerms");
            // Inactive launchers are included in the search and then filtered out, so only links
            // actually shown are counted.
            LinkLauncher[] links = screens.agreeScreen.GetComponentsInChildren<LinkLauncher>(true).Where(l => l.gameObject.activeSelf).ToArray();
            Assert.Equal(new[] { "https://terms.example/t", "https://terms.example/p" }, links.Select(l => l.url));
            Assert.Equal("The terms.", screens.agreeDescription.text);

            // Disagreeing closes the terms screen and explains that uploads need agreement.
            run.Do("call AuthScreens onDisagreeClick");
            Assert.False(screens.agreeScreen.activeSelf);
            Assert.Equal("You cannot upload Campaigns unless you agree to the Mod.io terms.", screens.errorDescription.text);

            // Agreeing does not sign in here; the test ends on an error with the logged-out screen
            // shown.
            run.Do("call AuthScreens hideErrorScreen", "call Authenticator StartAuthFlowWithTerms", "call AuthScreens onAgreeClick");
            Assert.True(screens.errorScreen.activeSelf);
            Assert.True(screens.loggedOutScreen.activeSelf);
        }
    }
}
