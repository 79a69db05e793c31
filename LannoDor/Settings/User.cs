/*
 * A contact record that is filed by id and by network in a manager's dictionaries. It is loaded
 * from XML attributes and elements and saved back to XML. The Guid and Network setters keep the
 * manager's Users and UserNetworks maps in step with the fields. Options and bot commands are
 * looked up on the contact first, then on each of its groups in list order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;

namespace LannoDor.Settings
{
	public class User
	{
		Guid m_guid = Guid.Empty;
		public Guid Guid
		{
			get
			{
				return m_guid;
			}
			set
			{
				// Assigning the current id returns here, so the duplicate checks below never match
				// the contact against itself.
				if (m_guid == value)
					return;

				// With no manager, only the field changes and nothing is registered.
				if (m_groupMgr == null)
				{
					m_guid = value;
					return;
				}

				// The new id must be free both in the global map and in this network's map. A
				// clash throws before any map is touched.
				if (m_groupMgr.Users.ContainsKey(value))
					throw new Exception("Contact Guid already exists");

				if (m_groupMgr.UserNetworks.ContainsKey(m_network))
				{
					if (m_groupMgr.UserNetworks[m_network].ContainsKey(value))
						throw new Exception("Contact Guid already exists");
				}
				else
				{
					// The network's map is created on first use, so the Remove and indexer calls
					// below find it.
					m_groupMgr.UserNetworks[m_network] = new Dictionary<Guid, User>();
				}

				// Old entries are dropped before the new ones are added. Dictionary.Remove on an
				// absent key just returns false.
				m_groupMgr.UserNetworks[m_network].Remove(m_guid);
				m_groupMgr.Users.Remove(m_guid);

				m_groupMgr.UserNetworks[m_network][value] = this;
				m_groupMgr.Users[value] = this;

				m_guid = value;
			}
		}
		private List<string> m_nicknames = new List<string>();
		private string m_name;
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// Null and empty names are rejected; any other string is stored as given.
				if (value == null || value.Length < 1)
					throw new Exception("Invalid value");

				m_name = value;
			}
		}
		private string m_network;
		public string Network
		{
			get
			{
				return m_network;
			}
			set
			{
				value = value.Trim();
				if (value == null || value.Length < 1)
					throw new Exception("Invalid value");

				// The comparison uses the trimmed value, so " net " counts as the same network as
				// "net".
				if (m_network == value)
					return;

				// Like the Guid setter, a network with no contacts yet gets its map here.
				if (!m_groupMgr.UserNetworks.ContainsKey(value))
					m_groupMgr.UserNetworks[value] = new Dictionary<Guid, User>();
				// The move fails if the target network already holds a contact with this id.
				if (m_groupMgr.UserNetworks[value].ContainsKey(m_guid))
					throw new Exception("Contact Guid already exists");

				// This runs before m_network changes, so it removes the entry from the old
				// network. The Users map is keyed only by id and stays as it is.
				m_groupMgr.UserNetworks[m_network].Remove(m_guid);
				m_groupMgr.UserNetworks[value][m_guid] = this;

				m_network = value;
			}
		}
		private string m_hostmaskPattern;
		public string HostmaskPattern
		{
			get
			{
				return m_hostmaskPattern;
			}
			set
			{
				value = value.Trim();
				if (value == null || value.Length < 1)
					throw new Exception("Invalid value");

				if (m_hostmaskPattern == value)
					return;

				// Each hostmask key cached for this contact is taken out of the manager's
				// per-network cache. The contact's own cache is then cleared, so results for the
				// old pattern are not reused.
				foreach (KeyValuePair<string, bool> item in HostmaskCache)
				{
					if (
						m_groupMgr.HostmaskCache.ContainsKey(m_network) && 
						m_groupMgr.HostmaskCache[m_network].ContainsKey(item.Key) && 
						m_groupMgr.HostmaskCache[m_network][item.Key].Contains(this)
						)
					{
						m_groupMgr.HostmaskCache[m_network][item.Key].Remove(this);
					}
				}
				HostmaskCache.Clear();

				m_hostmaskPattern = value;
			}
		}

		private string m_description;
		public string Description
		{
			get
			{
				return m_description;
			}
			set
			{
				// Null becomes empty, which Save relies on when it reads Length.
				m_description = value ?? "";
			}
		}

		private bool m_serviceBot = false;
		public bool ServiceBot
		{
			get
			{
				return m_serviceBot;
			}
			set
			{
				m_serviceBot = value;
			}
		}

		/// <summary>
		/// The keys ignore case. The whole cache is cleared whenever the pattern changes.
		/// </summary>
		internal Dictionary<string, bool> HostmaskCache = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

		private List<Group> m_groups = new List<Group>();
		/// <summary>
		/// This returns a copy, so changing the array does not change membership.
		/// </summary>
		public Group[] Groups
		{
			get
			{
				return m_groups.ToArray();
			}
		}

		public string[] Nicknames
		{
			get
			{
				return m_nicknames.ToArray();
			}
		}

		private GroupMgr m_groupMgr;

		public override string ToString()
		{
			return Network + " / " + Name;
		}

		internal GroupMgr GroupMgr
		{
			get
			{
				return m_groupMgr;
			}
			set
			{
				// The id is kept here because the Guid setter below overwrites the field.
				Guid tempGuid = m_guid;
				// Clearing the id first files this contact under the empty id in the old manager's
				// maps, where it is then dropped; setting it back registers it in the new manager's
				// maps.
				Guid = Guid.Empty;
				if (m_groupMgr != null)
				{
					m_groupMgr.Users.Remove(Guid.Empty);
					m_groupMgr.UserNetworks[m_network].Remove(Guid.Empty);
				}

				m_groupMgr = value;

				Guid = tempGuid;
			}
		}

		/// <summary>
		/// Keyed by command name, ignoring case; both AddBotCommand and the XML loader use
		/// BotCommand.Name as the key.
		/// </summary>
		private SortedList<string, BotCommand> m_botCommands = new SortedList<string, BotCommand>(StringComparer.InvariantCultureIgnoreCase);
		public SortedList<string, BotCommand> BotCommands
		{
			get
			{
				return m_botCommands;
			}
		}

		/// <summary>
		/// These overloads chain to the full constructor with an empty description and no
		/// service-bot flag.
		/// </summary>
		internal User(GroupMgr mgr, string name, string network, string hostmask) : this(mgr, name, network, hostmask, "", false) { }
		internal User(GroupMgr mgr, string name, string network, string hostmask, string description) : this(mgr, name, network, hostmask, description, false) { }
		internal User(GroupMgr mgr, string name, string network, string hostmask, string description, bool isServiceBot)
		{
			m_groupMgr = mgr;

			// Name and network go straight into the fields without setter checks. The Guid setter
			// then files the contact under m_network in the manager's maps.
			m_network = network;
			m_name = name;
			Guid = Guid.NewGuid();
			// The setter trims the pattern and throws on an empty one.
			HostmaskPattern = hostmask;
			m_description = description;
			m_serviceBot = isServiceBot;

			// The event is raised last, once the contact is registered.
			if (m_groupMgr != null)
				m_groupMgr.OnUserCreated(new UserEventArgs(this));
		}

		internal User(GroupMgr mgr, XmlNode xml)
		{
			m_groupMgr = mgr;

			m_description = "";
		
			// This fresh id is kept if the XML has no parsable Guid.
			Guid tempGuid = Guid.NewGuid();
			string tempNetwork = null, tempRegex = null;

			// Attributes are read before child elements, so a child element overrides an attribute
			// of the same name. Nicknames accumulate.
			foreach (XmlNode node in xml.Attributes)
			{
				ReadNode(node, ref tempGuid, ref tempNetwork, ref tempRegex);
			}
			foreach (XmlNode node in xml.ChildNodes)
			{
				ReadNode(node, ref tempGuid, ref tempNetwork, ref tempRegex);
			}

			m_network = tempNetwork;
			Guid = tempGuid;
			HostmaskPattern = tempRegex;

			m_groupMgr.OnUserCreated(new UserEventArgs(this));
		}

		void ReadNode(XmlNode node, ref Guid guid, ref string network, ref string hostmask)
		{
			// Names are lowercased, so matching ignores case. Unknown names are ignored.
			switch (node.Name.ToLower())
			{
				case ("guid"):
					try
					{
						// Unparsable text is logged and the previous id stays.
						guid = new Guid(node.InnerText);
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
					}
					break;
				case ("name"):
					m_name = node.InnerText;
					break;
				case ("network"):
					network = node.InnerText;
					break;
				case ("nickname"):
					m_nicknames.Add(node.InnerText);
					break;
				case ("regex"):
				case ("pattern"):
				case ("hostmask"):
					hostmask = node.InnerText;
					break;
				case ("description"):
					m_description = node.InnerText;
					break;
				case ("servicebot"):
					// On a parse failure TryParse sets the flag to false.
					bool.TryParse(node.InnerText, out m_serviceBot);
					break;
				case ("botcommand"):
					try
					{
						BotCommand bc = new BotCommand(node);
						// A later command with the same name replaces an earlier one.
						m_botCommands[bc.Name] = bc;
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
					}
					break;
				// Key and value attributes are matched ignoring case. A missing value stores "",
				// and an option with no key is skipped.
				case ("option"):
					{
						string key = null, val = "";
						foreach (XmlNode attr in node.Attributes) 
						{
							if( string.Compare( attr.Name, "key", true ) == 0 )
								key = attr.Value;
							else if( string.Compare( attr.Name, "value", true) == 0 )
								val = attr.Value;
						}
						if( key != null )
							m_options[key] = val;
					}
					break;
			}
		}

		private Dictionary<string, string> m_options = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		public Group[] GetGroups()
		{
			return m_groups.ToArray();
		}

		public bool IsMemberOf(Group group)
		{
			return m_groups.Contains(group);
		}

		/// <summary>
		/// Attributes are written before any child element, as XmlWriter requires. The caller opens
		/// and closes the enclosing element. ServiceBot is written only when true, and Description
		/// only when non-empty.
		/// </summary>
		public void Save( XmlWriter xml )
		{
			xml.WriteAttributeString("Name", m_name);
			xml.WriteAttributeString("Network", m_network);
			xml.WriteAttributeString("Pattern", m_hostmaskPattern);
			xml.WriteAttributeString("Guid", m_guid.ToString());

			if (m_serviceBot)
				xml.WriteAttributeString("ServiceBot", m_serviceBot.ToString());

			if (m_description.Length > 0)
				xml.WriteAttributeString("Description", m_description);

			foreach (string nick in m_nicknames)
				xml.WriteElementString("Nickname", nick);

			foreach (KeyValuePair<string, BotCommand> kvp in m_botCommands)
			{
				xml.WriteStartElement("BotCommand");
				kvp.Value.Save(xml);
				xml.WriteEndElement();
			}

			foreach (KeyValuePair<string, string> kvp in m_options)
			{
				xml.WriteStartElement("Option");
					xml.WriteAttributeString("Key", kvp.Key.ToString());
					xml.WriteAttributeString("Value", kvp.Value.ToString());
				xml.WriteEndElement();
			}
		}

		internal void AddGroup(Group group)
		{
			if (m_groups.Contains(group))
				return;

			// The group is added to the list before group.AddUser runs, so any call back into
			// AddGroup finds it and returns.
			m_groups.Add(group);
			group.AddUser(this);
		}

		internal void RemoveGroup(Group group)
		{
			if (!m_groups.Contains(group))
				return;

			m_groups.Remove(group);
			group.RemoveUser(this);
		}

		public void SetOption(string key, string value)
		{
			m_options[key] = value;
		}

		public bool GetBool(string key)
		{
			return GetBool(key, false);
		}

		public bool GetBool( string key, bool def )
		{
			// Text other than a bool literal falls back to the default; for example, "yes" returns
			// def.
			string val = GetOption(key, null);
			bool rval;
			if (!string.IsNullOrEmpty(val)
			&& bool.TryParse(val, out rval) )
			{
				return rval;
			}
			return def;
		}

		public string GetOption(string key)
		{
			return GetOption(key, null);
		}

		public string GetOption(string key, string def)
		{
			// The contact's own value wins, then the first group in m_groups that has the key. For
			// example, if the contact lacks "k" and groups A and B both set it, A's value is
			// returned.
			if (m_options.ContainsKey(key))
				return m_options[key];

			foreach (Group group in m_groups)
			{
				if (group.m_options.ContainsKey(key))
					return group.m_options[key];
			}

			return def;
		}

		public GroupOption[] GetOptions()
		{
			return GetOptions(true);
		}

		public GroupOption[] GetOptions(bool includeGroup)
		{
			List<GroupOption> options = new List<GroupOption>();
			GetOptions(ref options, includeGroup);
			return options.ToArray();
		}

		/// <summary>
		/// The contact's options come first, then each group's are appended. The same key can
		/// appear more than once.
		/// </summary>
		public void GetOptions(ref List<GroupOption> options, bool includeGroup)
		{
			foreach ( KeyValuePair<string, string> item in m_options)
				options.Add( new GroupOption(item.Key, item.Value) );
			if (includeGroup)
			{
				foreach (Group group in m_groups)
				{
					group.GetOptions(ref options);
				}
			}
		}

		public bool AddBotCommand(BotCommand cmd)
		{
			return AddBotCommand(cmd, true);
		}

		public bool AddBotCommand(BotCommand cmd, bool noThrow)
		{
			// Names compare ignoring case. By default a duplicate returns false; with noThrow
			// false it throws.
			if (m_botCommands.ContainsKey(cmd.Name))
			{
				if (!noThrow)
					throw new Exception("Already added");

				return false;
			}

			m_botCommands.Add(cmd.Name, cmd);

			return true;
		}

		public BotCommand[] GetAllBotCommands()
		{
			List<BotCommand> commands = new List<BotCommand>();

			commands.AddRange(m_botCommands.Values);
			// Group commands are appended after the contact's own without removing duplicates, so
			// a name can appear more than once.
			foreach (Group group in m_groups)
			{
				commands.AddRange(group.BotCommands.Values);
			}

			return commands.ToArray();
		}
	}
}
