#define TRACE

using System;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

namespace LannoDor.Settings
{
	/// <summary>
	/// Represents a server.
	/// </summary>
	public class Server : ICloneable
	{
#region User-defined variables

		bool promtOnInvalidSSL = true;

		#region Members

		/// <summary>
		/// Used to determine whether everything loaded correctly.
		/// </summary>
		Guid guid = Guid.Empty;
		
		/// <summary>
		/// Server details.
		/// </summary>
		string name = "";
		string category = "";
		string network = "";
		string address = "";
		string password = "";
		string identity = ""; // obsolete
		
		/// <summary>
		/// The ports that this server should connect to.
		/// </summary>
		List<int> ports = new List<int>();

		/// <summary>
		/// Text encoding related to servers.
		/// </summary>
		Encoding m_messageDecoder;
		Encoding m_messageEncoder;
		Encoding m_streamEncoding;
		bool m_autoDetectUTF8Set;
		bool m_autoDetectUTF8;

		bool autoConnect;
		bool useSSL;
		bool acceptInvalidSSL;
		#endregion Members
#endregion User-defined variables

		/// <summary>
		/// Simple implementation of <see cref="Server(string, string, string, int, bool, string, string, Guid)"/>;
		/// Guid.NewGuid() will be used.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="category"></param>
		/// <param name="address"></param>
		public Server(string name, string category, string address)
			: this(name, category, address, 6667, false, "", "")
		{
		}

		/// <summary>
		/// Simple implementation of <see cref="Server(string, string, string, int, bool, string, string, Guid)"/>;
		/// Guid.NewGuid() will be used.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="category"></param>
		/// <param name="address"></param>
		public Server(string name, string category, string address, int port)
			: this(name, category, address, port, false, "", "")
		{
		}

		/// <summary>
		/// Simple implementation of <see cref="Server(string, string, string, int, bool, string, string, Guid)"/>;
		/// Guid.NewGuid() will be used.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="category"></param>
		/// <param name="address"></param>
		public Server(string name, string category, string address, int port, bool ssl)
			: this(name, category, address, port, ssl, "", "")
		{
		}

		/// <summary>
		/// Simple implementation of <see cref="Server(string, string, string, int, bool, string, string, Guid)"/>;
		/// Guid.NewGuid() will be used.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="category"></param>
		/// <param name="address"></param>
		public Server(string name, string category, string address, int port, bool ssl, string password)
			: this(name, category, address, port, ssl, password, "")
		{
		}

		/// <summary>
		/// Simple implementation of <see cref="Server(string, string, string, int[], bool, string, string, Guid)"/>;
		/// Guid.NewGuid() will be used.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="category"></param>
		/// <param name="address"></param>
		public Server(string name, string category, string address, int port, bool ssl, string password, string network)
			: this(name, category, address, new int[] { port }, ssl, password, network, Guid.NewGuid())
		{
		}

		/// <summary>
		/// Simple implementation of <see cref="Server(string, string, string, int[], bool, string, string, Guid)"/>;
		/// Guid.NewGuid() will be used.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="category"></param>
		/// <param name="address"></param>
		public Server(string name, string category, string address, int[] ports, bool ssl, string password, string network)
			: this(name, category, address, ports, ssl, password, network, Guid.NewGuid())
		{
		}

		/// <summary>
		/// Create a server.
		/// </summary>
		public Server(string name, string category, string address, int[] ports, bool ssl, string password, string network, Guid guid)
		{
			this.name = name;
			this.category = category;
			this.network = network;

			this.address = address;
			this.ports.AddRange(ports);
			this.password = password;
			
			autoConnect = false;

			useSSL = ssl;
			
			this.guid = guid;
			
			Check();
		}

		/// <summary>
		/// Create a server from xml.
		/// </summary>
		public Server(XmlNode xml)
		{
			// A fresh guid is set first so an entry with no Guid node still passes Check; a
			// readable Guid node replaces it.
			guid = Guid.NewGuid();

			// Child elements are read first and attributes second, so an attribute with the same
			// name overrides an element's value; ports from both are appended together.
			foreach (XmlNode node in xml.ChildNodes)
			{
				ReadNode(node);
			}

			foreach (XmlNode node in xml.Attributes)
			{
				ReadNode(node);
			}

			// Runs after both passes so ports read from XML win; the default follows the SSL flag
			// read above, e.g. 6697 with SSL and 6667 without.
			if (ports.Count < 1)
				ports.Add((UseSSL ? 6697 : 6667));

			Check();
		}

		void ReadNode(XmlNode node)
		{
			// Node names are matched case-insensitively, so "Ports" written by Save is read back
			// by the "ports" case.
			switch (node.Name.ToLower())
			{
				case "name":
					name = node.InnerText;
					break;
				case "category":
					category = node.InnerText;
					break;
				case "network":
					network = node.InnerText;
					break;
				case "address":
					address = node.InnerText;
					break;
				case "password":
					// The stored form is encrypted; Save writes it back through Util.Encrypt, so
					// the two calls must stay paired.
					password = Util.Decrypt(node.InnerText);
					break;
				case "identity":
					identity = node.InnerText;
					break;
				case "autoconnect":
					if (!bool.TryParse(node.InnerText, out autoConnect))
						autoConnect = false;
					break;
				// Both the singular and plural names feed the same list; each match appends rather
				// than replaces, so duplicates can accumulate.
				case "port":
				case "ports":
					PortCollection pc = null;
					if (PortCollection.TryParse(node.InnerText, out pc))
						ports.AddRange(pc);
					break;
				case "ssl":
					if (!bool.TryParse(node.InnerText, out useSSL))
						UseSSL = false;
					break;
				case "acceptinvalidssl":
					if (!bool.TryParse(node.InnerText, out acceptInvalidSSL))
						acceptInvalidSSL = false;
					break;
				// Unlike the other flags this one defaults to true, so a value that fails to parse
				// falls back to prompting.
				case "promtoninvalidssl":
					if (!bool.TryParse(node.InnerText, out promtOnInvalidSSL))
						promtOnInvalidSSL = true;
					break;
				case "guid":
					try
					{
						guid = new Guid(node.InnerText);
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
						guid = Guid.NewGuid();
					}
					break;
				// An unknown encoding name leaves the field null, which Save then skips, so the
				// entry drops that setting on the next write.
				case "streamencoding":
					try
					{
						m_streamEncoding = Encoding.GetEncoding(node.InnerText);
					}
					catch (Exception e)
					{
						m_streamEncoding = null;
						Trace.WriteLine(e);
					}
					break;
				case "messagedecoder":
					try
					{
						m_messageDecoder = Encoding.GetEncoding(node.InnerText);
					}
					catch (Exception e)
					{
						m_messageDecoder = null;
						Trace.WriteLine(e);
					}
					break;
				case "messageencoder":
					try
					{
						m_messageEncoder = Encoding.GetEncoding(node.InnerText);
					}
					catch (Exception e)
					{
						m_messageEncoder = null;
						Trace.WriteLine(e);
					}
					break;
				// The "set" flag is raised only on a successful parse, so an unreadable value
				// leaves the getter on its default of true.
				case "autodetectutf8":
					if (bool.TryParse(node.InnerText, out m_autoDetectUTF8))
						m_autoDetectUTF8Set = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Save the server.
		/// </summary>
		public void Save(XmlWriter xml)
		{
			xml.WriteAttributeString("Name", name);
			xml.WriteAttributeString("Category", category);
			xml.WriteAttributeString("Address", address);

			// Optional values are written only when they differ from their defaults, keeping saved
			// entries short; reading falls back to the same defaults.
			if (password.Length > 0)
				xml.WriteAttributeString("Password", Util.Encrypt(password));

			if (useSSL)
				xml.WriteAttributeString("SSL", useSSL.ToString());
			if (acceptInvalidSSL)
				xml.WriteAttributeString("AcceptInvalidSSL", acceptInvalidSSL.ToString());
			if (!promtOnInvalidSSL)
				xml.WriteAttributeString("PromtOnInvalidSSL", promtOnInvalidSSL.ToString());

			if (network.Length > 0)
				xml.WriteAttributeString("Network", network);

			if (m_streamEncoding != null)
				xml.WriteAttributeString("StreamEncoding", m_streamEncoding.WebName);

			if (m_autoDetectUTF8Set)
				xml.WriteAttributeString("AutoDetectUTF8", m_autoDetectUTF8.ToString());

			// Written through PortCollection so that PortCollection.TryParse can read it back in
			// ReadNode.
			PortCollection pc = new PortCollection(ports);
			xml.WriteAttributeString("Ports", pc.ToString());

			xml.WriteAttributeString("Guid", guid.ToString());

			// These two are written as elements while everything else is an attribute, so
			// attributes must all precede them in the writer.
			if (m_messageDecoder != null)
				xml.WriteElementString("MessageDecoder", m_messageDecoder.WebName);

			if (m_messageEncoder != null)
				xml.WriteElementString("MessageEncoder", m_messageEncoder.WebName);
		}

		/// <summary>
		/// User-defined class integrity check.
		/// </summary>
		private void Check()
		{
			// Every constructor ends here, so an entry with empty name, category or address, no
			// port, or an empty guid is never created.
			if (name == null || name.Length < 1)
				throw new Exception("Invalid server name");
			if (category == null || category.Length < 1)
				throw new Exception("Invalid server category");
			if (address == null || address.Length < 1)
				throw new Exception("Invalid server address");
			if (ports.Count < 1)
				throw new Exception("Invalid server port");
			// The identity field starts as "" and is only replaced by XML text, so this fails only
			// if it was set to null.
			if (identity == null)
				throw new Exception("Invalid identity (cannot be NULL)");
			if (guid == Guid.Empty)
				throw new Exception("Invalid GUID (cannot be Empty)");
		}

#region User-defined custom procedures

		#region Implements ICloneable

		/// <summary>
		/// Creates a clone (using MemberwiseClone).
		/// </summary>
		/// <returns>the clone</returns>
		public object Clone()
		{
			// Shallow copy: the clone shares the same ports list, so changing Ports on one changes
			// the other.
			return MemberwiseClone();
		}

		#endregion Implements ICloneable

#endregion User-defined custom procedures

#region User-defined properties

		/// <summary>
		/// The name of the server.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The category of the server.
		/// </summary>
		public string Category
		{
			get { return category; }
		}

		/// <summary>
		/// The identifier of the network this server is part of.
		/// </summary>
		public string Network
		{
			get { return network; }
		}

		/// <summary>
		/// The address of the server.
		/// </summary>
		public string Address
		{
			get { return address; }
			set
			{
				// Throws on null because Trim is called before the length check; whitespace-only
				// addresses are rejected.
				value = value.Trim();
				if (value.Length < 1)
					throw new Exception("Bad value");
				address = value;
			}
		}

		/// <summary>
		/// The password for the server.
		/// </summary>
		public string Password
		{
			get { return password; }
			set
			{
				if (value == null)
					throw new Exception("Bad value");
				password = value;
			}
		}

		/// <summary>
		/// The identity to use rather than default profile,
		/// empty "" or NULL will use the default.
		/// </summary>
		[Obsolete("Identity is obsolete, see FavoriteServer.", true)]
		public string Identity
		{
			get { return (identity == null) ? "" : identity; }
			set
			{
				if (value == null)
					throw new Exception("Bad value");
				identity = value;
			}
		}

		/// <summary>
		/// The port for the server.
		/// </summary>
		[XmlIgnore()]
		public int Port
		{
			get
			{
				// Falls back to 6667 if the list is empty, though Check keeps it non-empty at
				// creation.
				return ports.Count > 0 ? ports[0] : 6667;
			}
		}

		/// <summary>
		/// The ports for the server.
		/// </summary>
		[XmlIgnore()]
		public int[] Ports
		{
			get { return ports.ToArray(); }
			set
			{
				// Rejects null or empty arrays so the list keeps at least one port.
				if (value == null || value.Length < 1)
					throw new Exception("Bad value");
				ports.Clear();
				foreach (int v in value)
					ports.Add(v);
			}
		}

		/// <summary>
		/// The string to read for the server ports.
		/// </summary>
		[XmlAttribute("Ports")]
		public string PortsString
		{
			get
			{
				// Gives the same comma-joined form as the XML "Ports" value, e.g. 6667 and 6697
				// become "6667,6697".
				string[] rt = new string[ports.Count];
				for (int i = 0; i < rt.Length; i++)
				{
					rt[i] = ports[i].ToString();
				}
				return string.Join(",", rt);
			}
		}

		/// <summary>
		/// Should we connect to this server when starting?
		/// </summary>
		[XmlIgnore()]
		[Obsolete("AutoConnect is obsolete, see FavoriteServer.", true)]
		public bool AutoConnect
		{
			get { return autoConnect; }
			set { autoConnect = value; }
		}

		/// <summary>
		/// Should we use SSL when connecting to this server?
		/// </summary>
		[XmlAttribute()]
		public bool UseSSL
		{
			get { return useSSL; }
			set { useSSL = value; }
		}

		/// <summary>
		/// Should we accept an invalid SSL cert?
		/// </summary>
		[XmlAttribute()]
		public bool AcceptInvalidSSL
		{
			get { return acceptInvalidSSL; }
			set { acceptInvalidSSL = value; }
		}

		/// <summary>
		/// Should we promt the user when encountering an invalid SSL cert?
		/// </summary>
		[XmlAttribute()]
		public bool PromtOnInvalidSSL
		{
			get { return promtOnInvalidSSL; }
			set { promtOnInvalidSSL = value; }
		}

		/// <summary>
		/// GUID, used internally.
		/// </summary>
		[XmlAttribute()]
		public Guid Guid
		{
			get { return guid; }
		}

		/// <summary>
		/// Message encoding
		/// </summary>
		[XmlAttribute]
		public Encoding MessageDecoder
		{
			get { return m_messageDecoder; }
			set { m_messageDecoder = value; }
		}
		/// <summary>
		/// Message encoding
		/// </summary>
		[XmlAttribute]
		public Encoding MessageEncoder
		{
			get { return m_messageEncoder; }
			set { m_messageEncoder = value; }
		}
		/// <summary>
		/// Stream encoding
		/// </summary>
		[XmlAttribute]
		public Encoding StreamEncoding
		{
			get { return m_streamEncoding; }
			set { m_streamEncoding = value; }
		}
		/// <summary>
		/// Whether AutoDetectUTF8 has been set
		/// </summary>
		[XmlIgnore]
		public bool AutoDetectUTF8Set
		{
			get { return m_autoDetectUTF8Set; }
		}
		/// <summary>
		/// Auto detect UTF8
		/// </summary>
		[XmlAttribute]
		public bool AutoDetectUTF8
		{
			// Reports true until a value is set explicitly, so unset means auto-detect on.
			get { return !m_autoDetectUTF8Set || m_autoDetectUTF8; }
			set
			{
				m_autoDetectUTF8 = value;
				// Any assignment marks the value as set, so Save writes it even when it is the
				// default.
				m_autoDetectUTF8Set = true;
			} 
		}

		/// <summary>
		/// ToString() - Name;
		/// </summary>
		/// <returns>Name</returns>
		public override string ToString()
		{
			return Name;
		}

#endregion User-defined properties
	};
}
