/*
 * Three event-argument classes that carry a user, a group, or a user with a group. Each stores the
 * objects passed to its constructor and exposes them through read-only properties.
 */
using System;

namespace LannoDor.Settings
{
	public class UserEventArgs : EventArgs
	{
		private User _User;

		public User User { get { return _User; } }

		public UserEventArgs(User user)
		{
			_User = user;
		}
	}

	public class GroupEventArgs : EventArgs
	{
		private Group _Group;

		public Group Group { get { return _Group; } }
		
		public GroupEventArgs(Group group)
		{
			_Group = group;
		}
	}

	public class UserGroupEventArgs : EventArgs
	{
		private Group _Group;
		private User _User;

		public User User { get { return _User; } }
		public Group Group { get { return _Group; } }

		public UserGroupEventArgs(User user, Group group)
		{
			_Group = group;
			_User = user;
		}
	}
}
