namespace Epings.LevelEditor
{
    partial class FormEditLevelDetails
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditLevelDetails));
            this.textBoxLevelTitle = new System.Windows.Forms.TextBox();
            this.tabPageOptions = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
            this.labelLevelCash = new System.Windows.Forms.Label();
            this.checkBoxUseGrid = new System.Windows.Forms.CheckBox();
            this.textBoxLevelTimeLimit = new System.Windows.Forms.TextBox();
            this.trackBarLevelTimeLimit = new System.Windows.Forms.TrackBar();
            this.labelLevelTimeLimit = new System.Windows.Forms.Label();
            this.labelEpingsToSave = new System.Windows.Forms.Label();
            this.nudLevelCash = new System.Windows.Forms.NumericUpDown();
            this.nudEpingsToSave = new System.Windows.Forms.NumericUpDown();
            this.labelAvailableLevelDevices = new System.Windows.Forms.Label();
            this.checkedListBoxAvailableLevelDevices = new System.Windows.Forms.CheckedListBox();
            this.tabPageEvents = new System.Windows.Forms.TabPage();
            this.listViewEvents = new System.Windows.Forms.ListView();
            this.columnHeaderTime = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderDuration = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderText = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.groupBoxEventInformation = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelEvent = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.numericUpDownDurationMinutes = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownDurationSeconds = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownDurationMilliseconds = new System.Windows.Forms.NumericUpDown();
            this.labelTime = new System.Windows.Forms.Label();
            this.panelEventButtons = new System.Windows.Forms.Panel();
            this.buttonAddEvent = new System.Windows.Forms.Button();
            this.buttonRemoveEvent = new System.Windows.Forms.Button();
            this.labelText = new System.Windows.Forms.Label();
            this.labelDuration = new System.Windows.Forms.Label();
            this.textBoxText = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.numericUpDownMinutes = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownSeconds = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMilliseconds = new System.Windows.Forms.NumericUpDown();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSaveLevel = new System.Windows.Forms.ToolStripButton();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.labelLevelTitle = new System.Windows.Forms.Label();
            this.textBoxLevelDesc = new System.Windows.Forms.TextBox();
            this.labelLevelDesc = new System.Windows.Forms.Label();
            this.toolStripContainerMain = new System.Windows.Forms.ToolStripContainer();
            this.tabPageOptions.SuspendLayout();
            this.tableLayoutPanelOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarLevelTimeLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLevelCash)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudEpingsToSave)).BeginInit();
            this.tabPageEvents.SuspendLayout();
            this.groupBoxEventInformation.SuspendLayout();
            this.tableLayoutPanelEvent.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDurationMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDurationSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDurationMilliseconds)).BeginInit();
            this.panelEventButtons.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMilliseconds)).BeginInit();
            this.toolStripMain.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.toolStripContainerMain.ContentPanel.SuspendLayout();
            this.toolStripContainerMain.TopToolStripPanel.SuspendLayout();
            this.toolStripContainerMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxLevelTitle
            // 
            this.textBoxLevelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLevelTitle.Location = new System.Drawing.Point(6, 18);
            this.textBoxLevelTitle.MaxLength = 50;
            this.textBoxLevelTitle.Name = "textBoxLevelTitle";
            this.textBoxLevelTitle.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.textBoxLevelTitle.Size = new System.Drawing.Size(296, 20);
            this.textBoxLevelTitle.TabIndex = 1;
            // 
            // tabPageOptions
            // 
            this.tabPageOptions.Controls.Add(this.tableLayoutPanelOptions);
            this.tabPageOptions.Location = new System.Drawing.Point(4, 22);
            this.tabPageOptions.Name = "tabPageOptions";
            this.tabPageOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageOptions.Size = new System.Drawing.Size(292, 285);
            this.tabPageOptions.TabIndex = 0;
            this.tabPageOptions.Text = "Options";
            this.tabPageOptions.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelOptions
            // 
            this.tableLayoutPanelOptions.ColumnCount = 2;
            this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelOptions.Controls.Add(this.labelLevelCash, 0, 3);
            this.tableLayoutPanelOptions.Controls.Add(this.checkBoxUseGrid, 1, 0);
            this.tableLayoutPanelOptions.Controls.Add(this.textBoxLevelTimeLimit, 1, 1);
            this.tableLayoutPanelOptions.Controls.Add(this.trackBarLevelTimeLimit, 1, 2);
            this.tableLayoutPanelOptions.Controls.Add(this.labelLevelTimeLimit, 0, 1);
            this.tableLayoutPanelOptions.Controls.Add(this.labelEpingsToSave, 0, 4);
            this.tableLayoutPanelOptions.Controls.Add(this.nudLevelCash, 1, 3);
            this.tableLayoutPanelOptions.Controls.Add(this.nudEpingsToSave, 1, 4);
            this.tableLayoutPanelOptions.Controls.Add(this.labelAvailableLevelDevices, 0, 5);
            this.tableLayoutPanelOptions.Controls.Add(this.checkedListBoxAvailableLevelDevices, 1, 5);
            this.tableLayoutPanelOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelOptions.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
            this.tableLayoutPanelOptions.RowCount = 6;
            this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelOptions.Size = new System.Drawing.Size(286, 279);
            this.tableLayoutPanelOptions.TabIndex = 0;
            // 
            // labelLevelCash
            // 
            this.labelLevelCash.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLevelCash.AutoSize = true;
            this.labelLevelCash.Location = new System.Drawing.Point(7, 100);
            this.labelLevelCash.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelLevelCash.Name = "labelLevelCash";
            this.labelLevelCash.Size = new System.Drawing.Size(78, 13);
            this.labelLevelCash.TabIndex = 4;
            this.labelLevelCash.Text = "Level Cash ($):";
            // 
            // checkBoxUseGrid
            // 
            this.checkBoxUseGrid.AutoSize = true;
            this.checkBoxUseGrid.Checked = true;
            this.checkBoxUseGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseGrid.Location = new System.Drawing.Point(91, 3);
            this.checkBoxUseGrid.Name = "checkBoxUseGrid";
            this.checkBoxUseGrid.Size = new System.Drawing.Size(67, 17);
            this.checkBoxUseGrid.TabIndex = 0;
            this.checkBoxUseGrid.Text = "Use Grid";
            this.checkBoxUseGrid.UseVisualStyleBackColor = true;
            this.checkBoxUseGrid.CheckedChanged += new System.EventHandler(this.checkBoxUseGrid_CheckedChanged);
            // 
            // textBoxLevelTimeLimit
            // 
            this.textBoxLevelTimeLimit.Location = new System.Drawing.Point(91, 26);
            this.textBoxLevelTimeLimit.Name = "textBoxLevelTimeLimit";
            this.textBoxLevelTimeLimit.Size = new System.Drawing.Size(67, 20);
            this.textBoxLevelTimeLimit.TabIndex = 2;
            this.textBoxLevelTimeLimit.Text = "0:00mins";
            // 
            // trackBarLevelTimeLimit
            // 
            this.trackBarLevelTimeLimit.AutoSize = false;
            this.trackBarLevelTimeLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackBarLevelTimeLimit.Location = new System.Drawing.Point(91, 52);
            this.trackBarLevelTimeLimit.Maximum = 20;
            this.trackBarLevelTimeLimit.Name = "trackBarLevelTimeLimit";
            this.trackBarLevelTimeLimit.Size = new System.Drawing.Size(192, 39);
            this.trackBarLevelTimeLimit.TabIndex = 3;
            this.trackBarLevelTimeLimit.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trackBarLevelTimeLimit.Scroll += new System.EventHandler(this.trackBarLevelTimeLimit_Scroll);
            // 
            // labelLevelTimeLimit
            // 
            this.labelLevelTimeLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLevelTimeLimit.AutoSize = true;
            this.labelLevelTimeLimit.Location = new System.Drawing.Point(28, 29);
            this.labelLevelTimeLimit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelLevelTimeLimit.Name = "labelLevelTimeLimit";
            this.labelLevelTimeLimit.Size = new System.Drawing.Size(57, 13);
            this.labelLevelTimeLimit.TabIndex = 1;
            this.labelLevelTimeLimit.Text = "Time Limit:";
            // 
            // labelEpingsToSave
            // 
            this.labelEpingsToSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelEpingsToSave.AutoSize = true;
            this.labelEpingsToSave.Location = new System.Drawing.Point(3, 126);
            this.labelEpingsToSave.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelEpingsToSave.Name = "labelEpingsToSave";
            this.labelEpingsToSave.Size = new System.Drawing.Size(82, 13);
            this.labelEpingsToSave.TabIndex = 6;
            this.labelEpingsToSave.Text = "Epings to Save:";
            // 
            // nudLevelCash
            // 
            this.nudLevelCash.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudLevelCash.Location = new System.Drawing.Point(91, 97);
            this.nudLevelCash.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudLevelCash.Name = "nudLevelCash";
            this.nudLevelCash.Size = new System.Drawing.Size(67, 20);
            this.nudLevelCash.TabIndex = 5;
            this.nudLevelCash.ThousandsSeparator = true;
            this.nudLevelCash.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // nudEpingsToSave
            // 
            this.nudEpingsToSave.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nudEpingsToSave.Location = new System.Drawing.Point(91, 123);
            this.nudEpingsToSave.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudEpingsToSave.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nudEpingsToSave.Name = "nudEpingsToSave";
            this.nudEpingsToSave.Size = new System.Drawing.Size(67, 20);
            this.nudEpingsToSave.TabIndex = 7;
            this.nudEpingsToSave.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // labelAvailableLevelDevices
            // 
            this.labelAvailableLevelDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAvailableLevelDevices.AutoSize = true;
            this.labelAvailableLevelDevices.Location = new System.Drawing.Point(7, 152);
            this.labelAvailableLevelDevices.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelAvailableLevelDevices.Name = "labelAvailableLevelDevices";
            this.labelAvailableLevelDevices.Size = new System.Drawing.Size(78, 13);
            this.labelAvailableLevelDevices.TabIndex = 6;
            this.labelAvailableLevelDevices.Text = "Level Devices:";
            // 
            // checkedListBoxAvailableLevelDevices
            // 
            this.checkedListBoxAvailableLevelDevices.CheckOnClick = true;
            this.checkedListBoxAvailableLevelDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxAvailableLevelDevices.FormattingEnabled = true;
            this.checkedListBoxAvailableLevelDevices.Location = new System.Drawing.Point(91, 149);
            this.checkedListBoxAvailableLevelDevices.Name = "checkedListBoxAvailableLevelDevices";
            this.checkedListBoxAvailableLevelDevices.Size = new System.Drawing.Size(192, 127);
            this.checkedListBoxAvailableLevelDevices.TabIndex = 8;
            // 
            // tabPageEvents
            // 
            this.tabPageEvents.Controls.Add(this.listViewEvents);
            this.tabPageEvents.Controls.Add(this.groupBoxEventInformation);
            this.tabPageEvents.Location = new System.Drawing.Point(4, 22);
            this.tabPageEvents.Name = "tabPageEvents";
            this.tabPageEvents.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageEvents.Size = new System.Drawing.Size(292, 285);
            this.tabPageEvents.TabIndex = 1;
            this.tabPageEvents.Text = "Events";
            this.tabPageEvents.UseVisualStyleBackColor = true;
            // 
            // listViewEvents
            // 
            this.listViewEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderTime,
            this.columnHeaderDuration,
            this.columnHeaderText});
            this.listViewEvents.FullRowSelect = true;
            this.listViewEvents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewEvents.HideSelection = false;
            this.listViewEvents.LabelWrap = false;
            this.listViewEvents.Location = new System.Drawing.Point(3, 3);
            this.listViewEvents.MultiSelect = false;
            this.listViewEvents.Name = "listViewEvents";
            this.listViewEvents.Size = new System.Drawing.Size(283, 85);
            this.listViewEvents.TabIndex = 4;
            this.listViewEvents.UseCompatibleStateImageBehavior = false;
            this.listViewEvents.View = System.Windows.Forms.View.Details;
            this.listViewEvents.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewEvents_ItemSelectionChanged);
            // 
            // columnHeaderTime
            // 
            this.columnHeaderTime.Text = "Time";
            this.columnHeaderTime.Width = 55;
            // 
            // columnHeaderDuration
            // 
            this.columnHeaderDuration.Text = "Duration";
            this.columnHeaderDuration.Width = 55;
            // 
            // columnHeaderText
            // 
            this.columnHeaderText.Text = "Text";
            this.columnHeaderText.Width = 150;
            // 
            // groupBoxEventInformation
            // 
            this.groupBoxEventInformation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxEventInformation.Controls.Add(this.tableLayoutPanelEvent);
            this.groupBoxEventInformation.Location = new System.Drawing.Point(6, 94);
            this.groupBoxEventInformation.Name = "groupBoxEventInformation";
            this.groupBoxEventInformation.Size = new System.Drawing.Size(280, 185);
            this.groupBoxEventInformation.TabIndex = 5;
            this.groupBoxEventInformation.TabStop = false;
            this.groupBoxEventInformation.Text = "Event Information";
            // 
            // tableLayoutPanelEvent
            // 
            this.tableLayoutPanelEvent.ColumnCount = 3;
            this.tableLayoutPanelEvent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelEvent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEvent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelEvent.Controls.Add(this.flowLayoutPanel2, 1, 1);
            this.tableLayoutPanelEvent.Controls.Add(this.labelTime, 0, 0);
            this.tableLayoutPanelEvent.Controls.Add(this.panelEventButtons, 1, 3);
            this.tableLayoutPanelEvent.Controls.Add(this.labelText, 0, 2);
            this.tableLayoutPanelEvent.Controls.Add(this.labelDuration, 0, 1);
            this.tableLayoutPanelEvent.Controls.Add(this.textBoxText, 1, 2);
            this.tableLayoutPanelEvent.Controls.Add(this.flowLayoutPanel1, 1, 0);
            this.tableLayoutPanelEvent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelEvent.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelEvent.Name = "tableLayoutPanelEvent";
            this.tableLayoutPanelEvent.RowCount = 4;
            this.tableLayoutPanelEvent.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEvent.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEvent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEvent.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEvent.Size = new System.Drawing.Size(274, 166);
            this.tableLayoutPanelEvent.TabIndex = 3;
            // 
            // flowLayoutPanel2
            // 
            this.tableLayoutPanelEvent.SetColumnSpan(this.flowLayoutPanel2, 2);
            this.flowLayoutPanel2.Controls.Add(this.numericUpDownDurationMinutes);
            this.flowLayoutPanel2.Controls.Add(this.numericUpDownDurationSeconds);
            this.flowLayoutPanel2.Controls.Add(this.numericUpDownDurationMilliseconds);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(56, 28);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(218, 28);
            this.flowLayoutPanel2.TabIndex = 8;
            // 
            // numericUpDownDurationMinutes
            // 
            this.numericUpDownDurationMinutes.Enabled = false;
            this.numericUpDownDurationMinutes.Location = new System.Drawing.Point(3, 3);
            this.numericUpDownDurationMinutes.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownDurationMinutes.Name = "numericUpDownDurationMinutes";
            this.numericUpDownDurationMinutes.Size = new System.Drawing.Size(39, 20);
            this.numericUpDownDurationMinutes.TabIndex = 9;
            // 
            // numericUpDownDurationSeconds
            // 
            this.numericUpDownDurationSeconds.Location = new System.Drawing.Point(48, 3);
            this.numericUpDownDurationSeconds.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numericUpDownDurationSeconds.Name = "numericUpDownDurationSeconds";
            this.numericUpDownDurationSeconds.Size = new System.Drawing.Size(37, 20);
            this.numericUpDownDurationSeconds.TabIndex = 10;
            this.numericUpDownDurationSeconds.ValueChanged += new System.EventHandler(this.numericUpDownDurationSeconds_ValueChanged);
            // 
            // numericUpDownDurationMilliseconds
            // 
            this.numericUpDownDurationMilliseconds.Location = new System.Drawing.Point(91, 3);
            this.numericUpDownDurationMilliseconds.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericUpDownDurationMilliseconds.Name = "numericUpDownDurationMilliseconds";
            this.numericUpDownDurationMilliseconds.Size = new System.Drawing.Size(38, 20);
            this.numericUpDownDurationMilliseconds.TabIndex = 11;
            this.numericUpDownDurationMilliseconds.ValueChanged += new System.EventHandler(this.numericUpDownDurationMilliseconds_ValueChanged);
            // 
            // labelTime
            // 
            this.labelTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTime.AutoSize = true;
            this.labelTime.Location = new System.Drawing.Point(20, 6);
            this.labelTime.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(33, 13);
            this.labelTime.TabIndex = 0;
            this.labelTime.Text = "Time:";
            this.labelTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panelEventButtons
            // 
            this.tableLayoutPanelEvent.SetColumnSpan(this.panelEventButtons, 2);
            this.panelEventButtons.Controls.Add(this.buttonAddEvent);
            this.panelEventButtons.Controls.Add(this.buttonRemoveEvent);
            this.panelEventButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEventButtons.Location = new System.Drawing.Point(56, 135);
            this.panelEventButtons.Margin = new System.Windows.Forms.Padding(0);
            this.panelEventButtons.Name = "panelEventButtons";
            this.panelEventButtons.Size = new System.Drawing.Size(218, 31);
            this.panelEventButtons.TabIndex = 2;
            // 
            // buttonAddEvent
            // 
            this.buttonAddEvent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddEvent.Location = new System.Drawing.Point(144, 3);
            this.buttonAddEvent.Name = "buttonAddEvent";
            this.buttonAddEvent.Size = new System.Drawing.Size(69, 23);
            this.buttonAddEvent.TabIndex = 14;
            this.buttonAddEvent.Text = "New Event";
            this.buttonAddEvent.UseVisualStyleBackColor = true;
            this.buttonAddEvent.Click += new System.EventHandler(this.buttonAddEvent_Click);
            // 
            // buttonRemoveEvent
            // 
            this.buttonRemoveEvent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRemoveEvent.Location = new System.Drawing.Point(7, 3);
            this.buttonRemoveEvent.Name = "buttonRemoveEvent";
            this.buttonRemoveEvent.Size = new System.Drawing.Size(131, 23);
            this.buttonRemoveEvent.TabIndex = 13;
            this.buttonRemoveEvent.Text = "Remove Selected Event";
            this.buttonRemoveEvent.UseVisualStyleBackColor = true;
            this.buttonRemoveEvent.Click += new System.EventHandler(this.buttonRemoveEvent_Click);
            // 
            // labelText
            // 
            this.labelText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelText.AutoSize = true;
            this.labelText.Location = new System.Drawing.Point(22, 62);
            this.labelText.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(31, 13);
            this.labelText.TabIndex = 0;
            this.labelText.Text = "Text:";
            this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDuration
            // 
            this.labelDuration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDuration.AutoSize = true;
            this.labelDuration.Location = new System.Drawing.Point(3, 34);
            this.labelDuration.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelDuration.Name = "labelDuration";
            this.labelDuration.Size = new System.Drawing.Size(50, 13);
            this.labelDuration.TabIndex = 0;
            this.labelDuration.Text = "Duration:";
            this.labelDuration.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxText
            // 
            this.tableLayoutPanelEvent.SetColumnSpan(this.textBoxText, 2);
            this.textBoxText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxText.Location = new System.Drawing.Point(59, 59);
            this.textBoxText.MaxLength = 200;
            this.textBoxText.Multiline = true;
            this.textBoxText.Name = "textBoxText";
            this.textBoxText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxText.Size = new System.Drawing.Size(212, 73);
            this.textBoxText.TabIndex = 12;
            this.textBoxText.TextChanged += new System.EventHandler(this.textBoxText_TextChanged);
            // 
            // flowLayoutPanel1
            // 
            this.tableLayoutPanelEvent.SetColumnSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Controls.Add(this.numericUpDownMinutes);
            this.flowLayoutPanel1.Controls.Add(this.numericUpDownSeconds);
            this.flowLayoutPanel1.Controls.Add(this.numericUpDownMilliseconds);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(56, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(218, 28);
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // numericUpDownMinutes
            // 
            this.numericUpDownMinutes.Location = new System.Drawing.Point(3, 3);
            this.numericUpDownMinutes.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownMinutes.Name = "numericUpDownMinutes";
            this.numericUpDownMinutes.Size = new System.Drawing.Size(39, 20);
            this.numericUpDownMinutes.TabIndex = 6;
            this.numericUpDownMinutes.ValueChanged += new System.EventHandler(this.numericUpDownMinutes_ValueChanged);
            // 
            // numericUpDownSeconds
            // 
            this.numericUpDownSeconds.Location = new System.Drawing.Point(48, 3);
            this.numericUpDownSeconds.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numericUpDownSeconds.Name = "numericUpDownSeconds";
            this.numericUpDownSeconds.Size = new System.Drawing.Size(37, 20);
            this.numericUpDownSeconds.TabIndex = 7;
            this.numericUpDownSeconds.ValueChanged += new System.EventHandler(this.numericUpDownSeconds_ValueChanged);
            // 
            // numericUpDownMilliseconds
            // 
            this.numericUpDownMilliseconds.Location = new System.Drawing.Point(91, 3);
            this.numericUpDownMilliseconds.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericUpDownMilliseconds.Name = "numericUpDownMilliseconds";
            this.numericUpDownMilliseconds.Size = new System.Drawing.Size(38, 20);
            this.numericUpDownMilliseconds.TabIndex = 8;
            this.numericUpDownMilliseconds.ValueChanged += new System.EventHandler(this.numericUpDownMilliseconds_ValueChanged);
            // 
            // toolStripMain
            // 
            this.toolStripMain.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSaveLevel});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(309, 25);
            this.toolStripMain.Stretch = true;
            this.toolStripMain.TabIndex = 0;
            // 
            // toolStripButtonSaveLevel
            // 
            this.toolStripButtonSaveLevel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveLevel.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSaveLevel.Image")));
            this.toolStripButtonSaveLevel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSaveLevel.Name = "toolStripButtonSaveLevel";
            this.toolStripButtonSaveLevel.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSaveLevel.Text = "Save Level";
            this.toolStripButtonSaveLevel.Click += new System.EventHandler(this.toolStripButtonSaveLevel_Click);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlMain.Controls.Add(this.tabPageOptions);
            this.tabControlMain.Controls.Add(this.tabPageEvents);
            this.tabControlMain.Location = new System.Drawing.Point(6, 122);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(300, 311);
            this.tabControlMain.TabIndex = 4;
            // 
            // labelLevelTitle
            // 
            this.labelLevelTitle.AutoSize = true;
            this.labelLevelTitle.Location = new System.Drawing.Point(3, 1);
            this.labelLevelTitle.Name = "labelLevelTitle";
            this.labelLevelTitle.Size = new System.Drawing.Size(59, 13);
            this.labelLevelTitle.TabIndex = 0;
            this.labelLevelTitle.Text = "Level Title:";
            // 
            // textBoxLevelDesc
            // 
            this.textBoxLevelDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLevelDesc.Location = new System.Drawing.Point(6, 58);
            this.textBoxLevelDesc.MaxLength = 500;
            this.textBoxLevelDesc.Multiline = true;
            this.textBoxLevelDesc.Name = "textBoxLevelDesc";
            this.textBoxLevelDesc.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.textBoxLevelDesc.Size = new System.Drawing.Size(296, 58);
            this.textBoxLevelDesc.TabIndex = 3;
            this.textBoxLevelDesc.Text = "test1\r\ntest2\r\ntest3\r\ntest4\r\ntest5";
            // 
            // labelLevelDesc
            // 
            this.labelLevelDesc.AutoSize = true;
            this.labelLevelDesc.Location = new System.Drawing.Point(3, 41);
            this.labelLevelDesc.Name = "labelLevelDesc";
            this.labelLevelDesc.Size = new System.Drawing.Size(64, 13);
            this.labelLevelDesc.TabIndex = 2;
            this.labelLevelDesc.Text = "Level Desc:";
            // 
            // toolStripContainerMain
            // 
            // 
            // toolStripContainerMain.ContentPanel
            // 
            this.toolStripContainerMain.ContentPanel.Controls.Add(this.labelLevelTitle);
            this.toolStripContainerMain.ContentPanel.Controls.Add(this.tabControlMain);
            this.toolStripContainerMain.ContentPanel.Controls.Add(this.textBoxLevelDesc);
            this.toolStripContainerMain.ContentPanel.Controls.Add(this.textBoxLevelTitle);
            this.toolStripContainerMain.ContentPanel.Controls.Add(this.labelLevelDesc);
            this.toolStripContainerMain.ContentPanel.Size = new System.Drawing.Size(309, 436);
            this.toolStripContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainerMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainerMain.Name = "toolStripContainerMain";
            this.toolStripContainerMain.Size = new System.Drawing.Size(309, 461);
            this.toolStripContainerMain.TabIndex = 0;
            this.toolStripContainerMain.Text = "toolStripContainer1";
            // 
            // toolStripContainerMain.TopToolStripPanel
            // 
            this.toolStripContainerMain.TopToolStripPanel.Controls.Add(this.toolStripMain);
            // 
            // FormEditLevelDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(309, 461);
            this.Controls.Add(this.toolStripContainerMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(300, 485);
            this.Name = "FormEditLevelDetails";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Level Details";
            this.Load += new System.EventHandler(this.FormEditLevelDetails_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormEditLevelDetails_KeyPress);
            this.tabPageOptions.ResumeLayout(false);
            this.tableLayoutPanelOptions.ResumeLayout(false);
            this.tableLayoutPanelOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarLevelTimeLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLevelCash)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudEpingsToSave)).EndInit();
            this.tabPageEvents.ResumeLayout(false);
            this.groupBoxEventInformation.ResumeLayout(false);
            this.tableLayoutPanelEvent.ResumeLayout(false);
            this.tableLayoutPanelEvent.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDurationMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDurationSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDurationMilliseconds)).EndInit();
            this.panelEventButtons.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMilliseconds)).EndInit();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.tabControlMain.ResumeLayout(false);
            this.toolStripContainerMain.ContentPanel.ResumeLayout(false);
            this.toolStripContainerMain.ContentPanel.PerformLayout();
            this.toolStripContainerMain.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainerMain.TopToolStripPanel.PerformLayout();
            this.toolStripContainerMain.ResumeLayout(false);
            this.toolStripContainerMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxLevelTitle;
        private System.Windows.Forms.TabPage tabPageOptions;
        private System.Windows.Forms.CheckBox checkBoxUseGrid;
        private System.Windows.Forms.TextBox textBoxLevelTimeLimit;
        private System.Windows.Forms.Label labelLevelTimeLimit;
        private System.Windows.Forms.TrackBar trackBarLevelTimeLimit;
        private System.Windows.Forms.TabPage tabPageEvents;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveLevel;
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.Label labelLevelTitle;
        private System.Windows.Forms.TextBox textBoxLevelDesc;
        private System.Windows.Forms.Label labelLevelDesc;
        private System.Windows.Forms.ToolStripContainer toolStripContainerMain;
        private System.Windows.Forms.GroupBox groupBoxEventInformation;
        private System.Windows.Forms.TextBox textBoxText;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Label labelTime;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOptions;
        private System.Windows.Forms.Label labelLevelCash;
        private System.Windows.Forms.Label labelEpingsToSave;
        private System.Windows.Forms.NumericUpDown nudLevelCash;
        private System.Windows.Forms.NumericUpDown nudEpingsToSave;
        private System.Windows.Forms.Button buttonRemoveEvent;
        private System.Windows.Forms.Button buttonAddEvent;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelEvent;
        private System.Windows.Forms.Panel panelEventButtons;
        private System.Windows.Forms.Label labelDuration;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.NumericUpDown numericUpDownMinutes;
        private System.Windows.Forms.NumericUpDown numericUpDownSeconds;
        private System.Windows.Forms.NumericUpDown numericUpDownMilliseconds;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.NumericUpDown numericUpDownDurationMinutes;
        private System.Windows.Forms.NumericUpDown numericUpDownDurationSeconds;
        private System.Windows.Forms.NumericUpDown numericUpDownDurationMilliseconds;
        private System.Windows.Forms.ListView listViewEvents;
        private System.Windows.Forms.ColumnHeader columnHeaderTime;
        private System.Windows.Forms.ColumnHeader columnHeaderDuration;
        private System.Windows.Forms.ColumnHeader columnHeaderText;
        private System.Windows.Forms.Label labelAvailableLevelDevices;
        private System.Windows.Forms.CheckedListBox checkedListBoxAvailableLevelDevices;
    }
}
