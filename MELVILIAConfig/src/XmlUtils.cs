using System.Xml;

namespace MELVILIA.Config
{
    public static class XmlUtils
    {
        /// <summary>
        /// Loads the file into doc without resolving external entities.
        /// </summary>
        public static void Load(XmlDocument doc, string path)
        {
            doc.XmlResolver = null;
            doc.Load(path);
        }
    }
}
