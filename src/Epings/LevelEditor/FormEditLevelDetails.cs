/*
 * Edits a level's settings and its timed tip-text events, then passes both objects to a
 * caller-supplied save delegate. Load fills the controls from LevelInformation and LevelData,
 * creating defaults for either when it is null; the save button copies the controls back and
 * either saves in place or asks for a file name first. On the Events tab, UpdateEventText rebuilds
 * the list view from TipTextList, selecting a row loads its values into the editors, and editor
 * changes are written to the selected entry before the list is rebuilt. Each entry's OffsetTime is
 * a gap after the previous entry ends, so the start times shown are sums over the earlier entries.
 * Two flags stop these handlers from feeding back into each other.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using Epings.Core;
using Epings.GUI;
using Fenlenia;
using static Epings.LevelLayout;
using static Epings.LevelEdLevelLayout;

namespace Epings.LevelEditor 
{
    public partial class FormEditLevelDetails : Form 
    {
        /// <summary>
        /// Used only when Load has to create a new LevelData, so it must be set before the form
        /// loads if LevelData is left null.
        /// </summary>
        public Fenlenia.CVerletSystemBase PhysicsSystem { get; set; }
        /// <summary>
        /// If this is set before Load, the grid checkbox and the event list are filled from it; if
        /// it is null, Load replaces it with an empty LevelData. The event handlers edit its
        /// tip-text entries in place.
        /// </summary>
        public LevelData LevelData { get; set; }
        /// <summary>
        /// If this is null at Load, it is replaced with defaults built from the numeric boxes'
        /// designer values.
        /// </summary>
        public LevelEdLevelLayoutData LevelInformation { get; set; }

        /// <summary>
        /// Called by the save button; if it is null, saving throws InvalidOperationException and
        /// the form stays open.
        /// </summary>
        public SaveLevel SaveLevelFunction;

        /// <summary>
        /// While this is true, UpdateEventText returns at once, so a rebuild cannot start another
        /// rebuild inside itself.
        /// </summary>
        private bool _updatingListViewEvents = false;
        /// <summary>
        /// While this is true, GetSelectedEntry returns null. The ValueChanged and TextChanged
        /// handlers raised while an entry is being loaded into the editors therefore find no entry
        /// and write nothing back.
        /// </summary>
        private bool _updatingSelectedEvent = false;

        /// <summary>
        /// Receives the edited LevelData and layout data; the form closes right after a successful
        /// call.
        /// </summary>
        public delegate void SaveLevel(LevelData levelData, LevelEdLevelLayoutData levelLayoutLevelData);

        /// <summary>
        /// Localizes the captions and lists every HUD device name except None and All. Load and
        /// save match checklist rows to enum values only by comparing these localized strings, so
        /// each device needs distinct localized text.
        /// </summary>
        public FormEditLevelDetails() 
        {
            InitializeComponent();

            this.Text = StringHelper.Get("LevelEditorLevelDetailsTitle");
            // UpdateEventText returns early while this is set; it is cleared again at the end of
            // the constructor.
            _updatingListViewEvents = true;

            toolStripButtonSaveLevel.Text = StringHelper.Get("LevelEditorLevelDetailsButtonSaveLevel");

            labelLevelTitle.Text = StringHelper.Get("LevelEditorLevelDetailsLevelTitleLabel");
            labelLevelDesc.Text = StringHelper.Get("LevelEditorLevelDetailsLevelDescriptionLabel");

            tabPageOptions.Text = StringHelper.Get("LevelEditorLevelDetailsTabPageOptions");
            checkBoxUseGrid.Text = StringHelper.Get("LevelEditorLevelDetailsUseGridLabel");
            labelLevelTimeLimit.Text = StringHelper.Get("LevelEditorLevelDetailsTimeLimitLabel");
            labelLevelCash.Text = StringHelper.Get("LevelEditorLevelDetailsLevelCashLabel");
            labelEpingsToSave.Text = StringHelper.Get("LevelEditorLevelDetailsEpingsToSaveLabel");

            tabPageEvents.Text = StringHelper.Get("LevelEditorLevelDetailsTabPageEvents");
            groupBoxEventInformation.Text = StringHelper.Get("LevelEditorLevelDetailsEventInformationLabel");
            labelTime.Text = StringHelper.Get("LevelEditorLevelDetailsEventTimeLabel");
            labelText.Text = StringHelper.Get("LevelEditorLevelDetailsEventTextLabel");
            buttonRemoveEvent.Text = StringHelper.Get("LevelEditorLevelDetailsEventButtonRemoveEvent");
            buttonAddEvent.Text = StringHelper.Get("LevelEditorLevelDetailsEventButtonAddEvent");

            // Add level Hud Device values
            checkedListBoxAvailableLevelDevices.Items.Clear();
            foreach (string item in Enum.GetNames(typeof(LevelLayout.LevelInformation.HudDeviceTypes)))
            {
                if (item.Equals(LevelLayout.LevelInformation.HudDeviceTypes.None.ToString()) || item.Equals(LevelLayout.LevelInformation.HudDeviceTypes.All.ToString()))
                {
                    continue;
                }

                checkedListBoxAvailableLevelDevices.Items.Add(StringHelper.Get("LevelEditorLevelDevice" + item));
            }

            _updatingListViewEvents = false;
        }

        /// <summary>
        /// Shows the track bar's position as minutes and seconds in the read-only-style text box.
        /// </summary>
        private void UpdateTimeLimit() 
        {
            textBoxLevelTimeLimit.Text = GenerateTimeValue(trackBarLevelTimeLimit.Value);
        }

        /// <summary>
        /// Each track bar step is 15 seconds. Value 6 gives 6%4=2, so 30 s, and 6/4=1 minute, so
        /// "1:30". Value 4 gives "1:0", padded to "1:00". Seconds can only be 0, 15, 30 or 45, so
        /// only zero needs the extra digit. The bar's range of 0–20 caps the result at "5:00".
        /// </summary>
        private string GenerateTimeValue(int value)
        {
            int numSeconds = (value % 4) * 15;
            int numMinutes = (value / 4);

            string result = numMinutes + ":" + numSeconds;
            if (numSeconds == 0) result = result + "0";
            result += StringHelper.Get("LevelEditorMinutesSuffix");

            return result;
        }

        /// <summary>
        /// Treats the value as milliseconds. A ShownTime of 6 s arrives as 6000 and formats as
        /// "00:06.0".
        /// </summary>
        private string GenerateEventTimeValue(int value)
        {
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, value);
            return GenerateEventTimeValue(ts);
        }

        /// <summary>
        /// Formats as mm:ss plus tenths of a second, e.g. 61500 ms gives "01:01.5" and 61050 ms
        /// "01:01.0"; a whole second gives "01:01.0".
        /// </summary>
        private string GenerateEventTimeValue(TimeSpan ts)
        {
            if (ts.Milliseconds > 0)
            {
                return string.Format("{0:00}:{1:00}.{2}", ts.Minutes, ts.Seconds, ts.Milliseconds / 100);
            }
            else
            {
                return string.Format("{0:00}:{1:00}.0", ts.Minutes, ts.Seconds);
            }
        }

        /// <summary>
        /// Rebuilds every row from TipTextList in list order, so a row index equals the entry's
        /// index in the list, which GetSelectedEntry relies on. The single selected index is
        /// remembered and then restored, clamped to the new row count. Setting Selected raises
        /// ItemSelectionChanged, which reloads the editors from that entry. LevelData must not be
        /// null.
        /// </summary>
        private void UpdateEventText()
        {
            if (_updatingListViewEvents) return;

            listViewEvents.SuspendLayout();
            _updatingListViewEvents = true;

            int index = 0;
            if (listViewEvents.SelectedIndices.Count == 1)
            {
                index = listViewEvents.SelectedIndices[0];
                listViewEvents.SelectedIndices.Clear();
            }

            // Items are cleared only after the selection has been cleared and its index saved.
            listViewEvents.Items.Clear();

            if (this.LevelData.TipTextManager.TipTextList.Count > 0)
            {
                TimeSpan ts;
                foreach (TipTextManager.TipTextEntry entry in this.LevelData.TipTextManager.TipTextList)
                {
                    ts = CalculateOffsetTime(entry);

                    // The columns are the absolute start time, the duration (ShownTime in seconds
                    // converted to milliseconds) and the text.
                    listViewEvents.Items.Add(new ListViewItem(new string[] { GenerateEventTimeValue(ts), GenerateEventTimeValue((int)(entry.ShownTime * 1000)), entry.Text }));
                }

                // Clamps the index so a shorter list still selects a row. Removing the last of 3
                // entries leaves index 2 with 2 rows, so row 1 is selected. With no prior
                // selection, row 0 is selected.
                if (index < 0)
                {
                    index = 0;
                }
                else if (index >= listViewEvents.Items.Count)
                {
                    index = listViewEvents.Items.Count - 1;
                }

                listViewEvents.Items[index].Selected = true;
            }

            _updatingListViewEvents = false;
            listViewEvents.ResumeLayout();
        }

        /// <summary>
        /// Measures the text wrapped to 420 pixels in 16-point Arial and adds 10 pixels of padding.
        /// The 420 matches the entry width used by buttonAddEvent. The bitmap only supplies a
        /// Graphics to measure with.
        /// </summary>
        private float CalculateHeightFromText(string text)
        {
            Font font;
            float height;

            using (Bitmap image = new Bitmap(420, 600))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                font = new Font("Arial", 16);
                height = graphics.MeasureString(text, font, 420).Height + 10;
                font.Dispose();
            }

            return height;
        }

        /// <summary>
        /// Gives 1 second plus one second per 24 characters; a 48-character text gives 3 seconds.
        /// </summary>
        private float CalculateShownTimeFromText(string text)
        {
            float timeShown = 1f;

            timeShown += (text.Length / 24f);

            return timeShown;
        }

        /// <summary>
        /// Returns null while the editors are being loaded, when not exactly one row is selected,
        /// or when the row index is outside TipTextList.
        /// </summary>
        private TipTextManager.TipTextEntry GetSelectedEntry()
        {
            if (_updatingSelectedEvent) return null;

            if (listViewEvents.SelectedIndices.Count == 1)
            {
                int index = listViewEvents.SelectedIndices[0];

                if ((index >= 0) && (index < this.LevelData.TipTextManager.TipTextList.Count))
                {
                    TipTextManager.TipTextEntry entry = this.LevelData.TipTextManager.TipTextList[index];
                    if (entry != null)
                    {
                        return entry;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sums each entry's gap plus duration, which is the time at which the last event ends.
        /// </summary>
        private TimeSpan CalculateTotalOffsetTime()
        {
            TimeSpan count = new TimeSpan(0);

            foreach (TipTextManager.TipTextEntry entry in this.LevelData.TipTextManager.TipTextList)
            {
                count = count.Add(new TimeSpan(0, 0, 0, 0, (int)((entry.OffsetTime + entry.ShownTime) * 1000)));

            }

            return count;
        }

        /// <summary>
        /// An entry's absolute start is the sum of OffsetTime+ShownTime over all earlier entries
        /// plus its own OffsetTime. With A (offset 2, shown 6) followed by B (offset 1, shown 4), B
        /// starts at 2+6+1 = 9 s. Each term is cast to whole milliseconds, so fractions below 1 ms
        /// are dropped.
        /// </summary>
        private TimeSpan CalculateOffsetTime(TipTextManager.TipTextEntry entry)
        {
            TimeSpan count = new TimeSpan(0, 0, 0, 0, (int)(entry.OffsetTime * 1000));

            foreach (TipTextManager.TipTextEntry tmpEntry in this.LevelData.TipTextManager.TipTextList)
            {
                if (tmpEntry == entry) break;

                count = count.Add(new TimeSpan(0, 0, 0, 0, (int)((tmpEntry.OffsetTime + tmpEntry.ShownTime) * 1000)));
            }

            return count;
        }

        /// <summary>
        /// The start editors show an absolute time. This converts their values to milliseconds and
        /// subtracts the end of the previous entry to get the new relative gap. Because later
        /// entries store only gaps, moving this entry shifts every later entry by the same amount.
        /// </summary>
        private void UpdateOffsetTimeForCurrentEntry()
        {
            TipTextManager.TipTextEntry entry = GetSelectedEntry();

            if (entry != null)
            {
                // Update location in list
                long offsetTime;
                offsetTime = (long)(numericUpDownMinutes.Value * 60 * 1000);
                offsetTime += (long)(numericUpDownSeconds.Value * 1000);
                offsetTime += (long)numericUpDownMilliseconds.Value;

                TimeSpan previousTimeTotal = CalculateOffsetTime(entry);

                // Remove entry time
                previousTimeTotal = previousTimeTotal.Add(new TimeSpan(0, 0, 0, 0, (int)(-entry.OffsetTime * 1000)));

                // If the previous event ends at 8 s and the user enters 5 s, then 5000 < 8000 and
                // the editors snap back to 00:08.000. Each assignment can raise ValueChanged and
                // run this method again.
                if (offsetTime < previousTimeTotal.TotalMilliseconds)
                {
                    // Error: New location fails to start after previous TipText's ended
                    numericUpDownMilliseconds.Value = previousTimeTotal.Milliseconds;
                    numericUpDownSeconds.Value = previousTimeTotal.Seconds;
                    numericUpDownMinutes.Value = previousTimeTotal.Minutes;
                    return;
                }

                // Entering 10 s after a previous end of 8 s gives 10000-8000 = 2000 ms, which is
                // stored as a gap of 2.0 s.
                offsetTime -= (long)previousTimeTotal.TotalMilliseconds;

                entry.OffsetTime = offsetTime / 1000f;
                UpdateEventText();
            }
        }

        /// <summary>
        /// Builds the duration in milliseconds from the three duration editors and stores it in
        /// seconds; 6 s and 500 ms give 6.5. A longer or shorter duration moves every later entry's
        /// start time by the difference.
        /// </summary>
        private void UpdateShownTimeForCurrentEntry()
        {
            TipTextManager.TipTextEntry entry = GetSelectedEntry();

            if (entry != null)
            {
                float shownTime;
                shownTime = (float)(numericUpDownDurationMinutes.Value * 60 * 1000);
                shownTime += (float)(numericUpDownDurationSeconds.Value * 1000);
                shownTime += (float)numericUpDownDurationMilliseconds.Value;

                entry.ShownTime = shownTime / 1000;
                UpdateEventText();
            }
        }

        // Form events

        private void FormEditLevelDetails_Load(object sender, EventArgs e) 
        {
            // Defaults for a new level: a localized placeholder title, a time limit of 120 (8
            // track bar steps, shown as "2:00"), the numeric boxes' current cash and save count,
            // and all HUD devices.
            if (LevelInformation == null) 
            {
                LevelInformation = new LevelEdLevelLayoutData 
                    (
                    string.Empty, 
                    StringHelper.Get("LevelEditorLevelDetailsNewLevel"), 
                    string.Empty, 
                    120, 
                    (int)nudLevelCash.Value, 
                    (int)nudEpingsToSave.Value,
                    LevelLayout.LevelInformation.HudDeviceTypes.All
                    );
            }

            textBoxLevelTitle.Text = LevelInformation.Title;
            textBoxLevelDesc.Text = LevelInformation.Description;
            textBoxLevelTitle.SelectAll();

            // Converts seconds back to 15-second steps. The result must lie within the bar's 0–20
            // range, and Cash and NumToSave must fit their boxes' limits, or the controls reject
            // the values.
            trackBarLevelTimeLimit.Value = (int) (LevelInformation.TimeLimit/15);
            UpdateTimeLimit();

            nudLevelCash.Value = LevelInformation.Cash;
            nudEpingsToSave.Value = LevelInformation.NumToSave;

            // Update levelDevices Hud Device values
            foreach (LevelLayout.LevelInformation.HudDeviceTypes hudDevice in Enum.GetValues(typeof(LevelLayout.LevelInformation.HudDeviceTypes)))
            {
                switch (hudDevice)
                {
                    // We don't want to include these default values
                    case LevelLayout.LevelInformation.HudDeviceTypes.None: break;
                    case LevelLayout.LevelInformation.HudDeviceTypes.All: break;

                    default:
                        for (int i = 0; i < checkedListBoxAvailableLevelDevices.Items.Count; i++)
                        {
                            string item = checkedListBoxAvailableLevelDevices.Items[i].ToString();
                            if (item.Equals(StringHelper.Get("LevelEditorLevelDevice" + hudDevice.ToString()), StringComparison.CurrentCulture))
                            {
                                if ((LevelInformation.HudDeviceTypes & hudDevice) > 0)
                                {
                                    checkedListBoxAvailableLevelDevices.SetItemChecked(i, true);
                                }
                            }
                        }
                        break;
                }
            }

            // When LevelData is null, the grid handler does nothing because LevelData is still
            // null when the checkbox is set. The new LevelData only gets the grid setting when the
            // user saves.
            if (this.LevelData != null)
            {
                checkBoxUseGrid.Checked = this.LevelData.GameGrid.UseGrid;
                UpdateEventText();
            }
            else
            {
                checkBoxUseGrid.Checked = true;       // Default to true
                this.LevelData = new LevelData(PhysicsSystem);
            }
        }

        /// <summary>
        /// Copies every control back into LevelInformation and rebuilds the device flags from None
        /// by OR-ing the flag of each checked row. The time limit is steps times 15, so 8 steps
        /// give 120. Grid use is reapplied to LevelData.
        /// </summary>
        private void toolStripButtonSaveLevel_Click(object sender, EventArgs e) 
        {
            LevelInformation.Title = textBoxLevelTitle.Text;
            LevelInformation.Description = textBoxLevelDesc.Text;
            LevelInformation.TimeLimit = trackBarLevelTimeLimit.Value * 15;
            LevelData.UseGrid(checkBoxUseGrid.Checked);
            LevelInformation.Cash = (int)nudLevelCash.Value;
            LevelInformation.NumToSave = (int)nudEpingsToSave.Value;

            // Reset levelDevices Hud Device values
            LevelInformation.HudDeviceTypes = LevelLayout.LevelInformation.HudDeviceTypes.None;

            foreach (LevelLayout.LevelInformation.HudDeviceTypes hudDevice in Enum.GetValues(typeof(LevelLayout.LevelInformation.HudDeviceTypes)))
            {
                switch (hudDevice)
                {
                    // We don't want to include these default values
                    case LevelLayout.LevelInformation.HudDeviceTypes.None: break;
                    case LevelLayout.LevelInformation.HudDeviceTypes.All: break;

                    default:
                        for (int i = 0; i < checkedListBoxAvailableLevelDevices.Items.Count; i++)
                        {
                            string item = checkedListBoxAvailableLevelDevices.Items[i].ToString();
                            if (item.Equals(StringHelper.Get("LevelEditorLevelDevice" + hudDevice.ToString()), StringComparison.CurrentCulture))
                            {
                                if (checkedListBoxAvailableLevelDevices.GetItemChecked(i))
                                {
                                    LevelInformation.HudDeviceTypes |= hudDevice;
                                }
                                break;
                            }
                        }
                        break;
                }
            }

            // Filepath is resolved against the local app data folder. If that file exists, the
            // level is saved in place; otherwise the user is asked where to save it.
            if (File.Exists(Path.Combine(FolderHelper.GetLocalAppDataEpingsFolder(), LevelInformation.Filepath))) 
            {
                if (SaveLevelFunction != null)
                {
                    SaveLevelFunction(LevelData, LevelInformation);
                    Close();
                }
                else
                {
                    throw new InvalidOperationException("SaveLevelFunction has not been configured.");
                }
            } 
            else 
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.AddExtension = true;
                saveFileDialog.AutoUpgradeEnabled = true;
                saveFileDialog.InitialDirectory = FolderHelper.GetLevelsFolder();
                saveFileDialog.Filter = StringHelper.Get("LevelEditorLevelFilter");
                saveFileDialog.Title = StringHelper.Get("LevelEditorSaveLevelTitle");
                // If the dialog is cancelled, nothing is saved and the form stays open.
                if (saveFileDialog.ShowDialog() == DialogResult.OK) 
                {
                    LevelInformation.SetIsNewLevel();
                    // Replaces the app data folder prefix with ".\" so the stored path is
                    // relative, matching the Path.Combine lookup above. A file chosen outside that
                    // folder keeps its full path.
                    LevelInformation.Filepath = saveFileDialog.FileName.Replace(FolderHelper.GetLocalAppDataEpingsFolder(), ".\\");

                    if (SaveLevelFunction != null)
                    {
                        SaveLevelFunction(LevelData, LevelInformation);
                        Close();
                    }
                    else
                    {
                        throw new InvalidOperationException("SaveLevelFunction has not been configured.");
                    }
                }
                saveFileDialog.Dispose();
            }
        }

        /// <summary>
        /// Does nothing until LevelInformation exists, so it is safe to raise before Load.
        /// </summary>
        private void textBoxLevelTitle_TextChanged(object sender, EventArgs e) 
        {
            if (LevelInformation != null) 
            {
                LevelInformation.Title = textBoxLevelTitle.Text;
            }
        }

        private void textBoxLevelDesc_TextChanged(object sender, EventArgs e) 
        {
            if (LevelInformation != null) 
            {
                LevelInformation.Description = textBoxLevelDesc.Text;
            }
        }

        /// <summary>
        /// Applies the grid choice to LevelData at once, without waiting for save.
        /// </summary>
        private void checkBoxUseGrid_CheckedChanged(object sender, EventArgs e) 
        {
            if (LevelData != null) 
            {
                LevelData.UseGrid(checkBoxUseGrid.Checked);
            }
        }

        private void trackBarLevelTimeLimit_Scroll(object sender, EventArgs e) 
        {
            UpdateTimeLimit();
        }

        /// <summary>
        /// Escape closes without saving, but event edits and grid changes have already been written
        /// to the shared LevelData objects and remain.
        /// </summary>
        private void FormEditLevelDetails_KeyPress(object sender, KeyPressEventArgs e) 
        {
            // KeyPreview lets the form see Escape before the focused control.
            if (e.KeyChar == (char)Keys.Escape) 
            {
                Close();
            }
        }

        // Events tab functions

        private void buttonAddEvent_Click(object sender, EventArgs e)
        {
            // A new event starts 2 s after the previous one ends and shows for 6 s, with width 420
            // matching CalculateHeightFromText. The rebuild reselects the row that was selected
            // before, so the new entry is selected only if the list was empty.
            float offsetTime = 2f, showTime = 6f;
            float x = 190, y = 250;
            string text = "New Event";
            float width = 420;
            float height = CalculateHeightFromText(text);

            LevelData.TipTextManager.AddTipText("TIMED", text, offsetTime, showTime, x, y, width, height);

            UpdateEventText();
        }

        /// <summary>
        /// Removing an entry takes its gap and duration out of the timeline, so every later event
        /// starts earlier by OffsetTime+ShownTime.
        /// </summary>
        private void buttonRemoveEvent_Click(object sender, EventArgs e)
        {
            TipTextManager.TipTextEntry entry = GetSelectedEntry();

            if (entry != null)
            {
                LevelData.TipTextManager.TipTextList.Remove(entry);

                numericUpDownMilliseconds.Value = 0;
                numericUpDownSeconds.Value = 0;
                numericUpDownMinutes.Value = 0;

                numericUpDownDurationMilliseconds.Value = 0;
                numericUpDownDurationSeconds.Value = 0;
                numericUpDownDurationMinutes.Value = 0;

                textBoxText.Text = string.Empty;

                UpdateEventText();
            }
        }

        /// <summary>
        /// This also fires on deselection; GetSelectedEntry then returns null and the editors keep
        /// their values. The flag is set while the editors are filled so that their change events
        /// do not write the values back.
        /// </summary>
        private void listViewEvents_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (_updatingSelectedEvent) return;

            TipTextManager.TipTextEntry entry = GetSelectedEntry();
            if (entry != null)
            {
                _updatingSelectedEvent = true;
                textBoxText.Text = entry.Text;

                // The start editors show the absolute start time, not the stored gap.
                TimeSpan offsetTime = CalculateOffsetTime(entry);
                TimeSpan shownTime = new TimeSpan(0, 0, 0, 0, (int)(entry.ShownTime * 1000));

                numericUpDownMilliseconds.Value = offsetTime.Milliseconds;
                numericUpDownSeconds.Value = offsetTime.Seconds;
                numericUpDownMinutes.Value = offsetTime.Minutes;

                numericUpDownDurationMilliseconds.Value = shownTime.Milliseconds;
                numericUpDownDurationSeconds.Value = shownTime.Seconds;
                numericUpDownDurationMinutes.Value = shownTime.Minutes;

                _updatingSelectedEvent = false;
            }
        }

        /// <summary>
        /// Ignored while an entry is being loaded into the editors. Otherwise it stores the text,
        /// remeasures the entry's height and rebuilds the list.
        /// </summary>
        private void textBoxText_TextChanged(object sender, EventArgs e)
        {
            if (_updatingSelectedEvent) return;

            TipTextManager.TipTextEntry entry = GetSelectedEntry();
            if (entry != null)
            {
                entry.Text = textBoxText.Text;
                entry.Height = CalculateHeightFromText(textBoxText.Text);
                UpdateEventText();
            }
        }

        /// <summary>
        /// All three start editors go through the same method, which reads all three values
        /// together.
        /// </summary>
        private void numericUpDownMinutes_ValueChanged(object sender, EventArgs e)
        {
            UpdateOffsetTimeForCurrentEntry();
        }

        private void numericUpDownSeconds_ValueChanged(object sender, EventArgs e)
        {
            UpdateOffsetTimeForCurrentEntry();
        }

        private void numericUpDownMilliseconds_ValueChanged(object sender, EventArgs e)
        {
            UpdateOffsetTimeForCurrentEntry();
        }

        /// <summary>
        /// Only the seconds and milliseconds duration editors have handlers; the minutes editor is
        /// disabled, though its value is still read.
        /// </summary>
        private void numericUpDownDurationSeconds_ValueChanged(object sender, EventArgs e)
        {
            UpdateShownTimeForCurrentEntry();
        }

        private void numericUpDownDurationMilliseconds_ValueChanged(object sender, EventArgs e)
        {
            UpdateShownTimeForCurrentEntry();
        }
    }
}
