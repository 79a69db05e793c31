// Stands in for SAPI's SpeechLib COM interop (SpVoice, SpVoiceClass, SpeechVoiceSpeakFlags), which only
// Windows has: each text is handed to espeak-ng ("espeak-ng -a <Volume> --stdin"), one after another.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace SpeechLib
{
	public enum SpeechVoiceSpeakFlags
	{
		SVSFDefault = 0,
		SVSFlagsAsync = 1
	}

	public interface SpVoice
	{
		/// <summary>0 to 100, passed on as espeak-ng's amplitude (100 is its normal level).</summary>
		int Volume { get; set; }
		int Speak(string Text, SpeechVoiceSpeakFlags Flags);
	}

	/// <summary>
	/// One worker thread speaks the queued texts in order; with SVSFlagsAsync Speak returns at once,
	/// otherwise when its text has been spoken.
	/// </summary>
	public class SpVoiceClass : SpVoice
	{
		private BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
		private int m_volume = 100;
		private int m_stream;

		public SpVoiceClass()
		{
			Thread worker = new Thread(delegate()
			{
				foreach (Action speak in m_queue.GetConsumingEnumerable())
					speak();
			});
			worker.Name = "SpeechLib";
			worker.IsBackground = true;
			worker.Start();
		}

		public int Volume
		{
			get { return m_volume; }
			set { m_volume = value; }
		}

		public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
		{
			int volume = m_volume;
			ManualResetEvent done = new ManualResetEvent(false);
			m_queue.Add(delegate
			{
				Run(Text, volume);
				done.Set();
			});
			if ((Flags & SpeechVoiceSpeakFlags.SVSFlagsAsync) == 0)
				done.WaitOne();
			return Interlocked.Increment(ref m_stream);
		}

		private static void Run(string text, int volume)
		{
			try
			{
				ProcessStartInfo info = new ProcessStartInfo("espeak-ng", "-a " + volume + " --stdin");
				info.UseShellExecute = false;
				info.RedirectStandardInput = true;
				info.RedirectStandardError = true;
				using (Process process = Process.Start(info))
				{
					byte[] bytes = Encoding.UTF8.GetBytes(text);
					process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
					process.StandardInput.Close();
					process.StandardError.ReadToEnd();
					process.WaitForExit();
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("SpeechLib: " + e.Message);
			}
		}
	}
}
