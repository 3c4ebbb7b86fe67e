using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Epings
{
    /// <summary>
    /// The player's high scores, stored with the .NET binary serializer in the game's data folder.
    /// Scores are kept only while high scores are accepted (the tutorial campaign).
    /// </summary>
    public class PlayerHighScoresList
    {
        private static PlayerHighScoresList m_classInstance;
        private const string mSerializationFile = "highScores.eph";
        private bool m_acceptHighScores;

        public PlayerHighScoresList()
        {
            HighScoreList = new List<PlayerHighScore>();
        }

        public static PlayerHighScoresList Instance
        {
            get
            {
                if (m_classInstance == null)
                {
                    m_classInstance = new PlayerHighScoresList();
                }
                return m_classInstance;
            }
        }

        public List<PlayerHighScore> HighScoreList
        {
            get;
            private set;
        }

        public void SetAcceptHighScores()
        {
            m_acceptHighScores = true;
        }

        public void SetRejectHighScores()
        {
            m_acceptHighScores = false;
        }

        /// <summary>
        /// Writes the list only while high scores are accepted; a failure leaves the old file.
        /// </summary>
        public void Serialize()
        {
            if (!m_acceptHighScores)
            {
                return;
            }
            try
            {
                using (FileStream file = new FileStream(GetPath(), FileMode.Create))
                {
                    new BinaryFormatter().Serialize(file, HighScoreList);
                }
            }
            catch (System.Exception)
            {
                // Do nothing - don't crash if the user does not have permissions.
            }
        }

        /// <summary>
        /// A missing or unreadable file leaves the list as it is.
        /// </summary>
        public void Deserialize()
        {
            try
            {
                using (FileStream file = new FileStream(GetPath(), FileMode.Open))
                {
                    HighScoreList = (List<PlayerHighScore>)new BinaryFormatter().Deserialize(file);
                }
            }
            catch (System.Exception)
            {
                // Do nothing - don't crash on a missing or corrupt scores file.
            }
        }

        private static string GetPath()
        {
            return Path.Combine(Core.FolderHelper.GetLocalAppDataEpingsFolder(), mSerializationFile);
        }
    }
}
