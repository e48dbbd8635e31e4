using System.Security;

namespace Telnefen.Cfg.Data
{
    /// <summary>
    /// Parses an XML text into a SecurityElement tree.
    /// </summary>
    public class SecurityParser
    {
        SecurityElement m_root;

        public void LoadXml(string xml)
        {
            m_root = SecurityElement.FromString(xml);
        }

        public SecurityElement ToXml()
        {
            return m_root;
        }
    }
}
