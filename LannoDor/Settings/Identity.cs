/*
 * Holds one user identity: a profile name, an ordered nickname list, username, real name, three
 * text encodings, a UTF-8 autodetect flag and a certificate serial. Every constructor first calls
 * SetDefault and then overrides fields. The XML constructor feeds both child elements and
 * attributes through ReadNode, so a value may appear in either form. Save writes single values as
 * attributes and each nickname as a Nickname element, which ReadNode reads back. Clone is a
 * MemberwiseClone, so a copy shares the same nickname list object with the original.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace LannoDor.Settings
{
	using System.Text;

	public class Identity : ICloneable
	{
		public static readonly Encoding DefaultStreamEncoding = Encoding.GetEncoding("latin1");
		public static readonly Encoding DefaultMessageEncoder = Encoding.UTF8;
		/// <summary>
		/// A null decoder is a valid setting; Save omits any null encoding from the output.
		/// </summary>
		public static readonly Encoding DefaultMessageDecoder = null;

		public Identity(string name)
		{
			SetDefault();
			m_name = name;
		}

		/// <summary>
		/// The username is taken from the profile name and the real name from the nickname.
		/// </summary>
		public Identity(string name, string nickname)
		{
			SetDefault();
			m_name = name;
			m_nicknames.Clear();
			m_nicknames.Add(nickname);
			m_username = name;
			m_realname = nickname;
		}

		public Identity(XmlNode xml)
		{
			SetDefault();
			// The default nicknames are cleared so that only nicknames from the XML remain.
			// Elements are read before attributes, so for single values an attribute overrides an
			// element of the same name, while nicknames from both sources accumulate.
			m_nicknames.Clear();

			foreach(XmlNode child in xml.ChildNodes)
			{
				ReadNode(child);
			}

			foreach(XmlNode child in xml.Attributes)
			{
				ReadNode(child);
			}

			// If the XML gave no usable nickname, the operating system user name is used.
			if(m_nicknames.Count < 1)
			{
				Nickname = System.Environment.UserName;
			}
		}

		private void ReadNode(XmlNode node)
		{
			// Names are compared case-insensitively, and unknown nodes are ignored.
			switch(node.Name.ToLower())
			{
				case "name":
					// The Name setter throws on a blank value. That exception is not caught here,
					// so it leaves the constructor.
					Name = node.InnerText;
					break;
				case "nickname":
					try
					{
						// A bad nickname value is traced and skipped rather than failing the whole
						// identity.
						m_nicknames.AddRange(Util.MakeValidNicknames(node.InnerText));
					}
					catch(Exception e)
					{
						System.Diagnostics.Trace.WriteLine(e);
					}
					break;
				case "username":
					Username = node.InnerText;
					break;
				case "realname":
					Realname = node.InnerText;
					break;
				case "streamencoding":
					try
					{
						// An unknown encoding name sets the field to null, which Save then leaves
						// out.
						m_streamEncoding = Encoding.GetEncoding(node.InnerText);
					}
					catch(Exception e)
					{
						m_streamEncoding = null;
						System.Diagnostics.Trace.WriteLine(e);
					}
					break;
				case "messagedecoder":
					try
					{
						m_messageDecoder = Encoding.GetEncoding(node.InnerText);
					}
					catch(Exception e)
					{
						m_messageDecoder = null;
						System.Diagnostics.Trace.WriteLine(e);
					}
					break;
				case "messageencoder":
					try
					{
						m_messageEncoder = Encoding.GetEncoding(node.InnerText);
					}
					catch(Exception e)
					{
						m_messageEncoder = null;
						System.Diagnostics.Trace.WriteLine(e);
					}
					break;
				case "autodetectutf8":
					// If parsing fails, TryParse writes false into the field but the Set flag
					// stays false. For example, "yes" leaves AutoDetectUTF8 reporting true.
					if(bool.TryParse(node.InnerText, out m_autoDetectUTF8))
						m_autoDetectUTF8Set = true;
					break;
				case "x509serial":
					m_x509Serial = node.InnerText;
					break;
			}
		}

		/// <summary>
		/// The username is derived after the nickname list is filled, because Nickname reads its
		/// first entry. SetDefault does not reset m_autoDetectUTF8Set.
		/// </summary>
		public void	SetDefault()
		{
			m_name = "Default";
			m_nicknames.Clear();
			m_nicknames.AddRange(Util.GetNicknameList(System.Environment.UserName));
			m_username = Nickname.ToLower();
			m_realname = System.Environment.UserName;
			m_streamEncoding = DefaultStreamEncoding;
			m_messageEncoder = DefaultMessageEncoder;
			m_messageDecoder = DefaultMessageDecoder;
			m_autoDetectUTF8 = true;
			m_x509Serial = null;
		}

		#region Save
		/// <summary>
		/// The caller must have opened the element. Attributes are written before any Nickname
		/// element because XmlWriter accepts attributes only before child content.
		/// </summary>
		public void	Save(XmlWriter xml)
		{
			xml.WriteAttributeString("Name", m_name);
			if(!string.IsNullOrEmpty(m_x509Serial))
				xml.WriteAttributeString("X509Serial", m_x509Serial);
			xml.WriteAttributeString("Username", m_username);
			xml.WriteAttributeString("Realname", m_realname);
			if(m_streamEncoding != null)
				xml.WriteAttributeString("StreamEncoding", m_streamEncoding.WebName);
			if(m_messageDecoder != null)
				xml.WriteAttributeString("MessageDecoder", m_messageDecoder.WebName);
			if(m_messageEncoder != null)
				xml.WriteAttributeString("MessageEncoder", m_messageEncoder.WebName);
			if(m_autoDetectUTF8Set)
				xml.WriteAttributeString("AutoDetectUTF8", m_autoDetectUTF8.ToString());
			foreach(string s in m_nicknames)
			{
				xml.WriteElementString("Nickname", s);
			}
		}
		#endregion //Save

		#region Public Members
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// "  Work " is stored as "Work"; an all-space value throws.
				value = value.Trim();

				if(value.Length < 1)
					throw new Exception("Invalid value");

				m_name = value;
			}
		}

		public string	Nickname
		{
			get
			{
				// The first nickname is the primary one.
				if(m_nicknames != null && m_nicknames.Count > 0)
					return m_nicknames[0];
				else
					return Environment.UserName;

			}
			set
			{
				m_nicknames.Clear();
				m_nicknames.AddRange(Util.MakeValidNicknames(value));
			}
		}

		public string[]	Nicknames
		{
			get
			{
				return m_nicknames.ToArray();
			}
			set
			{
				m_nicknames.Clear();
				m_nicknames.AddRange(Util.MakeValidNicknames(value));
			}
		}

		public string	Username
		{
			get
			{
				return m_username;
			}
			set
			{
				m_username = value;
			}
		}

		public string	Realname
		{
			get
			{
				return m_realname;
			}
			set
			{
				m_realname = value;
			}
		}

		public Encoding StreamEncoding
		{
			get
			{
				return m_streamEncoding;
			}
			set
			{
				m_streamEncoding = value;
			}
		}

		public Encoding MessageDecoder
		{
			get
			{
				return m_messageDecoder;
			}
			set
			{
				m_messageDecoder = value;
			}
		}

		public Encoding MessageEncoder
		{
			get
			{
				return m_messageEncoder;
			}
			set
			{
				m_messageEncoder = value;
			}
		}

		public bool		AutoDetectUTF8Set
		{
			get
			{
				return m_autoDetectUTF8Set;
			}
		}

		public bool		AutoDetectUTF8
		{
			get
			{
				// Until a value is set explicitly, this returns true whatever the field holds.
				return !m_autoDetectUTF8Set || m_autoDetectUTF8;
			}
			set
			{
				m_autoDetectUTF8 = value;
				m_autoDetectUTF8Set = true;
			}
		}

		public string	X509Serial
		{
			get
			{
				return m_x509Serial;
			}
			set
			{
				m_x509Serial = value;
			}
		}
		#endregion //Public Members
		#region ICloneable Members

		public object	Clone()
		{
			return MemberwiseClone();
		}
		#endregion // ICloneable Members
		#region Object Overrides
		public override string ToString()
		{
			return Name;
		}
		#endregion //Object Overrides
		#region Member Variables

		private string			m_name;
		private List<string>	m_nicknames = new List<string>();
		private string			m_username;
		private string			m_realname;
		private Encoding		m_streamEncoding;
		private Encoding		m_messageDecoder;
		private Encoding		m_messageEncoder;
		private bool			m_autoDetectUTF8Set;
		private bool			m_autoDetectUTF8;
		private string			m_x509Serial;
		#endregion //Member Variables
	}
}
