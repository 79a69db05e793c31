/*
 * Defines two key-binding types that add a modifier value to the shared name, key, command and
 * enabled fields of KeyBindingBase. KeyBinding holds an AppHotKeyModifiers value and
 * GlobalKeyBinding holds a HotKeyModifiers value, so the two kinds are kept in separate lists by
 * KeyBindings.
 */
using System.Xml.Serialization;
using Win = System.Windows.Forms;

namespace LannoDor
{
    public class KeyBinding : KeyBindingBase
    {
        private AppHotKeyModifiers m_mod;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before
        /// setting its attributes.
        /// </summary>
        public KeyBinding()
        {
        }

        public KeyBinding(string name, Win.Keys key, AppHotKeyModifiers mod, string cmd, bool enabled)
            : base(name, key, cmd, enabled)
        {
            m_mod = mod;
        }

        /// <summary>
        /// Written as an attribute on the same element as the base class attributes.
        /// </summary>
        [XmlAttribute()]
        public AppHotKeyModifiers Modifiers
        {
            get { return m_mod; }
            set { m_mod = value; }
        }
    }

    public class GlobalKeyBinding : KeyBindingBase
    {
        private HotKeyModifiers m_mod;

        public GlobalKeyBinding()
        {
        }

        public GlobalKeyBinding(string name, Win.Keys key, HotKeyModifiers mod, string cmd, bool enabled)
            : base(name, key, cmd, enabled)
        {
            m_mod = mod;
        }

        [XmlAttribute()]
        public HotKeyModifiers Modifiers
        {
            get { return m_mod; }
            set { m_mod = value; }
        }
    }
}
