/*
 * The tests exercise the tutorial campaign from ./lvls in two ways. Play runs a level directly,
 * with its own physics system, LevelData and frame loop at 1/30 s. Other tests work through a
 * MainForm, driven by simulated clicks from Click. Some tests set public fields on DropPortal and
 * LevelObject directly to reach a case without a level file. PlayerInteraction.Instance is shared,
 * and its finished-levels list is saved to disk, so the finishing test clears it first and reloads
 * it later to check the file.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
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
            // Click takes positions in the menus' unscaled layout and scales them to the display
            // with MainForm's correction, as the real window's mouse would arrive.
            CPointBase point = new CPointBase(MainForm.GetCorrectedPositionX(x), MainForm.GetCorrectedPositionY(y));
            // An update with the button up comes first, then one with it down, like a pointer
            // arriving over a button and pressing it.
            form.MenuManager().UpdateWithMouse(point, false);
            form.MenuManager().UpdateWithMouse(point, true);
        }

        [Fact]
        public void LevelManagerFindsTheTutorialLayoutAndItsLevels()
        {
            // Scans the levels folder, where GameData.Install put the game's layouts.
            LevelManager levels = new LevelManager(FolderHelper.GetLevelsFolder());

            List<LevelLayout> tutorial = levels.GetLayoutForCategory(LevelManager.CATEGORY_TYPES.CATEGORY_TUTORIAL);
            Assert.Single(tutorial);
            List<LevelLayout.LevelInformation> list = levels.GetLevelsListForLayout(LevelManager.CATEGORY_TYPES.CATEGORY_TUTORIAL, 0);
            Assert.Equal(2, list.Count);
            // The title that follows the first level, found by its filename, is the second entry
            // in the layout's list.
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
            // The lambda captures saved, so each OBJECT_SAFE_ZONE hit reported during a physics
            // update adds one to the count that Play returns.
            CVerletSystemBase physics = new CVerletSystemBase(type => { if (type == CVerletObject.OBJECT_HIT_TYPE.OBJECT_SAFE_ZONE) saved++; });
            physics.Initialise();
            LevelData level = new LevelData(physics);
            Assert.True(level.InitLevel(levelFile, true));
            if (spinner != null)
            {
                // The spinner is added after InitLevel, so it joins the obstacles that the level
                // loaded.
                physics.AddObstacleCircleRotator(spinner, 40, 5, false);
            }
            using (Bitmap canvas = new Bitmap(800, 600))
            using (Graphics g = Graphics.FromImage(canvas))
            {
                // The frame count is seconds × 30: 30 seconds gives 900 frames of 1/30 s, each one
                // updated and then drawn.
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
            // tutorial01 must save at least 3 Epings with nothing placed. tutorial02 must save
            // none without help and at least 3 with a spinner at (200, 300).
            Assert.True(Play("./lvls/tutorial01.elf", null, 30) >= 3);
            Assert.Equal(0, Play("./lvls/tutorial02.elf", null, 30));
            Assert.True(Play("./lvls/tutorial02.elf", new CPointBase(200, 300), 30) >= 3);
        }

        static Bitmap Render(LevelData level)
        {
            // The caller owns the returned bitmap and must dispose it.
            Bitmap canvas = new Bitmap(800, 600);
            using (Graphics g = Graphics.FromImage(canvas))
            {
                level.DrawLevel(g);
            }
            return canvas;
        }

        [Fact]
        public void TheNextLevelLoadedIsDrawnWithoutTheLastOne()
        {
            CVerletSystemBase physics = new CVerletSystemBase(null);
            LevelData level = new LevelData(physics);
            Assert.True(level.InitLevel("./lvls/tutorial01.elf", true));
            // The first level is drawn once before the second is loaded into the same LevelData.
            Render(level).Dispose();
            Assert.True(level.InitLevel("./lvls/tutorial02.elf", true));

            // The expected picture comes from a LevelData that never held tutorial01.
            LevelData fresh = new LevelData(new CVerletSystemBase(null));
            Assert.True(fresh.InitLevel("./lvls/tutorial02.elf", true));
            using (Bitmap drawn = Render(level))
            using (Bitmap expected = Render(fresh))
            {
                // Every fourth pixel in each direction is compared, which is 200 × 150 = 30,000
                // comparisons.
                for (int x = 0; x < 800; x += 4)
                {
                    for (int y = 0; y < 600; y += 4)
                    {
                        Assert.Equal(expected.GetPixel(x, y), drawn.GetPixel(x, y));
                    }
                }
            }
        }

        [Fact]
        public void PortalsAreMovedResizedAndRevertedInPlace()
        {
            CVerletSystemBase physics = new CVerletSystemBase(null);
            physics.Initialise();
            DropPortal portal = new DropPortal(physics);
            // The position is taken as the centre: (200, 100) with size (60, 100) stores the
            // corner (200 − 30, 100 − 50) = (170, 50). SetSize with the same size must keep that
            // corner.
            portal.SetPortal(new CPointBase(200, 100), new CPointBase(60, 100), 0, true);
            portal.SetSize(new CPointBase(60, 100));
            Assert.Equal(170f, portal.m_dropPortalPosition.x);
            Assert.Equal(50f, portal.m_dropPortalPosition.y);

            // A cleared portal has nothing to go back to.
            portal.Clear();
            // Revert after Clear must not bring back a valid portal.
            portal.Revert();
            Assert.False(portal.Valid());

            // Built without a physics system, as CreatePhysicsObjects and Update allow.
            DropPortal unattached = new DropPortal(null);
            unattached.SetPortal(new CPointBase(200, 100), new CPointBase(60, 100), 0, true);
            Assert.True(unattached.Valid());
        }

        [Fact]
        public void PortalsDropAtTheirRateSpecialSpotAndNarrowWidth()
        {
            CVerletSystemBase physics = new CVerletSystemBase(null);
            physics.Initialise();
            DropPortal portal = new DropPortal(physics);
            portal.CreateStandardPortal(new CPointBase(100, 40));
            portal.m_epingDropRate = 10;
            portal.ResetPortalZeroOneAnimation();
            // 150 frames of 1/30 s make 5 s of updates; at a drop rate of 10, exactly one Eping
            // must have dropped.
            for (int frame = 0; frame < 150; frame++)
            {
                portal.Update(1.0f / 30);
            }
            Assert.Equal(1, portal.mTotalEpingCount);

            // A periodic special drop while the tongue rests elsewhere: the Eping drops at the
            // special X.
            portal.SetPortalSpecial(130);
            // The special frequency and the two elapsed times are set so that the next 0.001 s
            // update makes a special drop. The normal drop location and destination sit at 110,
            // away from the special X of 130.
            portal.m_epingDropSpecFreq = 1;
            portal.m_elapsedTime[1] = 1;
            portal.m_elapsedTime[0] = 10;
            portal.m_epingDropLocX = portal.m_epingDropDestX = 110;
            portal.Update(0.001f);
            List<CVerletObject> dropped = physics.GetObjectList();
            // The newest object in the list is the one just dropped, and its first point must
            // start at the special X.
            Assert.Equal(130f, dropped[dropped.Count - 1].GetPointList()[0].Position.x);

            // A portal too narrow for drops 10 apart still finds its next spot.
            DropPortal narrow = new DropPortal(physics);
            // A portal 30 wide, centred at X 500.
            narrow.SetPortal(new CPointBase(500, 100), new CPointBase(30, 100), 0, true);
            narrow.ResetPortalZeroOneAnimation();
            // Update runs on a task with a 5 s limit, so a search that never finds a spot fails
            // the test instead of hanging it.
            Assert.True(Task.Run(() => narrow.Update(1.0f / 30)).Wait(5000));
        }

        [Fact]
        public void ALockedGravityFieldLetsGoOfASavedEping()
        {
            CVerletSystemBase physics = new CVerletSystemBase(null);
            physics.Initialise();
            physics.CreateStickmanSteveObject(200, 300, 5, 10, 100);
            physics.CreateStickmanSteveObject(600, 300, 5, 10, 100);
            List<CVerletObject> epings = physics.GetObjectList();
            // The field sits 20 above the first Eping at (200, 300), with range 60, and far from
            // the second Eping at X 600.
            LevelObject field = new LevelObject(LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT, new CPointBase(200, 280));
            field.SetStrength(30);
            field.SetRange(60);
            field.SetLockon(true);

            // With lock-on set, the field takes the Eping in range as its target.
            field.Update(1.0f / 30, epings);
            Assert.Same(epings[0], field.m_target);
            // Once that Eping is marked as in the safe zone, the next update must drop it as the
            // target.
            epings[0].InSafeZone();
            field.Update(1.0f / 30, epings);
            Assert.NotSame(epings[0], field.m_target);
        }

        [Fact]
        public void TheHudOffersOnlyTheLevelsDevices()
        {
            using (MainForm form = new MainForm())
            {
                form.MenuManager().ChangeMenu(MENU_LIST.ML_LEVEL_TYPE);
                // The same spot is clicked twice: first on the level-type menu, then on the level
                // list that replaces it.
                Click(form, 50, 210);   // Tutorial
                Click(form, 50, 210);   // the first level: slow spinners, delete and restart
                GameHUD hud = form.MenuManager().GetCurrentMenu().MenuGameHUD;
                hud.OpenSidebars();
                hud.Update(1.0f);

                // HUD positions are passed as they are, without the display correction that Click
                // applies.
                hud.UpdateButtonState(new CPointBase(30, 270), true);   // fast spinner
                Assert.False(hud.IsItemSelected());
                hud.UpdateButtonState(new CPointBase(20, 210), true);   // slow spinner
                Assert.True(hud.IsItemSelected());
            }
        }

        [Fact]
        public void FinishingALevelFillsTheFinishScreenAndUnlocksTheNextLevel()
        {
            // Clears the in-memory list so that the second tutorial level starts out locked in
            // this test.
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
                    // Three safe-zone hits through the form's own callback stand in for Epings
                    // reaching the safe zone, and they finish the first level.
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
                // After a new level starts, two seconds of HUD updates must change the time it
                // shows.
                string before = hud.GetGameTime();
                hud.Update(2.0f);
                Assert.NotEqual(before, hud.GetGameTime());
            }
        }
    }
}
