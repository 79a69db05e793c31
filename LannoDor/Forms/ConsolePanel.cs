using System.Drawing;

namespace LannoDor.Forms
{
	/// <summary>
	/// The program's own messages: trace output and plug-in load errors, each with its category.
	/// </summary>
	public class ConsolePanel : TextPanel
	{
		public ConsolePanel()
		{
			Name = "ConsolePanel";
			Icon = Icons.Console;
			TabText = Text = "Console";
		}

		protected override void LoadLanguage()
		{
			TabText = Text = _L.Get("Console");
			base.LoadLanguage();
		}

		public void WriteLine(string message, string category)
		{
			TextBox.IrcAppendLine("[" + category + "] " + message);
		}

		public void WriteError(string message, string category)
		{
			TextBox.IrcAppendLine("[" + category + "] " + message, Color.Red);
		}
	}
}
