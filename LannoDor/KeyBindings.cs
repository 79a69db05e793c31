/*
 * Holds the two binding lists and maps each to an XML array for saving and loading. Code works on
 * the live lists, while XmlSerializer reads and writes copies through the array properties.
 */
using System.Xml.Serialization;
using Win = System.Windows.Forms;
using System.Collections.Generic;

namespace LannoDor
{
    public class KeyBindings
    {
        List<KeyBinding> m_bindings = new List<KeyBinding>();

        /// <summary>
        /// Ignored so the list is only stored through BindingsArray and not written twice.
        /// </summary>
        [XmlIgnore]
        public List<KeyBinding> Bindings
        {
            get { return m_bindings; }
        }

        [XmlArray("Bindings")]
        public KeyBinding[] BindingsArray
        {
            // ToArray returns a copy, so changes to the returned array do not reach the list.
            get { return m_bindings.ToArray(); }
            set
            {
                // Clearing first makes loading replace the current bindings instead of adding to
                // them; a null array makes AddRange throw.
                m_bindings.Clear();
                m_bindings.AddRange(value);
            }
        }


        /// <summary>
        /// Global bindings are kept apart because their modifier type differs.
        /// </summary>
        List<GlobalKeyBinding> m_global = new List<GlobalKeyBinding>();

        [XmlIgnore]
        public List<GlobalKeyBinding> GlobalBindings
        {
            get { return m_global; }
        }

        [XmlArray("GlobalKeyBindings")]
        public GlobalKeyBinding[] GlobalBindingsArray
        {
            get { return m_global.ToArray(); }
            set
            {
                m_global.Clear();
                m_global.AddRange(value);
            }
        }
    }
}
