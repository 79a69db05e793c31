using System;
using System.Diagnostics;
using System.Text;
using System.Xml;

namespace LannoDor.Settings
{
	/// <summary>
	/// Settings of one channel: key, auto-join and the message encodings (null means the server's).
	/// </summary>
	public class Channel
	{
		private string m_name;
		private string m_key = "";
		private string m_description = "";
		private bool m_autoJoin;
		private bool m_hideOnJoin;
		private Encoding m_messageDecoder;
		private Encoding m_messageEncoder;
		private bool m_autoDetectUTF8;
		private bool m_autoDetectUTF8Set;

		public Channel(string name) : this(name, "", "") { }

		public Channel(string name, string description, string key)
		{
			if (string.IsNullOrEmpty(name))
				throw new Exception("Invalid name");
			m_name = name;
			// These go through the properties, so null becomes "".
			Description = description;
			Key = key;
		}

		public Channel(XmlNode xml)
		{
			// Attributes are read first and child elements second, so a child element wins over an
			// attribute with the same name.
			foreach (XmlNode node in xml.Attributes)
				ReadNode(node);
			foreach (XmlNode node in xml.ChildNodes)
				ReadNode(node);

			if (string.IsNullOrEmpty(m_name))
				throw new Exception("Invalid name");
		}

		void ReadNode(XmlNode node)
		{
			switch (node.Name.ToLower())
			{
				case "name":
					m_name = node.InnerText;
					break;
				case "key":
					// Save writes the key through Util.Encrypt, and reading reverses it here. An
					// empty key is not written at all.
					m_key = Util.Decrypt(node.InnerText);
					break;
				case "description":
					m_description = node.InnerText;
					break;
				case "autojoin":
					bool.TryParse(node.InnerText, out m_autoJoin);
					break;
				case "hideonjoin":
					bool.TryParse(node.InnerText, out m_hideOnJoin);
					break;
				case "messagedecoder":
					m_messageDecoder = ReadEncoding(node.InnerText);
					break;
				case "messageencoder":
					m_messageEncoder = ReadEncoding(node.InnerText);
					break;
				case "autodetectutf8":
					// The Set flag is raised only when the value parses. A bad value therefore
					// behaves like a missing one and keeps the default.
					if (bool.TryParse(node.InnerText, out m_autoDetectUTF8))
						m_autoDetectUTF8Set = true;
					break;
			}
		}

		/// <summary>
		/// An unknown encoding name is traced and gives null, which means the server's encoding.
		/// </summary>
		static Encoding ReadEncoding(string name)
		{
			try
			{
				return Encoding.GetEncoding(name);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e);
				return null;
			}
		}

		public void Save(XmlWriter xml)
		{
			xml.WriteAttributeString("Name", m_name);
			if (m_key.Length > 0)
				xml.WriteAttributeString("Key", Util.Encrypt(m_key));
			if (m_description.Length > 0)
				xml.WriteAttributeString("Description", m_description);
			xml.WriteAttributeString("AutoJoin", m_autoJoin.ToString());
			xml.WriteAttributeString("HideOnJoin", m_hideOnJoin.ToString());
			if (m_messageDecoder != null)
				xml.WriteAttributeString("MessageDecoder", m_messageDecoder.WebName);
			if (m_messageEncoder != null)
				xml.WriteAttributeString("MessageEncoder", m_messageEncoder.WebName);
			if (m_autoDetectUTF8Set)
				xml.WriteAttributeString("AutoDetectUTF8", m_autoDetectUTF8.ToString());
		}

		public string Name { get { return m_name; } }

		public string Key
		{
			get { return m_key; }
			set { m_key = value ?? ""; }
		}

		public string Description
		{
			get { return m_description; }
			set { m_description = value ?? ""; }
		}

		public bool AutoJoin
		{
			get { return m_autoJoin; }
			set { m_autoJoin = value; }
		}

		public bool HideOnJoin
		{
			get { return m_hideOnJoin; }
			set { m_hideOnJoin = value; }
		}

		public Encoding MessageDecoder
		{
			get { return m_messageDecoder; }
			set { m_messageDecoder = value; }
		}

		public Encoding MessageEncoder
		{
			get { return m_messageEncoder; }
			set { m_messageEncoder = value; }
		}

		public bool AutoDetectUTF8Set
		{
			get { return m_autoDetectUTF8Set; }
		}

		public bool AutoDetectUTF8
		{
			// Unset means on: the getter returns true until a value is set or read. Save writes
			// the attribute only when set, so an unset channel stays unset across saving and
			// loading.
			get { return !m_autoDetectUTF8Set || m_autoDetectUTF8; }
			set
			{
				m_autoDetectUTF8 = value;
				m_autoDetectUTF8Set = true;
			}
		}

		public override string ToString()
		{
			return m_name;
		}
	}
}
