/*
 * Carries an update check's result: a flag, a text and a list of levelsets.
 */
namespace Epings
{
    using Epings.Core;
    using System.Collections.Generic;

    public class LevelsetUpdate
    {
        public bool updateAvailable { get; set; }

        public string updateText { get; set; }

        public List<Levelset> levelsets { get; set; }

        /// <summary>
        /// Returns a heading paragraph only when the flag is set and the list is non-empty;
        /// levelsets is read only when the flag is set.
        /// </summary>
        public override string ToString()
        {
            string message = string.Empty;
            if (updateAvailable && levelsets.Count > 0)
            {
                message = "<p>The following official levelsets are available:</p>";
                foreach (Levelset levelset in levelsets)
                {
                }
            }
            else
            {
                message = string.Empty;
            }
            return message;
        }
    }
}
