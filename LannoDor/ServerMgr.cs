using System;
using System.Collections.Generic;
using LannoDor.Forms;

namespace LannoDor
{
	public delegate void ServerEventHandler(object sender, ServerWindow server);

	/// <summary>
	/// The open server windows. Subscribers hear of each one added and removed; with
	/// notifyExisting they are also told at once about the servers already open (added on
	/// subscribing, removed on unsubscribing). Handlers run on the caller's thread.
	/// </summary>
	public class ServerMgr
	{
		private static ServerMgr s_instance = new ServerMgr();
		public static ServerMgr Instance
		{
			get { return s_instance; }
		}

		private List<ServerWindow> m_servers = new List<ServerWindow>();
		private ServerEventHandler m_added;
		private ServerEventHandler m_removed;

		public ServerWindow[] Servers
		{
			get
			{
				lock (m_servers)
					return m_servers.ToArray();
			}
		}

		public ServerWindow[] GetWindowsByNetwork(string network)
		{
			return Array.FindAll(Servers, delegate(ServerWindow s) { return String.Compare(s.GetNetwork(), network, true) == 0; });
		}

		public void AddServerEvents(ServerEventHandler added, ServerEventHandler removed, bool notifyExisting)
		{
			ServerWindow[] existing;
			lock (m_servers)
			{
				m_added += added;
				m_removed += removed;
				existing = m_servers.ToArray();
			}
			if (notifyExisting)
				foreach (ServerWindow server in existing)
					added(this, server);
		}

		public void RemoveServerEvents(ServerEventHandler added, ServerEventHandler removed, bool notifyExisting)
		{
			ServerWindow[] existing;
			lock (m_servers)
			{
				m_added -= added;
				m_removed -= removed;
				existing = m_servers.ToArray();
			}
			if (notifyExisting)
				foreach (ServerWindow server in existing)
					removed(this, server);
		}

		public void Add(ServerWindow server)
		{
			ServerEventHandler added;
			lock (m_servers)
			{
				m_servers.Add(server);
				added = m_added;
			}
			if (added != null)
				added(this, server);
		}

		public void Remove(ServerWindow server)
		{
			ServerEventHandler removed;
			lock (m_servers)
			{
				if (!m_servers.Remove(server))
					return;
				removed = m_removed;
			}
			if (removed != null)
				removed(this, server);
		}
	}
}
