using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LannoDor.Options;
using LannoDor.Options.Connection;
using LannoDor.Settings;
using LannoDor.Forms;
using LannoDor.Tests.App;
using Welsabex.Common.Localization;
using Xunit;

namespace LannoDor.Tests.Options
{
	/// <summary>
	/// The options window of the running program: its pages load from the profile and OK writes
	/// them back.
	/// </summary>
	[Collection("MainForm")]
	public class OptionsFormTests
	{
		readonly MainFormFixture f;

		public OptionsFormTests(MainFormFixture fixture)
		{
			f = fixture;
		}

		static TreeNode Page(OptionsForm form, string category, string title)
		{
			TreeNode node = form.GetNode(category).Nodes.Cast<TreeNode>().Single(n => n.Text == title);
			node.TreeView.SelectedNode = node;
			return node;
		}

		static void Ok(OptionsForm form)
		{
			form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
		}

		[Fact]
		public void EveryPageLoadsAndOkSavesAChangedValue()
		{
			string[] titles = f.Ui(delegate
			{
				using (OptionsForm form = new OptionsForm())
				{
					form.Show();
					TreeView tree = form.Controls.OfType<TreeView>().Single();
					foreach (TreeNode category in tree.Nodes)
						foreach (TreeNode node in category.Nodes)
							tree.SelectedNode = node;
					Control page = (Control)Page(form, "Direct connection", "DCC chat").Tag;
					CheckBox autoAccept = (CheckBox)page.Controls.Find("m_autoAcceptDccChatRequests", true).Single();
					autoAccept.Checked = !f.Form.Profile.GetBool("DCC.Chat.AutoAccept", false);
					Ok(form);
					return tree.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()).Select(n => n.Parent.Text + "/" + n.Text).ToArray();
				}
			});
			Assert.Equal(new[] {
				"Appearance/General", "Appearance/Activity", "Appearance/Logging", "Appearance/Highlights",
				"Connection/General", "Connection/Connection", "Connection/Servers", "Connection/Identities", "Connection/Certificates", "Connection/Channels", "Connection/Flood protection",
				"Contact list/Options", "Contact list/Users", "Contact list/Groups",
				"Direct connection/DCC chat", "Direct connection/File transfers",
				"Other/AutoAway", "Other/Messages", "Other/Key bindings",
				"Scripting/Plugins", "Scripting/Scripts" }, titles.Where(t => !t.StartsWith("Plugins/")));
			Assert.True(f.Ui(() => f.Form.Profile.GetBool("DCC.Chat.AutoAccept", false)));
			f.Ui(() => f.Form.Profile.SetString("DCC.Chat.AutoAccept", false));
		}

		[Fact]
		public void TickingAPluginLoadsItAndUntickingUnloadsIt()
		{
			PluginsB.BuiltPlugins.Install("Plugins/SlapReply.plugin", f.Form.RootPath + PluginMgr.PluginDir);
			Func<bool, bool> tick = delegate(bool on)
			{
				return f.Ui(delegate
				{
					using (OptionsForm form = new OptionsForm())
					{
						form.Show();
						Control page = (Control)Page(form, "Scripting", "Plugins").Tag;
						XPTable.Models.Table table = (XPTable.Models.Table)page.Controls.Find("m_plugins", true).Single();
						table.TableModel.Rows.Cast<XPTable.Models.Row>().Single(r => (string)r.Tag == "SlapReply").Cells[0].Checked = on;
						Ok(form);
					}
					return PluginMgr.Instance.IsLoaded("SlapReply");
				});
			};
			Assert.True(tick(true));
			Assert.True(f.Ui(() => f.Form.Profile.IsPluginAdded("SlapReply")));
			Assert.False(tick(false));
		}

		/// <summary>
		/// New favorite on the Servers page opens EditFavorite; the favourite made there is in the
		/// profile after OK.
		/// </summary>
		[Fact]
		public void FavoriteMadeOnTheServersPageIsSavedOnOk()
		{
			string name = MainFormFixture.Unique("fav");
			f.Ui(() => f.Form.Profile.Servers.AddServer(new Server(name, name, "127.0.0.1", MainFormFixture.IrcPort)));
			f.Ui(delegate
			{
				using (OptionsForm form = new OptionsForm())
				{
					form.Show();
					Servers page = (Servers)Page(form, "Connection", "Servers").Tag;
					Timer timer = new Timer();
					timer.Interval = 50;
					timer.Tick += delegate
					{
						EditFavorite dlg = Application.OpenForms.OfType<EditFavorite>().FirstOrDefault();
						if (dlg == null || !dlg.Visible)
							return;
						timer.Stop();
						dlg.Controls.OfType<TextBox>().Single().Text = name;
						dlg.Controls.OfType<ComboBox>().First().SelectedItem = name;
						dlg.Controls.OfType<CheckBox>().Single().Checked = true;
						dlg.AcceptButton.PerformClick();
					};
					timer.Start();
					page.FavoriteList.NewBtn.PerformClick();
					Ok(form);
				}
			});
			FavoriteServer fav = f.Ui(() => f.Form.Profile.Servers.GetFavorites().Single(s => s.Name == name));
			Assert.Equal(name, fav.Server.Name);
			Assert.True(fav.AutoConnect);
		}

		/// <summary>
		/// A language picked on the General page is loaded on OK; the profile's language is
		/// loaded back afterwards.
		/// </summary>
		[Fact]
		public void LanguagePickedIsLoadedOnOk()
		{
			string folder = Path.Combine(f.DataFolder, "Languages");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "de-DE.xml"), "<Language><Strings><String Key=\"Console\" Value=\"Konsole\" /><String Key=\"Tools\" Value=\"Extras\" /></Strings></Language>");
			File.WriteAllText(Path.Combine(folder, Language.DefaultLanguageName + ".xml"), "<Language />");
			try
			{
				f.Ui(delegate
				{
					using (OptionsForm form = new OptionsForm())
					{
						form.Show();
						Control page = (Control)Page(form, "Appearance", "General").Tag;
						ComboBox language = (ComboBox)page.Controls.Find("m_language", true).Single();
						language.SelectedItem = language.Items.Cast<string>().Single(l => l.StartsWith("Deutsch"));
						Ok(form);
					}
				});
				Assert.Equal("Konsole", f.Ui(() => Language.Instance.GetString("Console")));
				Assert.Contains("Extras", f.Ui(() => f.Form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
			}
			finally
			{
				f.Ui(delegate
				{
					f.Form.Profile.SetString("Language", Language.DefaultLanguageName);
					f.Form.LoadLanguage();
				});
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// A channel saved with an encoder and decoder keeps both when it is edited and OK is
		/// pressed without a change.
		/// </summary>
		[Fact]
		public void EditedChannelKeepsItsEncodings()
		{
			Channel channel = new Channel("#enc");
			channel.MessageEncoder = System.Text.Encoding.GetEncoding(28591);
			channel.MessageDecoder = System.Text.Encoding.GetEncoding(28591);
			Channel edited = f.Ui(delegate
			{
				using (EditChannel edit = new EditChannel(new System.Collections.Generic.List<Channel> { channel }, channel, Language.Instance))
					return edit.Channel;
			});
			Assert.Equal(28591, edited.MessageEncoder.CodePage);
			Assert.Equal(28591, edited.MessageDecoder.CodePage);
		}

		/// <summary>A key binding new in the profile works once OK is pressed, without a restart.</summary>
		[Fact]
		public void KeyBindingWorksAfterOk()
		{
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			KeyBinding binding = new KeyBinding("ptest", Keys.F9, AppHotKeyModifiers.None, "/PTEST bound", true);
			try
			{
				f.Ui(delegate
				{
					f.Form.Profile.KeyBindings.Bindings.Add(binding);
					using (OptionsForm form = new OptionsForm())
					{
						form.Show();
						Ok(form);
					}
					Message key = Message.Create(IntPtr.Zero, 0x100, (IntPtr)Keys.F9, IntPtr.Zero);
					Application.FilterMessage(ref key);
				});
				f.WaitFor(() => server.TextBox.Text.Contains("Argv[0] = bound"));
			}
			finally
			{
				f.Ui(delegate
				{
					f.Form.Profile.KeyBindings.Bindings.Remove(binding);
					f.Form.RegisterKeyBindings();
					server.Close(true);
				});
			}
		}

		/// <summary>
		/// A profile pushed from a worker thread reaches the open text boxes while the UI thread
		/// makes a new one; a disposed box gets it no more.
		/// </summary>
		[Fact]
		public void ProfilePushedFromAWorkerReachesOpenTextBoxesOnly()
		{
			object list = typeof(LannoDor.IrcTextBox).GetField("s_instances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			LannoDor.IrcTextBox open = null, closed = null;
			System.Threading.Thread worker = null;
			Exception error = null;
			try
			{
				bool listFree = f.Ui(delegate
				{
					open = new LannoDor.IrcTextBox();
					open.CreateControl();
					closed = new LannoDor.IrcTextBox();
					closed.Dispose();
					f.Form.Profile.SetString("IrcTextBox.MaxLines", 77);
					System.Threading.ManualResetEvent started = new System.Threading.ManualResetEvent(false);
					worker = new System.Threading.Thread(delegate()
					{
						started.Set();
						try { LannoDor.IrcTextBox.LoadProfileForAll(f.Form.Profile); }
						catch (Exception e) { error = e; }
					});
					worker.Start();
					started.WaitOne();
					System.Threading.Thread.Sleep(500);
					// The worker now waits in Invoke for this thread, which must still be able to
					// make a text box.
					if (!System.Threading.Monitor.TryEnter(list, 1000))
						return false;
					System.Threading.Monitor.Exit(list);
					new LannoDor.IrcTextBox().Dispose();
					return true;
				});
				Assert.True(listFree);
				Assert.True(worker.Join(10000));
				Assert.Null(error);
				Assert.Equal(77, f.Ui(() => open.MaxLines));
				Assert.Equal(512, f.Ui(() => closed.MaxLines));
			}
			finally
			{
				f.Ui(delegate
				{
					f.Form.Profile.SetString("IrcTextBox.MaxLines", 512);
					if (open != null)
						open.Dispose();
				});
				if (worker != null && worker.Join(10000))
					LannoDor.IrcTextBox.LoadProfileForAll(f.Form.Profile);
			}
		}
	}
}
