using System.Linq;
using System.Windows.Forms;
using LannoDor.Tests.App;
using Xunit;

namespace LannoDor.Tests.Options
{
	[Collection("MainForm")]
	public class EventScriptTests
	{
		readonly MainFormFixture f;

		public EventScriptTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		/// <summary>
		/// The script editor's Test button: a script is split into its events and handed to the
		/// Boo compiler (whose stand-in cannot compile); a broken one is a ParseError with its line.
		/// </summary>
		[Fact]
		public void ScriptIsParsedIntoEventsAndABrokenOneGivesItsLine()
		{
			const string script = "# greets\non Highlight:\n\tprint e.Text\n\non TargetChanged:\n\tprint a2\n";
			Assert.Equal(new[] { "Highlight", "TargetChanged" }, ScriptedEvent.Parse(script).Select(e => e.Name));
			ScriptEditor.CompilerEventArgs[] results = f.Ui(delegate
			{
				using (ScriptEditor editor = new ScriptEditor())
				{
					ScriptEditor.CompilerEventArgs result = null;
					editor.CompilerResult += (s, e) => result = e;
					Button test = editor.Controls.OfType<Button>().Single(b => b.Text == "Test");
					editor.Editor.Text = script;
					test.PerformClick();
					ScriptEditor.CompilerEventArgs compiled = result;
					editor.Editor.Text = "on Highlight:\n\tprint 1\nprint 2\n";
					test.PerformClick();
					return new[] { compiled, result };
				}
			});
			Assert.Null(results[0].ParseError);
			Assert.NotNull(results[0].Error);
			Assert.Equal(3, results[1].ParseError.Line);
		}
	}
}
