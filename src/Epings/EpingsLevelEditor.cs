using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Epings.Core;
using Epings.LevelEditor;
using Fenlenia;
using Fenlenia.Verlet;

namespace Epings
{
    /// <summary>
    /// The level editor. It owns a physics system and a LevelData and draws the level being
    /// edited. The Levels tab edits level layouts; a click on the level selects the item under
    /// the mouse (drag moves it, Delete removes it) or adds the obstacle or object of the open
    /// tab. The toolbar opens and saves levels and layouts and test-runs the level.
    /// </summary>
    public class EpingsLevelEditor : Form
    {
        private CVerletSystemBase _physicsSystem;
        private LevelData _levelData;
        private CFenleniaTimer _timer = new CFenleniaTimer();
        private bool _closed;
        private bool _testRunning;
        private bool _testPaused;
        private string _testSnapshot;
        private string _testLevelFilepath;
        private bool _testHasChanged;
        private object _selected;
        private bool _dragging;
        private bool _updatingFields;

        private PictureBox pictureBoxLevel = new PictureBox();
        private TabControl tabControlMain = new TabControl();
        private TabPage tabPageLevels = new TabPage();
        private TabPage tabPageObstacle = new TabPage();
        private TabPage tabPageObject = new TabPage();
        private UserControlLevelLayout userControlLevelLayout = new UserControlLevelLayout();
        private ComboBox comboBoxObstacle = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private NumericUpDown nudPosX = NewNumber(0, 800, 400);
        private NumericUpDown nudPosY = NewNumber(0, 600, 300);
        private NumericUpDown nudRadius = NewNumber(1, 400, 30);
        private NumericUpDown nudWidth = NewNumber(1, 800, 100);
        private NumericUpDown nudHeight = NewNumber(1, 600, 20);
        private NumericUpDown nudRotation = NewNumber(-50, 50, 0);
        private CheckBox checkBoxInverted = new CheckBox { AutoSize = true };
        private CheckBox checkBoxVisible = new CheckBox { AutoSize = true };
        private ComboBox comboBoxObject = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
        private NumericUpDown nudEpingRate = NewNumber(0, 60, 2);
        private NumericUpDown nudEpingHealth = NewNumber(1, 1000, 20);
        private NumericUpDown nudSpecial = NewNumber(0, 800, 0);
        private NumericUpDown nudSpecialFrequency = NewNumber(0, 100, 0);
        private NumericUpDown nudStrength = NewNumber(0, 1000, 30);
        private NumericUpDown nudRange = NewNumber(1, 400, 40);
        private CheckBox checkBoxLockon = new CheckBox { AutoSize = true };

        public EpingsLevelEditor()
        {
            _physicsSystem = new CVerletSystemBase(null);
            _physicsSystem.Initialise();
            _levelData = new LevelData(_physicsSystem);

            Text = StringHelper.Get("LevelEditorFormTitle");
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            KeyPreview = true;
            StartPosition = FormStartPosition.CenterScreen;

            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Dock = DockStyle.Top;
            toolStrip.Items.Add(NewButton("LevelEditorToolStripButtonOpenLevel", Properties.Resources.open, OpenLevel));
            toolStrip.Items.Add(NewButton("LevelEditorToolStripButtonSaveLevel", Properties.Resources.save, SaveLevel));
            toolStrip.Items.Add(NewButton("LevelEditorToolStripButtonSaveLevelLayout", Properties.Resources.saveAll, SaveLevelLayout));
            toolStrip.Items.Add(new ToolStripSeparator());
            toolStrip.Items.Add(NewButton("LevelEditorToolStripButtonRunTest", Properties.Resources.play, RunTest));
            toolStrip.Items.Add(NewButton("LevelEditorToolStripButtonPauseTest", Properties.Resources.pause, PauseTest));
            toolStrip.Items.Add(NewButton("LevelEditorToolStripButtonStopTest", Properties.Resources.stop, StopTest));
            toolStrip.Items.Add(new ToolStripSeparator());
            toolStrip.Items.Add(NewButton("LevelEditorToolStripButtonExit", Properties.Resources.delete, Close));

            pictureBoxLevel.Location = new Point(0, 28);
            pictureBoxLevel.Size = new Size(800, 600);
            pictureBoxLevel.Paint += pictureBoxLevel_Paint;
            pictureBoxLevel.MouseDown += pictureBoxLevel_MouseDown;
            pictureBoxLevel.MouseMove += pictureBoxLevel_MouseMove;
            pictureBoxLevel.MouseUp += delegate { _dragging = false; };

            tabControlMain.Location = new Point(804, 28);
            tabControlMain.Size = new Size(296, 600);
            tabPageLevels.Text = StringHelper.Get("LevelEditorTabPageHeaderLevels");
            tabPageObstacle.Text = StringHelper.Get("LevelEditorTabPageHeaderObstacle");
            tabPageObject.Text = StringHelper.Get("LevelEditorTabPageHeaderObject");
            tabControlMain.TabPages.AddRange(new TabPage[] { tabPageLevels, tabPageObstacle, tabPageObject });

            userControlLevelLayout.Dock = DockStyle.Fill;
            userControlLevelLayout.PhysicsSystem = _physicsSystem;
            userControlLevelLayout.LevelData = _levelData;
            userControlLevelLayout.LevelChangedFunction = LevelChanged;
            tabPageLevels.Controls.Add(userControlLevelLayout);

            comboBoxObstacle.Items.AddRange(new object[] { StringHelper.Get("LevelEditorObstacleCircle"), StringHelper.Get("LevelEditorObstacleBox") });
            checkBoxInverted.Text = StringHelper.Get("LevelEditorObstacleInvertedLabel");
            checkBoxVisible.Text = StringHelper.Get("LevelEditorObstacleVisibleLabel");
            checkBoxVisible.Checked = true;
            AddFields(tabPageObstacle, "LevelEditorObstacleHelp", "LevelEditorObstacleLabel", comboBoxObstacle,
                "LevelEditorObstaclePosX", nudPosX, "LevelEditorObstaclePosY", nudPosY,
                "LevelEditorRadiusLabel", nudRadius, "LevelEditorWidthLabel", nudWidth, "LevelEditorHeightLabel", nudHeight,
                "LevelEditorObstacleRotationLabel", nudRotation, null, checkBoxInverted, null, checkBoxVisible);

            comboBoxObject.Items.AddRange(new object[] { StringHelper.Get("LevelEditorObjectDropPortal"), StringHelper.Get("LevelEditorObjectGravityField"),
                StringHelper.Get("LevelEditorObjectMissileTurret"), StringHelper.Get("LevelEditorObjectAntiMissileTurret") });
            checkBoxLockon.Text = StringHelper.Get("LevelEditorObjectLockonLabel");
            AddFields(tabPageObject, "LevelEditorObjectHelp", "LevelEditorObjectLabel", comboBoxObject,
                "LevelEditorObjectEpingRateLevel", nudEpingRate, "LevelEditorObjectEpingHealthLabel", nudEpingHealth,
                "LevelEditorObjectSpecialLabel", nudSpecial, "LevelEditorObjectSpecialFrequencyLabel", nudSpecialFrequency,
                "LevelEditorStrengthLabel", nudStrength, "LevelEditorRangeLabel", nudRange, null, checkBoxLockon);
            comboBoxObstacle.SelectedIndex = 0;
            comboBoxObject.SelectedIndex = 0;
            nudPosX.ValueChanged += PositionFieldChanged;
            nudPosY.ValueChanged += PositionFieldChanged;

            ClientSize = new Size(1100, 628);
            Controls.Add(pictureBoxLevel);
            Controls.Add(tabControlMain);
            Controls.Add(toolStrip);
            KeyDown += EpingsLevelEditor_KeyDown;
            FormClosing += EpingsLevelEditor_FormClosing;
            FormClosed += delegate { _closed = true; };
        }

        /// <summary>
        /// The editor's own loop, as MainForm.Run: it steps a running test, redraws the level and
        /// pumps messages until the editor is closed.
        /// </summary>
        public void Run()
        {
            Show();
            _timer.GetDeltaTime();
            while (!_closed)
            {
                float deltaTime = Math.Min(_timer.GetDeltaTime(), 0.1f);
                if (_testRunning && !_testPaused)
                {
                    _physicsSystem.Update(deltaTime);
                    _levelData.UpdateLevel(deltaTime);
                }
                string title = StringHelper.Get(userControlLevelLayout.HasChanged ? "LevelEditorFormUnsavedChangesTitle" : "LevelEditorFormTitle");
                if (Text != title)
                {
                    Text = title;
                }
                pictureBoxLevel.Invalidate();
                Application.DoEvents();
                Thread.Sleep(15);
            }
        }

        private static NumericUpDown NewNumber(int minimum, int maximum, int value)
        {
            return new NumericUpDown { Minimum = minimum, Maximum = maximum, Value = value, DecimalPlaces = 1, Width = 120 };
        }

        private ToolStripButton NewButton(string textKey, Image image, Action click)
        {
            ToolStripButton button = new ToolStripButton(StringHelper.Get(textKey), image);
            button.Click += delegate { click(); };
            return button;
        }

        /// <summary>
        /// Lays out a help text and then label and control pairs; a null label key adds the
        /// control alone.
        /// </summary>
        private static void AddFields(TabPage page, string helpKey, params object[] fields)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            panel.Controls.Add(new Label { Text = StringHelper.Get(helpKey), Width = 270, Height = 60 });
            for (int i = 0; i < fields.Length; i += 2)
            {
                if (fields[i] != null)
                {
                    panel.Controls.Add(new Label { Text = StringHelper.Get((string)fields[i]), AutoSize = true });
                }
                panel.Controls.Add((Control)fields[i + 1]);
            }
            page.Controls.Add(panel);
        }

        private void LevelChanged()
        {
            _selected = null;
            _levelData.ForceRedrawLevel();
        }

        private bool ConfirmDiscard(string messageKey, string titleKey)
        {
            return !userControlLevelLayout.HasChanged ||
                MessageBox.Show(StringHelper.Get(messageKey), StringHelper.Get(titleKey), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void OpenLevel()
        {
            if (_testRunning || !ConfirmDiscard("LevelEditorOpenLevelUnsavedChangesMessage", "LevelEditorOpenLevelUnsavedChangesTitle"))
            {
                return;
            }
            OpenFileDialog dialog = new OpenFileDialog
            {
                InitialDirectory = FolderHelper.GetLevelsFolder(),
                Filter = StringHelper.Get("LevelEditorLevelFilter"),
                Title = StringHelper.Get("LevelEditorOpenLevelTitle")
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _levelData.ClearLevel();
                _levelData.InitLevel(dialog.FileName, false);
                LevelChanged();
            }
        }

        /// <summary>
        /// Saves to the level's own file; a level without one asks where to save it.
        /// </summary>
        private void SaveLevel()
        {
            if (_testRunning)
            {
                return;
            }
            string filepath = String.IsNullOrEmpty(_levelData.LevelFilepath) ? AskSaveFilepath("LevelEditorLevelFilter", "LevelEditorSaveLevelTitle") : _levelData.LevelFilepath;
            if (filepath == null)
            {
                return;
            }
            _levelData.LevelFilepath = filepath;
            if (new LevelEdData(_physicsSystem, _levelData).SaveLevel(Path.Combine(FolderHelper.GetLocalAppDataEpingsFolder(), _levelData.LevelFilepath)))
            {
                _levelData.HasChanged = false;
            }
        }

        /// <summary>
        /// Asks where to save in the levels folder; null when cancelled.
        /// </summary>
        private static string AskSaveFilepath(string filterKey, string titleKey)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                InitialDirectory = FolderHelper.GetLevelsFolder(),
                Filter = StringHelper.Get(filterKey),
                Title = StringHelper.Get(titleKey)
            };
            return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
        }

        private void SaveLevelLayout()
        {
            LevelEdLevelLayout layout = userControlLevelLayout.LevelLayout;
            if (layout == null)
            {
                return;
            }
            string filepath = String.IsNullOrEmpty(layout.Filepath) ? AskSaveFilepath("LevelEditorLevelLayoutFilter", "LevelEditorSaveLevelLayoutTitle") : layout.Filepath;
            if (filepath == null)
            {
                return;
            }
            layout.SaveLevelLayout(filepath);
            // The layout file holds every level's entry, so none of them is unsaved now.
            foreach (LevelEdLevelLayout.LevelEdLevelLayoutData levelLayoutData in layout.GetLevelLayoutList())
            {
                levelLayoutData.HasChanged = false;
            }
        }

        /// <summary>
        /// A test starts from a snapshot of the level, which Stop puts back.
        /// </summary>
        private void RunTest()
        {
            if (_testRunning)
            {
                _testPaused = false;
                return;
            }
            _testSnapshot = Path.GetTempFileName();
            if (!new LevelEdData(_physicsSystem, _levelData).SaveLevel(_testSnapshot))
            {
                return;
            }
            _testLevelFilepath = _levelData.LevelFilepath;
            _testHasChanged = _levelData.HasChanged;
            _selected = null;
            _testRunning = true;
            _testPaused = false;
        }

        private void PauseTest()
        {
            _testPaused = _testRunning && !_testPaused;
        }

        private void StopTest()
        {
            if (!_testRunning ||
                MessageBox.Show(StringHelper.Get("LevelEditorConfirmResetLevelMessage"), StringHelper.Get("LevelEditorConfirmResetLevelTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            _testRunning = false;
            _levelData.ClearLevel();
            _levelData.InitLevel(_testSnapshot, false);
            _levelData.LevelFilepath = _testLevelFilepath;
            _levelData.HasChanged = _testHasChanged;
            File.Delete(_testSnapshot);
            LevelChanged();
        }

        private void pictureBoxLevel_Paint(object sender, PaintEventArgs e)
        {
            // The layout panel may clear or replace the level, which drops the selection.
            if (!(_physicsSystem.GetObstacleList().Contains(_selected as CVerletObstacle) ||
                  _levelData.LevelObjectList.Contains(_selected as LevelObject) ||
                  _levelData.GetDropPortals().Contains(_selected as DropPortal)))
            {
                _selected = null;
            }
            e.Graphics.Clear(PlayerInteraction.Instance.BackgroundColor);
            _levelData.DrawLevel(e.Graphics);
            using (Pen pen = new Pen(Color.White, 1) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                if (_selected is CVerletObstacle)
                {
                    CVerletObstacle obstacle = (CVerletObstacle)_selected;
                    CFenleniaRenderUtil.DrawRectangle(e.Graphics, obstacle.m_position, obstacle.GetSelectionSize(), pen);
                }
                else if (_selected is LevelObject)
                {
                    LevelObject levelObject = (LevelObject)_selected;
                    CFenleniaRenderUtil.DrawRectangle(e.Graphics, levelObject.m_position, levelObject.GetSelectionSize(), pen);
                }
                else if (_selected is DropPortal)
                {
                    DropPortal portal = (DropPortal)_selected;
                    CFenleniaRenderUtil.DrawRectangle(e.Graphics, portal.m_dropPortalPosition + portal.m_dropPortalSize * 0.5f, portal.m_dropPortalSize, pen);
                }
            }
        }

        private void pictureBoxLevel_MouseDown(object sender, MouseEventArgs e)
        {
            if (_testRunning || e.Button != MouseButtons.Left)
            {
                return;
            }
            CPointBase position = new CPointBase(e.X, e.Y);
            _selected = (object)_levelData.FindPortalAtMouseLocation(position) ?? (object)_levelData.FindObjectAtMouseLocation(position) ?? _levelData.FindObstacleAtMouseLocation(position);
            if (_selected != null)
            {
                _dragging = true;
            }
            else if (tabControlMain.SelectedTab == tabPageObstacle)
            {
                _selected = AddObstacle(position);
            }
            else if (tabControlMain.SelectedTab == tabPageObject)
            {
                _selected = AddObject(position);
            }
            ShowPosition(position);
        }

        private void pictureBoxLevel_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragging && e.Button == MouseButtons.Left)
            {
                CPointBase position = new CPointBase(e.X, e.Y);
                MoveSelected(position);
                ShowPosition(position);
            }
        }

        private void ShowPosition(CPointBase position)
        {
            _updatingFields = true;
            nudPosX.Value = Math.Max(nudPosX.Minimum, Math.Min(nudPosX.Maximum, (decimal)position.x));
            nudPosY.Value = Math.Max(nudPosY.Minimum, Math.Min(nudPosY.Maximum, (decimal)position.y));
            _updatingFields = false;
        }

        private void PositionFieldChanged(object sender, EventArgs e)
        {
            if (!_updatingFields)
            {
                MoveSelected(new CPointBase((float)nudPosX.Value, (float)nudPosY.Value));
            }
        }

        private CVerletObstacle AddObstacle(CPointBase position)
        {
            OBSTACLE_ATTRIBUTES attributes = OBSTACLE_ATTRIBUTES.OBSTACLE_DEFAULT | OBSTACLE_ATTRIBUTES.OBSTACLE_VERTICAL;
            if (checkBoxInverted.Checked)
            {
                attributes |= OBSTACLE_ATTRIBUTES.OBSTACLE_INVERT;
            }
            if (!checkBoxVisible.Checked)
            {
                attributes = (attributes & ~OBSTACLE_ATTRIBUTES.OBSTACLE_VISIBLE) | OBSTACLE_ATTRIBUTES.OBSTACLE_HIDDEN;
            }
            CVerletObstacle obstacle = new CVerletObstacle();
            if (comboBoxObstacle.SelectedIndex == 1)
            {
                obstacle.CreateBox(position, new CPointBase((float)nudWidth.Value, (float)nudHeight.Value), attributes);
            }
            else if (nudRotation.Value != 0)
            {
                obstacle.CreateCircleRotating(position, (float)nudRadius.Value, (float)nudRotation.Value, attributes | OBSTACLE_ATTRIBUTES.OBSTACLE_ROTATOR);
            }
            else
            {
                obstacle.CreateCircle(position, (float)nudRadius.Value, attributes);
            }
            _levelData.AddObstacle(obstacle);
            return obstacle;
        }

        private object AddObject(CPointBase position)
        {
            if (comboBoxObject.SelectedIndex == 0)
            {
                // The portal is 60 by 100 and centred on the click.
                DropPortal portal = new DropPortal(_physicsSystem);
                portal.CreateStandardPortal(new CPointBase(position.x - 30f, position.y - 50f));
                portal.m_epingDropRate = (float)nudEpingRate.Value;
                portal.m_epingHealth = (float)nudEpingHealth.Value;
                portal.m_epingDropSpecFreq = (float)nudSpecialFrequency.Value;
                portal.SetPortalSpecial((float)nudSpecial.Value);
                portal.ResetPortalZeroOneAnimation();
                _levelData.AddDropPortal(portal);
                return portal;
            }
            LevelObject levelObject = new LevelObject((LevelObject.OBJECT_TYPE)comboBoxObject.SelectedIndex, position);
            levelObject.SetStrength((float)nudStrength.Value);
            levelObject.SetRange((float)nudRange.Value);
            levelObject.SetLockon(checkBoxLockon.Checked);
            _levelData.AddObject(levelObject);
            return levelObject;
        }

        private void MoveSelected(CPointBase position)
        {
            if (_selected is CVerletObstacle)
            {
                ((CVerletObstacle)_selected).m_position = position;
            }
            else if (_selected is LevelObject)
            {
                ((LevelObject)_selected).SetPosition(position);
            }
            else if (_selected is DropPortal && ((DropPortal)_selected).ValidSize())
            {
                ((DropPortal)_selected).SetPosition(position);
            }
            else
            {
                return;
            }
            _levelData.ForceRedrawLevel();
            _levelData.HasChanged = true;
        }

        private void EpingsLevelEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete || _selected == null || ActiveControl is NumericUpDown || ActiveControl is UserControlLevelLayout)
            {
                return;
            }
            if (_selected is CVerletObstacle)
            {
                _levelData.RemoveObstacle((CVerletObstacle)_selected);
            }
            else if (_selected is LevelObject)
            {
                _levelData.RemoveObject((LevelObject)_selected);
            }
            else if (_levelData.RemoveDropPortal((DropPortal)_selected))
            {
                ((DropPortal)_selected).ClearPortal();
            }
            _selected = null;
        }

        private void EpingsLevelEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!ConfirmDiscard("LevelEditorConfirmQuitUnsavedChangesMessage", "LevelEditorConfirmQuitUnsavedChangesTitle"))
            {
                e.Cancel = true;
            }
        }
    }
}
