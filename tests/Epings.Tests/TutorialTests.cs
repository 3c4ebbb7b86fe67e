using System.Collections.Generic;
using System.Drawing;
using Epings.Core;
using Epings.GUI;
using Fenlenia;
using Xunit;

namespace Epings.Tests
{
    /// <summary>
    /// The tutorial campaign: its layout is found, its levels can be won, and finishing a level
    /// fills the finish screen's data and unlocks the next level on disk.
    /// </summary>
    [Collection("Game")]
    public class TutorialTests
    {
        public TutorialTests()
        {
            GameData.Install();
        }

        static void Click(MainForm form, float x, float y)
        {
            CPointBase point = new CPointBase(MainForm.GetCorrectedPositionX(x), MainForm.GetCorrectedPositionY(y));
            form.MenuManager().UpdateWithMouse(point, false);
            form.MenuManager().UpdateWithMouse(point, true);
        }

        [Fact]
        public void LevelManagerFindsTheTutorialLayoutAndItsLevels()
        {
            LevelManager levels = new LevelManager(FolderHelper.GetLevelsFolder());

            List<LevelLayout> tutorial = levels.GetLayoutForCategory(LevelManager.CATEGORY_TYPES.CATEGORY_TUTORIAL);
            Assert.Single(tutorial);
            List<LevelLayout.LevelInformation> list = levels.GetLevelsListForLayout(LevelManager.CATEGORY_TYPES.CATEGORY_TUTORIAL, 0);
            Assert.Equal(2, list.Count);
            Assert.Equal(list[1].GetLevelName(), levels.GetNextLevelTitleByFilename(list[0].GetLevelFilepath()));
            Assert.Empty(levels.GetLayoutForCategory(LevelManager.CATEGORY_TYPES.CATEGORY_CUSTOM));
        }

        /// <summary>
        /// Plays a level in the physics system as the game does (update, then draw), with an
        /// optional left spinner where the player would place it, and counts the saved Epings.
        /// </summary>
        static int Play(string levelFile, CPointBase spinner, float seconds)
        {
            int saved = 0;
            CVerletSystemBase physics = new CVerletSystemBase(type => { if (type == CVerletObject.OBJECT_HIT_TYPE.OBJECT_SAFE_ZONE) saved++; });
            physics.Initialise();
            LevelData level = new LevelData(physics);
            Assert.True(level.InitLevel(levelFile, true));
            if (spinner != null)
            {
                physics.AddObstacleCircleRotator(spinner, 40, 5, false);
            }
            using (Bitmap canvas = new Bitmap(800, 600))
            using (Graphics g = Graphics.FromImage(canvas))
            {
                for (int frame = 0; frame < seconds * 30; frame++)
                {
                    physics.Update(1.0f / 30);
                    level.UpdateLevel(1.0f / 30);
                    level.DrawLevel(g);
                }
            }
            return saved;
        }

        [Fact]
        public void EachTutorialLevelIsWonWithTheDevicesItAllows()
        {
            Assert.True(Play("./lvls/tutorial01.elf", null, 30) >= 3);
            Assert.Equal(0, Play("./lvls/tutorial02.elf", null, 30));
            Assert.True(Play("./lvls/tutorial02.elf", new CPointBase(200, 300), 30) >= 3);
        }

        [Fact]
        public void FinishingALevelFillsTheFinishScreenAndUnlocksTheNextLevel()
        {
            PlayerInteraction.Instance.LevelsFinishedList.Clear();
            using (MainForm form = new MainForm())
            {
                form.MenuManager().ChangeMenu(MENU_LIST.ML_LEVEL_TYPE);
                Click(form, 50, 210);   // Tutorial
                Assert.Equal(MENU_LIST.ML_LEVEL_CHOICE, form.MenuManager().GetMenu());
                Click(form, 50, 230);   // the second level is still locked
                Assert.Equal(MENU_LIST.ML_LEVEL_CHOICE, form.MenuManager().GetMenu());
                Click(form, 50, 210);   // the first level
                Assert.Equal(MENU_LIST.ML_GAME, form.MenuManager().GetMenu());

                for (int i = 0; i < 3; i++)
                {
                    form.GameObjectHitActionFunction(CVerletObject.OBJECT_HIT_TYPE.OBJECT_SAFE_ZONE);
                }

                Assert.Equal(3, PlayerInteraction.Instance.LevelFinishEpingsSaved);
                Assert.Equal("First drop", PlayerInteraction.Instance.LevelFinishTitle);
                Assert.Equal("Spin them over", PlayerInteraction.Instance.LevelFinishNextTitle);
                Assert.NotNull(PlayerInteraction.Instance.LevelFinishTime);

                // The unlock is on disk: a fresh load of the settings has it.
                PlayerInteraction.Instance.LevelsFinishedList.Clear();
                PlayerInteraction.Instance.Deserialize();
                Assert.False(PlayerInteraction.Instance.IsLevelLocked("./lvls/tutorial02.elf"));

                // Back on the level list, the next start counts down again.
                form.MenuManager().ChangeMenu(MENU_LIST.ML_LEVEL_TYPE);
                Click(form, 50, 210);
                Click(form, 50, 230);
                GameHUD hud = form.MenuManager().GetCurrentMenu().MenuGameHUD;
                string before = hud.GetGameTime();
                hud.Update(2.0f);
                Assert.NotEqual(before, hud.GetGameTime());
            }
        }
    }
}
