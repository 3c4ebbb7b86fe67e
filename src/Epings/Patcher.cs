using System;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Web.Script.Serialization;

namespace Epings
{
    /// <summary>
    /// The game's client for the update service, whose address is the UpdateServiceUrl setting of
    /// the program's configuration. The service serves version.json (a VersionUpdate),
    /// levelsets.json (a LevelsetUpdate) and the details page. When it cannot be reached there is
    /// no update.
    /// </summary>
    public class Patcher
    {
        public static VersionUpdate VersionUpdate { get; private set; }
        public static LevelsetUpdate LevelsetUpdate { get; private set; }

        /// <summary>
        /// True when the service announces a version newer than the running assembly's.
        /// </summary>
        public static bool CheckNewUpdate()
        {
            VersionUpdate = RequestDocument<VersionUpdate>("version.json");
            return VersionUpdate != null && !String.IsNullOrEmpty(VersionUpdate.upgradeVersion)
                && new Version(VersionUpdate.upgradeVersion) > Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// True when the service announces new levelsets.
        /// </summary>
        public static bool CheckNewLevels()
        {
            LevelsetUpdate = RequestDocument<LevelsetUpdate>("levelsets.json");
            return LevelsetUpdate != null && LevelsetUpdate.updateAvailable;
        }

        /// <summary>
        /// The HTML of the details page for a listing or post such as "p=42"; empty when the
        /// service cannot be reached.
        /// </summary>
        public static string RequestDetailsFromWebsite(string listingOrPost)
        {
            return Request("details.html?" + listingOrPost) ?? string.Empty;
        }

        /// <summary>
        /// Opens the address with the desktop's browser. Mono's shell execute does not hand
        /// addresses on to the desktop, so there xdg-open is started directly.
        /// </summary>
        public static void OpenUrlInNewProcess(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                Process.Start(url);
            }
            else
            {
                Process.Start("xdg-open", "\"" + url + "\"");
            }
        }

        private static T RequestDocument<T>(string document) where T : class
        {
            string json = Request(document);
            return json == null ? null : new JavaScriptSerializer().Deserialize<T>(json);
        }

        private static string Request(string document)
        {
            string serviceUrl = ConfigurationManager.AppSettings["UpdateServiceUrl"];
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = System.Text.Encoding.UTF8;
                    return client.DownloadString(new Uri(new Uri(serviceUrl), document));
                }
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
