/*
 * Reads a campaign layout file and holds one record per level, with lookups across the ordered
 * level list. The constructor parses only the campaign header and fires the loaded callback. A
 * later call to LoadLevels reads the per-level entries from the same parser, which keeps the
 * document open between the two steps. Each nested LevelInformation stores one level's settings
 * and lazily builds its preview thumbnail from the level file. Neighbour lookups walk the list in
 * file order, so list order decides what counts as next and previous.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Fenlenia;
using System.Drawing;
using System.Drawing.Imaging;
using Epings.Core;

namespace Epings
{
    public class LevelLayout
    {
        public delegate void LevelLayoutLoadedCallback(String name, String desc);
        public delegate void LevelAddedCallback(String name, String desc, float timeLimit, int initialCash);

        /// <summary>
        /// Holds the settings for one level as read from the layout, plus a thumbnail that is built
        /// on first request and then cached.
        /// </summary>
        public class LevelInformation
        {
            private String m_levelName;
            private String m_levelDesc;
            private String m_levelFilepath;
            private float m_timeLimit;
            private int m_levelNumber;
            private int m_levelCash;
            private int m_levelRequiredEpings;
            private Bitmap m_levelThumb;
            private LevelData m_levelData;
            private bool m_failed;

            /// <summary>
            /// Flags for the HUD devices a level offers. None takes bit 0 so that Delete starts at
            /// bit 1. All combines bits 1 to 10 (value 2046) and leaves out None.
            /// </summary>
            public enum HudDeviceTypes
            {
                All = (Delete | Restart | RotatorLeft | RotatorLeftFast | RotatorRight | RotatorRightFast | GravityField | GravityFieldStrong | AntiMissileTurret | AntiMissileTurretStrong),
                Delete = (1 << 1),
                None = (1 << 0),

                Restart = (1 << 2),
                RotatorLeft = (1 << 3),
                RotatorLeftFast = (1 << 4),
                RotatorRight = (1 << 5),
                RotatorRightFast = (1 << 6),

                GravityField = (1 << 7),
                GravityFieldStrong = (1 << 8),

                AntiMissileTurret = (1 << 9),
                AntiMissileTurretStrong = (1 << 10)
            }

            HudDeviceTypes _hudDeviceTypes = HudDeviceTypes.None;

            public LevelInformation(String levelName, String levelDesc, String levelFilepath, int levelNumber, float timeLimit, int initialCash, int requiredEpings, HudDeviceTypes hudDeviceTypes)
            {
                m_levelName = levelName;
                m_levelDesc = levelDesc;
                m_levelFilepath = levelFilepath;
                m_levelNumber = levelNumber;
                m_timeLimit = timeLimit;
                m_levelCash = initialCash;
                m_levelRequiredEpings = requiredEpings;
                _hudDeviceTypes = hudDeviceTypes;
            }

            /// <summary>
            /// Builds the thumbnail only while m_levelThumb is null, so load work and any failure
            /// happen once and the result is reused. On success the 800x600 placeholder is disposed
            /// and replaced by the loaded level's own thumbnail. If either LoadLevel or InitLevel
            /// returns false, the placeholder is kept and the "could not be loaded" text is drawn
            /// onto it. Failed() reports the outcome of that single attempt.
            /// </summary>
            public Bitmap GetLevelThumbnail(CVerletSystemBase physicsSystem, float deltaTime)
            {
                if (m_levelThumb == null)
                {
                    m_levelThumb = new Bitmap(800, 600);
                    // The flag is reset here, so Failed() reflects only the latest build attempt.
                    m_failed = false;

                    m_levelData = new LevelData(physicsSystem);

                    if (m_levelData.LoadLevel(m_levelFilepath, true))
                    {

                        if (m_levelData.InitLevel(m_levelFilepath, true))
                        {
                            m_levelThumb.Dispose();
                            m_levelThumb = m_levelData.m_levelThumbnail;
                        }
                        else
                        {
                            m_failed = true;
                        }
                    }
                    else
                    {
                        m_failed = true;
                    }

                    if (m_failed == true)
                    {
                        Graphics g = Graphics.FromImage(m_levelThumb);
                        // The render utility's font is saved and then restored, so switching to
                        // Arial 32 for this message doesn't change the font other drawing code
                        // uses.
                        CFenleniaRenderUtil.SaveFontState();
                        CFenleniaRenderUtil.SetTextFont("Arial", 32);
                        CFenleniaRenderUtil.DrawString(g, new CPointBase(MainForm.GetCorrectedPositionX(150), MainForm.GetCorrectedPositionY(250)), StringHelper.Get("LevelLayoutLevelCouldNotBeLoadedMessage"));
                        CFenleniaRenderUtil.RestoreFontState();
                        g.Dispose();
                    }
                }

                return m_levelThumb;
            }

            public String GetLevelName()
            {
                return m_levelName;
            }

            public String GetLevelDesc()
            {
                return m_levelDesc;
            }

            public String GetLevelFilepath()
            {
                return m_levelFilepath;
            }

            public int GetLevelNumber()
            {
                return m_levelNumber;
            }

            public float GetTimeLimit()
            {
                return m_timeLimit;
            }

            public int GetLevelInitialCash()
            {
                return m_levelCash;
            }

            public int GetLevelRequiredEpings()
            {
                return m_levelRequiredEpings;
            }

            public HudDeviceTypes GetLevelHudDeviceTypes()
            {
                return _hudDeviceTypes;
            }

            public bool Failed()
            {
                return m_failed;
            }

            /// <summary>
            /// The lock state is not cached. Each call asks the PlayerInteraction singleton using
            /// the level's file path.
            /// </summary>
            public bool GetLevelLocked()
            {
                return PlayerInteraction.Instance.IsLevelLocked(m_levelFilepath);
            }
        }

        private String m_layoutFilepath;
        private String m_campaignName;
        private String m_campaignDesc;
        private int m_levelCount;
        private LevelManager.CATEGORY_TYPES m_campaignType;
        /// <summary>
        /// Levels in file order (Level0, Level1, ...). The next/previous lookups depend on this
        /// order.
        /// </summary>
        private List<LevelInformation> m_levelsList;
        private LevelLayoutLoadedCallback m_levelLayoutLoadedCallback;
        private LevelAddedCallback m_levelAddedCallback;
        private XMLParser m_parser;

        /// <summary>
        /// Only the campaign header is loaded here. The level entries stay unread until LoadLevels
        /// is called.
        /// </summary>
        public LevelLayout(String layoutFile, int maxLevelCount, LevelLayoutLoadedCallback loadedCallback)
        {
            m_layoutFilepath = layoutFile;
            m_levelLayoutLoadedCallback = loadedCallback;
            m_parser = new XMLParser();
            m_levelsList = new List<LevelInformation>();
            LoadFile(layoutFile, maxLevelCount);
        }

        /// <summary>
        /// Linear scan that returns the first level matching both title and path, or null if none
        /// matches.
        /// </summary>
        public LevelInformation GetLevelInfoFromTitleAndFilepath(String title, String filepath)
        {
            foreach (LevelInformation levelInfo in m_levelsList)
            {
                if (levelInfo.GetLevelName() == title && levelInfo.GetLevelFilepath() == filepath)
                {
                    return levelInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a title to its file path. The first match wins, and null is returned when no title
        /// matches.
        /// </summary>
        public String GetLevelInfoFromTitle(String title)
        {
            foreach (LevelInformation levelInfo in m_levelsList)
            {
                if (levelInfo.GetLevelName() == title)
                {
                    return levelInfo.GetLevelFilepath();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the path of the level after the first title match. The result is null when the
        /// match is the last level or the title is absent. For example, with titles A, B, C,
        /// passing "B" gives C's path and passing "C" gives null.
        /// </summary>
        public String GetNextLevelInfoFromTitle(String title)
        {
            bool found = false;

            foreach (LevelInformation levelInfo in m_levelsList)
            {
                if (found == true)
                {
                    return levelInfo.GetLevelFilepath();
                }

                if (levelInfo.GetLevelName() == title)
                {
                    found = true;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the path of the level before the first title match. The result is null for the
        /// first level, because prevFilepath is still null there, and also when the title is
        /// absent.
        /// </summary>
        public String GetPrevLevelInfoFromTitle(String title)
        {
            String prevFilepath = null;

            foreach (LevelInformation levelInfo in m_levelsList)
            {
                if (levelInfo.GetLevelName() == title)
                {
                    return prevFilepath;
                }

                prevFilepath = levelInfo.GetLevelFilepath();
            }
            return null;
        }

        /// <summary>
        /// The reverse of the title lookups: maps a file path to its level name.
        /// </summary>
        public String GetLevelInfoFromFilepath(String filepath)
        {
            foreach (LevelInformation levelInfo in m_levelsList)
            {
                if (levelInfo.GetLevelFilepath() == filepath)
                {
                    return levelInfo.GetLevelName();
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk as GetNextLevelInfoFromTitle, but keyed by path and returning the following
        /// level's name.
        /// </summary>
        public String GetNextLevelInfoFromFilepath(String filepath)
        {
            bool found = false;

            foreach (LevelInformation levelInfo in m_levelsList)
            {
                if (found == true)
                {
                    return levelInfo.GetLevelName();
                }

                if (levelInfo.GetLevelFilepath() == filepath)
                {
                    found = true;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the name of the level before the matching path. The result is null for the first
        /// level or for an unknown path.
        /// </summary>
        public String GetPrevLevelInfoFromFilepath(String filepath)
        {
            String prevName = null;

            foreach (LevelInformation levelInfo in m_levelsList)
            {
                if (levelInfo.GetLevelFilepath() == filepath)
                {
                    return prevName;
                }

                prevName = levelInfo.GetLevelName();
            }
            return null;
        }

        public String GetLayoutFilepath()
        {
            return m_layoutFilepath;
        }

        public String GetCampaignName()
        {
            return m_campaignName;
        }

        public String GetCampaignDesc()
        {
            return m_campaignDesc;
        }

        public LevelManager.CATEGORY_TYPES GetCampaignType()
        {
            return m_campaignType;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see, and can change, the layout's
        /// own entries.
        /// </summary>
        public List<LevelInformation> GetLevelsList()
        {
            return m_levelsList;
        }

        /// <summary>
        /// If the document fails to load, this returns early: the header fields keep their
        /// defaults, the callback never fires, and m_levelCount stays 0, so a later LoadLevels adds
        /// nothing.
        /// </summary>
        private void LoadFile(String layoutFile, int maxLevelCount)
        {
            if (m_parser.LoadXMLDocument(layoutFile, false) == false)
            {
                return;
            }

            if (m_levelsList != null)
            {
                m_levelsList.Clear();
            }

            m_campaignName = (String)m_parser.GetDataByNameForObject("LevelLayout", "CampaignName");
            m_campaignDesc = (String)m_parser.GetDataByNameForObject("LevelLayout", "CampaignDesc");
            // The casts unbox the parser's object results. The values for NumLevels and
            // CampaignType must arrive as boxed ints, or the cast throws InvalidCastException.
            m_levelCount = (int)m_parser.GetDataByNameForObject("LevelLayout", "NumLevels");
            m_campaignType = (LevelManager.CATEGORY_TYPES)m_parser.GetDataByNameForObject("LevelLayout", "CampaignType");

            if (m_levelLayoutLoadedCallback != null)
            {
                m_levelLayoutLoadedCallback(m_campaignName, m_campaignDesc);
            }
        }

        /// <summary>
        /// Reads the entries tagged Level0 through Level{m_levelCount-1} and appends them in that
        /// order. The loop index becomes each level's number. The list is not cleared here, so each
        /// call appends another full set of levels.
        /// </summary>
        public void LoadLevels(LevelAddedCallback addedCallback)
        {
            m_levelAddedCallback = addedCallback;

            for (int i = 0; i < m_levelCount; i++)
            {
                String levelTag = "Level" + i.ToString();

                String levelFilepath = (String)m_parser.GetDataByNameForObject(levelTag, "Filename");
                String levelName = (String)m_parser.GetDataByNameForObject(levelTag, "Title");
                String levelDesc = (String)m_parser.GetDataByNameForObject(levelTag, "Description");
                // Unboxing requires exact types, so TimeLimit must be parsed as a float and
                // InitialCash and EpingsToSave as ints.
                float timeLimit = (float)m_parser.GetDataByNameForObject(levelTag, "TimeLimit");
                int initialCash = (int)m_parser.GetDataByNameForObject(levelTag, "InitialCash");
                int epingsToSave = (int)m_parser.GetDataByNameForObject(levelTag, "EpingsToSave");
                // The parsed value goes through ToString and Enum.Parse, so either a number or
                // comma-separated flag names are accepted. For example, "Delete, Restart" gives
                // 2|4 = 6.
                LevelInformation.HudDeviceTypes hudDeviceTypes = (LevelInformation.HudDeviceTypes)Enum.Parse(typeof(LevelInformation.HudDeviceTypes), m_parser.GetDataByNameForObject(levelTag, "HudDeviceTypes").ToString());

                // A stored value of 0 matches no named flag. It is mapped to None (value 1) so
                // every level carries a defined flag.
                if (hudDeviceTypes == 0)
                {
                    hudDeviceTypes = LevelInformation.HudDeviceTypes.None;
                }

                AddLevel(levelName, levelDesc, levelFilepath, i, timeLimit, initialCash, epingsToSave, hudDeviceTypes);

            }
        }

        /// <summary>
        /// The added callback fires before the level joins the list. Code inside the callback
        /// therefore won't find the new level through the lookups.
        /// </summary>
        private void AddLevel(String levelName, String levelDesc, String levelFilepath, int levelNumber, float timeLimit, int initialCash, int requiredEpings, LevelInformation.HudDeviceTypes hudDeviceTypes)
        {
            LevelInformation levelInfo = new LevelLayout.LevelInformation(levelName, levelDesc, levelFilepath, levelNumber, timeLimit, initialCash, requiredEpings, hudDeviceTypes);

            if (m_levelAddedCallback != null)
            {
                m_levelAddedCallback(levelName, levelDesc, timeLimit, initialCash);
            }

            if (levelInfo != null)
            {
                m_levelsList.Add(levelInfo);
            }
        }
    }
}
