/*
 * Indexes highlights by network, then by channel, with case-insensitive keys. One highlight is
 * stored under every pair of its networks and channels. A lookup gathers matches from the exact
 * network and channel, then network "*" with that channel, then "*" and "*". GetAll and Save list
 * each highlight object once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Welsabex.Scripting;
using System.Diagnostics;

namespace LannoDor.Settings
{
	public class HighlightList
	{
		Dictionary<string,Dictionary<string, List<Highlight>>> _Highlights =
			new Dictionary<string, Dictionary<string, List<Highlight>>>(StringComparer.InvariantCultureIgnoreCase);

		public HighlightList()
		{
			// A new list starts with one highlight built from Highlight.MyNickRegex.
			Add(new Highlight(new string[] { Highlight.MyNickRegex }));

		}

		public HighlightList(XmlNode xml)
		{
			foreach (XmlNode prefXML in xml.ChildNodes)
			{
				switch (prefXML.Name.ToLower())
				{
					case "highlight":
						// An entry that fails to load is traced and skipped, and reading goes on
						// with the next node.
						try
						{
							Add(new Highlight(prefXML));
						}
						catch (Exception e)
						{
							Trace.WriteLine(e);
						}
						break;
				}
			}
		}

		public void Save(XmlWriter xml)
		{
			foreach (Highlight h in GetAll())
			{
				xml.WriteStartElement("Highlight");
				h.Save(xml);
				xml.WriteEndElement();
			}
		}

		public void Add(Highlight hl)
		{
			// A highlight with no networks or no channels is stored nowhere. With networks {"*"}
			// and channels {"#a","#b"}, the same object goes into two lists.
			foreach (string n in hl.Networks)
			{
				if (!_Highlights.ContainsKey(n))
				{
					_Highlights[n] = new Dictionary<string, List<Highlight>>(StringComparer.InvariantCultureIgnoreCase);
				}
				foreach (string ch in hl.Channels)
				{
					if (!_Highlights[n].ContainsKey(ch))
					{
						_Highlights[n][ch] = new List<Highlight>();
					}
					_Highlights[n][ch].Add(hl);
				}
			}
		}

		public void Clear()
		{
			_Highlights.Clear();
		}

		private void GetHighlights(List<Highlight> list, string network, string channel, string input, XScript script)
		{
			if (!_Highlights.ContainsKey(network))
			{
				return;
			}
			if (!_Highlights[network].ContainsKey(channel))
			{
				return;
			}
			foreach (Highlight hl in _Highlights[network][channel])
			{
				if (hl.Matches(input, script))
				{
					list.Add(hl);
				}
			}
		}

		public List<Highlight> GetHighlights(string network, string channel, string input, XScript script)
		{
			List<Highlight> list = new List<Highlight>();
			GetHighlights(list, network, channel, input, script);
			// Results are not de-duplicated. If network is "*", the first two calls search the
			// same list, so a match is added twice.
			GetHighlights(list, "*", channel, input, script);
			GetHighlights(list, "*", "*", input, script);
			return list;
		}

		public Highlight[] GetAll()
		{
			List<Highlight> list = new List<Highlight>();
			foreach (Dictionary<string,List<Highlight>> c in _Highlights.Values)
			{
				foreach (List<Highlight> alist in c.Values)
				{
					foreach (Highlight h in alist)
					{
						// The check is needed because one object can sit under several keys.
						if (!list.Contains(h))
							list.Add(h);
					}
				}
			}

			return list.ToArray();
		}
	}
}
