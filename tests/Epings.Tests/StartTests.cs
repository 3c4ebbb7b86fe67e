using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Epings.Core;
using Epings.GUI;
using Fenlenia;
using Xunit;

namespace Epings.Tests
{
    /// <summary>
    /// The build-and-start job: the game opens on its splash screen and reaches the main menu with
    /// its background level, its texts, its saved options, its link and its quit prompt.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        public StartTests()
        {
            GameData.Install();
        }

        [Fact]
        public void GameOpensOnSplashAndMainMenuLoadsItsBackgroundLevel()
        {
            using (MainForm form = new MainForm())
            {
                Assert.Equal(MENU_LIST.ML_SPLASH, form.MenuManager().GetMenu());
                form.MenuManager().ChangeMenu(MENU_LIST.ML_MAIN);
                Assert.Equal(1, form.MenuManager().GetCurrentMenu().GetLevel().GetNumDropPortals());
            }
        }

        [Fact]
        public void EveryTextTheGameReadsIsInTheStringTable()
        {
            Type table = typeof(MainForm).Assembly.GetType("Epings.Strings.StringResource");
            foreach (PropertyInfo property in table.GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (property.PropertyType == typeof(string))
                {
                    Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
                }
            }
        }

        [Fact]
        public void OptionsAreStillSetAfterARestart()
        {
            PlayerInteraction options = PlayerInteraction.Instance;
            options.SetupDefaults();
            options.SmoothingMode = SmoothingMode.HighQuality;
            options.BackgroundColor = Color.FromArgb(143, 108, 115);
            options.MusicEnabled = false;
            options.Serialize();

            options.SetupDefaults();
            options.Deserialize();

            Assert.Equal(SmoothingMode.HighQuality, options.SmoothingMode);
            // The options screen highlights pink by comparing with the named colour.
            Assert.True(options.BackgroundColor == Color.LightPink);
            Assert.False(options.MusicEnabled);
            options.SetupDefaults();
            options.Serialize();
        }

        [Fact]
        public void SoundOptionsWorkWithoutTheSoundLibrary()
        {
            // The state SoundManager is left in when its constructor cannot create the engines.
            SoundManager sound = (SoundManager)FormatterServices.GetUninitializedObject(typeof(SoundManager));
            sound.EnableSound = true;
            sound.StopAll();
            Assert.True(sound.EnableSound);
        }

        [Fact]
        public void ClickingALinkOpensItsAddressWithTheBrowser()
        {
            string log = Path.Combine(GameData.Install(), "xdg-open.log");
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            string url = StringHelper.Get("CreditsMenuVisitWebsiteUrl");
            Hyperlink link = new Hyperlink(url, new CPointBase(465, 560), 400, 20);

            Assert.Equal(BUTTON_STATE.BS_MOUSEDOWN, link.UpdateWithMouse(new CPointBase(500, 570), true));
            // The browser stand-in runs as its own process; wait until it has written the line.
            for (int i = 0; i < 50 && !(File.Exists(log) && File.ReadAllText(log).EndsWith("\n")); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(url, File.ReadAllText(log).Trim());
        }

        [Fact]
        public void ExitAsksFirstAndYesQuits()
        {
            using (MainForm form = new MainForm())
            {
                form.MenuManager().ChangeMenu(MENU_LIST.ML_MAIN);
                // The Exit button: 95 wide and 20 high at (30, 320), scaled to the display.
                form.MenuManager().UpdateWithMouse(new CPointBase(MainForm.GetCorrectedPositionX(60), MainForm.GetCorrectedPositionY(330)), true);

                FieldInfo messageBoxField = typeof(MainForm).GetField("m_messageBox", BindingFlags.Instance | BindingFlags.NonPublic);
                FieldInfo closedField = typeof(MainForm).GetField("m_bClosed", BindingFlags.Instance | BindingFlags.NonPublic);
                GUI.MessageBox prompt = (GUI.MessageBox)messageBoxField.GetValue(form);
                Assert.NotNull(prompt);
                Assert.False((bool)closedField.GetValue(form));

                prompt.SelectLeft();
                Assert.True((bool)closedField.GetValue(form));
            }
        }

        [Fact]
        public void GameTimerMeasuresElapsedTime()
        {
            CFenleniaTimer timer = new CFenleniaTimer();
            // The first read measures from the timer's start, not from the machine's.
            Assert.InRange(timer.GetDeltaTime(), 0f, 0.5f);
            Thread.Sleep(100);
            float delta = timer.GetDeltaTime();
            Assert.InRange(delta, 0.09f, 1.0f);
        }
    }
}
