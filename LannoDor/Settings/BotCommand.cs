using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace LannoDor.Settings
{
	public enum BotAutoParam
	{
		None,
		Channel,
		Nickname
	}

	public class BotParamInfo
	{
		private string m_name;
		private string m_description;
		private BotAutoParam m_autoParam;
		private bool m_optional;

		public string Name { get { return m_name; } }
		public string Description { get { return m_description; } }
		public BotAutoParam AutoParam { get { return m_autoParam; } }
		public bool Optional { get { return m_optional; } }

		public BotParamInfo(string name, string description, BotAutoParam autoParam, bool optional)
		{
			m_name = name;
			m_description = description;
			m_autoParam = autoParam;
			m_optional = optional;
		}

		internal BotParamInfo(XmlNode xml)
		{
			// Description defaults to "" because Save leaves it out when empty. Name has no
			// default, so a missing one throws below.
			m_description = "";
			foreach (XmlAttribute attr in xml.Attributes)
			{
				switch (attr.Name.ToLower())
				{
					case "name":
						m_name = attr.Value;
						break;
					case "description":
						m_description = attr.Value;
						break;
					case "autoparam":
						// Enum.Parse ignores case but throws on an unknown name.
						// BotCommand.ReadNode then traces the exception and skips this parameter.
						m_autoParam = (BotAutoParam)Enum.Parse(typeof(BotAutoParam), attr.Value, true);
						break;
					case "optional":
						// An unparsable value leaves Optional false, since TryParse sets it to
						// false on failure.
						bool.TryParse(attr.Value, out m_optional);
						break;
				}
			}
			if (string.IsNullOrEmpty(m_name))
				throw new Exception("Invalid parameter name");
		}

		internal void Save(XmlWriter xml)
		{
			xml.WriteAttributeString("Name", m_name);
			if (!string.IsNullOrEmpty(m_description))
				xml.WriteAttributeString("Description", m_description);
			xml.WriteAttributeString("AutoParam", m_autoParam.ToString());
			xml.WriteAttributeString("Optional", m_optional.ToString());
		}
	}

	/// <summary>
	/// A command sent to a service bot, stored as &lt;BotCommand Name Description&gt; with a
	/// &lt;Command&gt; element and &lt;Param&gt; elements.
	/// </summary>
	public class BotCommand
	{
		private string m_name;
		private string m_description = "";
		private string m_command = "";
		private List<BotParamInfo> m_parameters = new List<BotParamInfo>();

		public string Name { get { return m_name; } }
		public string Description
		{
			get { return m_description; }
			set { m_description = value ?? ""; }
		}
		public string Command { get { return m_command; } }
		/// <summary>
		/// This is a copy, so changing the array does not change the command.
		/// </summary>
		public BotParamInfo[] Parameters { get { return m_parameters.ToArray(); } }

		public BotCommand(string name, string command, BotParamInfo[] parameters)
		{
			if (string.IsNullOrEmpty(name))
				throw new Exception("Invalid name");
			m_name = name;
			// Null entries in parameters are dropped, and a null command becomes "".
			m_command = command ?? "";
			if (parameters != null)
			{
				foreach (BotParamInfo p in parameters)
				{
					if (p != null)
						m_parameters.Add(p);
				}
			}
		}

		/// <summary>
		/// Attributes are read before child elements. A child element such as &lt;Name&gt;
		/// therefore overrides an attribute of the same name.
		/// </summary>
		public BotCommand(XmlNode xml)
		{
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
				case "description":
					m_description = node.InnerText;
					break;
				case "command":
					m_command = node.InnerText;
					break;
				// A bad parameter is traced and left out, and the rest of the command still loads.
				case "param":
					try
					{
						m_parameters.Add(new BotParamInfo(node));
					}
					catch (Exception e)
					{
						Trace.WriteLine(e);
					}
					break;
			}
		}

		public void Save(XmlWriter xml)
		{
			xml.WriteAttributeString("Name", m_name);
			if (m_description.Length > 0)
				xml.WriteAttributeString("Description", m_description);
			xml.WriteElementString("Command", m_command);
			foreach (BotParamInfo p in m_parameters)
			{
				xml.WriteStartElement("Param");
				p.Save(xml);
				xml.WriteEndElement();
			}
		}
	}
}
