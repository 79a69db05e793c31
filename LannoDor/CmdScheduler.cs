/*
 * Schedules commands (CmdArgs) on a Scheduler that runs at below-normal thread priority, and
 * persists them as XML. Every task uses RunCmd as its callback, whether it was added here or
 * restored by Load, and RunCmd hands the CmdArgs to CmdManager. SerializeData stores a command as
 * its name, parameters, server Guid and chat target. DeserializeData rebuilds it against the
 * server windows that are open at load time.
 */
using System;
using Welsabex.Common;
using System.Xml;
using System.Diagnostics;

namespace LannoDor
{
	public class CmdScheduler : Scheduler
	{
		public CmdScheduler(string name)
			: base(name, System.Threading.ThreadPriority.BelowNormal)
		{
		}

		public void Load(XmlNode xml)
		{
			Load(xml, new DeserializeDataDelegate(DeserializeData), new GetTaskCallbackDelegate(GetCallback), false);
		}

		public void Save(XmlWriter xml)
		{
			Save(xml, new SerializeDataDelegate(SerializeData));
		}

		public void AddSchedule(string name, DateTime start, CmdArgs cmd)
		{
			AddSchedule(name, start, new TaskCallback(RunCmd), cmd);
		}

		public void AddSchedule(string name, DateTime start, TimeSpan interval, int repeats, CmdArgs cmd)
		{
			AddSchedule(name, start, interval, repeats, new TaskCallback(RunCmd), cmd);
		}

		private TaskCallback GetCallback(string name)
		{
			return new TaskCallback(RunCmd);
		}

		private void SerializeData(XmlWriter xml, object data)
		{
			CmdArgs cmd = data as CmdArgs;
			xml.WriteAttributeString("Name", cmd.Name);
			xml.WriteAttributeString("ParamStr", cmd.ParamStr);
			// Server and chat are written as empty strings when absent, and DeserializeData reads
			// those as no server and no chat window.
			xml.WriteAttributeString("ServerGuid", (cmd.Server != null ? cmd.Server.ServerGuid.ToString() : ""));
			xml.WriteAttributeString("Chat", (cmd.Chat != null ? cmd.Chat.Target : ""));
		}

		/// <summary>
		/// The command runs in the open server window of that Guid (and its channel or query
		/// window when one was named); with no such window it has none.
		/// </summary>
		private object DeserializeData(XmlNode xml)
		{
			string name = xml.Attributes["Name"].Value;
			string paramStr = xml.Attributes["ParamStr"].Value;
			string serverGuid = xml.Attributes["ServerGuid"].Value;
			string chat = xml.Attributes["Chat"].Value;
			string cmdLine = name + " " + paramStr;

			if (serverGuid.Length > 0)
			{
				foreach (LannoDor.Forms.ServerWindow server in ServerMgr.Instance.Servers)
				{
					// Guids are compared in their ToString form, the same form SerializeData
					// wrote; the first matching server ends the search.
					if (server.ServerGuid.ToString() != serverGuid)
						continue;
					LannoDor.Forms.ChatWindow window = null;
					if (chat.Length > 0)
						window = (LannoDor.Forms.ChatWindow)server.GetChannelWindow(chat) ?? server.GetQueryWindow(chat, false);
					return window != null ? new CmdArgs(window, cmdLine) : new CmdArgs(server, cmdLine);
				}
			}
			return new CmdArgs((LannoDor.Forms.ServerWindow)null, cmdLine);
		}

		private void RunCmd(Task task, object data)
		{
			// Exceptions are written to the trace instead of being thrown back into the scheduler.
			try
			{
				CmdArgs cmd = data as CmdArgs;
				CmdManager.Instance.RunCmd(cmd);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}
	}
}
