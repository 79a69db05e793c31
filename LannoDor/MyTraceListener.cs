/*
 * Trace listener that appends each message, with a timestamp and the listener name, to a log file
 * and also echoes it to the main form's console panel. Messages traced before that panel exists
 * are held in m_temp. They are written to the console, in order, ahead of the first message traced
 * once the panel is available.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using LannoDor.Forms;

namespace LannoDor
{
	public class MyTraceListener : TraceListener
	{
		string m_name;
		string m_logFile;
		List<string> m_temp = new List<string>();


		public MyTraceListener(string name, string fileName)
		{
			m_name = name;
			m_logFile = fileName;

			try
			{
				// Move old log, if exists
				if (File.Exists(m_logFile))
				{
					// The previous log is kept as a single ".old" copy, which is overwritten at
					// each start; any file error here is ignored.
					File.Copy(m_logFile, m_logFile + ".old", true);
					File.Delete(m_logFile);
				}
			}
			catch { }
		}


		public override void Write(string message)
		{
			WriteLine(message);
		}


		public override void WriteLine(string message)
		{
			try
			{
				using (StreamWriter sw = new StreamWriter(m_logFile, true))
					sw.WriteLine(DateTime.Now.ToString() + ": " + m_name + ": " + message);

				if (MainForm.Instance == null || MainForm.Instance.ConsolePanel == null)
				{
					m_temp.Add(message);
					return;
				}

				ConsolePanel con = MainForm.Instance.ConsolePanel;

				if (con != null && !con.IsDisposed)
				{
					foreach (string str in m_temp)
					{
						con.WriteLine(str, m_name);
					}

					m_temp.Clear();

					con.WriteLine(message, m_name);
				}
			}
			catch { }
		}
	}
}
