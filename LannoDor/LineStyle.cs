/*
 * Holds a named text format with a foreground and a background color. A style is built either
 * directly or from an XML node's attributes, and Save writes it back as attributes. The XML
 * constructor matches attribute names without regard to case and ignores names it doesn't know. It
 * rejects a node that lacks a name or a format. Colors left unset keep their black and transparent
 * field defaults.
 */
using System;
using System.Drawing;
using System.Xml;

namespace LannoDor {
    public class LineStyle {
        public LineStyle(string name, string format) {
            Name = name;
            Format = format;
        }

        public LineStyle(string name, string format, Color foreColor) {
            Name = name;
            Format = format;
            ForeColor = foreColor;
        }

        public LineStyle(string name, string format, Color foreColor, Color backColor) {
            Name = name;
            Format = format;
            ForeColor = foreColor;
            BackColor = backColor;
        }

        /// <summary>
        /// Attribute names are lowercased and trimmed, so the mixed-case names written by Save are
        /// read back. Each color parse is given the same default that its field starts with.
        /// </summary>
        public LineStyle(XmlNode xml) {
            foreach(XmlNode child in xml.Attributes) {
                string value = child.InnerText;

                switch(child.Name.ToLower().Trim()) {
                case "name":
                    Name = value;
                    break;
                case "forecolor":
                    ForeColor = Util.ParseColor(value, Color.Black);
                    break;
                case "backcolor":
                    BackColor = Util.ParseColor(value, Color.Transparent);
                    break;
                case "format":
                    Format = value;
                    break;
                }
            }

            // Colors are optional, but a style without a name or a format is refused.
            if(Name == null || Format == null)
                throw new Exception("Invalid LineStyle");
        }

        /// <summary>
        /// Writes all four attributes under the names the XML constructor recognises, so a saved
        /// style can be reloaded. The caller must already have an element open.
        /// </summary>
        public void Save(XmlWriter xml) {
            xml.WriteAttributeString("Name", Name);
            xml.WriteAttributeString("ForeColor", Util.ColorToString(ForeColor));
            xml.WriteAttributeString("BackColor", Util.ColorToString(BackColor));
            xml.WriteAttributeString("Format", Format);
        }

        private Color _ForeColor = Color.Black;
        public Color ForeColor {
            get { return _ForeColor; }
            set { _ForeColor = value; }
        }

        private Color _BackColor = Color.Transparent;
        public Color BackColor {
            get { return _BackColor; }
            set { _BackColor = value; }
        }

        private string _Format;
        public string Format {
            get { return _Format; }
            set { _Format = value; }
        }

        private string _Name;
        public string Name {
            get { return _Name; }
            set { _Name = value; }
        }
    }
}
