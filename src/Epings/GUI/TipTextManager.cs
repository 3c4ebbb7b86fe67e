/*
 * Schedules tip messages against a running clock and shows at most one at a time in a MessageBox.
 * Update times out the tip on screen, then picks the next tip whose start has come, and advances
 * the clock; Draw and UpdateWithMouse forward to the box while one exists, and Paused reports that
 * a tip is up. Only entries whose event type equals TIMED, ignoring case, are started by the
 * schedule; the others only lengthen it. Reset rewinds the clock and marks every entry unshown,
 * while Clear also drops all entries.
 */
namespace Epings.GUI {
    using Fenlenia;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public class TipTextManager {
        private List<TipTextEntry> _tipTextlist;
        /// <summary>
        /// Clock summed from every Update's deltaTime since the last Reset, including time while a
        /// tip is on screen.
        /// </summary>
        private float elapsedTime;
        private MessageBox msgBox;
        /// <summary>
        /// List index of the tip on screen, or -1 when none is.
        /// </summary>
        private int currentShownTip = -1;
        /// <summary>
        /// Index of the last tip ended by timeout or SkipCurrent, reopened by ShowPreviouslyShown.
        /// </summary>
        private int previouslyShownTip = -1;

        public TipTextManager() {
            this._tipTextlist = new List<TipTextEntry>();
            this.msgBox = null;
            this.previouslyShownTip = -1;
            this.currentShownTip = -1;
            this.elapsedTime = 0f;
        }

        public void AddTipText(string eventType, string text, float offsetTime, float shownTime, float x, float y, float width, float height) {
            this._tipTextlist.Add(new TipTextEntry(eventType, text, offsetTime, shownTime, x, y, width, height));
        }

        public void Reset() {
            this.previouslyShownTip = -1;
            this.currentShownTip = -1;
            this.elapsedTime = 0f;
            this.msgBox = null;
            foreach (TipTextEntry entry in this._tipTextlist) {
                entry.AlreadyShown = false;
                entry.ElapsedShownTime = 0f;
            }
        }

        public void Clear() {
            this._tipTextlist.Clear();
            this.Reset();
        }

        /// <summary>
        /// Ends the current tip the same way Update does when its time runs out.
        /// </summary>
        public void SkipCurrent() {
            if (this.currentShownTip != -1) {
                TipTextEntry entry = this._tipTextlist[this.currentShownTip];
                if (entry != null) {
                    entry.AlreadyShown = true;
                    this.msgBox = null;
                    this.previouslyShownTip = this.currentShownTip;
                    this.currentShownTip = -1;
                }
            }
        }

        /// <summary>
        /// The reopened tip keeps AlreadyShown true and restarts its shown time, so it times out
        /// again but is never picked anew by the schedule.
        /// </summary>
        public void ShowPreviouslyShown() {
            if (this.previouslyShownTip != -1) {
                TipTextEntry entry = this._tipTextlist[this.previouslyShownTip];
                if (entry != null) {
                    this.currentShownTip = this.previouslyShownTip;
                    entry.ElapsedShownTime = 0f;
                    this.msgBox = new MessageBox(entry.Pos, entry.Size, entry.Text);
                }
            }
        }

        public void Update(float deltaTime) {
            if (this.currentShownTip != -1) {
                TipTextEntry entry = this._tipTextlist[this.currentShownTip];
                if (entry != null) {
                    entry.ElapsedShownTime += deltaTime;
                    if (entry.ElapsedShownTime >= entry.ShownTime) {
                        entry.AlreadyShown = true;
                        this.msgBox = null;
                        this.previouslyShownTip = this.currentShownTip;
                        this.currentShownTip = -1;
                    }
                }
            }
            // Runs also on the frame a tip timed out, so the next tip can start within the same
            // Update.
            if (this.currentShownTip == -1) {
                this.msgBox = null;
                int index = -1;
                float currentTime = 0f;
                // Walks entries in list order, summing a start time: each shown or non-TIMED entry
                // adds its offset plus its shown time; the first unshown TIMED entry starts once
                // the clock reaches that sum plus its own offset, and the walk stops there either
                // way. Example: A shown for 5 with offset 2, then B with offset 3, starts B when
                // the clock reaches 10.
                foreach (TipTextEntry tip in this._tipTextlist) {
                    index++;
                    if (tip.AlreadyShown || (string.Compare(tip.EventType, "TIMED", true) != 0)) {
                        currentTime += tip.OffsetTime + tip.ElapsedShownTime;
                    } else {
                        if (this.elapsedTime >= (currentTime + tip.OffsetTime)) {
                            this.currentShownTip = index;
                            tip.ElapsedShownTime = 0f;
                            this.msgBox = new MessageBox(tip.Pos, tip.Size, tip.Text);
                        }
                        break;
                    }
                }
            }
            // The clock advances after the check, so a leading tip with offset 0 appears on the
            // first Update.
            this.elapsedTime += deltaTime;
        }

        public void Draw(Graphics g) {
            if (this.msgBox != null) {
                this.msgBox.Draw(g);
            }
        }

        public void UpdateWithMouse(CPointBase mousePos, bool mousePressed) {
            if (this.msgBox != null) {
                this.msgBox.UpdateWithMouse(mousePos, mousePressed);
            }
        }

        /// <summary>
        /// The live list is returned; removing entries shifts the stored tip indices.
        /// </summary>
        public List<TipTextEntry> TipTextList {
            get {
                return this._tipTextlist;
            }
        }

        public bool Paused {
            get {
                return (this.currentShownTip != -1);
            }
        }

        public class TipTextEntry {
            public TipTextEntry(string eventType, string text, float offsetTime, float shownTime, float x, float y, float width, float height) {
                this.EventType = eventType;
                this.Text = text;
                this.OffsetTime = offsetTime;
                this.PosX = x;
                this.PosY = y;
                this.Width = width;
                this.Height = height;
                this.ShownTime = shownTime;
                this.RecalculateSettings();
            }

            /// <summary>
            /// Rebuilds Pos and Size from the raw numbers and clears the shown state, which also
            /// makes the tip eligible for the schedule again.
            /// </summary>
            public void RecalculateSettings() {
                this.Pos = new CPointBase(this.PosX, this.PosY);
                this.Size = new CPointBase(this.Width, this.Height);
                this.AlreadyShown = false;
                this.ElapsedShownTime = 0f;
            }

            public string EventType { get; private set; }

            public string Text { get; set; }

            public float OffsetTime { get; set; }

            public bool AlreadyShown { get; set; }

            public float ShownTime { get; set; }

            public float ElapsedShownTime { get; set; }

            public float PosX { get; private set; }

            public float PosY { get; private set; }

            public float Width { get; private set; }

            public float Height { get; set; }

            public CPointBase Pos { get; private set; }

            public CPointBase Size { get; private set; }
        }
    }
}
