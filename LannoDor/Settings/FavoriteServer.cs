using System;
using System.Xml;

namespace LannoDor.Settings
{
	/// <summary>
	/// A named shortcut to a server with the identity (by name) to use and whether to connect at
	/// start. The server is stored by its Guid and must already be in the list when reading.
	/// </summary>
	public class FavoriteServer : ICloneable
	{
		private Guid m_guid;
		private string m_name;
		private Server m_server;
		private string m_identity;
		private bool m_autoConnect;

		public Guid Guid { get { return m_guid; } }
		public string Name { get { return m_name; } }
		public Server Server { get { return m_server; } }
		public string Identity { get { return m_identity; } }
		public bool AutoConnect { get { return m_autoConnect; } }

		public FavoriteServer(string name, Server server, string identity, bool autoConnect)
			: this(Guid.NewGuid(), name, server, identity, autoConnect)
		{
		}

		public FavoriteServer(Guid guid, string name, Server server, string identity, bool autoConnect)
		{
			m_guid = guid;
			m_name = name;
			m_server = server;
			m_identity = identity;
			m_autoConnect = autoConnect;
		}

		public FavoriteServer(XmlNode xml, ServerList list)
		{
			Guid serverGuid = Guid.Empty;
			// A fresh Guid is used only when the element has no Guid attribute.
			m_guid = Guid.NewGuid();
			foreach (XmlAttribute attr in xml.Attributes)
			{
				switch (attr.Name.ToLower())
				{
					case "name":
						m_name = attr.Value;
						break;
					case "server":
						// A malformed Guid throws a FormatException out of the constructor.
						serverGuid = new Guid(attr.Value);
						break;
					case "identity":
						m_identity = attr.Value;
						break;
					case "autoconnect":
						bool.TryParse(attr.Value, out m_autoConnect);
						break;
					case "guid":
						m_guid = new Guid(attr.Value);
						break;
				}
			}
			// With no Server attribute, serverGuid stays Guid.Empty. An unresolved server throws,
			// so the server list must be loaded before favorites.
			m_server = list.GetServer(serverGuid);
			if (m_server == null)
				throw new Exception("Favorite " + m_name + ": unknown server " + serverGuid);
		}

		public void Save(XmlWriter xml)
		{
			xml.WriteAttributeString("Name", m_name);
			xml.WriteAttributeString("Server", m_server.Guid.ToString());
			if (!string.IsNullOrEmpty(m_identity))
				xml.WriteAttributeString("Identity", m_identity);
			xml.WriteAttributeString("AutoConnect", m_autoConnect.ToString());
			xml.WriteAttributeString("Guid", m_guid.ToString());
		}

		public object Clone()
		{
			// This is a shallow copy: the clone has the same Guid and shares the same Server
			// object.
			return MemberwiseClone();
		}
	}
}
