using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using LannoDor.Forms;
using Welsabex.Plugins;

namespace LannoDor
{
	/// <summary>
	/// The text windows open, which scripted events bind to, and the events of each loaded
	/// script: a script's events are compiled together by the Boo compiler and bound to every
	/// window that has the event, now and when it opens.
	/// </summary>
	public class ScriptedEventMgr
	{
		private static ScriptedEventMgr s_instance = new ScriptedEventMgr();
		public static ScriptedEventMgr Instance
		{
			get { return s_instance; }
		}

		private List<TextWindow> m_forms = new List<TextWindow>();
		private Dictionary<string, ScriptedEvent[]> m_scripts = new Dictionary<string, ScriptedEvent[]>(StringComparer.InvariantCultureIgnoreCase);

		public void AddForm(TextWindow form)
		{
			lock (m_forms)
			{
				m_forms.Add(form);
				foreach (ScriptedEvent[] events in m_scripts.Values)
					Bind(form, events, true);
			}
			form.FormClosed += delegate(object sender, FormClosedEventArgs e)
			{
				lock (m_forms)
					m_forms.Remove(form);
			};
		}

		/// <summary>
		/// Parses and compiles a script (ParseError, BooCompilerErrors). With a name the events
		/// replace those loaded before under that name and are bound to the windows; without one
		/// the script is only checked.
		/// </summary>
		public ScriptedEvent[] LoadEvents(string code, string name)
		{
			ScriptedEvent[] events = ScriptedEvent.Parse(code);
			if (events.Length > 0)
				Compile(events);
			if (name != null)
			{
				lock (m_forms)
				{
					ScriptedEvent[] old;
					if (m_scripts.TryGetValue(name, out old))
						foreach (TextWindow form in m_forms)
							Bind(form, old, false);
					m_scripts[name] = events;
					foreach (TextWindow form in m_forms)
						Bind(form, events, true);
				}
			}
			return events;
		}

		/// <summary>
		/// The profile's own script and the user's script files, each under its name; errors go
		/// to the console.
		/// </summary>
		public void LoadScripts(Settings.Profile profile)
		{
			Dictionary<string, string> scripts = new Dictionary<string, string>();
			scripts["<Default>"] = profile.GetString("Scripts.EventScript", "");
			foreach (string file in MainForm.Instance.GetUserScripts(profile))
			{
				try
				{
					scripts[file] = File.ReadAllText(file);
				}
				catch (Exception ex)
				{
					MainForm.Instance.ConsolePanel.WriteError(file + ": " + ex.Message, "Scripts");
				}
			}
			foreach (KeyValuePair<string, string> script in scripts)
			{
				try
				{
					LoadEvents(script.Value, script.Key);
				}
				catch (Exception ex)
				{
					MainForm.Instance.ConsolePanel.WriteError(script.Key + ": " + ex.ToString(), "Scripts");
				}
			}
		}

		private static void Compile(ScriptedEvent[] events)
		{
			StringBuilder module = new StringBuilder();
			for (int i = 0; i < events.Length; i++)
				events[i].WriteFunction(module, i);
			string file = Path.Combine(Path.GetTempPath(), "LannoDorScript" + Guid.NewGuid().ToString("N") + ".boo");
			File.WriteAllText(file, module.ToString());
			try
			{
				Boo.Lang.Compiler.BooCompiler compiler = new Boo.Lang.Compiler.BooCompiler();
				compiler.Parameters.Input.Add(new Boo.Lang.Compiler.IO.FileInput(file));
				compiler.Parameters.Pipeline = new Boo.Lang.Compiler.Pipelines.CompileToMemory();
				compiler.Parameters.Ducky = true;
				Boo.Lang.Compiler.CompilerContext result = compiler.Run();
				if (result.GeneratedAssembly == null)
					throw new BooCompilerErrors(result.Errors);
				for (int i = 0; i < events.Length; i++)
					foreach (Type type in result.GeneratedAssembly.GetTypes())
						if (type.GetMethod("Event" + i, BindingFlags.Public | BindingFlags.Static) != null)
							events[i].Method = type.GetMethod("Event" + i, BindingFlags.Public | BindingFlags.Static);
			}
			finally
			{
				File.Delete(file);
			}
		}

		private static void Bind(TextWindow form, ScriptedEvent[] events, bool add)
		{
			foreach (ScriptedEvent ev in events)
			{
				EventInfo ei = form.GetType().GetEvent(ev.Name);
				if (ei == null || ev.Method == null)
					continue;
				Delegate handler = Delegate.CreateDelegate(ei.EventHandlerType, ev.Method, false);
				if (handler == null)
					continue;
				if (add)
					ei.AddEventHandler(form, handler);
				else
					ei.RemoveEventHandler(form, handler);
			}
		}
	}
}
