/*
 * Tests the update check against a local UpdateService on localhost:8088. Each test writes its
 * JSON documents into a fresh temporary folder, runs Patcher's static checks, and reaches
 * MainForm's and FormUpdateAvailable's private handlers through reflection. A test must start
 * Serve before its checks run and dispose the service afterwards, so that the unreachable-service
 * test finds nothing listening.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Xunit;

namespace Epings.Tests
{
    /// <summary>
    /// The update check: Patcher against the update service stand-in, serving the documents that
    /// each test writes.
    /// </summary>
    [Collection("Game")]
    public class UpdateCheckTests
    {
        /// <summary>
        /// Writes version.json, levelsets.json and details.html into a folder with a GUID name,
        /// then starts the service; the caller owns and disposes it. With withDetails false,
        /// version.json has no upgradeMoreDetailsUrl field.
        /// </summary>
        static UpdateService.UpdateService Serve(string version, bool levelsAvailable, bool withDetails = true)
        {
            string folder = Path.Combine(Path.GetTempPath(), "epings-update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "version.json"),
                "{\"upgradeVersion\":\"" + version + "\",\"upgradeText\":\"New Epings\"," + (withDetails ? "\"upgradeMoreDetailsUrl\":\"http://localhost:8088/details.html?p=7\"," : "") + "\"upgradeDownloadUrl\":\"http://localhost:8088/epings.zip\"}");
            File.WriteAllText(Path.Combine(folder, "levelsets.json"),
                "{\"updateAvailable\":" + (levelsAvailable ? "true" : "false") + ",\"updateText\":\"\",\"levelsets\":[{\"name\":\"Set\",\"levels\":[{\"name\":\"One\"}]}]}");
            File.WriteAllText(Path.Combine(folder, "details.html"), "<p>What is new</p>");
            UpdateService.UpdateService service = new UpdateService.UpdateService(folder, "http://localhost:8088/");
            service.Start();
            return service;
        }

        /// <summary>
        /// Calls the private background-worker handler on a MainForm whose constructor never runs.
        /// It then reads UpdateType from e.Result through reflection, so the test needs no access
        /// to the result's type.
        /// </summary>
        static object RunUpdateCheck()
        {
            DoWorkEventArgs e = new DoWorkEventArgs(null);
            typeof(MainForm).GetMethod("backgroundWorker_DoWork", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainForm)), new object[] { null, e });
            return e.Result.GetType().GetProperty("UpdateType").GetValue(e.Result);
        }

        [Fact]
        public void NewerVersionIsAnnouncedWithItsDetails()
        {
            using (Serve("99.0.0.0", false))
            {
                Assert.True(Patcher.CheckNewUpdate());
                Assert.Equal("New Epings", Patcher.VersionUpdate.upgradeText);
                Assert.Equal("http://localhost:8088/epings.zip", Patcher.VersionUpdate.upgradeDownloadUrl);
                Assert.Equal("<p>What is new</p>", Patcher.RequestDetailsFromWebsite("p=7"));
                // Levels are reported unavailable here, so the result comes from the newer version
                // alone.
                Assert.Equal("NewApplicationUpdate", RunUpdateCheck().ToString());
            }
        }

        [Fact]
        public void AnUpdateWithoutADetailsPageStillShowsItsDialog()
        {
            using (Serve("99.0.0.0", false, false))
            using (FormUpdateAvailable dialog = new FormUpdateAvailable())
            {
                Assert.True(Patcher.CheckNewUpdate());
                // The dialog is never shown, so its Load handler is invoked directly to fill
                // labelTitle.
                typeof(FormUpdateAvailable).GetMethod("FormUpdateAvailable_Load", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(dialog, new object[] { null, EventArgs.Empty });
                System.Windows.Forms.Label title = (System.Windows.Forms.Label)typeof(FormUpdateAvailable)
                    .GetField("labelTitle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                Assert.Equal("New Epings", title.Text);
            }
        }

        [Fact]
        public void TheGamesOwnVersionShowsNothing()
        {
            // Serving the assembly's own version shows that an equal version does not count as an
            // update.
            string own = typeof(MainForm).Assembly.GetName().Version.ToString();
            using (Serve(own, false))
            {
                Assert.False(Patcher.CheckNewUpdate());
                Assert.False(Patcher.CheckNewLevels());
                Assert.Equal("None", RunUpdateCheck().ToString());
            }
        }

        [Fact]
        public void NewLevelsetsAreReadButNeedNoDialog()
        {
            using (Serve("0.1.0.0", true))
            {
                Assert.True(Patcher.CheckNewLevels());
                Assert.Equal("One", Patcher.LevelsetUpdate.levelsets[0].levels[0].name);
                Assert.Equal("NewLevelUpdate", RunUpdateCheck().ToString());
            }
        }

        [Fact]
        public void UnreachableServiceMeansNoUpdate()
        {
            // No service is started in this test, so every request fails: both checks return false
            // and the details request returns an empty string.
            Assert.False(Patcher.CheckNewUpdate());
            Assert.False(Patcher.CheckNewLevels());
            Assert.Equal(string.Empty, Patcher.RequestDetailsFromWebsite("p=7"));
        }
    }
}
