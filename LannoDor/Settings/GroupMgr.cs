using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace LannoDor.Settings
{
	/// <summary>
	/// Holds the contacts (User) and groups of a profile, stored as &lt;User&gt; elements followed
	/// by &lt;Group&gt; elements, so that group members resolve by Guid on reading.
	/// </summary>
	public class GroupMgr
	{
		internal Dictionary<Guid, User> Users = new Dictionary<Guid, User>();
		internal Dictionary<string, Dictionary<Guid, User>> UserNetworks = new Dictionary<string, Dictionary<Guid, User>>(StringComparer.InvariantCultureIgnoreCase);
		internal Dictionary<string, Dictionary<string, List<User>>> HostmaskCache = new Dictionary<string, Dictionary<string, List<User>>>(StringComparer.InvariantCultureIgnoreCase);
		private Dictionary<Guid, Group> m_groups = new Dictionary<Guid, Group>();
		private readonly object m_lock = new object();

		public event EventHandler<UserEventArgs> UserCreated;
		public event EventHandler<UserGroupEventArgs> UserAddedToGroup;
		public event EventHandler<UserGroupEventArgs> UserRemovedFromGroup;
		public event EventHandler<GroupEventArgs> GroupCreated;
		public event EventHandler<GroupEventArgs> GroupRemoved;

		public GroupMgr()
		{
		}

		/// <summary>
		/// Adds the contacts and groups of a &lt;Contacts&gt; element; a bad entry is traced and
		/// skipped.
		/// </summary>
		public void Load(XmlNode xml)
		{
			foreach (XmlNode node in xml.ChildNodes)
			{
				try
				{
					switch (node.Name.ToLower())
					{
						case "user":
							// Contacts must come before groups in the element, because AddGroup
							// links only Guids already in Users.
							new User(this, node);
							break;
						case "group":
							// With noThrow, a second group with the same Guid is dropped without a
							// trace.
							AddGroup(new Group(node), true);
							break;
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
				}
			}
		}

		public void Save(XmlWriter xml)
		{
			lock (m_lock)
			{
				foreach (User user in Users.Values)
				{
					xml.WriteStartElement("User");
					user.Save(xml);
					xml.WriteEndElement();
				}
				foreach (Group group in m_groups.Values)
				{
					xml.WriteStartElement("Group");
					group.Save(xml);
					xml.WriteEndElement();
				}
			}
		}

		public void Clear()
		{
			lock (m_lock)
			{
				Users.Clear();
				UserNetworks.Clear();
				HostmaskCache.Clear();
				m_groups.Clear();
			}
		}

		internal void OnUserCreated(UserEventArgs e)
		{
			// The network's cached lookups are dropped so the new contact is considered on the
			// next GetUserByHostmask.
			HostmaskCache.Remove(e.User.Network);
			if (UserCreated != null)
				UserCreated(this, e);
		}

		public Group[] GetGroups()
		{
			lock (m_lock)
			{
				Group[] groups = new Group[m_groups.Count];
				m_groups.Values.CopyTo(groups, 0);
				return groups;
			}
		}

		public User[] GetUsers()
		{
			lock (m_lock)
			{
				User[] users = new User[Users.Count];
				Users.Values.CopyTo(users, 0);
				return users;
			}
		}

		/// <summary>
		/// The contacts of the network whose pattern (a regular expression) matches the hostmask;
		/// results are cached per network and hostmask.
		/// </summary>
		public User[] GetUserByHostmask(string network, string hostmask)
		{
			lock (m_lock)
			{
				Dictionary<string, List<User>> cache;
				if (!HostmaskCache.TryGetValue(network, out cache))
				{
					cache = new Dictionary<string, List<User>>(StringComparer.InvariantCultureIgnoreCase);
					HostmaskCache[network] = cache;
				}
				List<User> result;
				if (!cache.TryGetValue(hostmask, out result))
				{
					result = new List<User>();
					Dictionary<Guid, User> users;
					if (UserNetworks.TryGetValue(network, out users))
					{
						foreach (User user in users.Values)
						{
							bool match;
							// Each contact caches its own match per hostmask, so a contact's
							// pattern is tested once per hostmask. The network cache above holds
							// the combined list.
							if (!user.HostmaskCache.TryGetValue(hostmask, out match))
							{
								match = IsMatch(hostmask, user.HostmaskPattern);
								// An invalid pattern caches false and is not tried again for this
								// hostmask.
								user.HostmaskCache[hostmask] = match;
							}
							if (match)
								result.Add(user);
						}
					}
					cache[hostmask] = result;
				}
				// A copy is returned so callers cannot change the cached list.
				return result.ToArray();
			}
		}

		static bool IsMatch(string hostmask, string pattern)
		{
			try
			{
				return Hostmask.IsMatch(hostmask, pattern);
			}
			catch (ArgumentException e)
			{
				Trace.WriteLine(e);
				return false;
			}
		}

		public User GetUserByName(string network, string name)
		{
			lock (m_lock)
			{
				Dictionary<Guid, User> users;
				if (UserNetworks.TryGetValue(network, out users))
				{
					foreach (User user in users.Values)
					{
						// The name is compared ignoring case, and the first match in dictionary
						// order is returned.
						if (string.Compare(user.Name, name, true) == 0)
							return user;
					}
				}
				return null;
			}
		}

		public User CreateUser(string name, string network, string pattern)
		{
			lock (m_lock)
				return new User(this, name, network, pattern);
		}

		/// <summary>
		/// Attaches a contact built without a manager, and gives it back the groups that list its
		/// Guid.
		/// </summary>
		public void AddUser(User user)
		{
			// Groups are collected under the lock, and events are raised only after it is
			// released.
			List<Group> groups = new List<Group>();
			lock (m_lock)
			{
				user.GroupMgr = this;
				HostmaskCache.Remove(user.Network);
				foreach (Group group in m_groups.Values)
				{
					if (group.HasMember(user.Guid))
					{
						// HasMember is already true, so group.AddUser only stores the object
						// without linking back. user.AddGroup makes that link.
						group.AddUser(user);
						user.AddGroup(group);
						groups.Add(group);
					}
				}
			}
			foreach (Group group in groups)
				OnUserAddedToGroup(new UserGroupEventArgs(user, group));
		}

		public void RemoveUser(Guid guid)
		{
			User user;
			lock (m_lock)
			{
				if (!Users.TryGetValue(guid, out user))
					return;
			}
			// The lookup holds the lock only briefly, because RemoveUser(User) takes it again
			// itself.
			RemoveUser(user);
		}

		/// <summary>
		/// Groups keep the Guid, so the same contact added again is a member again; saving skips
		/// members that are not contacts.
		/// </summary>
		public void RemoveUser(User user)
		{
			// The contact keeps its group list and the groups keep its Guid. The events are
			// raised, but membership itself is not changed.
			Group[] groups = user.Groups;
			lock (m_lock)
			{
				// Only the stored object is removed, so removing a stale copy does not drop a
				// newer contact with the same Guid.
				if (Users.ContainsKey(user.Guid) && Users[user.Guid] == user)
					Users.Remove(user.Guid);
				Dictionary<Guid, User> users;
				if (UserNetworks.TryGetValue(user.Network, out users) && users.ContainsKey(user.Guid) && users[user.Guid] == user)
					users.Remove(user.Guid);
				Dictionary<string, List<User>> cache;
				// Lists cached for other hostmasks are kept and only lose this contact.
				if (HostmaskCache.TryGetValue(user.Network, out cache))
				{
					foreach (List<User> list in cache.Values)
						list.Remove(user);
				}
			}
			foreach (Group group in groups)
				OnUserRemovedFromGroup(new UserGroupEventArgs(user, group));
		}

		public void AddUserToGroup(User user, Group group)
		{
			if (user.IsMemberOf(group))
				return;
			group.AddUser(user);
			user.AddGroup(group);
			OnUserAddedToGroup(new UserGroupEventArgs(user, group));
		}

		public void RemoveUserFromGroup(User user, Group group)
		{
			// The method goes on if either side still has the link, so a one-sided membership is
			// also undone.
			if (!user.IsMemberOf(group) && !group.HasMember(user.Guid))
				return;
			group.RemoveUser(user);
			user.RemoveGroup(group);
			OnUserRemovedFromGroup(new UserGroupEventArgs(user, group));
		}

		/// <summary>
		/// Attaches a group built without a manager and links the members it lists. With noThrow
		/// a Guid already taken returns false.
		/// </summary>
		public bool AddGroup(Group group, bool noThrow)
		{
			List<User> members = new List<User>();
			lock (m_lock)
			{
				if (m_groups.ContainsKey(group.Guid))
				{
					if (!noThrow)
						throw new Exception("Group already exists");
					return false;
				}
				group.m_mgr = this;
				m_groups[group.Guid] = group;
				// MemberGuids lists the Guids read from XML. Only those already in Users are
				// linked, and the others wait for AddUser.
				foreach (Guid guid in group.MemberGuids)
				{
					User user;
					if (Users.TryGetValue(guid, out user))
					{
						// Here too group.AddUser finds the Guid already known, so user.AddGroup is
						// called separately.
						group.AddUser(user);
						user.AddGroup(group);
						members.Add(user);
					}
				}
			}
			// Events are raised outside the lock, with GroupCreated before the member events.
			OnGroupCreated(new GroupEventArgs(group));
			foreach (User user in members)
				OnUserAddedToGroup(new UserGroupEventArgs(user, group));
			return true;
		}

		public void RemoveGroup(Guid guid)
		{
			Group group;
			User[] members;
			lock (m_lock)
			{
				if (!m_groups.TryGetValue(guid, out group))
					return;
				m_groups.Remove(guid);
				// Members are resolved before the group forgets them, so only current contacts get
				// a removal event.
				members = group.Users;
				foreach (User user in members)
					user.RemoveGroup(group);
			}
			foreach (User user in members)
				OnUserRemovedFromGroup(new UserGroupEventArgs(user, group));
			OnGroupRemoved(new GroupEventArgs(group));
		}

		protected virtual void OnUserAddedToGroup(UserGroupEventArgs e)
		{
			if (UserAddedToGroup != null)
				UserAddedToGroup(this, e);
		}

		protected virtual void OnUserRemovedFromGroup(UserGroupEventArgs e)
		{
			if (UserRemovedFromGroup != null)
				UserRemovedFromGroup(this, e);
		}

		protected virtual void OnGroupCreated(GroupEventArgs e)
		{
			if (GroupCreated != null)
				GroupCreated(this, e);
		}

		protected virtual void OnGroupRemoved(GroupEventArgs e)
		{
			if (GroupRemoved != null)
				GroupRemoved(this, e);
		}
	}
}
