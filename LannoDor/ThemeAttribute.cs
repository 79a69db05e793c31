/*
 * An attribute that tags a property with a property name and can be applied several times to the
 * same property.
 */
using System;
using System.Windows.Forms;

namespace LannoDor
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    internal sealed class ThemeAttribute : Attribute
    {
        private readonly string m_positionalString;
        public ThemeAttribute(string propertyName)
        {
            m_positionalString = propertyName;
        }

        public string PositionalString
        {
            get { return m_positionalString; }
        }
        /// <summary>
        /// Returns the same constructor argument as PositionalString.
        /// </summary>
        public string PropertyName
        {
            get { return m_positionalString; }
        }

        // This is a named integer argument.
        private int m_namedInt;
        public int NamedInt
        {
            get { return m_namedInt; }
            set { m_namedInt = value; }
        }
    }

}
