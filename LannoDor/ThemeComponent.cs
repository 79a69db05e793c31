/*
 * Holds a tree of named theme components, each with child components and properties, which is
 * built from XML or in code and written back through an XmlWriter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace LannoDor
{
    public class ThemeComponent
    {
        public string Name;
        public Type Type;
        public Dictionary<string, ThemeComponent> Components = new Dictionary<string, ThemeComponent>();
        public Dictionary<string, ThemeProperty> Properties = new Dictionary<string, ThemeProperty>();

        public ThemeComponent(string name, Type type)
        {
            Name = name;
            Type = type;
        }
        /// <summary>
        /// Attribute and element names are matched case-insensitively. Type.GetType returns null
        /// for a type it cannot resolve, which leaves Type null. Each child with a duplicate name
        /// replaces the earlier one, and a child with no Name attribute gives a null key, which the
        /// dictionary indexer rejects by throwing.
        /// </summary>
        public ThemeComponent(XmlNode xml)
        {
            foreach (XmlNode attribute in xml.Attributes)
            {
                if (string.Compare(attribute.Name, "Name", true) == 0)
                    Name = attribute.Value;
                else if (string.Compare(attribute.Name, "Type", true) == 0)
                    Type = Type.GetType(attribute.Value);
            }
            foreach (XmlNode node in xml.ChildNodes)
            {
                if (string.Compare(node.Name, "Component", true) == 0)
                {
                    ThemeComponent component = new ThemeComponent(node);
                    Components[component.Name] = component;
                }
                else if (string.Compare(node.Name, "Property", true) == 0)
                {
                    ThemeProperty property = new ThemeProperty(node);
                    Properties[property.Name] = property;
                }
            }
        }
        
        /// <summary>
        /// Writes attributes first, so the caller must already have opened this component's
        /// element. Optimized output leaves out properties whose value is null or only whitespace;
        /// child components are always written, each wrapped in its own element.
        /// </summary>
        public void Save(XmlWriter xml, bool optimize)
        {
            xml.WriteAttributeString("Name", Name);
            // A component loaded from optimized output has no Type, and none is written for it.
            if (!optimize && Type != null)
                xml.WriteAttributeString("Type", Type.AssemblyQualifiedName);
            foreach (ThemeProperty property in Properties.Values)
                if (!optimize || (property.Value != null && property.Value.Trim().Length >= 1))
                {
                    xml.WriteStartElement("Property");
                    property.Save(xml, optimize);
                    xml.WriteEndElement();
                }
            foreach (ThemeComponent component in Components.Values)
            {
                xml.WriteStartElement("Component");
                component.Save(xml, optimize);
                xml.WriteEndElement();
            }
        }
    }
}
