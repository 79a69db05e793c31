using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using LannoDor.Forms;

namespace LannoDor
{
	/// <summary>
	/// One handler of an event script: "on EventName:" followed by its indented Boo code. The
	/// event is one of the text windows' events (Highlight, TargetChanged, Load, FormClosed ...);
	/// the code runs with the event's arguments as sender, e (and a2, a3 ... when there are more).
	/// </summary>
	public class ScriptedEvent
	{
		public class ParseError : Exception
		{
			private int m_line;

			public ParseError(int line, string message)
				: base(message)
			{
				m_line = line;
			}

			public int Line
			{
				get { return m_line; }
			}

			public override string ToString()
			{
				return _L.Get("Line %1: %2", m_line.ToString(), Message);
			}
		}

		private static readonly Regex s_head = new Regex(@"^on\s+(\w+)\s*:\s*$");

		private string m_name;
		private int m_line;
		private List<string> m_code = new List<string>();
		private MethodInfo m_method;

		public ScriptedEvent(string name, int line)
		{
			m_name = name;
			m_line = line;
		}

		public string Name
		{
			get { return m_name; }
		}

		public int Line
		{
			get { return m_line; }
		}

		public string Code
		{
			get { return String.Join("\n", m_code.ToArray()); }
		}

		/// <summary>The compiled handler, set once the script is compiled.</summary>
		public MethodInfo Method
		{
			get { return m_method; }
			set { m_method = value; }
		}

		/// <summary>
		/// The event of that name on the window classes (TextWindow and those derived from it).
		/// </summary>
		public static EventInfo FindEvent(string name)
		{
			foreach (Type type in typeof(TextWindow).Assembly.GetTypes())
			{
				if (typeof(TextWindow).IsAssignableFrom(type))
				{
					EventInfo ei = type.GetEvent(name);
					if (ei != null)
						return ei;
				}
			}
			return null;
		}

		/// <summary>
		/// Splits a script into its events. Blank lines and "#" comments between events are
		/// skipped; code must be indented under its "on Name:" line.
		/// </summary>
		public static ScriptedEvent[] Parse(string script)
		{
			List<ScriptedEvent> events = new List<ScriptedEvent>();
			ScriptedEvent current = null;
			string[] lines = script.Replace("\r", "").Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				if (line.Trim().Length == 0 || (current == null && line.Trim().StartsWith("#")))
					continue;
				if (Char.IsWhiteSpace(line[0]))
				{
					if (current == null)
						throw new ParseError(i + 1, _L.Get("Code outside of an event"));
					current.m_code.Add(line);
					continue;
				}
				Match m = s_head.Match(line);
				if (!m.Success)
					throw new ParseError(i + 1, _L.Get("Expected \"on EventName:\""));
				if (FindEvent(m.Groups[1].Value) == null)
					throw new ParseError(i + 1, _L.Get("Unknown event %1", m.Groups[1].Value));
				if (current != null && current.m_code.Count == 0)
					throw new ParseError(current.m_line, _L.Get("Event %1 has no code", current.m_name));
				current = new ScriptedEvent(m.Groups[1].Value, i + 1);
				events.Add(current);
			}
			if (current != null && current.m_code.Count == 0)
				throw new ParseError(current.m_line, _L.Get("Event %1 has no code", current.m_name));
			return events.ToArray();
		}

		/// <summary>
		/// The Boo function that handles the event: one untyped parameter per argument of the
		/// event's delegate.
		/// </summary>
		public void WriteFunction(StringBuilder module, int index)
		{
			int count = FindEvent(m_name).EventHandlerType.GetMethod("Invoke").GetParameters().Length;
			string[] args = new string[count];
			for (int i = 0; i < count; i++)
				args[i] = i == 0 ? "sender" : i == 1 ? "e" : "a" + i;
			module.Append("def Event" + index + "(" + String.Join(", ", args) + "):\n");
			module.Append(Code + "\n\n");
		}
	}
}
