/*
 * Loads a client XML config file from the config folder under the application base directory and
 * answers XPath queries relative to its MELVILIA element. When the file is absent, the root stays
 * null and both lookups return empty results instead of throwing.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace MELVILIA.Config
{
    /// <summary>
    /// 读取配置文件
    /// </summary>
    public class ClientConfig
    {
        private readonly XmlNode _prCfg;

        /// <summary>
        /// 初始化配置文件
        /// </summary>
        public ClientConfig()
        {
            var doc = new XmlDocument();
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config\\MELVILIA.AppServer.client.config");
            if (File.Exists(path) == false)
            {
                // Leaving _prCfg null here is what makes both GetNode overloads return empty
                // collections.
                return;
            }

            doc.Load(path);
            _prCfg = doc.SelectSingleNode("//MELVILIA");
        }

        public XmlNode[] GetNode(string path, string attribute, string val)
        {
            var result = _prCfg?.SelectNodes(path);
            var arr = new ArrayList();
            if (result != null && result.Count > 0){
                for (var i = 0; i < result.Count; i++)
                {
                    var node = result[i];
                    // Nodes lacking the attribute are skipped, and matching uses exact,
                    // case-sensitive string equality.
                    if (node.Attributes[attribute] != null && node.Attributes[attribute].Value == val)
                    {
                        arr.Add(node);
                    }
                }

                // Copies the matches into a typed array, keeping the order SelectNodes returned
                // them in.
                var nrs = new XmlNode[arr.Count];
                for (var j = 0; j < arr.Count; j++)
                {
                    nrs[j] = arr[j] as XmlNode;
                }

                return nrs;
            }
            return new XmlNode[0];
        }

        /// <summary>
        /// 获取指定节点,按照XPath规则查找
        /// </summary>
        /// <param name="path">节点的XPath路径</param>
        /// <returns>制定的节点</returns>
        public XmlNodeList GetNode(string path)
        {
            // When nothing is loaded, the ChildNodes of a fresh, empty XmlDocument serves as an
            // empty list.
            return _prCfg?.SelectNodes(path) ?? new XmlDocument().ChildNodes;
        }
    }
}
