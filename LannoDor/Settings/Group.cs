using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace LannoDor.Settings
{
	/// <summary>
	/// A contact group. Members are kept by Guid and resolved through the manager, so a contact
	/// that is removed and added again (as the options pages do on edit) stays a member. A group
	/// built with no manager only records its members until GroupMgr.AddGroup links them.
	/// </summary>
	public class Group
	{
		internal GroupMgr m_mgr;
		private string m_name;
		private Guid m_guid;
		private string m_description = "";
		private Dictionary<Guid, User> m_users = new Dictionary<Guid, User>();
		private SortedList<string, BotCommand> m_botCommands = new SortedList<string, BotCommand>(StringComparer.InvariantCultureIgnoreCase);
		internal Dictionary<string, string> m_options = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		public Group(GroupMgr mgr, string name, Guid guid)
		{
			if (string.IsNullOrEmpty(name))
				throw new Exception("Invalid name");
			m_mgr = mgr;
			m_name = name;
			m_guid = guid;
		}

		internal Group(XmlNode xml)
		{
			foreach (XmlNode node in xml.Attributes)
				ReadNode(node);
			foreach (XmlNode node in xml.ChildNodes)
				ReadNode(node);
			// Reading requires a Guid, while the public constructor accepts any Guid.
			if (string.IsNullOrEmpty(m_name) || m_guid == Guid.Empty)
				throw new Exception("Invalid group");
		}

		void ReadNode(XmlNode node)
		{
			switch (node.Name.ToLower())
			{
				case "name":
					m_name = node.InnerText;
					break;
				case "guid":
					m_guid = new Guid(node.InnerText);
					break;
				case "description":
					m_description = node.InnerText;
					break;
				case "member":
					try
					{
						// A member is recorded with a null placeholder until AddGroup links the
						// contact. A <Member> with no Guid attribute throws inside the try, is
						// traced and is skipped.
						m_users[new Guid(node.Attributes["Guid"].Value)] = null;
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
					}
					break;
				case "botcommand":
					try
					{
						BotCommand bc = new BotCommand(node);
						// A later command with the same name, compared ignoring case, replaces the
						// earlier one.
						m_botCommands[bc.Name] = bc;
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
					}
					break;
				case "option":
					{
						XmlAttribute key = node.Attributes["Key"];
						XmlAttribute val = node.Attributes["Value"];
						if (key != null)
							m_options[key.Value] = val != null ? val.Value : "";
					}
					break;
			}
		}

		internal void Save(XmlWriter xml)
		{
			xml.WriteAttributeString("Name", m_name);
			xml.WriteAttributeString("Guid", m_guid.ToString());
			if (m_description.Length > 0)
				xml.WriteAttributeString("Description", m_description);
			// Saving goes through Users, not MemberGuids, so listed Guids that no longer resolve
			// to a contact are not written.
			foreach (User user in Users)
			{
				xml.WriteStartElement("Member");
				xml.WriteAttributeString("Guid", user.Guid.ToString());
				xml.WriteEndElement();
			}
			foreach (BotCommand cmd in m_botCommands.Values)
			{
				xml.WriteStartElement("BotCommand");
				cmd.Save(xml);
				xml.WriteEndElement();
			}
			foreach (KeyValuePair<string, string> kvp in m_options)
			{
				xml.WriteStartElement("Option");
				xml.WriteAttributeString("Key", kvp.Key);
				xml.WriteAttributeString("Value", kvp.Value);
				xml.WriteEndElement();
			}
		}

		public Guid Guid { get { return m_guid; } }
		public string Name { get { return m_name; } }

		public string Description
		{
			get { return m_description; }
			set { m_description = value ?? ""; }
		}

		internal Guid[] MemberGuids
		{
			get
			{
				Guid[] guids = new Guid[m_users.Count];
				m_users.Keys.CopyTo(guids, 0);
				return guids;
			}
		}

		public User[] Users
		{
			get
			{
				List<User> users = new List<User>();
				foreach (KeyValuePair<Guid, User> kvp in m_users)
				{
					User user;
					// Without a manager the stored object is used, and the null placeholders are
					// skipped. With a manager the Guid is looked up, so a removed contact drops
					// out but stays listed.
					if (m_mgr == null)
						user = kvp.Value;
					else
						m_mgr.Users.TryGetValue(kvp.Key, out user);
					if (user != null)
						users.Add(user);
				}
				return users.ToArray();
			}
		}

		public SortedList<string, BotCommand> BotCommands
		{
			get { return m_botCommands; }
		}

		public Dictionary<string, string> Options
		{
			get { return m_options; }
		}

		public string GetOption(string key)
		{
			string val;
			if (m_options.TryGetValue(key, out val))
				return val;
			return null;
		}

		public void GetOptions(ref List<GroupOption> options)
		{
			foreach (KeyValuePair<string, string> kvp in m_options)
				options.Add(new GroupOption(kvp.Key, kvp.Value));
		}

		internal bool HasMember(Guid guid)
		{
			return m_users.ContainsKey(guid);
		}

		public void AddUser(User user)
		{
			bool known = m_users.ContainsKey(user.Guid);
			m_users[user.Guid] = user;
			// The back link is made only for a new Guid on a group that has a manager. Adding
			// again with the same Guid just replaces the stored object.
			if (!known && m_mgr != null)
				user.AddGroup(this);
		}

		public void RemoveUser(User user)
		{
			if (!m_users.Remove(user.Guid))
				return;
			if (m_mgr != null)
				user.RemoveGroup(this);
		}

		public override string ToString()
		{
			return m_name;
		}
	}
}
