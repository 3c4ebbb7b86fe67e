using System;

namespace Epings
{
    /// <summary>
    /// Marked Serializable so scores can be stored with the .NET binary serializer.
    /// </summary>
    [global::System.Serializable]
    public class PlayerHighScore
    {
        public string Name { get; set; }
        public Int32 TotalCash { get; set; }
        public float TotalTime { get; set; }
        public Int32 TotalEpingsSaved { get; set; }
        public Int32 TotalEpingsDied { get; set; }
        public Int32 TotalEpingsDropped { get; set; }

        
        /// <summary>
        /// TotalEpingsDropped is left at its default of 0 by both constructors.
        /// </summary>
        public PlayerHighScore()
        {
            Name = string.Empty;
            TotalCash = 0;
            TotalTime = 0.0f;
            TotalEpingsSaved = 0;
            TotalEpingsDied = 0;
        }

        public PlayerHighScore(string name, int totalCash, float totalTime, int totalEpingsSaved, int totalEpingsDied)
        {
            Name = name;
            TotalCash = totalCash;
            TotalTime = totalTime;
            TotalEpingsSaved = totalEpingsSaved;
            TotalEpingsDied = totalEpingsDied;
        }

        public string GetTotalTime()
        {
            string tmpTime = string.Empty;
            // Fractions of a second are truncated. For example, 125.7 becomes 125, which gives 2
            // minutes and 5 seconds, shown as "2:05".
            int tmp_secs = (int)((int)TotalTime - ((int)TotalTime / 60) * 60);
            int tmp_mins = (int)TotalTime / 60;
            // Seconds are zero-padded to two digits, but minutes are not, so 600 seconds shows as
            // "10:00".
            tmpTime = string.Empty + tmp_mins + ":" + string.Empty + ((tmp_secs < 10) ? "0" + tmp_secs : string.Empty + tmp_secs);

            return tmpTime;
        }
    }
}
