using System.Xml;

namespace NGApplicationManager
{
    /// <summary>
    /// Reads the program's settings from appconfig.xml.
    /// </summary>
    public class SettingsReader
    {
        private readonly XmlDocument settings = new XmlDocument();

        public SettingsReader(string path)
        {
            settings.Load(path);
        }

        /// <summary>
        /// The inner text of the node the XPath selects, or null when there is none.
        /// </summary>
        public string GetSettingNode(string xpath)
        {
            XmlNode node = settings.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }
    }
}
