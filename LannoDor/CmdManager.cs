using System;
using System.Collections.Generic;

namespace LannoDor
{
	/// <summary>
	/// The registered commands by name, matched ignoring case.
	/// </summary>
	public class CmdManager
	{
		private class Cmd
		{
			public CmdProc Proc;
			public bool AutoInvoke;
		}

		private static CmdManager s_instance = new CmdManager();
		public static CmdManager Instance
		{
			get { return s_instance; }
		}

		private Dictionary<string, Cmd> m_cmds = new Dictionary<string, Cmd>(StringComparer.InvariantCultureIgnoreCase);

		public void RegisterCmd(string name, CmdProc proc, string owner)
		{
			RegisterCmd(name, proc, owner, false, false);
		}

		/// <summary>
		/// A name already taken throws unless overwrite is set. With autoInvoke the command runs
		/// on the main form's thread.
		/// </summary>
		public void RegisterCmd(string name, CmdProc proc, string owner, bool overwrite, bool autoInvoke)
		{
			Cmd cmd = new Cmd();
			cmd.Proc = proc;
			cmd.AutoInvoke = autoInvoke;
			lock (m_cmds)
			{
				if (overwrite)
					m_cmds[name] = cmd;
				else
					m_cmds.Add(name, cmd);
			}
		}

		public void UnregisterCmd(string name)
		{
			lock (m_cmds)
				m_cmds.Remove(name);
		}

		public void RunCmd(CmdArgs args)
		{
			Cmd cmd;
			lock (m_cmds)
				m_cmds.TryGetValue(args.Name, out cmd);
			if (cmd == null)
				throw new CmdNotFoundException(args.Name);

			if (cmd.AutoInvoke && MainForm.Instance.InvokeRequired)
				MainForm.Instance.Invoke(cmd.Proc, args);
			else
				cmd.Proc(args);
		}
	}
}
