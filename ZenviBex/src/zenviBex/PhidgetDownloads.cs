using System;
using System.Net;
using Newtonsoft.Json;
using Phidget22;
using PhidgetDownloads;

namespace PhidgetDownloads
{
    /// <summary>
    /// One download of the maker's site. Field names match the JSON of the version files.
    /// </summary>
    public class PhidgetDownloadVersionInfoItem
    {
        // "<major>.<minor>.<build>-<yyyymmdd>": the last nine characters are the date.
        public string version;
        public string file;
        public string url;
    }
}

namespace zenviBex
{
    /// <summary>
    /// Reads the version files in downloads/ of the maker's site, whose address is the
    /// downloadsBaseUrl setting.
    /// </summary>
    public class PhidgetDownloads
    {
        public class PhidgetDownloadVersionInfo
        {
            public PhidgetDownloadVersionInfoItem latest;
        }

        // A relative url in the file is taken relative to the file, so a copy of the site works
        // from any folder.
        static PhidgetDownloadVersionInfo getVersions(string fileName)
        {
            Uri uri = new Uri(new Uri(Properties.Settings.Default.downloadsBaseUrl), "downloads/" + fileName);
            using (WebClient wc = new WebClient())
            {
                PhidgetDownloadVersionInfo info = JsonConvert.DeserializeObject<PhidgetDownloadVersionInfo>(wc.DownloadString(uri));
                info.latest.url = new Uri(uri, info.latest.url).AbsoluteUri;
                return info;
            }
        }

        public static PhidgetDownloadVersionInfo getHUB5000Versions()
        {
            return getVersions("hub5000.json");
        }

        public static PhidgetDownloadVersionInfo getLibraryVersions()
        {
            return getVersions("phidget22.json");
        }

        /// <summary>
        /// Drops the date suffix, so "1.4.2-20230105" gives 1.4.2.
        /// </summary>
        public static Version parseVersion(string version)
        {
            return new Version(version.Substring(0, version.Length - 9));
        }

        public static bool IsLibraryOutOfDate()
        {
            return parseVersion(getLibraryVersions().latest.version) > new Version(Phidget.LibraryVersion);
        }
    }
}
