/*
 * Keeps the known servers and the favorites that point at them. Servers are indexed twice: by
 * category and then name in m_list, and by Guid in m_servers. AddServer and RemoveServer update
 * both indexes. Favorites are keyed by their own Guid, and removing a server also drops its
 * favorites. Each collection has its own lock.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace LannoDor.Settings
{
	public class ServerList
	{
		#region Public Members

		public ServerList()
		{}

		/// <summary>
		/// A Server or Favorite child that fails to load is traced and skipped. Each FavoriteServer
		/// receives this list.
		/// </summary>
		public ServerList(XmlNode xml)
		{
			foreach(XmlNode child in xml.ChildNodes)
			{
				switch(child.Name.ToLower())
				{
					case "server":
						try
						{
							AddServer(new Server(child));
						}
						catch(Exception e)
						{
							System.Diagnostics.Trace.WriteLine(e);
						}
						break;
					case "favorite":
						try
						{
							AddFavorite(new FavoriteServer(child, this));
						}
						catch(Exception e)
						{
							System.Diagnostics.Trace.WriteLine(e);
						}
						break;
				}
			}
		}

		public void	Save(XmlWriter xml)
		{
			// Servers are written before favorites, so a reload meets every Server element before
			// any Favorite element.
			lock(m_list)
			{
				foreach(SortedList<string, Server> sl in m_list.Values)
				{
					foreach(Server s in sl.Values)
					{
						xml.WriteStartElement("Server");
						s.Save(xml);
						xml.WriteEndElement();
					}
				}
			}
			lock(m_favorites)
			{
				foreach(FavoriteServer fav in m_favorites.Values)
				{
					xml.WriteStartElement("Favorite");
					fav.Save(xml);
					xml.WriteEndElement();
				}
			}
		}
		#endregion //Public Members
		#region Server Management

		public string[]	GetCategories()
		{
			string[] ret;
			lock(m_list)
			{
				// A snapshot is copied under the lock, in case-insensitive sorted order.
				ret = new string[m_list.Count];
				m_list.Keys.CopyTo(ret, 0);
			}

			return ret;
		}

		public List<Server>	GetAllServers()
		{
			List<Server> ret = new List<Server>();
			lock(m_list)
			{
				foreach(SortedList<string, Server> sl in m_list.Values)
				{
					foreach(Server s in sl.Values)
					{
						ret.Add(s);
					}
				}
			}

			return ret;
		}

		public Server	GetServer(System.Guid guid)
		{
			lock(m_servers)
			{
				if(m_servers.ContainsKey(guid))
					return m_servers[guid];
			}

			return null;
		}

		public Server	GetServer(string category, string server)
		{
			lock(m_list)
			{
				if(!m_list.ContainsKey(category))
					return null;
				if(!m_list[category].ContainsKey(server))
					return null;

				return m_list[category][server];
			}
		}

		public void		AddServer(Server server)
		{
			lock(m_list)
			{
				if(!m_list.ContainsKey(server.Category))
					m_list[server.Category] = new SortedList<string, Server>(StringComparer.InvariantCultureIgnoreCase);

				// A server whose category and name match an existing entry without regard to case,
				// such as "Net"/"irc" and "net"/"IRC", replaces that entry here. The replaced
				// server stays in m_servers under its own Guid.
				m_list[server.Category][server.Name] = server;
			}
			lock(m_servers)
			{
				m_servers[server.Guid] = server;
			}
		}

		public void		RemoveServer(Server server)
		{
			lock(m_list)
			{
				// An emptied category list is kept, so GetCategories still reports that category.
				if(m_list.ContainsKey(server.Category))
					m_list[server.Category].Remove(server.Name);
			}
			lock(m_servers)
			{
				if(m_servers.ContainsKey(server.Guid))
					m_servers.Remove(server.Guid);
			}
			lock(m_favorites)
			{
				// Matches are collected first because removing entries from the dictionary while
				// enumerating its Values throws. RemoveFavorite takes the same lock again, which
				// works because Monitor locks are reentrant on the same thread.
				List<FavoriteServer> tmpfavs = new List<FavoriteServer>();
				foreach(FavoriteServer f in m_favorites.Values)
				{
					if(f.Server.Guid == server.Guid)
						tmpfavs.Add(f);
				}
				foreach(FavoriteServer fav in tmpfavs)
				{
					RemoveFavorite(fav);
				}
			}
		}

		public void		Clear()
		{
			lock(m_list)
				m_list.Clear();
			lock(m_servers)
				m_servers.Clear();
			lock(m_favorites)
				m_favorites.Clear();
		}
		#endregion //Server Management
		#region Favorite Server Management

		public void		AddFavorite(FavoriteServer fav)
		{
			lock(m_favorites)
			{
				// A favorite with an existing Guid replaces the earlier one.
				m_favorites[fav.Guid] = fav;
			}
		}

		public void		AddFavorite(string name, Server server, string identity, bool autoConnect)
		{
			FavoriteServer fav = new FavoriteServer(name, server, identity, autoConnect);

			AddFavorite(fav);
		}

		public bool		RemoveFavorite(FavoriteServer fav)
		{
			lock(m_favorites)
			{
				if(m_favorites.ContainsKey(fav.Guid))
					return m_favorites.Remove(fav.Guid);
			}

			return false;
		}

		public bool		RemoveFavoriteByGuid(Guid guid)
		{
			lock(m_favorites)
			{
				if(m_favorites.ContainsKey(guid))
					return m_favorites.Remove(guid);
			}

			return false;
		}

		public FavoriteServer	GetFavoriteByGuid(Guid guid)
		{
			lock(m_favorites)
			{
				if(m_favorites.ContainsKey(guid))
					return m_favorites[guid];
			}

			return null;
		}

		public FavoriteServer[]	GetFavorites()
		{
			FavoriteServer[] ret;
			lock(m_favorites)
			{
				ret = new FavoriteServer[m_favorites.Count];
				m_favorites.Values.CopyTo(ret, 0);
			}

			return ret;
		}
		#endregion //Favorite Server Management
		#region Other Server Getters

		/// <summary>
		/// This is a linear scan with a case-insensitive address compare. It returns the first
		/// match in category order, then name order.
		/// </summary>
		public Server GetServerByAddress(string address)
		{
			lock(m_list)
			{
				foreach(SortedList<string, Server> v in m_list.Values)
				{
					foreach(Server server in v.Values)
					{
						if(string.Compare(server.Address, address, true) == 0)
							return server;
					}
				}
			}

			return null;
		}
		#endregion //Other Server Getters
		#region Member Variables
		/// <summary>
		/// Both levels use InvariantCultureIgnoreCase, so lookups and sort order ignore case in
		/// category and server names.
		/// </summary>
		SortedList<string, SortedList<string, Server>>	m_list = new SortedList<string, SortedList<string, Server>>(StringComparer.InvariantCultureIgnoreCase);
		Dictionary<Guid, FavoriteServer>				m_favorites = new Dictionary<Guid, FavoriteServer>();
		Dictionary<Guid, Server>						m_servers = new Dictionary<Guid, Server>();
		#endregion //Member Variables
	}
}
