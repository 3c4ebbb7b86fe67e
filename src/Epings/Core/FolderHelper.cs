using System;
using System.IO;

namespace Epings.Core
{
    /// <summary>
    /// Where the game's data lives: the Epings folder under the user's local application data,
    /// which the installer fills. Level paths such as ./lvls/levelMainMenu.elf are relative to it.
    /// </summary>
    public class FolderHelper
    {
        public static string GetLocalAppDataEpingsFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Epings");
        }

        public static string GetLevelsFolder()
        {
            return Path.Combine(GetLocalAppDataEpingsFolder(), "lvls");
        }
    }
}
