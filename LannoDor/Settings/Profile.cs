using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LannoDor.Settings
{
	/// <summary>
	/// The current settings: typed values by key plus the servers, identities, channels,
	/// highlights, contacts, key bindings and plug-in list, saved together as
	/// &lt;DataFolder&gt;/&lt;Name&gt;.xml. Values missing from the file read as the caller's
	/// default.
	/// </summary>
	public class Profile : ValueContainer
	{
		public const string RootChannelList = "Channels";

		private static string s_dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LannoDor");

		/// <summary>
		/// The folder of the profile files (the user's data folder).
		/// </summary>
		public static string DataFolder
		{
			get { return s_dataFolder; }
			set { s_dataFolder = value; }
		}

		private string m_name;
		private Theme m_theme;
		private ServerList m_servers;
		private IdentityList m_identities;
		private ChannelList m_channels;
		private HighlightList m_highlights;
		private GroupMgr m_groupMgr = new GroupMgr();
		private KeyBindings m_keyBindings;
		private List<string> m_plugins = new List<string>();

		public event EventHandler<EventArgs> ProfileLoaded;
		public event EventHandler<EventArgs> ProfileReset;

		public Profile(string name)
		{
			m_name = name;
			Reset();
		}

		public string Name { get { return m_name; } }
		public string FileName { get { return Path.Combine(DataFolder, m_name + ".xml"); } }
		public Theme Theme { get { return m_theme; } }
		public ServerList Servers { get { return m_servers; } }
		public IdentityList Identities { get { return m_identities; } }
		public ChannelList Channels { get { return m_channels; } }
		public HighlightList Highlights { get { return m_highlights; } }
		public GroupMgr GroupMgr { get { return m_groupMgr; } }
		public KeyBindings KeyBindings { get { return m_keyBindings; } }

		/// <summary>
		/// Back to the settings of a first start: no values, the default identity and highlight,
		/// and the Core plug-in (which gives the typed commands).
		/// </summary>
		void Reset()
		{
			lock (m_values)
			{
				m_values.Clear();
				m_lists.Clear();
			}
			m_servers = new ServerList();
			m_identities = new IdentityList();
			m_channels = new ChannelList(RootChannelList);
			m_highlights = new HighlightList();
			m_groupMgr.Clear();
			m_keyBindings = new KeyBindings();
			lock (m_plugins)
			{
				m_plugins.Clear();
				m_plugins.Add("Core");
			}
			m_theme = new Theme();
			if (ProfileReset != null)
				ProfileReset(this, EventArgs.Empty);
		}

		public override string[] GetStringArray(string key)
		{
			return GetStringArray(key, new string[0]);
		}

		public void SetString(string key, object value)
		{
			Set(key, value);
		}

		public List<string> GetStringList(string key)
		{
			return new List<string>(GetStringArray(key));
		}

		public void SetStringList(string key, List<string> strings)
		{
			Set(key, strings.ToArray());
		}

		public void SetStringList(string key, string[] strings)
		{
			Set(key, strings);
		}

		#region Plugins
		public bool IsPluginAdded(string name)
		{
			lock (m_plugins)
				return m_plugins.Exists(delegate(string p) { return string.Compare(p, name, true) == 0; });
		}

		public void AddPlugin(string name)
		{
			lock (m_plugins)
			{
				if (!IsPluginAdded(name))
					m_plugins.Add(name);
			}
		}

		public void ClearPlugins()
		{
			lock (m_plugins)
				m_plugins.Clear();
		}

		public string[] GetPlugins()
		{
			lock (m_plugins)
				return m_plugins.ToArray();
		}
		#endregion

		#region Load / Save
		/// <summary>
		/// Reads the profile file; with no file the first-start settings stay. ProfileReset is
		/// raised before and ProfileLoaded after.
		/// </summary>
		public void Load()
		{
			Reset();
			if (File.Exists(FileName))
			{
				XmlDocument doc = new XmlDocument();
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				readerSettings.CheckCharacters = false;
				using (XmlReader reader = XmlReader.Create(FileName, readerSettings))
					doc.Load(reader);
				foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				{
					try
					{
						ReadNode(node);
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
					}
				}
				string theme = GetString("Theme", "");
				if (theme.Length > 0)
				{
					try
					{
						m_theme.LoadXml(theme);
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
					}
				}
			}
			if (ProfileLoaded != null)
				ProfileLoaded(this, EventArgs.Empty);
		}

		void ReadNode(XmlNode node)
		{
			switch (node.Name.ToLower())
			{
				case "value":
					m_values[node.Attributes["Key"].Value] = node.InnerText;
					break;
				case "list":
					{
						List<string> list = new List<string>();
						foreach (XmlNode item in node.SelectNodes("Item"))
							list.Add(item.InnerText);
						m_lists[node.Attributes["Key"].Value] = list;
					}
					break;
				case "servers":
					m_servers = new ServerList(node);
					break;
				case "identities":
					m_identities = new IdentityList(node);
					break;
				case "channellist":
					m_channels = new ChannelList(node);
					break;
				case "highlights":
					m_highlights = new HighlightList(node);
					break;
				case "contacts":
					m_groupMgr.Load(node);
					break;
				case "keybindings":
					m_keyBindings = (KeyBindings)new XmlSerializer(typeof(KeyBindings)).Deserialize(new XmlNodeReader(node));
					break;
				case "plugins":
					lock (m_plugins)
					{
						m_plugins.Clear();
						foreach (XmlNode item in node.SelectNodes("Plugin"))
							m_plugins.Add(item.InnerText);
					}
					break;
			}
		}

		public void Save()
		{
			Directory.CreateDirectory(DataFolder);
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = new UTF8Encoding(false);
			settings.CheckCharacters = false;
			string temp = FileName + ".tmp";
			using (XmlWriter xml = XmlWriter.Create(temp, settings))
			{
				xml.WriteStartElement("Profile");
				xml.WriteAttributeString("Name", m_name);
				lock (m_values)
				{
					foreach (KeyValuePair<string, string> kvp in m_values)
					{
						xml.WriteStartElement("Value");
						xml.WriteAttributeString("Key", kvp.Key);
						xml.WriteString(kvp.Value);
						xml.WriteEndElement();
					}
					foreach (KeyValuePair<string, List<string>> kvp in m_lists)
					{
						xml.WriteStartElement("List");
						xml.WriteAttributeString("Key", kvp.Key);
						foreach (string item in kvp.Value)
							xml.WriteElementString("Item", item);
						xml.WriteEndElement();
					}
				}
				xml.WriteStartElement("Servers");
				m_servers.Save(xml);
				xml.WriteEndElement();
				xml.WriteStartElement("Identities");
				m_identities.Save(xml);
				xml.WriteEndElement();
				xml.WriteStartElement("ChannelList");
				m_channels.Save(xml);
				xml.WriteEndElement();
				xml.WriteStartElement("Highlights");
				m_highlights.Save(xml);
				xml.WriteEndElement();
				xml.WriteStartElement("Contacts");
				m_groupMgr.Save(xml);
				xml.WriteEndElement();
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("", "");
				new XmlSerializer(typeof(KeyBindings)).Serialize(xml, m_keyBindings, ns);
				xml.WriteStartElement("Plugins");
				foreach (string plugin in GetPlugins())
					xml.WriteElementString("Plugin", plugin);
				xml.WriteEndElement();
				xml.WriteEndElement();
			}
			if (File.Exists(FileName))
				File.Delete(FileName);
			File.Move(temp, FileName);
		}
		#endregion
	}
}
