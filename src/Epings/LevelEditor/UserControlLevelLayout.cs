/*
 * A Windows Forms control that edits a campaign as a two-level tree: one root node holding the
 * campaign name, with one child node per level title. The LevelEdLevelLayout in _levelLayout owns
 * the level list, its order and the campaign details. The tree is only a view of it, rebuilt by
 * ReloadLevelLayout or reordered in place by UpdateLevelLayout after each list change. Levels are
 * picked by the title in _selectedLevel, which is looked up with FindLevelLayoutByTitle, and are
 * loaded or saved through the host-supplied LevelData and PhysicsSystem. The paths that clear or
 * replace the loaded level first ask whether to drop unsaved changes. The host hears of edits
 * through LevelChangedFunction.
 */
namespace Epings.LevelEditor
{
    using Epings.Core;
    using Epings.Properties;
    using Fenlenia;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class UserControlLevelLayout : UserControl
    {
        /// <summary>
        /// Optional host callback, null-checked before each call. It fires after campaign details
        /// change, the root is renamed, a level is loaded or the level list is reordered.
        /// </summary>
        public LevelChanged LevelChangedFunction;
        /// <summary>
        /// Null until the Load event creates it, and replaced with a fresh instance by the New
        /// Level Layout button.
        /// </summary>
        private LevelEdLevelLayout _levelLayout;
        /// <summary>
        /// Text of the node last selected while the tree was enabled, so it can also hold the
        /// campaign name when the root is selected. It is matched against level titles to find the
        /// working entry.
        /// </summary>
        private string _selectedLevel;
        /// <summary>
        /// Entry whose level was last loaded or opened for editing; set to null when a new layout
        /// is started.
        /// </summary>
        private LevelEdLevelLayout.LevelEdLevelLayoutData _selectedLevelLayoutData;
        private IContainer components;
        private ContextMenuStrip contextMenuStripLevel;
        private ToolStripMenuItem loadToolStripMenuItem;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private SplitContainer splitContainerMain;
        private ToolStrip toolStripMain;
        private ToolStripButton toolStripButtonMoveLevelDown;
        private ToolStripButton toolStripButtonMoveLevelUp;
        private ToolStripButton toolStripButtonNewLevel;
        private ToolStripButton toolStripButtonNewLevelLayout;
        private ToolStripButton toolStripButtonOpenLevelLayout;
        private ToolStripButton toolStripButtonRemoveLevel;
        private ToolStripContainer toolStripContainerMain;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private TreeView treeViewLevelLayout;

        /// <summary>
        /// The localized texts are assigned after InitializeComponent so they replace the
        /// designer's default captions; assigning them before would be overwritten.
        /// </summary>
        public UserControlLevelLayout()
        {
            this.InitializeComponent();
            this.toolStripButtonNewLevelLayout.Text = StringHelper.Get("LevelEditorLevelLayoutNewLevelLayout");
            this.toolStripButtonOpenLevelLayout.Text = StringHelper.Get("LevelEditorLevelLayoutOpenLevelLayout");
            this.toolStripButtonMoveLevelUp.Text = StringHelper.Get("LevelEditorLevelLayoutMoveLevelUp");
            this.toolStripButtonMoveLevelDown.Text = StringHelper.Get("LevelEditorLevelLayoutMoveLevelDown");
            this.toolStripButtonNewLevel.Text = StringHelper.Get("LevelEditorLevelLayoutNewLevel");
            this.toolStripButtonRemoveLevel.Text = StringHelper.Get("LevelEditorLevelLayoutRemoveLevel");
            this.loadToolStripMenuItem.Text = StringHelper.Get("LevelEditorLevelLayoutLoadLevel");
            this.propertiesToolStripMenuItem.Text = StringHelper.Get("LevelEditorLevelLayoutProperties");
        }

        /// <summary>
        /// Rebuilds the tree from the layout list instead of patching it. Selection is restored by
        /// title: for levels "A","B" with _selectedLevel "B", node B is selected; with no match the
        /// first level is taken, and with no levels nothing is selected. Setting SelectedNode
        /// raises AfterSelect, which refreshes _selectedLevel and the buttons.
        /// </summary>
        public void ReloadLevelLayout()
        {
            this.treeViewLevelLayout.Nodes.Clear();
            TreeNode rootNode = new TreeNode(this._levelLayout.CampaignName);
            TreeNode selectedNode = null;
            foreach (LevelEdLevelLayout.LevelEdLevelLayoutData data in this._levelLayout.GetLevelLayoutList())
            {
                TreeNode levelNode = new TreeNode(data.Title);
                // Exact, case-sensitive match; if several levels share the title, the last one
                // wins because selectedNode is overwritten.
                if (data.Title == this._selectedLevel)
                {
                    selectedNode = levelNode;
                }
                rootNode.Nodes.Add(levelNode);
            }
            // Expanded before adding, and BeforeCollapse cancels every collapse, so the level list
            // stays visible.
            rootNode.Expand();
            this.treeViewLevelLayout.Nodes.Add(rootNode);
            if (selectedNode != null)
            {
                this.treeViewLevelLayout.SelectedNode = selectedNode;
            }
            else if ((this.treeViewLevelLayout.Nodes.Count == 1) && (this.treeViewLevelLayout.Nodes[0].Nodes.Count > 0))
            {
                this.treeViewLevelLayout.SelectedNode = this.treeViewLevelLayout.Nodes[0].Nodes[0];
            }
        }

        /// <summary>
        /// Handed to FormEditLevelDetails as its save delegate. Writes the level to the local app
        /// data folder joined with the entry's relative Filepath, then records the entry in the
        /// layout.
        /// </summary>
        public void SaveLevel(LevelData levelData, LevelEdLevelLayout.LevelEdLevelLayoutData levelLayoutLevelData)
        {
            this.LevelData = levelData;
            new LevelEdData(this.PhysicsSystem, this.LevelData).SaveLevel(Path.Combine(FolderHelper.GetLocalAppDataEpingsFolder(), levelLayoutLevelData.Filepath));
            this._levelLayout.UpdateLevel(levelLayoutLevelData);
            // Taking the title after UpdateLevel lets LoadLevel find the entry under its current
            // title, and ReloadLevelLayout then shows and selects it.
            this._selectedLevel = levelLayoutLevelData.Title;
            this.LoadLevel();
            this.ReloadLevelLayout();
        }

        /// <summary>
        /// The dialog is prefilled from the layout; values are copied back only on OK, so Cancel
        /// leaves the campaign untouched and fires no callback.
        /// </summary>
        private void ShowLevelLayoutProperties()
        {
            FormEditLevelLayoutDetails details = new FormEditLevelLayoutDetails {
                Name = this._levelLayout.CampaignName,
                Description = this._levelLayout.CampaignDescription,
                CampaignType = this._levelLayout.CampaignType
            };
            if (details.ShowDialog() == DialogResult.OK)
            {
                this._levelLayout.CampaignName = details.Name;
                this._levelLayout.CampaignDescription = details.Description;
                this._levelLayout.CampaignType = details.CampaignType;
                if (this.LevelChangedFunction != null)
                {
                    this.LevelChangedFunction();
                }
            }
        }

        /// <summary>
        /// Same unsaved-changes prompt as LoadLevel. The selected level is loaded, then cleared and
        /// re-initialized from its path before the details dialog opens on it. If the load returns
        /// false, no dialog is shown.
        /// </summary>
        private void ShowLevelProperties()
        {
            if (!this.LevelData.HasChanged || (MessageBox.Show(StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesMessage"), StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
            {
                LevelEdLevelLayout.LevelEdLevelLayoutData levelLayoutLevelData = this._levelLayout.FindLevelLayoutByTitle(this._selectedLevel);
                if (this.LevelData.LoadLevel(levelLayoutLevelData.Filepath, true))
                {
                    this._selectedLevelLayoutData = levelLayoutLevelData;
                    this.LevelData.ClearLevel();
                    this.LevelData.InitLevel(levelLayoutLevelData.Filepath, false);
                    // The dialog's save goes back through SaveLevel; the using block disposes the
                    // dialog after it closes.
                    using (FormEditLevelDetails details = new FormEditLevelDetails { PhysicsSystem = this.PhysicsSystem, LevelData = this.LevelData, LevelInformation = levelLayoutLevelData, SaveLevelFunction = new FormEditLevelDetails.SaveLevel(this.SaveLevel) })
                    {
                        details.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// ORs the change flags of the loaded level, the selected entry and the layout, skipping
        /// any that are null; false when none is set or all are null.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                bool hasChanged = false;
                if (this.LevelData != null)
                {
                    hasChanged |= this.LevelData.HasChanged;
                }
                if (this.SelectedLevelLayoutData != null)
                {
                    hasChanged |= this.SelectedLevelLayoutData.HasChanged;
                }
                if (this.LevelLayout != null)
                {
                    hasChanged |= this.LevelLayout.HasChanged;
                }
                return hasChanged;
            }
        }

        /// <summary>
        /// Null until the control's Load event has run.
        /// </summary>
        public LevelEdLevelLayout LevelLayout
        {
            get
            {
                return this._levelLayout;
            }
        }

        /// <summary>
        /// Supplied by the host and also replaced in SaveLevel; the methods here call into it
        /// without null checks, except the New Level button.
        /// </summary>
        public LevelData LevelData { get; set; }

        /// <summary>
        /// Passed to LevelEdData when levels are written and to the level details dialog.
        /// </summary>
        public Fenlenia.CVerletSystemBase PhysicsSystem { get; set; }

        public LevelEdLevelLayout.LevelEdLevelLayoutData SelectedLevelLayoutData
        {
            get
            {
                return this._selectedLevelLayoutData;
            }
        }

        /// <summary>
        /// True disables the tree and the four level buttons, leaving the layout buttons usable.
        /// The getter reads the tree's Enabled flag, so it also reads true while UpdateLevelLayout
        /// has the tree disabled.
        /// </summary>
        public bool SpecialLevelOnly
        {
            get
            {
                return !this.treeViewLevelLayout.Enabled;
            }
            set
            {
                this.treeViewLevelLayout.Enabled = !value;
                this.toolStripButtonMoveLevelUp.Enabled = !value;
                this.toolStripButtonMoveLevelDown.Enabled = !value;
                this.toolStripButtonNewLevel.Enabled = !value;
                this.toolStripButtonRemoveLevel.Enabled = !value;
            }
        }

        /// <summary>
        /// Right-clicking selects the node under the mouse so Load and Properties act on it, which
        /// also updates _selectedLevel through AfterSelect. Load is shown only on level nodes
        /// (Level 1), and clicking empty space cancels the menu.
        /// </summary>
        private void contextMenuStripLevel_Opening(object sender, CancelEventArgs e)
        {
            Point point = this.treeViewLevelLayout.PointToClient(Control.MousePosition);
            TreeNode nodeAt = this.treeViewLevelLayout.GetNodeAt(point.X, point.Y);
            if (nodeAt != null)
            {
                this.treeViewLevelLayout.SelectedNode = nodeAt;
                if (nodeAt.Level == 1)
                {
                    this.loadToolStripMenuItem.Visible = true;
                }
                else
                {
                    this.loadToolStripMenuItem.Visible = false;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: the tree fills the upper panel while the lower panel is
        /// collapsed. The move, new and remove level buttons start disabled until AfterSelect or
        /// AfterLabelEdit enables them. The Load handler is wired here, which is what creates
        /// _levelLayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolStripContainerMain = new ToolStripContainer();
            this.splitContainerMain = new SplitContainer();
            this.treeViewLevelLayout = new TreeView();
            this.contextMenuStripLevel = new ContextMenuStrip(this.components);
            this.loadToolStripMenuItem = new ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMain = new ToolStrip();
            this.toolStripButtonNewLevelLayout = new ToolStripButton();
            this.toolStripButtonOpenLevelLayout = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripButtonMoveLevelUp = new ToolStripButton();
            this.toolStripButtonMoveLevelDown = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButtonNewLevel = new ToolStripButton();
            this.toolStripButtonRemoveLevel = new ToolStripButton();
            this.toolStripContainerMain.ContentPanel.SuspendLayout();
            this.toolStripContainerMain.TopToolStripPanel.SuspendLayout();
            this.toolStripContainerMain.SuspendLayout();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.contextMenuStripLevel.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            base.SuspendLayout();
            this.toolStripContainerMain.BottomToolStripPanelVisible = false;
            this.toolStripContainerMain.ContentPanel.Controls.Add(this.splitContainerMain);
            this.toolStripContainerMain.ContentPanel.Size = new Size(0xc6, 0x164);
            this.toolStripContainerMain.Dock = DockStyle.Fill;
            this.toolStripContainerMain.LeftToolStripPanelVisible = false;
            this.toolStripContainerMain.Location = new Point(0, 0);
            this.toolStripContainerMain.Name = "toolStripContainerMain";
            this.toolStripContainerMain.RightToolStripPanelVisible = false;
            this.toolStripContainerMain.Size = new Size(0xc6, 0x17d);
            this.toolStripContainerMain.TabIndex = 0;
            this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripMain);
            this.splitContainerMain.Dock = DockStyle.Fill;
            this.splitContainerMain.FixedPanel = FixedPanel.Panel2;
            this.splitContainerMain.IsSplitterFixed = true;
            this.splitContainerMain.Location = new Point(0, 0);
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Orientation = Orientation.Horizontal;
            this.splitContainerMain.Panel1.Controls.Add(this.treeViewLevelLayout);
            this.splitContainerMain.Panel2Collapsed = true;
            this.splitContainerMain.Size = new Size(0xc6, 0x164);
            this.splitContainerMain.SplitterDistance = 0x10d;
            this.splitContainerMain.TabIndex = 1;
            this.treeViewLevelLayout.ContextMenuStrip = this.contextMenuStripLevel;
            this.treeViewLevelLayout.Dock = DockStyle.Fill;
            this.treeViewLevelLayout.HideSelection = false;
            this.treeViewLevelLayout.Location = new Point(0, 0);
            this.treeViewLevelLayout.Name = "treeViewLevelLayout";
            this.treeViewLevelLayout.ShowLines = false;
            this.treeViewLevelLayout.ShowPlusMinus = false;
            this.treeViewLevelLayout.ShowRootLines = false;
            this.treeViewLevelLayout.Size = new Size(0xc6, 0x164);
            this.treeViewLevelLayout.TabIndex = 0;
            this.treeViewLevelLayout.AfterLabelEdit += new NodeLabelEditEventHandler(this.treeViewLevelLayout_AfterLabelEdit);
            this.treeViewLevelLayout.BeforeCollapse += new TreeViewCancelEventHandler(this.treeViewLevelLayout_BeforeCollapse);
            this.treeViewLevelLayout.AfterSelect += new TreeViewEventHandler(this.treeViewLevelLayout_AfterSelect);
            this.treeViewLevelLayout.DoubleClick += new EventHandler(this.treeViewLevelLayout_DoubleClick);
            this.contextMenuStripLevel.Items.AddRange(new ToolStripItem[] { this.loadToolStripMenuItem, this.propertiesToolStripMenuItem });
            this.contextMenuStripLevel.Name = "contextMenuStripLevel";
            this.contextMenuStripLevel.Size = new Size(0x7c, 0x30);
            this.contextMenuStripLevel.Opening += new CancelEventHandler(this.contextMenuStripLevel_Opening);
            this.loadToolStripMenuItem.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Size = new Size(0x7b, 0x16);
            this.loadToolStripMenuItem.Text = "&Load";
            this.loadToolStripMenuItem.Click += new EventHandler(this.loadToolStripMenuItem_Click);
            this.propertiesToolStripMenuItem.Font = new Font("Tahoma", 8.25f);
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new Size(0x7b, 0x16);
            this.propertiesToolStripMenuItem.Text = "&Properties";
            this.propertiesToolStripMenuItem.Click += new EventHandler(this.propertiesToolStripMenuItem_Click);
            this.toolStripMain.Dock = DockStyle.None;
            this.toolStripMain.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripMain.Items.AddRange(new ToolStripItem[] { this.toolStripButtonNewLevelLayout, this.toolStripButtonOpenLevelLayout, this.toolStripSeparator1, this.toolStripButtonMoveLevelUp, this.toolStripButtonMoveLevelDown, this.toolStripSeparator2, this.toolStripButtonNewLevel, this.toolStripButtonRemoveLevel });
            this.toolStripMain.Location = new Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new Size(0xc6, 0x19);
            this.toolStripMain.Stretch = true;
            this.toolStripMain.TabIndex = 0;
            this.toolStripButtonNewLevelLayout.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNewLevelLayout.Image = Resources.newLevelLayout;
            this.toolStripButtonNewLevelLayout.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonNewLevelLayout.Name = "toolStripButtonNewLevelLayout";
            this.toolStripButtonNewLevelLayout.Size = new Size(0x17, 0x16);
            this.toolStripButtonNewLevelLayout.Text = "New Level Layout";
            this.toolStripButtonNewLevelLayout.Click += new EventHandler(this.toolStripButtonNewLevelLayout_Click);
            this.toolStripButtonOpenLevelLayout.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOpenLevelLayout.Image = Resources.open;
            this.toolStripButtonOpenLevelLayout.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonOpenLevelLayout.Name = "toolStripButtonOpenLevelLayout";
            this.toolStripButtonOpenLevelLayout.Size = new Size(0x17, 0x16);
            this.toolStripButtonOpenLevelLayout.Text = "Open Level Layout";
            this.toolStripButtonOpenLevelLayout.Click += new EventHandler(this.toolStripButtonOpenLevelLayout_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 0x19);
            this.toolStripButtonMoveLevelUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonMoveLevelUp.Enabled = false;
            this.toolStripButtonMoveLevelUp.Image = Resources.arrow_up;
            this.toolStripButtonMoveLevelUp.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonMoveLevelUp.Name = "toolStripButtonMoveLevelUp";
            this.toolStripButtonMoveLevelUp.Size = new Size(0x17, 0x16);
            this.toolStripButtonMoveLevelUp.Text = "Move Level Up";
            this.toolStripButtonMoveLevelUp.Click += new EventHandler(this.toolStripButtonMoveLevelUp_Click);
            this.toolStripButtonMoveLevelDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonMoveLevelDown.Enabled = false;
            this.toolStripButtonMoveLevelDown.Image = Resources.arrow_down;
            this.toolStripButtonMoveLevelDown.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonMoveLevelDown.Name = "toolStripButtonMoveLevelDown";
            this.toolStripButtonMoveLevelDown.Size = new Size(0x17, 0x16);
            this.toolStripButtonMoveLevelDown.Text = "Move Level Down";
            this.toolStripButtonMoveLevelDown.Click += new EventHandler(this.toolStripButtonMoveLevelDown_Click);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 0x19);
            this.toolStripButtonNewLevel.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNewLevel.Enabled = false;
            this.toolStripButtonNewLevel.Image = Resources.newLevel;
            this.toolStripButtonNewLevel.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonNewLevel.Name = "toolStripButtonNewLevel";
            this.toolStripButtonNewLevel.Size = new Size(0x17, 0x16);
            this.toolStripButtonNewLevel.Text = "New Level";
            this.toolStripButtonNewLevel.Click += new EventHandler(this.toolStripButtonNewLevel_Click);
            this.toolStripButtonRemoveLevel.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRemoveLevel.Enabled = false;
            this.toolStripButtonRemoveLevel.Image = Resources.delete;
            this.toolStripButtonRemoveLevel.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonRemoveLevel.Name = "toolStripButtonRemoveLevel";
            this.toolStripButtonRemoveLevel.Size = new Size(0x17, 0x16);
            this.toolStripButtonRemoveLevel.Text = "Remove Level";
            this.toolStripButtonRemoveLevel.Click += new EventHandler(this.toolStripButtonRemoveLevel_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.toolStripContainerMain);
            base.Name = "UserControlLevelLayout";
            base.Size = new Size(0xc6, 0x17d);
            base.Load += new EventHandler(this.LevelLayout_Load);
            this.toolStripContainerMain.ContentPanel.ResumeLayout(false);
            this.toolStripContainerMain.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainerMain.TopToolStripPanel.PerformLayout();
            this.toolStripContainerMain.ResumeLayout(false);
            this.toolStripContainerMain.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.contextMenuStripLevel.ResumeLayout(false);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Gives the control an empty layout so the buttons and lookups have an object to work on
        /// before any layout is opened.
        /// </summary>
        private void LevelLayout_Load(object sender, EventArgs e)
        {
            this._levelLayout = new LevelEdLevelLayout(null, null);
        }

        /// <summary>
        /// _selectedLevelLayoutData is set before the load is tried, so it points at the chosen
        /// entry even when loading fails. A layout without levels has nothing to load.
        /// </summary>
        private void LoadLevel()
        {
            // Declining the prompt leaves both the selection data and the loaded level as they
            // were.
            if (!this.LevelData.HasChanged || (MessageBox.Show(StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesMessage"), StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
            {
                LevelEdLevelLayout.LevelEdLevelLayoutData levelLayoutLevelData = this._levelLayout.FindLevelLayoutByTitle(this._selectedLevel);
                this._selectedLevelLayoutData = levelLayoutLevelData;
                if (levelLayoutLevelData == null)
                {
                    return;
                }
                // On a successful load the level is cleared and re-initialized from the same path.
                if (this.LevelData.LoadLevel(levelLayoutLevelData.Filepath, true))
                {
                    this.LevelData.ClearLevel();
                    this.LevelData.InitLevel(levelLayoutLevelData.Filepath, false);
                }
                else
                {
                    // When the load fails, the cleared level is saved to the entry's file and
                    // flagged as changed, so later actions ask before discarding it.
                    this.LevelData.ClearLevel();
                    new LevelEdData(this.PhysicsSystem, this.LevelData).SaveLevel(Path.Combine(FolderHelper.GetLocalAppDataEpingsFolder(), levelLayoutLevelData.Filepath));
                    this.LevelData.HasChanged = true;
                }
                // Reached after either branch, but not when the prompt is declined or no entry
                // matches.
                if (this.LevelChangedFunction != null)
                {
                    this.LevelChangedFunction();
                }
            }
        }

        private void loadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.LoadLevel();
        }

        /// <summary>
        /// The root node (Level 0) opens campaign details; any level node opens that level's
        /// details.
        /// </summary>
        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.treeViewLevelLayout.SelectedNode != null)
            {
                if (this.treeViewLevelLayout.SelectedNode.Level == 0)
                {
                    this.ShowLevelLayoutProperties();
                }
                else
                {
                    this.ShowLevelProperties();
                }
            }
        }

        /// <summary>
        /// Looks up the selected title; with no match, for example while the root is selected, only
        /// a message is shown. Otherwise the list is reordered and the existing nodes are moved to
        /// match.
        /// </summary>
        private void toolStripButtonMoveLevelDown_Click(object sender, EventArgs e)
        {
            LevelEdLevelLayout.LevelEdLevelLayoutData levelLayoutLevelData = this._levelLayout.FindLevelLayoutByTitle(this._selectedLevel);
            if (levelLayoutLevelData == null)
            {
                MessageBox.Show(StringHelper.Get("LevelEditorLevelLayoutNoLevelSelectedMoveLevelDownMessage"), StringHelper.Get("LevelEditorLevelLayoutNoLevelSelectedTitle"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                this._levelLayout.MoveLevelDown(levelLayoutLevelData);
                this.UpdateLevelLayout();
            }
        }

        private void toolStripButtonMoveLevelUp_Click(object sender, EventArgs e)
        {
            LevelEdLevelLayout.LevelEdLevelLayoutData levelLayoutLevelData = this._levelLayout.FindLevelLayoutByTitle(this._selectedLevel);
            if (levelLayoutLevelData == null)
            {
                MessageBox.Show(StringHelper.Get("LevelEditorLevelLayoutNoLevelSelectedMoveLevelUpMessage"), StringHelper.Get("LevelEditorLevelLayoutNoLevelSelectedTitle"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                this._levelLayout.MoveLevelUp(levelLayoutLevelData);
                this.UpdateLevelLayout();
            }
        }

        /// <summary>
        /// Requires LevelData. The level is cleared and the details dialog opens without
        /// LevelInformation; saving from it goes through SaveLevel.
        /// </summary>
        private void toolStripButtonNewLevel_Click(object sender, EventArgs e)
        {
            if ((this.LevelData != null) && (!this.LevelData.HasChanged || (MessageBox.Show(StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesMessage"), StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)))
            {
                this.LevelData.ClearLevel();
                new FormEditLevelDetails { PhysicsSystem = this.PhysicsSystem, LevelData = this.LevelData, SaveLevelFunction = new FormEditLevelDetails.SaveLevel(this.SaveLevel) }.ShowDialog();
            }
        }

        /// <summary>
        /// Checks the whole control's HasChanged, so changes to the layout or the entry also
        /// trigger the prompt.
        /// </summary>
        private void toolStripButtonNewLevelLayout_Click(object sender, EventArgs e)
        {
            if (!this.HasChanged || (MessageBox.Show(StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesMessage"), StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
            {
                this.LevelData.ClearLevel();
                this._selectedLevel = string.Empty;
                this._selectedLevelLayoutData = null;
                // Re-enables the level controls in case an earlier mode had disabled them.
                this.SpecialLevelOnly = false;
                this.treeViewLevelLayout.Nodes.Clear();
                this._levelLayout = new LevelEdLevelLayout(null, null);
                // A placeholder root is added and opened for editing so the user names the
                // campaign at once; AfterLabelEdit stores the name and enables New Level.
                this.treeViewLevelLayout.Nodes.Add(StringHelper.Get("LevelEditorLevelLayoutNewLevelLayoutText"));
                this.treeViewLevelLayout.LabelEdit = true;
                this.treeViewLevelLayout.Nodes[0].BeginEdit();
            }
        }

        /// <summary>
        /// Same whole-control prompt as starting a new layout; the file dialog opens in the levels
        /// folder.
        /// </summary>
        private void toolStripButtonOpenLevelLayout_Click(object sender, EventArgs e)
        {
            if (!this.HasChanged || (MessageBox.Show(StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesMessage"), StringHelper.Get("LevelEditorLevelLayoutLoadLevelUnsavedChangesTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
            {
                OpenFileDialog dialog = new OpenFileDialog {
                    InitialDirectory = FolderHelper.GetLevelsFolder(),
                    Filter = StringHelper.Get("LevelEditorLevelLayoutFilter"),
                    Title = StringHelper.Get("LevelEditorLoadLevelLayoutTitle")
                };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The tree is cleared before the load. If _levelLayout is still null, it stays
                    // empty.
                    this.treeViewLevelLayout.Nodes.Clear();
                    if (this._levelLayout != null)
                    {
                        this.SpecialLevelOnly = false;
                        this._levelLayout.LoadLevelLayout(dialog.FileName);
                        // ReloadLevelLayout selects the matching or first level, which sets
                        // _selectedLevel, so LoadLevel then loads that level.
                        this.ReloadLevelLayout();
                        this.LoadLevel();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entry matching the selected title; UpdateLevelLayout then drops its node
        /// from the tree.
        /// </summary>
        private void toolStripButtonRemoveLevel_Click(object sender, EventArgs e)
        {
            LevelEdLevelLayout.LevelEdLevelLayoutData levelLayoutLevelData = this._levelLayout.FindLevelLayoutByTitle(this._selectedLevel);
            if (levelLayoutLevelData == null)
            {
                MessageBox.Show(StringHelper.Get("LevelEditorLevelLayoutNoLevelSelectedRemoveMessage"), StringHelper.Get("LevelEditorLevelLayoutNoLevelSelectedTitle"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                this._levelLayout.RemoveLevel(levelLayoutLevelData);
                this.UpdateLevelLayout();
            }
        }

        /// <summary>
        /// Only a rename of the root, checked through the selected node, is stored as the campaign
        /// name. It also enables New Level, since a named layout can now take levels.
        /// </summary>
        private void treeViewLevelLayout_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if ((this.treeViewLevelLayout.SelectedNode != null) && (this.treeViewLevelLayout.SelectedNode.Level == 0))
            {
                // An edit ended without a change gives no label; the node keeps its text.
                this._levelLayout.CampaignName = e.Label ?? e.Node.Text;
                this.toolStripButtonNewLevel.Enabled = true;
                if (this.LevelChangedFunction != null)
                {
                    this.LevelChangedFunction();
                }
            }
            // Label editing is switched off after every edit, so it only happens through BeginEdit
            // calls.
            this.treeViewLevelLayout.LabelEdit = false;
        }

        /// <summary>
        /// Ignored while the tree is disabled. UpdateLevelLayout disables it while it removes and
        /// reinserts nodes, so those passing selections do not overwrite _selectedLevel.
        /// </summary>
        private void treeViewLevelLayout_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (this.treeViewLevelLayout.Enabled)
            {
                this._selectedLevel = e.Node.Text;
                if (e.Node.Level == 1)
                {
                    this.toolStripButtonMoveLevelUp.Enabled = true;
                    this.toolStripButtonMoveLevelDown.Enabled = true;
                    this.toolStripButtonNewLevel.Enabled = true;
                    this.toolStripButtonRemoveLevel.Enabled = true;
                }
                else
                {
                    // New Level is left enabled on the root, so levels can be added to an empty
                    // layout.
                    this.toolStripButtonMoveLevelUp.Enabled = false;
                    this.toolStripButtonMoveLevelDown.Enabled = false;
                    this.toolStripButtonRemoveLevel.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Cancelling every collapse keeps the root open, matching the hidden plus/minus buttons.
        /// </summary>
        private void treeViewLevelLayout_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Double-clicking the root renames the campaign; double-clicking a level loads it.
        /// </summary>
        private void treeViewLevelLayout_DoubleClick(object sender, EventArgs e)
        {
            if (this.treeViewLevelLayout.SelectedNode != null)
            {
                if (this.treeViewLevelLayout.SelectedNode.Level == 0)
                {
                    this.treeViewLevelLayout.LabelEdit = true;
                    this.treeViewLevelLayout.Nodes[0].BeginEdit();
                }
                else
                {
                    this.LoadLevel();
                }
            }
        }

        /// <summary>
        /// Reorders and renames the existing nodes to match the layout list and acts only when the
        /// single root node exists. Each entry's PreviousTitle finds its node, which is renamed and
        /// moved to the entry's index. Example: nodes [A,B,C] with list [A,C]: i=0 leaves A in
        /// place, i=1 moves C to index 1, giving [A,C,B].
        /// </summary>
        public void UpdateLevelLayout()
        {
            if (this.treeViewLevelLayout.Nodes.Count == 1)
            {
                this.treeViewLevelLayout.Enabled = false;
                List<LevelEdLevelLayout.LevelEdLevelLayoutData> levelLayoutList = this._levelLayout.GetLevelLayoutList();
                for (int i = 0; i < levelLayoutList.Count; i++)
                {
                    LevelEdLevelLayout.LevelEdLevelLayoutData data = levelLayoutList[i];
                    foreach (TreeNode node in this.treeViewLevelLayout.Nodes[0].Nodes)
                    {
                        if (node.Text == data.PreviousTitle)
                        {
                            node.Text = data.Title;
                            this.treeViewLevelLayout.Nodes[0].Nodes.Remove(node);
                            this.treeViewLevelLayout.Nodes[0].Nodes.Insert(i, node);
                            // Unlike ReloadLevelLayout, this match ignores case.
                            if (node.Text.Equals(this._selectedLevel, StringComparison.CurrentCultureIgnoreCase))
                            {
                                this.treeViewLevelLayout.SelectedNode = node;
                            }
                            break;
                        }
                    }
                }
                // Nodes matched by no entry, such as a removed level, end up past the list length
                // and are trimmed from the end; in the example B is removed.
                while (this.treeViewLevelLayout.Nodes[0].Nodes.Count > levelLayoutList.Count)
                {
                    this.treeViewLevelLayout.Nodes[0].Nodes.RemoveAt(levelLayoutList.Count);
                }
                // When the selection ended on the root, the buttons that need a level are turned
                // off, matching AfterSelect.
                if (this.treeViewLevelLayout.SelectedNode.Level == 0)
                {
                    this.toolStripButtonMoveLevelUp.Enabled = false;
                    this.toolStripButtonMoveLevelDown.Enabled = false;
                    this.toolStripButtonRemoveLevel.Enabled = false;
                }
                // Re-enabled only after all moves, then focused so the selection stays visible.
                this.treeViewLevelLayout.Enabled = true;
                this.treeViewLevelLayout.Focus();
                if (this.LevelChangedFunction != null)
                {
                    this.LevelChangedFunction();
                }
            }
        }

        /// <summary>
        /// Parameterless callback type used for LevelChangedFunction.
        /// </summary>
        public delegate void LevelChanged();
    }
}
