/*
 * Holds one named theme value as an invariant-culture string, together with its target type, and
 * converts it to an object or writes it back as XML attributes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace LannoDor
{
    public class ThemeProperty
    {
        public string Name;
        public string Value;
        public Type Type;
        public bool Recursive;

        /// <summary>
        /// For Color, an empty string is stored as null.
        /// </summary>
        public ThemeProperty(string name, string value, Type type)
        {
            Name = name;
            Value = value;
            Type = type;
            if (Value != null && Type == typeof(Color) && Value.Length < 1)
                Value = null;
        }

        public ThemeProperty(XmlNode xml)
        {
            foreach (XmlNode attribute in xml.Attributes)
            {
                if (string.Compare(attribute.Name, "Name", true) == 0)
                    Name = attribute.InnerText;
                else if (string.Compare(attribute.Name, "Value", true) == 0)
                    Value = attribute.InnerText;
                else if (string.Compare(attribute.Name, "Type", true) == 0)
                    Type = Type.GetType(attribute.InnerText);
                else if (string.Compare(attribute.Name, "Recursive", true) == 0)
                    bool.TryParse(attribute.InnerText, out Recursive);
            }
            // Matches the code constructor: an empty Color value becomes null.
            if (Value != null && Type == typeof(Color) && Value.Length < 1)
                Value = null;
        }

        /// <summary>
        /// Returns null for a null value and on any exception, including one from a null Type. An
        /// empty string gives Color.Transparent for Color, which only happens if Value was assigned
        /// after construction.
        /// </summary>
        public object ConvertValue(bool noThrow)
        {
            try
            {
                if (Value == null)
                    return null;
                if (Value.Length < 1)
                {
                    if (Type == typeof(Color))
                        return Color.Transparent;
                    return null;
                }
                TypeConverter converter = TypeDescriptor.GetConverter(Type);
                return converter.ConvertFromInvariantString(Value);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A null value is written as IsNull="1" with no Value. Optimized output omits Recursive
        /// and Type, so reloading it leaves Type null; a null Type is left out of any output.
        /// </summary>
        public void Save(XmlWriter xml, bool optimize)
        {
            xml.WriteAttributeString("Name", Name);
            if (Value != null)
                xml.WriteAttributeString("Value", Value);
            else
                xml.WriteAttributeString("IsNull", "1");
            if (!optimize)
            {
                xml.WriteAttributeString("Recursive", Recursive.ToString());
                if (Type != null)
                    xml.WriteAttributeString("Type", Type.AssemblyQualifiedName);
            }
        }
    }
}
