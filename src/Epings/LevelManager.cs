/*
 * Scans a directory tree for level layout files, builds a LevelLayout for each and files it under
 * the category that the layout reports, keeping at most twelve layouts per category. The lookup
 * methods walk every category in enum order and each layout in the order it was added. They ask
 * each layout in turn and return the first non-null answer, so when two layouts know the same
 * title or file, the earlier one wins. All loading happens in the constructor; no method here adds
 * layouts afterwards.
 */
using System.IO;

namespace Epings
{
    // A collection of levels, campaigns & level layouts available for a Profile
    public class LevelManager
    {
        /// <summary>
        /// Values index m_layoutList, so their order is also the order the lookups search in;
        /// CATEGORY_MAX only sizes the array and is not a valid bucket.
        /// </summary>
        public enum CATEGORY_TYPES
        {
            NONE,
            CATEGORY_TUTORIAL,
            CATEGORY_CUSTOM,
            CATEGORY_CAMPAIGN,
            CATEGORY_FREEFALL,
            CATEGORY_TIMETRIAL,
            CATEGORY_MAX
        };

        /// <summary>
        /// Passed to the constructor of every LevelLayout this manager builds.
        /// </summary>
        public const int MAX_LEVEL_COUNT = 12;
        /// <summary>
        /// Cap on layouts per category, enforced in AddLayout before a layout is loaded.
        /// </summary>
        public const int MAX_CAMPAIGN_COUNT = 12;

        /// <summary>
        /// One list per category, indexed by the enum value cast to int; NONE at index 0 is a real
        /// bucket like the others.
        /// </summary>
        private System.Collections.Generic.List<LevelLayout>[] m_layoutList = new System.Collections.Generic.List<LevelLayout>[(int)CATEGORY_TYPES.CATEGORY_MAX];
        
        public LevelManager(string path)
        {
            for (int i = 0; i < (int)CATEGORY_TYPES.CATEGORY_MAX; ++i)
            {
                // The lists must exist before the scan below, because AddLayout reads Count and
                // calls Add on them.
                m_layoutList[i] = new System.Collections.Generic.List<LevelLayout>();
            }

            SearchPathForLayouts(path);
        }

        public System.Collections.Generic.List<LevelLayout> GetLayoutForCategory(CATEGORY_TYPES type)
        {
            // Returns the manager's own list rather than a copy, so changes made by the caller
            // show up in later lookups; CATEGORY_MAX or any value outside the enum throws
            // IndexOutOfRangeException.
            return m_layoutList[(int)type];
        }

        public System.Collections.Generic.List<LevelLayout.LevelInformation> GetLevelsListForLayout(CATEGORY_TYPES type, int layout)
        {
            // An index at or past the end gives null instead of throwing; for example, a category
            // holding 3 layouts returns null for layout 3.
            if (m_layoutList[(int)type].Count > layout)
            {
                return m_layoutList[(int)type][layout].GetLevelsList();
            }

            return null;
        }

        public LevelLayout.LevelInformation GetLevelWithTitleAndFilename(string title, string levelFilepath)
        {
            // Stops at the first layout whose lookup returns non-null, so duplicates in later
            // layouts are never reached.
            for (int i = 0; i < (int)CATEGORY_TYPES.CATEGORY_MAX; ++i)
            {
                foreach (LevelLayout layout in m_layoutList[i])
                {
                    LevelLayout.LevelInformation levelInfo = layout.GetLevelInfoFromTitleAndFilepath(title, levelFilepath);

                    if (levelInfo != null)
                        return levelInfo;
                }
            }

            return null;
        }

        public string GetLevelTitleByFilename(string levelFilepath)
        {
            for (int i = 0; i < (int)CATEGORY_TYPES.CATEGORY_MAX; ++i)
            {
                foreach (LevelLayout layout in m_layoutList[i])
                {
                    // The string returned here is handed back as the title; null means this layout
                    // has no match, so the search moves on to the next one.
                    string title = layout.GetLevelInfoFromFilepath(levelFilepath);

                    if (title != null)
                        return title;
                }
            }

            return null;
        }

        public string GetLevelFilenameByTitle(string title)
        {
            for (int i = 0; i < (int)CATEGORY_TYPES.CATEGORY_MAX; ++i)
            {
                foreach (LevelLayout layout in m_layoutList[i])
                {
                    // Null means this layout has no level with that title; the first non-null
                    // result is returned unchanged.
                    string filepath = layout.GetLevelInfoFromTitle(title);

                    if (filepath != null)
                        return filepath;
                }
            }

            return null;
        }

        public string GetNextLevelFilenameByTitle(string title)
        {
            for (int i = 0; i < (int)CATEGORY_TYPES.CATEGORY_MAX; ++i)
            {
                foreach (LevelLayout layout in m_layoutList[i])
                {
                    // The result only tests which layout holds the title; the neighbour is then
                    // taken from that same layout.
                    string check = layout.GetLevelInfoFromTitle(title);

                    if (check != null)
                    {
                        // Returns from the first layout that knows the title even when that layout
                        // yields null, so later layouts are never asked.
                        return layout.GetNextLevelInfoFromTitle(title);
                    }
                }
            }

            return null;
        }

        public string GetPreviousLevelFilenameByTitle(string title)
        {
            for (int i = 0; i < (int)CATEGORY_TYPES.CATEGORY_MAX; ++i)
            {
                foreach (LevelLayout layout in m_layoutList[i])
                {
                    string check = layout.GetLevelInfoFromTitle(title);

                    if (check != null)
                    {
                        // Same pattern as GetNextLevelFilenameByTitle, asking the matching layout
                        // for the preceding entry instead.
                        return layout.GetPrevLevelInfoFromTitle(title);
                    }
                }
            }

            return null;
        }

        public string GetNextLevelTitleByFilename(string levelFilepath)
        {
            for (int i = 0; i < (int)CATEGORY_TYPES.CATEGORY_MAX; ++i)
            {
                foreach (LevelLayout layout in m_layoutList[i])
                {
                    string title = layout.GetLevelInfoFromFilepath(levelFilepath);

                    if (title != null)
                    {
                        // The neighbour comes only from the layout that matched the file, and its
                        // answer, null included, ends the search.
                        return layout.GetNextLevelInfoFromFilepath(levelFilepath);
                    }
                }
            }

            return null;
        }

        public string GetPreviousLevelTitleByFilename(string levelFilepath)
        {
            for (int i = 0; i < (int)CATEGORY_TYPES.CATEGORY_MAX; ++i)
            {
                foreach (LevelLayout layout in m_layoutList[i])
                {
                    string title = layout.GetLevelInfoFromFilepath(levelFilepath);

                    if (title != null)
                    {
                        return layout.GetPrevLevelInfoFromFilepath(levelFilepath);
                    }
                }
            }

            return null;
        }

        private void SearchPathForLayouts(string path)
        {
                // The search pattern comes from the string table under that key, and
                // SearchOption.AllDirectories makes the search descend into every subfolder; if
                // Directory.GetFiles throws, the exception leaves the constructor.
                string[] matchingFiles = Directory.GetFiles(path, Core.StringHelper.Get("LevelManagerLevelLayoutPattern"), SearchOption.AllDirectories);
                // Files are added in the order GetFiles returns them, which decides which layouts
                // are kept once a category reaches MAX_CAMPAIGN_COUNT.
                foreach (string filepath in matchingFiles)
                {
                    // NOTE: no callbacks
                    AddLayout(filepath, null, null);
                }
        }

        private void AddLayout(string filepath, LevelLayout.LevelLayoutLoadedCallback loadedCallback, LevelLayout.LevelAddedCallback addedCallback)
        {
            // The layout is built from the file with the per-layout level count and the optional
            // loaded callback.
            LevelLayout layout = new LevelLayout(filepath, MAX_LEVEL_COUNT, loadedCallback);

            if (layout != null)
            {
                AddLayout(layout, addedCallback);
            }
        }

        private void AddLayout(LevelLayout data, LevelLayout.LevelAddedCallback addedCallback)
        {
            // A category holds at most MAX_CAMPAIGN_COUNT layouts; more are dropped silently.
            if (m_layoutList[(int)data.GetCampaignType()].Count >= MAX_CAMPAIGN_COUNT)
                return;

            // LevelLayout class handles loading level data
            data.LoadLevels(addedCallback);
            // LoadLevels runs before the layout is listed, and a layout turned away by the cap
            // above is never loaded at all.
            m_layoutList[(int)data.GetCampaignType()].Add(data);
        }
    }
}
