/*
 * Reads the remote server address once from an XML config file beside the executable and exposes
 * it as a read-only static property. The static constructor runs Load on first use of the class.
 * Load picks the file through GetPathConfig, scans the applicationSettings setting nodes and
 * stores the REMOTESERVER value, with the last match winning.
 */
using System;
using System.IO;
using System.Xml;

namespace station
{
    internal static class Config
    {
        #region Var
        static Config()
        {
            // Load swallows any failure, so RemoteServer stays null when no file loads or no
            // REMOTESERVER setting exists.
            Load();
        }

        private static string GetPathConfig()
        {
            string config = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "config\\station.client.config");
            // The client config under the config folder wins. The executable's own config is the
            // fallback, even if it is absent too.
            if (!File.Exists(config)) config = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "station.exe.config");
            return config;
        }

        private static void Load()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(GetPathConfig());
                XmlNodeList nodes = doc.SelectNodes("/configuration/applicationSettings/station.Properties.Settings/setting");
                if (nodes != null)
                    foreach (XmlNode node in nodes)
                    {
                        XmlAttribute attr = node.Attributes.GetNamedItem("name") as XmlAttribute;
                        // The name match ignores case. The value is the text inside the setting's
                        // first child, and an empty first child yields localhost:9996.
                        if (attr != null && attr.Value.ToUpper() == "REMOTESERVER")
                            if (node.FirstChild != null && node.FirstChild.FirstChild != null)
                                _RemoteServer = node.FirstChild.FirstChild.Value;
                            else
                                _RemoteServer = "localhost:9996";

                    }
            }
            catch
            {
            }
        }

        private static string _RemoteServer;

        public static string RemoteServer { get { return _RemoteServer; } }
        #endregion
    }
}
