/*
 * Holds one highlight rule: regex patterns, the networks and channels it names, colors, a command
 * and flags for flashing, enabling and case. A rule is built from arrays, or read from XML where
 * attributes and child elements pass through the same case-insensitive name switch, and Save
 * writes the form that reader accepts. Matches tests a line against the patterns, first passing
 * each through a script when one is given.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

using Welsabex.Scripting;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace LannoDor.Settings
{
	public class Highlight : ICloneable
	{
		/// <summary>
		/// Keyed without regard to case, with the value keeping the spelling last stored: adding
		/// #Foo then #foo leaves one entry whose value is #foo.
		/// </summary>
		private Dictionary<string, string> m_networks = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		private Dictionary<string, string> m_channels = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		private List<string> m_patterns = new List<string>();

		private Color m_backColor = Color.Gray;
		private Color m_foreColor = System.Drawing.Color.Red;
		private string m_command = null;

		private bool m_flash = false;
		private bool m_enabled = true;
		private bool m_ignoreCase = false;

		public static readonly string MyNickRegex = @"" +
					   @".*$escape(""$me"").*" +
					   @"";

		public string[] Networks {
			get {
				string[] networks = new string[m_networks.Values.Count];
				m_networks.Values.CopyTo(networks, 0);
				return networks;
			} 
		}
		public string[] Channels {
			get
			{
				string[] channels = new string[m_channels.Values.Count];
				m_channels.Values.CopyTo(channels, 0);
				return channels;
			}
		}

		public string[] Patterns {
			get {
				return m_patterns.ToArray();
			}
		}

		public string Command {
			get { return m_command; }
			set { m_command = value; }
		}

		public Color BackColor {
			get { return m_backColor; }
			set { m_backColor = value; }
		}

		public Color ForeColor {
			get { return m_foreColor; }
			set { m_foreColor = value; }
		}

		public bool IgnoreCase {
			get { return m_ignoreCase; }
			set { m_ignoreCase = value; }
		}

		public bool Flash {
			get { return m_flash; }
			set { m_flash = value; }
		}

		public bool Enabled {
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>
		/// Channels and networks default to the single entry *.
		/// </summary>
		public Highlight(string[] patterns)
			: this(patterns, new string[]{ "*" })
		{
		}

		public Highlight(string[] patterns, string[] channels)
			: this(patterns, channels, new string[]{ "*" })
		{
		}

		public Highlight(string[] patterns, string[] channels, string[] networks)
		{
			foreach (string p in patterns)
			{
				m_patterns.Add(p);
			}

			foreach (string channel in channels)
			{
				m_channels[channel] = channel;
			}

			foreach (string network in networks)
			{
				m_networks[network] = network;
			}
		}

		public Highlight(XmlNode xml)
		{
			// Attributes are read before child elements, so a child of the same name overrides an
			// attribute, and repeated Pattern elements add to the list.
			foreach (XmlNode node in xml.Attributes)
			{
				ReadNode(node);
			}

			foreach (XmlNode node in xml.ChildNodes)
			{
				ReadNode(node);
			}
		}

		private void ReadNode(XmlNode node)
		{
			// Names are lower-cased, so the BackColor and Network that Save writes read back;
			// unknown names are ignored.
			switch (node.Name.ToLower())
			{
				case "network": { m_networks[node.InnerText] = node.InnerText; break; }
				case "channel": { m_channels[node.InnerText] = node.InnerText; break; }
				case "pattern": { m_patterns.Add(node.InnerText); break; }
				case "command": { m_command = node.InnerText; break; }
				// A color that Util.ParseColor rejects falls back to red for the background and
				// black for the text.
				case "backcolor": { m_backColor = Util.ParseColor(node.InnerText, Color.Red); break; }
				case "forecolor": { m_foreColor = Util.ParseColor(node.InnerText, Color.Black); break; }
				case "flash":
					{
						// TryParse sets the field even on failure, so it is reset to the rule's
						// default: false for flash and ignorecase, true for enabled.
						if (Boolean.TryParse(node.InnerText, out m_flash) == false)
						{
							m_flash = false;
						}
						break;
					}
				case "enabled":
					{
						if (Boolean.TryParse(node.InnerText, out m_enabled) == false)
						{
							m_enabled = true;
						}
						break;
					}
				case "ignorecase":
					{
						if (Boolean.TryParse(node.InnerText, out m_ignoreCase) == false)
						{
							m_ignoreCase = false;
						}
						break;
					}
			}
		}

		public void Save(XmlWriter xml)
		{
			xml.WriteAttributeString("BackColor", Util.ColorToString(m_backColor));
			xml.WriteAttributeString("ForeColor", Util.ColorToString(m_foreColor));
			xml.WriteAttributeString("Flash", m_flash.ToString());
			xml.WriteAttributeString("Enabled", m_enabled.ToString());
			xml.WriteAttributeString("IgnoreCase", m_ignoreCase.ToString());

			foreach (string s in this.m_networks.Values)
			{
				xml.WriteElementString("Network", s);
			}

			foreach (string s in this.m_channels.Values)
			{
				xml.WriteElementString("Channel", s);
			}

			foreach (string s in this.m_patterns)
			{
				xml.WriteElementString("Pattern", s);
			}

			xml.WriteElementString("Command", m_command);
		}

		/// <summary>
		/// Returns false when the rule is disabled. IgnorePatternWhitespace drops unescaped spaces
		/// in patterns, so a literal space must be escaped. Patterns are tried in order and the
		/// first that matches returns true.
		/// </summary>
		public bool Matches(string input, XScript script)
		{
			try
			{
				if (m_enabled)
				{
					RegexOptions opts = RegexOptions.IgnorePatternWhitespace;
					if (m_ignoreCase == true)
					{
						opts |= RegexOptions.IgnoreCase;
					}

					if (script != null)
					{
						// Each pattern is run through the script under its SyncRoot lock, and the
						// script's output is used as the regex.
						lock (script.SyncRoot)
						{
							foreach (string p in m_patterns)
							{
								string output = script.Run(p);

								if (Regex.IsMatch(input, output, opts))
								{
									return true;
								}
							}
						}
					}
					else
					{
						foreach (string p in m_patterns)
						{
							if (Regex.IsMatch(input, p, opts))
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An invalid regex or a failing script is traced and makes the rule report no
				// match, without trying the remaining patterns.
				Trace.WriteLine(ex);
			}
			return false;
		}

		public object Clone()
		{
			// MemberwiseClone copies field references, so the clone shares its network, channel
			// and pattern collections with the original.
			return this.MemberwiseClone();
		}
	}
}
