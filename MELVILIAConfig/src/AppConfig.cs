/*
 * Loads a MELVILIA configuration section and answers XPath queries against it. The section comes
 * either from the application config through ConfigurationManager or from a separate XML file. The
 * constructors set prCfg once, and the GetValue and GetNode overloads then look up paths relative
 * to that node. When no section was found, those lookups return empty results instead of throwing.
 * The interfaces file name and the application culture are static, so all instances share them.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MELVILIA.Config
{
    public class AppConfig
    {
        private static string _IfacesConfig;
        private static CultureInfo _AppCulture;
        private readonly object lockObject = new object();
        /// <summary>
        /// Root of the MELVILIA section that every query starts from; it stays null when no section
        /// is found.
        /// </summary>
        private readonly XmlNode prCfg;

        public AppConfig()
        {
            // If the section handler returns anything other than an XmlNode, the as cast leaves
            // prCfg null.
            prCfg = ConfigurationManager.GetSection("MELVILIA") as XmlNode;
        }

        public AppConfig(string filename)
            : this(filename, false)
        {

        }

        public AppConfig(string filename, bool isFullPath)
        {
            XmlDocument doc = new XmlDocument();

            // A relative name is resolved against the application base directory, so "app.xml" is
            // read from BaseDirectory\app.xml.
            if (isFullPath)
                XmlUtils.Load(doc, filename);
            else
                XmlUtils.Load(doc,
                              Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                           filename));

            // A standalone file may have MELVILIA as its root; otherwise the section is looked for
            // under a configuration root, as in an app config file.
            prCfg = doc.SelectSingleNode("MELVILIA");
            if (prCfg == null)
            {
                prCfg = doc.SelectSingleNode("//configuration/MELVILIA");
            }
        }

        public static string IFacesConfigFile
        {
            get
            {
                // A null or empty value falls back to "ifaces.config".
                if (_IfacesConfig == null || _IfacesConfig == "")
                {
                    return "ifaces.config";
                }
                else
                {
                    return _IfacesConfig;
                }
            }
            set { _IfacesConfig = value; }
        }

        /// <summary>
        /// Повертаэ культуру програми
        /// </summary>
        public CultureInfo AppCulture
        {
            get
            {
                // The culture is created once, on the first read, and then reused by every
                // instance.
                if (_AppCulture == null)
                {
                    lock (lockObject)
                    {
                        if (_AppCulture == null)
                        {
                            _AppCulture = new CultureInfo("uk-UA");
                        }
                    }
                }
                return _AppCulture;
            }
        }


        public string GetValue(string path, string attribute)
        {
            if (prCfg == null)
            {
                return "";
            }

            // Paths are relative to the section, so "db" matches direct db children of MELVILIA.
            XmlNodeList Nodes = prCfg.SelectNodes(path);
            if (Nodes != null && Nodes.Count > 0)
                try
                {
                    // Only the first matching node is read; a missing attribute throws and is
                    // caught, giving "".
                    return Nodes[0].Attributes[attribute].Value;
                }
                catch
                {
                    return "";
                }

            return "";
        }

        public XmlNode[] GetNode(string path, string attribute, string val)
        {
            XmlNodeList Nodes = prCfg?.SelectNodes(path);
            var NodeList = new ArrayList();
            if (Nodes != null && Nodes.Count > 0)
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    // Nodes without the attribute are skipped, and the value must match exactly,
                    // case-sensitively.
                    if (Nodes[i].Attributes[attribute] != null
                        && Nodes[i].Attributes[attribute].Value == val)
                    {
                        NodeList.Add(Nodes[i]);
                    }
                }

                // Matches are copied in document order into a typed array.
                var Result = new XmlNode[NodeList.Count];
                for (int i = 0; i < NodeList.Count; i++)
                {
                    Result[i] = NodeList[i] as XmlNode;
                }

                return Result;
            }

            return new XmlNode[] { };
        }

        public XmlNodeList GetNode(string path)
        {
            // Without a section, returns the empty child list of a new document rather than null.
            return prCfg?.SelectNodes(path) ?? new XmlDocument().ChildNodes;
        }



    }
}
