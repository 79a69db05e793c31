/*
 * Holds the key, command text, display name and enabled flag that both binding types share. Each
 * value is exposed as a read-write property marked as an XML attribute, so one binding is stored
 * as a single element.
 */
using System.Xml.Serialization;
using Win = System.Windows.Forms;

namespace LannoDor
{
    public class KeyBindingBase
    {
        private Win.Keys m_key;
        private string m_cmd;
        /// <summary>
        /// Name starts empty, but the command stays null until it is set, so a binding built with
        /// the parameterless constructor has no command.
        /// </summary>
        private string m_name = string.Empty;
        private bool m_enabled;

        /// <summary>
        /// Kept for XmlSerializer, which fills the fields through the property setters after
        /// construction.
        /// </summary>
        public KeyBindingBase()
        {
        }

        public KeyBindingBase(string name, Win.Keys key, string cmd, bool enabled)
        {
            m_name = name;
            m_key = key;
            m_cmd = cmd;
            m_enabled = enabled;
        }

        /// <summary>
        /// XmlSerializer writes the Keys enum by its member name, not its number.
        /// </summary>
        [XmlAttribute]
        public Win.Keys Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        [XmlAttribute()]
        public string Command
        {
            get { return m_cmd; }
            set { m_cmd = value; }
        }

        [XmlAttribute()]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlAttribute()]
        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }
    }
}
