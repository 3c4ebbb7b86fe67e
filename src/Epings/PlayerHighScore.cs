/*
 * Serializable record of a player's running totals, with a formatter that shows play time as
 * minutes and seconds.
 */
using System;

namespace Epings
{
    [Serializable]
    public class PlayerHighScore
    {
        public string Name { get; set; }
        public Int32 TotalCash { get; set; }
        public float TotalTime { get; set; }
        public Int32 TotalEpingsSaved { get; set; }
        public Int32 TotalEpingsDied { get; set; }
        public Int32 TotalEpingsDropped { get; set; }

        
        public PlayerHighScore()
        {
            Name = string.Empty;
            TotalCash = 0;
            TotalTime = 0.0f;
            TotalEpingsSaved = 0;
            TotalEpingsDied = 0;
        }

        /// <summary>
        /// TotalEpingsDropped is not a parameter, so it keeps its default of 0 here.
        /// </summary>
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
            // Gives the whole seconds left after full minutes: 125.7 truncates to 125, which gives
            // 2 minutes and 5 seconds, shown as "2:05".
            int seconds = (int)TotalTime - ((int)TotalTime / 60) * 60;
            int minutes = (int)TotalTime / 60;
            return minutes + ":" + ((seconds < 10) ? "0" + seconds : seconds.ToString());
        }
    }
}
