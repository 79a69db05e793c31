using System;
using Welsabex.Common;
using System.Xml;
using System.Diagnostics;

namespace LannoDor
{
	/// <summary>
	/// Scheduler whose tasks all run a CmdArgs command through CmdManager on a below-normal
	/// priority thread.
	/// </summary>
	public class CmdScheduler : Scheduler
	{
		public CmdScheduler(string name)
			: base(name, System.Threading.ThreadPriority.BelowNormal)
		{
		}

		public void Load(XmlNode xml)
		{
			// The loaded data comes from DeserializeData, which always throws.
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

		/// <summary>
		/// The task name is ignored; every task gets the same command runner.
		/// </summary>
		private TaskCallback GetCallback(string name)
		{
			return new TaskCallback(RunCmd);
		}

		private void SerializeData(XmlWriter xml, object data)
		{
			CmdArgs cmd = data as CmdArgs;
			xml.WriteAttributeString("Name", cmd.Name);
			xml.WriteAttributeString("ParamStr", cmd.ParamStr);
			// A missing server or chat is written as an empty string, so the attribute is always
			// present.
			xml.WriteAttributeString("ServerGuid", (cmd.Server != null ? cmd.Server.ServerGuid.ToString() : ""));
			xml.WriteAttributeString("Chat", (cmd.Chat != null ? cmd.Chat.Target : ""));
		}

		private object DeserializeData(XmlNode xml)
		{
			throw new Exception("DeserializeData not implemented");
		}

		private void RunCmd(Task task, object data)
		{
			// Exceptions are only traced, so one failing command does not break the scheduler
			// thread.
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
