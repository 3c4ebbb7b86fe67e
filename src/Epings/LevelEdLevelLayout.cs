/*
 * Holds one editable campaign: a name, a description, a category type and an ordered list of
 * per-level records. LoadLevelLayout reads keyed values through the XML parser and builds the list
 * with AddLevel. The editor then reorders, removes, appends or replaces records. SaveLevelLayout
 * writes the list back in the same element-and-attribute shape that the loader reads, naming each
 * level's elements by its list position. Two sets of dirty flags track unsaved edits: one for the
 * campaign as a whole and one on each level record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Epings
{
    public class LevelEdLevelLayout
    {
        public delegate void SetLevelLayout(string name, List<LevelEdLevelLayoutData> levelList);
        public delegate void UpdateLevelLayout(string name, List<LevelEdLevelLayoutData> levelList);

        /// <summary>
        /// One level's editable record. Every setter except Title marks the record changed even
        /// when the new value equals the old one. Title marks it changed only when the text
        /// differs.
        /// </summary>
        public class LevelEdLevelLayoutData
        {
            private string _filepath;
            private string _title;
            private string _previousTitle;
            private string _description;
            private float _timeLimit;
            private int _cash;
            private int _numToSave;
            private LevelLayout.LevelInformation.HudDeviceTypes _hudDevices;
            private bool _titleChanged;
            private bool _isNew;
            private bool _hasChanged;

            public LevelEdLevelLayoutData(string filepath, string title, string description, float timeLimit, int cash, int numToSave, LevelLayout.LevelInformation.HudDeviceTypes hudDevices)
            {
                // A freshly built record reports TitleChanged as true until the first Title
                // assignment replaces it with the result of the comparison.
                _titleChanged = true;
                _filepath = filepath;
                _title = title;
                // Starting PreviousTitle equal to Title lets UpdateLevel match a record whose
                // title has never been edited.
                _previousTitle = title;
                _description = description;
                _timeLimit = timeLimit;
                _cash = cash;
                _numToSave = numToSave;
                _hudDevices = hudDevices;
                _isNew = false;
                _hasChanged = false;
            }

            public void SetIsNewLevel()
            {
                _isNew = true;
            }

            public void SetIsNotNewLevel()
            {
                _isNew = false;
            }

            public bool IsNew
            {
                get { return _isNew; }
            }

            public bool TitleChanged
            {
                get { return _titleChanged; }
            }

            public string Filepath
            {
                get { return _filepath; }
                set 
                {
                    _hasChanged = true;
                    _filepath = value;
                }
            }

            public string Title
            {
                get { return _title; }
                set 
                {
                    // PreviousTitle takes the old value on every assignment, including one that
                    // doesn't change the title. For example, with title "A", setting "B" gives
                    // TitleChanged true and PreviousTitle "A". Setting "B" again gives
                    // TitleChanged false and PreviousTitle "B".
                    _titleChanged = _title != value;
                    _previousTitle = _title;
                    _title = value;
                    if (_titleChanged)
                    {
                        _hasChanged = true;
                    }
                }
            }

            public string Description
            {
                get { return _description; }
                set 
                {
                    _hasChanged = true;
                    _description = value;
                }
            }

            public float TimeLimit
            {
                get { return _timeLimit; }
                set 
                {
                    _hasChanged = true;
                    _timeLimit = value;
                }
            }

            public string PreviousTitle
            {
                get { return _previousTitle; }
            }

            public int Cash
            {
                get { return _cash; }
                set 
                {
                    _hasChanged = true;
                    _cash = value;
                }
            }

            public int NumToSave
            {
                get { return _numToSave; }
                set 
                {
                    _hasChanged = true;
                    _numToSave = value;
                }
            }

            public LevelLayout.LevelInformation.HudDeviceTypes HudDeviceTypes
            {
                get { return _hudDevices; }
                set 
                {
                    _hasChanged = true;
                    _hudDevices = value;
                }
            }

            /// <summary>
            /// SaveLevelLayout clears only the campaign flag, so a record's flag stays set until a
            /// caller resets it through this setter.
            /// </summary>
            public bool HasChanged
            {
                get { return _hasChanged; }
                set { _hasChanged = value; }
            }
        }

        /// <summary>
        /// Until a load succeeds or SaveLevelLayout(string) runs, the path is empty and the name
        /// and description are null, so the parameterless save has no file to target.
        /// </summary>
        public LevelEdLevelLayout(SetLevelLayout setLevelLayout, UpdateLevelLayout updateLevelLayout)
        {
            m_parser = new XMLParser();
            _filepath = string.Empty;
            _setLevelLayout = setLevelLayout;
            _updateLevelLayout = updateLevelLayout;
            m_levelLayoutList = new List<LevelEdLevelLayoutData>();
            HasChanged = false;
        }

        #region Public Accessors

        /// <summary>
        /// The campaign-level dirty flag. The campaign setters raise it only on a real change, and
        /// MoveLevelUp, MoveLevelDown and RemoveLevel raise it on every call. AddLevel and
        /// UpdateLevel leave it alone, and load and save clear it.
        /// </summary>
        public bool HasChanged
        {
            get;
            set;
        }

        public string CampaignName
        {
            get { return m_campaignName; }
            set 
            {
                // Comparing first means that assigning the current value leaves the campaign
                // unmarked.
                if (value != m_campaignName)
                {
                    HasChanged = true;
                    m_campaignName = value;
                }
            }
        }

        public string CampaignDescription
        {
            get { return m_campaignDescription; }
            set 
            {
                if (value != m_campaignDescription)
                {
                    HasChanged = true;
                    m_campaignDescription = value;
                }
            }
        }

        public LevelManager.CATEGORY_TYPES CampaignType
        {
            get { return _campaignType; }
            set 
            {
                if (value != _campaignType)
                {
                    HasChanged = true;
                    _campaignType = value;
                }
            }
        }

        /// <summary>
        /// Read-only here: only LoadLevelLayout and SaveLevelLayout(string) change it.
        /// </summary>
        public string Filepath
        {
            get { return _filepath; }
        }

        #endregion

        #region Data Members

        protected XMLParser m_parser;
        protected string m_campaignName;
        protected string m_campaignDescription;
        protected string _filepath;
        protected LevelManager.CATEGORY_TYPES _campaignType;

        private SetLevelLayout _setLevelLayout;
        private UpdateLevelLayout _updateLevelLayout;

        protected List<LevelEdLevelLayoutData> m_levelLayoutList;

        #endregion

        #region Member Functions

        /// <summary>
        /// When the parser can't open the file, a message is shown and the method returns before
        /// the path, list or campaign fields are touched, so the previous layout stays intact.
        /// </summary>
        public void LoadLevelLayout(string filepath)
        {
            try
            {
                if (!m_parser.LoadXMLDocument(filepath, false))
                {
                    MessageBox.Show(Core.StringHelper.Get("LevelEditorLevelEdLevelLayoutCouldNotLoadLevelLayoutFileMessage") + filepath);
                    return;
                }

                // The path is recorded and the list cleared before parsing. An exception part way
                // through leaves a partial list and the previous HasChanged value, and clears the
                // path, so a later save asks where to go instead of overwriting the file.
                _filepath = filepath;

                m_levelLayoutList.Clear();

                m_campaignName = (string)m_parser.GetDataByNameForObject("LevelLayout", "CampaignName");
                m_campaignDescription = (string)m_parser.GetDataByNameForObject("LevelLayout", "CampaignDesc");
                // NumLevels decides how many numbered groups are read, Level0 through
                // Level(NumLevels-1), matching the count that SaveLevelLayout writes.
                int numLevels = (int)m_parser.GetDataByNameForObject("LevelLayout", "NumLevels");
                // The type is saved as an integer, and Enum.Parse accepts its numeric text. For
                // example, "2" yields the member whose value is 2.
                _campaignType = (LevelManager.CATEGORY_TYPES)Enum.Parse(typeof(LevelManager.CATEGORY_TYPES), m_parser.GetDataByNameForObject("LevelLayout", "CampaignType").ToString());

                // for each level, load up the information
                for (int i = 0; i < numLevels; i++)
                {
                    string levelName = "Level"+i.ToString();
                    string fileName = (string)m_parser.GetDataByNameForObject(levelName, "Filename");
                    string title = (string)m_parser.GetDataByNameForObject(levelName, "Title");
                    string desc =  (string)m_parser.GetDataByNameForObject(levelName, "Description");
                    float timelimit = 0.0f;
                    // TimeLimit is parsed from text. A value that doesn't parse leaves 0, whereas
                    // the cast fields that follow throw and fall into the catch below.
                    float.TryParse(m_parser.GetDataByNameForObject(levelName, "TimeLimit").ToString(), out timelimit);
                    int cash = (int)m_parser.GetDataByNameForObject(levelName, "InitialCash");
                    int epingsToSave =  (int)m_parser.GetDataByNameForObject(levelName, "EpingsToSave");
                    // Parsed from the integer text written by SaveLevelLayout, in the same way as
                    // CampaignType.
                    LevelLayout.LevelInformation.HudDeviceTypes hudDeviceTypes = (LevelLayout.LevelInformation.HudDeviceTypes)Enum.Parse(typeof(LevelLayout.LevelInformation.HudDeviceTypes), m_parser.GetDataByNameForObject(levelName, "HudDeviceTypes").ToString());

                    // Records built this way start with IsNew false and HasChanged false.
                    AddLevel(fileName, title, desc, timelimit, cash, epingsToSave, hudDeviceTypes);
                }

                // Cleared only after every level is read, because the assignments above go
                // straight to fields and bypass the dirty-tracking setters.
                HasChanged = false;
            }
            catch (Exception)
            {
                _filepath = string.Empty;
                MessageBox.Show(Core.StringHelper.Get("LevelEditorLevelEdLevelLayoutErrorLoadingLevelLayoutFileMessage") + filepath);
            }
        }

        /// <summary>
        /// Reuses the path from the last successful load or save.
        /// </summary>
        public void SaveLevelLayout()
        {
            SaveLevelLayout(_filepath);
        }

        public void SaveLevelLayout(string filepath)
        {
            // File.Create empties an existing file as soon as it opens it, before anything below
            // is written.
            using (FileStream fs = File.Create(filepath))
            {
                if (fs == null || !fs.CanWrite)
                {
                    return;
                }

                // The path is recorded only once the file is open, so the parameterless overload
                // later targets this file.
                _filepath = filepath;

                string data = "<root>\r\n\r\n";

                // should be no. episodes, rather than no. levels, but that requires a lookahead for each episode to see which level starts,
                // and the layout becomes a lot harder to read
                data += "  <LevelLayout string=\"CampaignName\" dataType=\"STRING\" data=\"" + System.Security.SecurityElement.Escape(m_campaignName) + "\"></LevelLayout>\r\n";
                data += "  <LevelLayout string=\"CampaignDesc\" dataType=\"STRING\" data=\"" + System.Security.SecurityElement.Escape(m_campaignDescription) + "\"></LevelLayout>\r\n";
                // Writes the list's count so that the loader's loop reads exactly the numbered
                // groups that follow.
                data += "  <LevelLayout string=\"NumLevels\" dataType=\"INTEGER\" data=\"" + m_levelLayoutList.Count + "\"></LevelLayout>\r\n";
                data += "  <LevelLayout string=\"CampaignType\" dataType=\"INTEGER\" data=\"" + (int)_campaignType + "\"></LevelLayout>\r\n";
                data += "\r\n";

                // Texts and paths are escaped for the XML attributes.
                int i = 0;
                foreach(LevelEdLevelLayoutData levelEdLevelLayoutData in m_levelLayoutList)
                {
                    // Element names come from list position, so after MoveLevelUp or MoveLevelDown
                    // the reordered records are saved under new numbers and load back in the new
                    // order.
                    string levelName = "Level" + i.ToString();
                    data += "  <" + levelName + " string=\"Filename\" dataType=\"STRING\" data=\"" + System.Security.SecurityElement.Escape(levelEdLevelLayoutData.Filepath) + "\"></" + levelName + ">\r\n";
                    data += "  <" + levelName + " string=\"Title\" dataType=\"STRING\" data=\"" + System.Security.SecurityElement.Escape(levelEdLevelLayoutData.Title) + "\"></" + levelName + ">\r\n";
                    data += "  <" + levelName + " string=\"Description\" dataType=\"STRING\" data=\"" + System.Security.SecurityElement.Escape(levelEdLevelLayoutData.Description) + "\"></" + levelName + ">\r\n";
                    // Written with the float's default ToString and read back by float.TryParse in
                    // LoadLevelLayout.
                    data += "  <" + levelName + " string=\"TimeLimit\" dataType=\"FLOAT\" data=\"" + levelEdLevelLayoutData.TimeLimit + "\"></" + levelName + ">\r\n";
                    data += "  <" + levelName + " string=\"InitialCash\" dataType=\"INTEGER\" data=\"" + levelEdLevelLayoutData.Cash + "\"></" + levelName + ">\r\n";
                    data += "  <" + levelName + " string=\"EpingsToSave\" dataType=\"INTEGER\" data=\"" + levelEdLevelLayoutData.NumToSave + "\"></" + levelName + ">\r\n";
                    data += "  <" + levelName + " string=\"HudDeviceTypes\" dataType=\"INTEGER\" data=\"" + (int)levelEdLevelLayoutData.HudDeviceTypes + "\"></" + levelName + ">\r\n\r\n";
                    i++;
                }

                data += "</root>";  // make sure to clear beginning of line for xmlparser

                Byte[] info = new UTF8Encoding(true).GetBytes(data);
                fs.Write(info, 0, info.Length);
                fs.Close();

                // Only the campaign flag is cleared. Each record's HasChanged keeps its value.
                HasChanged = false;
            }
        }

        /// <summary>
        /// Swaps the level with its predecessor by reversing a two-item range. For example, with
        /// [A, B, C], moving C finds index 2, and Reverse(1, 2) gives [A, C, B]. A first item or a
        /// missing one (IndexOf returns -1) leaves the list as is, but the campaign is still marked
        /// changed.
        /// </summary>
        public void MoveLevelUp(LevelEdLevelLayoutData level)
        {
            HasChanged = true;

            int index = m_levelLayoutList.IndexOf(level);
            if (index > 0)
            {
                m_levelLayoutList.Reverse(index-1, 2);
            }
        }

        /// <summary>
        /// Reverse(index, 2) swaps the level with its successor. The last item or a missing one is
        /// left in place, and the flag is set regardless.
        /// </summary>
        public void MoveLevelDown(LevelEdLevelLayoutData level)
        {
            HasChanged = true;

            int index = m_levelLayoutList.IndexOf(level);
            if (index >= 0 && index < m_levelLayoutList.Count-1)
            {
                m_levelLayoutList.Reverse(index, 2);
            }
        }

        /// <summary>
        /// Removes only the first matching entry. The flag is set even when the level wasn't in the
        /// list.
        /// </summary>
        public void RemoveLevel(LevelEdLevelLayoutData level)
        {
            HasChanged = true;

            m_levelLayoutList.Remove(level);
        }

        /// <summary>
        /// A record marked new has its IsNew flag cleared and is appended. Otherwise it replaces
        /// the first entry whose current Title equals the record's PreviousTitle. For example, an
        /// entry titled "A" is replaced by an edited copy retitled "B", because that copy's
        /// PreviousTitle is "A". With no match nothing is changed, and in neither case is the
        /// campaign flag touched.
        /// </summary>
        public void UpdateLevel(LevelEdLevelLayoutData levelData)
        {
            if (levelData.IsNew)
            {
                levelData.SetIsNotNewLevel();
                m_levelLayoutList.Add(levelData);
                return;
            }

            for (int i = 0; i < m_levelLayoutList.Count; i++)
            {
                if (m_levelLayoutList[i].Title == levelData.PreviousTitle)
                {
                    m_levelLayoutList[i] = levelData;
                    return;
                }
            }
        }

        public void AddLevel(string filepath, string title, string description, float timeLimit, int cash, int numToSave, LevelLayout.LevelInformation.HudDeviceTypes hudDeviceTypes)
        {
            LevelEdLevelLayoutData levelEdLevelLayoutData = new LevelEdLevelLayoutData(filepath, title, description, timeLimit, cash, numToSave, hudDeviceTypes); 
            if (levelEdLevelLayoutData != null)
            {
                m_levelLayoutList.Add(levelEdLevelLayoutData);
            }
        }

        /// <summary>
        /// Appends the record exactly as given, without clearing IsNew or changing either dirty
        /// flag.
        /// </summary>
        public void AddLevel(LevelEdLevelLayoutData level)
        {
            m_levelLayoutList.Add(level);
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller's changes to it alter this layout
        /// directly without raising HasChanged.
        /// </summary>
        public List<LevelEdLevelLayoutData> GetLevelLayoutList()
        {
            return m_levelLayoutList;
        }

        /// <summary>
        /// Compares titles exactly and case-sensitively. With duplicate titles the earliest entry
        /// wins, and the method returns null when nothing matches.
        /// </summary>
        public LevelEdLevelLayoutData FindLevelLayoutByTitle(string title)
        {
            foreach(LevelEdLevelLayoutData levelData in m_levelLayoutList)
            {
                if (levelData.Title == title)
                {
                    return levelData;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as FindLevelLayoutByTitle, but it tests PreviousTitle, which matches a
        /// record's title as it was before its latest Title assignment.
        /// </summary>
        public LevelEdLevelLayoutData FindLevelLayoutByPrevTitle(string title)
        {
            foreach(LevelEdLevelLayoutData levelData in m_levelLayoutList)
            {
                if (levelData.PreviousTitle == title)
                {
                    return levelData;
                }
            }
            return null;
        }

        #endregion
    }
}
