using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using Epings;

namespace Epings
{
    /// <summary>
    /// Per-user settings, saved to and loaded from userSettings.epi through XmlSerializer. Members
    /// marked XmlIgnore last only for the session.
    /// </summary>
    [Serializable]
    public class PlayerInteraction
    {
        /// <summary>
        /// Created on first access through Instance. The getter takes no lock.
        /// </summary>
        private static PlayerInteraction m_classInstance;
        private const string mSerializationFile = ".\\userSettings.epi";

        private Color mBackgroundColor = Color.LightBlue;
        private bool mSoundEnabled = true;
        private bool mMusicEnabled = true;

        MainForm mMainForm;

        bool mBackgroundIsLinear;

        private List<string> _levelsFinishedList;

        /// <summary>
        /// constructor
        /// </summary>
        public PlayerInteraction()
        {
            SmoothingMode = SmoothingMode.Default;
            CompositingQuality = CompositingQuality.Default;
            MainForm = null;
            // The colour is set while the linear flag is still false, so LightBlue is stored as
            // is.
            BackgroundColor = Color.LightBlue;
            BackgroundIsLinear = false;
            PlayerHighScore = new PlayerHighScore();
            LevelsFinishedList = new List<string>();
        }

        public static PlayerInteraction Instance
        {
            get
            {
                if (m_classInstance == null)
                {
                    m_classInstance = new PlayerInteraction();
                }
                return m_classInstance;
            }
        }

        #region Public Accessors

        /// <summary>
        /// The Cash accumulated to be displayed at the end of the level
        /// </summary>
        [XmlIgnore]
        public int LevelFinishCash
        {
            get;
            set;
        }

        /// <summary>
        /// The level finish time to be displayed at the end of the level
        /// </summary>
        [XmlIgnore]
        public string LevelFinishTime
        {
            get;
            set;
        }

        /// <summary>
        /// Data Field. The number of Epings saved
        /// </summary>
        [XmlIgnore]
        public int LevelFinishEpingsSaved
        {
            get;
            set;
        }

        /// <summary>
        /// Data Field. The number of Epings died
        /// </summary>
        [XmlIgnore]
        public int LevelFinishEpingsDied
        {
            get;
            set;
        }

        /// <summary>
        /// Data Field. The number of Epings dropped
        /// </summary>
        [XmlIgnore]
        public int LevelFinishEpingsDropped
        {
            get;
            set;
        }

        /// <summary>
        /// Data Field. The Title of the level just played
        /// </summary>
        [XmlIgnore]
        public string LevelFinishTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Data Field. The Title of the Next level available, empty if none available.
        /// </summary>
        [XmlIgnore]
        public string LevelFinishNextTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Data Field. The Title of the Previous level available, empty if none available.
        /// </summary>
        [XmlIgnore]
        public string LevelFinishPrevTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Data Field. The FilePath of the Next level available, empty if none available.
        /// </summary>
        [XmlIgnore]
        public string LevelFinishNextFilepath
        {
            get;
            set;
        }

        /// <summary>
        /// Data Field. The FilePath of the Previous level available, empty if none available.
        /// </summary>
        [XmlIgnore]
        public string LevelFinishPrevFilepath
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether the sound is enabled or not
        /// </summary>
        public bool SoundEnabled
        {
            get { return mSoundEnabled; }
            set 
            { 
                mSoundEnabled = value;
                // Pushes the value to SoundManager straight away. This also happens when
                // XmlSerializer fills the temporary instance during Deserialize.
                SoundManager.Instance().EnableSound = mSoundEnabled;
            }
        }

        /// <summary>
        /// Determines whether the music is enabled or not
        /// </summary>
        public bool MusicEnabled
        {
            get { return mMusicEnabled; }
            set 
            { 
                mMusicEnabled = value;
                SoundManager.Instance().EnableMusic = mMusicEnabled;
            }
        }

        /// <summary>
        /// the background.
        /// </summary>
        [XmlIgnore]
        public Color BackgroundColor
        {
            get { return mBackgroundColor; }
            set
            {
                // Linear mode swaps four light colours for darker partners, and non-linear mode
                // maps the same pairs back, so toggling round-trips. For example, LightBlue
                // becomes (87, 108, 115) in linear mode. Other colours pass through unchanged.
                // Color equality compares named-colour identity as well as ARGB, so a named colour
                // only matches the same named colour.
                if (BackgroundIsLinear)
                {
                    // try to force white background to colour
                    if (value == Color.White)
                        mBackgroundColor = Color.DimGray;
                    else if (value == Color.DarkGray)
                        mBackgroundColor = Color.Black;
                    else if (value == Color.LightBlue)
                        mBackgroundColor = Color.FromArgb(87, 108, 115);
                    else if (value == Color.LightPink)
                        mBackgroundColor = Color.FromArgb(143, 108, 115);
                    else
                        mBackgroundColor = value;
                }
                else
                {
                    // try to force white background to colour
                    if (value == Color.DimGray)
                        mBackgroundColor = Color.White;
                    else if (value == Color.Black)
                        mBackgroundColor = Color.DarkGray;
                    else if (value == Color.FromArgb(87, 108, 115))
                        mBackgroundColor = Color.LightBlue;
                    else if (value == Color.FromArgb(143, 108, 115))
                        mBackgroundColor = Color.LightPink;
                    else
                        mBackgroundColor = value;
                }
            }
        }

        /// <summary>
        /// The colour is stored as an HTML string because XmlSerializer cannot write Color. Loading
        /// goes through the BackgroundColor setter, so the mode mapping is applied again.
        /// </summary>
        [XmlElement("BackgroundColor")]
        public string BackgroundColorStr
        {
            get { return ColorTranslator.ToHtml(mBackgroundColor); }
            set { BackgroundColor = ColorTranslator.FromHtml(value); }
        }

        public bool BackgroundIsLinear
        {
            get { return mBackgroundIsLinear; }
            set 
            { 
                mBackgroundIsLinear = value;

                // This self-assignment reruns the colour mapping for the new mode. Without it, the
                // stored colour would stay in the other mode's palette.
                BackgroundColor = BackgroundColor;
            }
        }

        public SmoothingMode SmoothingMode
        {
            get;
            set;
        }

        public CompositingQuality CompositingQuality
        {
            get;
            set;
        }

        /// <summary>
        /// The high scores for this player
        /// </summary>
        [XmlIgnore]
        public PlayerHighScore PlayerHighScore
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the levels finished list.
        /// </summary>
        /// <value>The levels finished list.</value>
        public List<string> LevelsFinishedList
        {
            get { return _levelsFinishedList; }
            set { _levelsFinishedList = value; }
        }

        [XmlIgnore]
        public MainForm MainForm
        {
            // The getter is private, so other classes can only assign the form.
            private get { return mMainForm; }
            set { mMainForm = value; }
        }

        #endregion

        /// <summary>
        /// Copies the settings of another instance into the current object.
        /// </summary>
        /// <param name="copyObject">PlayerInteraction</param>
        private void Copy(PlayerInteraction copyObject)
        {
            // The colour is copied before the mode, so the mode setter remaps the copied colour
            // for the copied mode.
            BackgroundColor = copyObject.BackgroundColor;
            BackgroundIsLinear = copyObject.BackgroundIsLinear;
            CompositingQuality = copyObject.CompositingQuality;
            SmoothingMode = copyObject.SmoothingMode;
            SoundEnabled = copyObject.SoundEnabled;
            MusicEnabled = copyObject.MusicEnabled;

            // A fresh list is built so this instance and copyObject never share one list.
            LevelsFinishedList = new List<string>();
            foreach(string level in copyObject.LevelsFinishedList)
            {
                LevelsFinishedList.Add(level);
            }
        }

        /// <summary>
        /// Resets the settings to the defaults.
        /// </summary>
        public void SetupDefaults()
        {
            // LevelsFinishedList is not touched, so unlocked levels survive a reset.
            // CompositingQuality and SmoothingMode default to HighSpeed here, but to Default in
            // the constructor.
            BackgroundColor = Color.LightBlue;
            BackgroundIsLinear = false;
            CompositingQuality = CompositingQuality.HighSpeed;
            SmoothingMode = SmoothingMode.HighSpeed;
            SoundEnabled = true;
            MusicEnabled = true;
        }

        /// <summary>
        /// deserializes from the disk
        /// NOTE: Exceptions in this function are swallowed to avoid crashing the application due to
        /// a corrupt settings file.
        /// </summary>
        public void Deserialize()
        {
            // uses a settings file (userSettings.epi)
            XmlSerializer mySerializer =
            new XmlSerializer(typeof(PlayerInteraction));
            // Any failure, including a missing file on the first run, leaves the current values in
            // place.
            try
            {
                string path = Path.Combine(Epings.Core.FolderHelper.GetLocalAppDataEpingsFolder(), mSerializationFile);
                // To read the file, 
                // create a FileStream.
                using (FileStream myFileStream = new FileStream(path, FileMode.Open))
                {
                    // Call the Deserialize method and cast to the object type.
                    XmlTextReader r = new XmlTextReader(myFileStream);
                    // The reader processes no DTD and resolves no external resources.
                    r.DtdProcessing = DtdProcessing.Prohibit;
                    r.XmlResolver = null;
                    this.Copy((PlayerInteraction)mySerializer.Deserialize(r));
                    myFileStream.Close();
                }
            }
            catch
            {
                // Do nothing - don't crash on a corrupt settings file.
            }
        }

        /// <summary>
        /// serializes the current instance to disk
        /// NOTE: Exceptions in this function are swallowed to avoid crashing the application.
        /// </summary>
        public void Serialize()
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(PlayerInteraction));

            try
            {
                string path = Path.Combine(Epings.Core.FolderHelper.GetLocalAppDataEpingsFolder(), mSerializationFile);

                // FileMode.Create truncates the file first. If serialisation then throws, a
                // partial file remains, and the next Deserialize falls back to the current values.
                using (Stream file = new FileStream(path, FileMode.Create))
                {
                    // Encoding.Unicode writes UTF-16 with a byte order mark, which the reader
                    // detects when loading.
                    using (XmlWriter writer = new XmlTextWriter(file, Encoding.Unicode))
                    {
                        // if file not present, one will be created
                        mySerializer.Serialize(writer, this);
                    }
                }
            }
            catch
            {
                // Do nothing - don't crash if the user does not have permissions.
            }
        }

        public void LevelReset()
        {
            // Only the finish time is cleared. The other LevelFinish fields keep their last
            // values.
            LevelFinishTime = null;
        }

        /// <summary>
        /// A level is unlocked when its path is in LevelsFinishedList, compared case-insensitively.
        /// An empty list locks every level.
        /// </summary>
        public bool IsLevelLocked(string filepath)
        {
            foreach (string level in LevelsFinishedList)
            {
                if (level.Equals(filepath, StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        public void UnlockLevel(string filepath)
        {
            // Contains is case-sensitive, so paths that differ only by case can both be added.
            // Either one unlocks the level.
            if (LevelsFinishedList.Contains(filepath) == false)
            {
                LevelsFinishedList.Add(filepath);
            }
        }
    }
}
