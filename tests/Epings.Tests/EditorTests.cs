/*
 * Each test builds its state through editor types, writes it to a file under the game's folders,
 * and reads it back through a separate game-side object. A pass therefore shows that the file
 * format survives the round trip, not merely that an object kept its fields. Two tests drive
 * Windows Forms controls and reach private fields and handlers by reflection, so renaming those
 * members breaks the tests at run time rather than at compile time. The "Game" collection stops
 * xUnit from running these tests at the same time as others in that collection.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Epings.Core;
using Epings.LevelEditor;
using Fenlenia;
using Fenlenia.Verlet;
using Xunit;

namespace Epings.Tests
{
    /// <summary>
    /// The level editor's saving: a level built through the editor's LevelData members and saved
    /// with LevelEdData loads back in the game's LevelData, and a layout saved with
    /// LevelEdLevelLayout is listed by the game's LevelManager.
    /// </summary>
    [Collection("Game")]
    public class EditorTests
    {
        public EditorTests()
        {
            // This runs before every test, because xUnit creates a new instance of the class for
            // each test method.
            GameData.Install();
        }

        [Fact]
        public void SavedLevelLoadsBackInTheGame()
        {
            CVerletSystemBase physics = new CVerletSystemBase(null);
            physics.Initialise();
            LevelData level = new LevelData(physics);
            CVerletObstacle safeZone = new CVerletObstacle();
            // A circle centred at (400, 450) with size 60. After loading it must be found again by
            // a mouse lookup at that centre.
            safeZone.CreateCircle(new CPointBase(400, 450), 60, OBSTACLE_ATTRIBUTES.OBSTACLE_DEFAULT | OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT);
            level.AddObstacle(safeZone);
            CVerletObstacle box = new CVerletObstacle();
            box.CreateBox(new CPointBase(400, 590), new CPointBase(800, 20), OBSTACLE_ATTRIBUTES.OBSTACLE_DEFAULT);
            level.AddObstacle(box);
            DropPortal portal = new DropPortal(physics);
            portal.CreateStandardPortal(new CPointBase(370, 40));
            portal.m_epingHealth = 50;
            level.AddDropPortal(portal);
            LevelObject field = new LevelObject(LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT, new CPointBase(200, 300));
            field.SetStrength(30);
            field.SetRange(40);
            level.AddObject(field);
            // The text holds quotes, an ampersand and angle brackets; the final assertion checks
            // that they come back character for character after saving and loading.
            level.TipTextManager.AddTipText("TIMED", "Say \"hi\" & <wave>", 1, 2, 100, 100, 300, 80);
            // Restarting the level's animations keeps its edits unsaved.
            level.ResetLevel();
            Assert.True(level.HasChanged);

            // The file is written under FolderHelper's levels folder but loaded below by
            // "./lvls/editor-test.elf", so the test relies on that folder being ./lvls under the
            // working directory.
            string path = Path.Combine(FolderHelper.GetLevelsFolder(), "editor-test.elf");
            Assert.True(new LevelEdData(physics, level).SaveLevel(path));

            // A second physics system is used so the loaded obstacles are checked in a world the
            // editor never touched.
            CVerletSystemBase gamePhysics = new CVerletSystemBase(null);
            gamePhysics.Initialise();
            LevelData loaded = new LevelData(gamePhysics);
            Assert.True(loaded.InitLevel("./lvls/editor-test.elf", true));
            Assert.Equal(1, loaded.GetNumDropPortals());
            Assert.Equal(50, loaded.GetDropPortals()[0].m_epingHealth);
            Assert.Equal(LevelObject.OBJECT_TYPE.GRAVITY_TURRET_OBJECT, loaded.GetLevelObjectByIndex(0).m_type);
            Assert.Equal(30, loaded.GetLevelObjectByIndex(0).m_strength);
            Assert.NotNull(loaded.FindObstacleAtMouseLocation(new CPointBase(400, 450)));
            // The box is found by its type and its width of 800, so its size must be written to
            // the file.
            Assert.True(gamePhysics.GetObstacleList().Exists(o => o.m_obstacleType == OBSTACLE_TYPE.OBSTACLE_BOX && o.m_size.x == 800));
            Assert.Equal("Say \"hi\" & <wave>", loaded.TipTextManager.TipTextList[0].Text);
        }

        [Fact]
        public void SavedLayoutIsListedUnderItsCampaignType()
        {
            // The layout goes in its own folder so the LevelManager that scans it sees only this
            // one layout, which Assert.Single depends on.
            string folder = Path.Combine(FolderHelper.GetLocalAppDataEpingsFolder(), "editor-layouts");
            Directory.CreateDirectory(folder);
            LevelEdLevelLayout layout = new LevelEdLevelLayout(null, null);
            layout.CampaignName = "Editor Set";
            layout.CampaignDescription = "Made in the <editor> & \"tested\"";
            layout.CampaignType = LevelManager.CATEGORY_TYPES.CATEGORY_CUSTOM;
            // The fourth argument is the time limit: the second level's 60 is read back through
            // GetTimeLimit.
            layout.AddLevel("./lvls/tutorial01.elf", "One", "First", 90, 100, 3, LevelLayout.LevelInformation.HudDeviceTypes.All);
            layout.AddLevel("./lvls/tutorial02.elf", "Two", "Second", 60, 50, 2, LevelLayout.LevelInformation.HudDeviceTypes.RotatorLeft);
            layout.SaveLevelLayout(Path.Combine(folder, "editor.ell"));
            // Saving clears HasChanged.
            Assert.False(layout.HasChanged);

            LevelManager levels = new LevelManager(folder);
            Assert.Single(levels.GetLayoutForCategory(LevelManager.CATEGORY_TYPES.CATEGORY_CUSTOM));
            Assert.Equal("Made in the <editor> & \"tested\"", levels.GetLayoutForCategory(LevelManager.CATEGORY_TYPES.CATEGORY_CUSTOM)[0].GetCampaignDesc());
            LevelLayout.LevelInformation second = levels.GetLevelWithTitleAndFilename("Two", "./lvls/tutorial02.elf");
            Assert.Equal(60, second.GetTimeLimit());
            Assert.Equal(LevelLayout.LevelInformation.HudDeviceTypes.RotatorLeft, second.GetLevelHudDeviceTypes());
            // The level after tutorial01 is titled "Two", so the order of the AddLevel calls is
            // kept in the file.
            Assert.Equal("Two", levels.GetNextLevelTitleByFilename("./lvls/tutorial01.elf"));
        }

        [Fact]
        public void EventTimesKeepTheirMilliseconds()
        {
            CVerletSystemBase physics = new CVerletSystemBase(null);
            LevelData level = new LevelData(physics);
            // The fractional parts of 2.5 s and 3.25 s are 0.5 s and 0.25 s, which the spinners
            // must show as 500 and 250 milliseconds.
            level.TipTextManager.AddTipText("TIMED", "Hello", 2.5f, 3.25f, 100, 100, 300, 80);
            using (FormEditLevelDetails details = new FormEditLevelDetails { PhysicsSystem = physics, LevelData = level,
                LevelInformation = new LevelEdLevelLayout.LevelEdLevelLayoutData("./lvls/x.elf", "T", "D", 120, 100, 5, LevelLayout.LevelInformation.HudDeviceTypes.All) })
            {
                details.Show();
                // On the Events tab the player picks the event again; its times fill the spinners.
                ((TabControl)Field(details, "tabControlMain")).SelectedIndex = 1;
                ListView events = (ListView)Field(details, "listViewEvents");
                // Deselecting and then selecting raises a selection change even if the item
                // started out selected.
                events.Items[0].Selected = false;
                events.Items[0].Selected = true;
                Assert.Equal(500m, ((NumericUpDown)Field(details, "numericUpDownMilliseconds")).Value);
                Assert.Equal(250m, ((NumericUpDown)Field(details, "numericUpDownDurationMilliseconds")).Value);
            }
        }

        static object Field(object control, string name)
        {
            // If the name is misspelt or the field is renamed, GetField returns null and GetValue
            // throws a NullReferenceException.
            return control.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
        }

        [Fact]
        public void LayoutPanelOpensALayoutWithoutLevels()
        {
            // A layout with a campaign name but no levels.
            string path = Path.Combine(FolderHelper.GetLocalAppDataEpingsFolder(), "editor-empty.ell");
            LevelEdLevelLayout empty = new LevelEdLevelLayout(null, null);
            empty.CampaignName = "Empty Set";
            empty.SaveLevelLayout(path);

            CVerletSystemBase physics = new CVerletSystemBase(null);
            using (Form host = new Form())
            using (UserControlLevelLayout panel = new UserControlLevelLayout { PhysicsSystem = physics, LevelData = new LevelData(physics) })
            {
                host.Controls.Add(panel);
                host.Show();   // the panel makes its layout when it loads
                // As Open layout does after its file dialog.
                panel.LevelLayout.LoadLevelLayout(path);
                panel.ReloadLevelLayout();
                // LoadLevel is private and takes no arguments. If it throws, Invoke wraps the
                // exception in TargetInvocationException and the test fails.
                typeof(UserControlLevelLayout).GetMethod("LoadLevel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, null);

                // Renaming the campaign ended without a change keeps its name.
                TreeView tree = (TreeView)Field(panel, "treeViewLevelLayout");
                tree.SelectedNode = tree.Nodes[0];
                // Built from the node alone, the event arguments have a null Label, the value an
                // edit gives when it ends without new text.
                typeof(UserControlLevelLayout).GetMethod("treeViewLevelLayout_AfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(panel, new object[] { tree, new NodeLabelEditEventArgs(tree.Nodes[0]) });
                Assert.Equal("Empty Set", panel.LevelLayout.CampaignName);
            }
        }
    }
}
