using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using LannoDor.Forms;
using LannoDor.Tests.App;
using LannoDor.Tests.Irc;
using Xunit;

namespace LannoDor.Tests.Plugins
{
	/// <summary>
	/// A fake espeak-ng first on PATH writes its arguments and the text it reads to spoken.txt.
	/// </summary>
	[Collection("MainForm")]
	public class TextToSpeechTests : IrcTestServer, IDisposable
	{
		readonly MainFormFixture f;
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "tts-" + Guid.NewGuid().ToString("N"));
		readonly string m_path = Environment.GetEnvironmentVariable("PATH");

		public TextToSpeechTests(MainFormFixture fixture)
		{
			f = fixture;
			Directory.CreateDirectory(m_dir);
			string fake = Path.Combine(m_dir, "espeak-ng");
			// Each call appends its arguments on one line, then stdin, then a newline. For
			// example: "-a 40 --stdin\nHello there\n".
			File.WriteAllText(fake, "#!/bin/sh\n{ echo \"$*\"; cat; echo; } >> \"$(dirname \"$0\")/spoken.txt\"\n");
			// File.WriteAllText does not set the execute bit, and without it the fake cannot run.
			System.Diagnostics.Process.Start("chmod", "+x " + fake).WaitForExit();
			// PATH is process-wide and ':'-separated here, so the fake wins for every test until
			// Dispose restores it.
			Environment.SetEnvironmentVariable("PATH", m_dir + ":" + m_path);
			BuiltPlugins.Install("SpeechLib.dll", f.Form.RootPath);
		}

		/// <summary>
		/// Hides the base Dispose. PATH is restored first and the folder deleted last, after base
		/// cleanup.
		/// </summary>
		public new void Dispose()
		{
			Environment.SetEnvironmentVariable("PATH", m_path);
			base.Dispose();
			Directory.Delete(m_dir, true);
		}

		string WaitForSpoken(string text)
		{
			string file = Path.Combine(m_dir, "spoken.txt");
			// Polls up to 100 times, 100 ms apart (about 10 s). Requiring text + "\n" waits for
			// the whole call to be written.
			for (int i = 0; i < 100; i++, Thread.Sleep(100))
				if (File.Exists(file) && File.ReadAllText(file).Contains(text + "\n"))
					return File.ReadAllText(file);
			throw new TimeoutException(text);
		}

		/// <summary>Loaded while a server is open: each private message is spoken once, smileys as words.</summary>
		[Fact]
		public void PrivateMessageIsSpoken()
		{
			string nick = Unique("tts");
			ServerWindow server = f.Connect(nick);
			BuiltPlugins.Load(f, "TextToSpeech");
			try
			{
				MyIrcClient bob = Connect(Unique("bob"));
				bob.SendMessage(nick, "hi :)");
				bob.SendMessage(nick, "bye");

				// Volume 100 is the default. ":)" is spoken as "Happy smiley.", and each message
				// appears exactly once, in the order sent.
				Assert.Equal("-a 100 --stdin\nPM: " + nick + ": " + bob.Nickname + " says hi Happy smiley.\n"
					+ "-a 100 --stdin\nPM: " + nick + ": " + bob.Nickname + " says bye\n", WaitForSpoken("bye"));
			}
			finally
			{
				BuiltPlugins.Unload(f, "TextToSpeech");
				f.Ui(() => server.Close(true));
			}
		}

		[Fact]
		public void SpeakCommandUsesTheVolumeSet()
		{
			ServerWindow server = f.Connect(Unique("tts"));
			BuiltPlugins.Load(f, "TextToSpeech");
			try
			{
				f.Ui(() => server.OnInput("/tts.volume 40"));
				f.Ui(() => server.OnInput("/tts.speak Hello there"));

				Assert.Equal("-a 40 --stdin\nHello there\n", WaitForSpoken("there"));
				f.WaitFor(() => server.TextBox.Text.Contains("TTS Volume: 40"));
			}
			finally
			{
				BuiltPlugins.Unload(f, "TextToSpeech");
				f.Ui(() => server.Close(true));
			}
		}

		/// <summary>Each options window gets its own page, so it opens again after the first one is closed.</summary>
		[Fact]
		public void OptionsPageSavesTheVolume()
		{
			BuiltPlugins.Load(f, "TextToSpeech");
			try
			{
				decimal shown = 0;
				// Two separate options windows: the first saves 30, and the second reads it back
				// from a fresh page.
				BuiltPlugins.EditOptions(f, "Text To Speech", page => page.Controls.OfType<NumericUpDown>().Single().Value = 30);
				BuiltPlugins.EditOptions(f, "Text To Speech", page => shown = page.Controls.OfType<NumericUpDown>().Single().Value);

				Assert.Equal(30, shown);
				Assert.Equal(30, f.Ui(() => f.Form.Profile.GetInt("Plugin.TextToSpeech.Volume", 0)));
			}
			finally
			{
				// The profile is shared with the other tests, which expect "-a 100".
				f.Ui(() => f.Form.Profile.SetString("Plugin.TextToSpeech.Volume", 100));
				BuiltPlugins.Unload(f, "TextToSpeech");
			}
		}
	}
}
