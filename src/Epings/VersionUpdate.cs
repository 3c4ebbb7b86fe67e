/*
 * A plain data holder for an available upgrade: its version, text, and details and download URLs.
 */
namespace Epings
{
    public class VersionUpdate
    {
        public string upgradeVersion { get; set; }
        public string upgradeText { get; set; }
        public string upgradeMoreDetailsUrl { get; set; }
        public string upgradeDownloadUrl { get; set; }

    }
}
