/*
 * Serves a custom configuration section by returning a copy of its XML node, or null when no
 * section is given.
 */
using System.Configuration;
using System.Xml;

namespace MELVILIA.Config
{
    /// <summary>
    /// 指定节点
    /// </summary>
    public class ConfigurationSection : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return section?.Clone();
        }
    }
}
