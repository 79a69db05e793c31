using System;
using System.Collections.Generic;

namespace LannoDor.Settings
{
	public class PortCollection : List<int>
	{
		public PortCollection()
		{
		}
		public PortCollection(IEnumerable<int> collection) : base(collection)
		{
		}
		public PortCollection(int capacity) : base(capacity)
		{
		}

		public static PortCollection Parse(string text)
		{
			var ret = new PortCollection();
			foreach (var sport in text.Split(','))
			{
				var parts = sport.Split(new[] { '-' }, 2); // two at most
				if (parts.Length == 2) // if there's a -, then it's a range
				{
					var beg = int.Parse(parts[0]);
					var end = int.Parse(parts[1]);
					// A reversed range such as "90-80" adds nothing and raises no error.
					for (int i = beg; i <= end; i++)
						ret.Add(i);
				}
				else // single port
				{
					ret.Add(int.Parse(parts[0]));
				}
			}
			return ret;
		}
		/// <summary>
		/// Any parse failure, including empty or null text, gives false and a null result.
		/// </summary>
		public static bool TryParse(string text, out PortCollection result)
		{
			try
			{
				result = Parse(text);
				return true;
			}
			catch
			{
				result = null;
				return false;
			}
		}

		public override string ToString()
		{
			var str = "";
			// Sorting rearranges this list itself, not a copy, so callers see the new order after
			// printing.
			Sort(); // eh, we'll do this just in case
			for (int i = 0; i < Count; i++)
			{
				var port = this[i];
				if (i > 0) // if not first
				{
					if (this[i - 1] + 1 == port) // previous port was one less
					{
						if (!str.EndsWith(" - "))
							str += " - ";
						// Middle numbers of a run are skipped, so 1,2,3,5 prints as "1 - 3, 5".
						if (i + 1 < Count && this[i + 1] - 1 == port)
							continue; // skip it and continue onto the next port
					}
					else str += ", "; // we'll start a new showing component
				}
				// display the port
				str += port.ToString();
			}
			return str.Trim(' ', ',', '-');
		}
	}
}
