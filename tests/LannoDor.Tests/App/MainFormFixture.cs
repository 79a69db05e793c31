using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using LannoDor.Forms;
using LannoDor.Settings;
using Xunit;

namespace LannoDor.Tests.App
{
	/// <summary>
	/// One MainForm (MainForm.Instance is static) on its own STA thread with a message loop, its
	/// profile in a temporary folder. Tests run code on that thread with Ui.
	/// </summary>
	public class MainFormFixture : IDisposable
	{
		/// <summary>Must match the Ports in tests/ngircd/ngircd.conf.</summary>
		public const int IrcPort = 16667;
		static int s_counter;

		readonly Thread m_thread;
		public MainForm Form { get; private set; }
		public string DataFolder { get; private set; }

		public MainFormFixture()
		{
			InstallCorePlugin();
			DataFolder = Path.Combine(Path.GetTempPath(), "LannoDorTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			Exception error = null;
			ManualResetEvent ready = new ManualResetEvent(false);
			m_thread = new Thread(delegate()
			{
				try
				{
					Profile.DataFolder = DataFolder;
					Profile profile = new Profile("Default");
					profile.Load();
					Form = new MainForm(profile);
					Form.Show();
				}
				catch (Exception e)
				{
					error = e;
				}
				ready.Set();
				if (error == null)
					Application.Run(Form);
			});
			m_thread.SetApartmentState(ApartmentState.STA);
			m_thread.IsBackground = true;
			m_thread.Start();
			ready.WaitOne();
			if (error != null)
				throw error;
		}

		/// <summary>
		/// The program loads the profile's plug-ins (Core by default) from the Plugins folder
		/// beside it: the built Core.plugin is put beside the tests the same way.
		/// </summary>
		static void InstallCorePlugin([CallerFilePath] string source = "")
		{
			string config = Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
			string core = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../../LannoDor/bin", config, "Plugins/Core.plugin"));
			string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
			if (File.Exists(core))
			{
				Directory.CreateDirectory(folder);
				File.Copy(core, Path.Combine(folder, "Core.plugin"), true);
			}
		}

		public T Ui<T>(Func<T> func)
		{
			return (T)Form.Invoke(func);
		}

		public void Ui(Action action)
		{
			Form.Invoke(action);
		}

		public void WaitFor(Func<bool> condition, int timeoutMs = 10000)
		{
			DateTime until = DateTime.Now.AddMilliseconds(timeoutMs);
			while (!Ui(condition))
			{
				if (DateTime.Now > until)
					throw new TimeoutException();
				Thread.Sleep(100);
			}
		}

		public static string Unique(string name)
		{
			return name + System.Diagnostics.Process.GetCurrentProcess().Id % 1000 + "x" + Interlocked.Increment(ref s_counter);
		}

		/// <summary>
		/// A server window opened through NewServer with its own identity, once it is online.
		/// </summary>
		public ServerWindow Connect(string nick)
		{
			ServerWindow server = Ui(delegate
			{
				Form.Profile.Identities.Add(new Identity(nick, nick));
				return Form.NewServer(new LannoDor.Settings.Server(nick, "Temp", "127.0.0.1", IrcPort), nick);
			});
			WaitFor(() => server.IrcClient.Status == ConnectionStatus.Online);
			return server;
		}

		public void Dispose()
		{
			Ui(() => Form.Close());
			m_thread.Join(10000);
			try
			{
				Directory.Delete(DataFolder, true);
			}
			catch (IOException)
			{
			}
		}
	}

	[CollectionDefinition("MainForm")]
	public class MainFormCollection : ICollectionFixture<MainFormFixture>
	{
	}
}
