/*
 * Points the user's local application data at a new temporary folder and copies the repository's
 * data/ tree into the Epings folder there. The copy happens once per process, and every later call
 * returns the same folder.
 */
using System;
using System.IO;
using Epings.Core;

namespace Epings.Tests
{
    /// <summary>
    /// Installs the repository's data/ into a fresh game data folder, as the start command does,
    /// by pointing the user's local application data (XDG_DATA_HOME) at a temporary folder.
    /// </summary>
    static class GameData
    {
        /// <summary>
        /// Null until the first Install; it then holds the installed data folder.
        /// </summary>
        static string s_folder;

        public static string Install()
        {
            if (s_folder == null)
            {
                string home = Path.Combine(Path.GetTempPath(), "epings-tests-" + Guid.NewGuid().ToString("N"));
                // This must come before the folder is read on the next line, or the copy would
                // target the real user folder.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
                s_folder = FolderHelper.GetLocalAppDataEpingsFolder();
                Copy(Path.Combine(RepositoryRoot(), "data"), s_folder);
            }
            return s_folder;
        }

        public static string RepositoryRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "data")))
            {
                // BaseDirectory ends in a separator, so without TrimEnd, GetDirectoryName of
                // "/r/tests/bin/" gives "/r/tests/bin" instead of "/r/tests".
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                // Overwriting lets a copy into a folder that already has the files succeed.
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                // Recursion copies subfolders such as lvls.
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }
    }
}
