using System;
using System.Collections.Generic;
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
			// Selecting the node is what shows the page; callers take the page control from its
			// Tag.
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
					// Selecting every node loads every page, so a page that fails to load throws
					// here, before OK saves them all.
					foreach (TreeNode category in tree.Nodes)
						foreach (TreeNode node in category.Nodes)
							tree.SelectedNode = node;
					Control page = (Control)Page(form, "Direct connection", "DCC chat").Tag;
					CheckBox autoAccept = (CheckBox)page.Controls.Find("m_autoAcceptDccChatRequests", true).Single();
					// Flipping the stored value makes the save visible whatever the profile held.
					autoAccept.Checked = !f.Form.Profile.GetBool("DCC.Chat.AutoAccept", false);
					Ok(form);
					return tree.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()).Select(n => n.Parent.Text + "/" + n.Text).ToArray();
				}
			});
			// Plugin pages depend on which plugins are loaded, so they are left out of the
			// comparison.
			Assert.Equal(new[] {
				"Appearance/General", "Appearance/Activity", "Appearance/Logging", "Appearance/Highlights",
				"Connection/General", "Connection/Connection", "Connection/Servers", "Connection/Identities", "Connection/Certificates", "Connection/Channels", "Connection/Flood protection",
				"Contact list/Options", "Contact list/Users", "Contact list/Groups",
				"Direct connection/DCC chat", "Direct connection/File transfers",
				"Other/AutoAway", "Other/Messages", "Other/Key bindings",
				"Scripting/Plugins", "Scripting/Scripts" }, titles.Where(t => !t.StartsWith("Plugins/")));
			Assert.True(f.Ui(() => f.Form.Profile.GetBool("DCC.Chat.AutoAccept", false)));
			// The value was flipped to true above; it is set back for the other tests.
			f.Ui(() => f.Form.Profile.SetString("DCC.Chat.AutoAccept", false));
		}

		[Fact]
		public void TickingAPluginLoadsItAndUntickingUnloadsIt()
		{
			// The plugin has to be in the program's plugin folder for the Plugins page to list it.
			Plugins.BuiltPlugins.Install("Plugins/SlapReply.plugin", f.Form.RootPath + PluginMgr.PluginDir);
			Func<bool, bool> tick = delegate(bool on)
			{
				return f.Ui(delegate
				{
					using (OptionsForm form = new OptionsForm())
					{
						form.Show();
						Control page = (Control)Page(form, "Scripting", "Plugins").Tag;
						XPTable.Models.Table table = (XPTable.Models.Table)page.Controls.Find("m_plugins", true).Single();
						// Each row's tag is the plugin name, and its first cell holds the
						// checkbox.
						table.TableModel.Rows.Cast<XPTable.Models.Row>().Single(r => (string)r.Tag == "SlapReply").Cells[0].Checked = on;
						Ok(form);
					}
					// Read after the form is disposed, so this is the state that OK left.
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
			// The server is added first so that the dialog's combo box has it to select.
			f.Ui(() => f.Form.Profile.Servers.AddServer(new Server(name, name, "127.0.0.1", MainFormFixture.IrcPort)));
			f.Ui(delegate
			{
				using (OptionsForm form = new OptionsForm())
				{
					form.Show();
					Servers page = (Servers)Page(form, "Connection", "Servers").Tag;
					// A Windows Forms timer ticks on this thread, even inside a dialog's message
					// loop, so it can answer the dialog while the click that opened it has not
					// returned.
					Timer timer = new Timer();
					timer.Interval = 50;
					timer.Tick += delegate
					{
						EditFavorite dlg = Application.OpenForms.OfType<EditFavorite>().FirstOrDefault();
						// Ticks before the dialog is shown do nothing.
						if (dlg == null || !dlg.Visible)
							return;
						// Stopped first so the dialog is filled and accepted only once.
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
		/// Answers the dialogs (and message boxes) in the order they open.
		/// </summary>
		static void OnDialogs(params Action<Form>[] answers)
		{
			// Each answer is used once, in order; the timer stops after the last, so any further
			// dialog is left open.
			Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
			Form last = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				// Message boxes are matched by form type name as well as by Modal; the last open
				// form is the newest.
				Form dlg = Application.OpenForms.Cast<Form>().LastOrDefault(d => d.Visible && (d.Modal || d.GetType().Name == "MessageBoxForm"));
				// The dialog already answered may still be open on the next tick, so it is skipped
				// until a different one appears.
				if (dlg == null || dlg == last)
					return;
				last = dlg;
				queue.Dequeue()(dlg);
				if (queue.Count == 0)
					timer.Stop();
			};
			timer.Start();
		}

		/// <summary>
		/// A null text leaves the host mask alone; ok is the button name, because the group dialog
		/// uses m_okBtn and the user dialog m_okButton.
		/// </summary>
		static void Fill(Form dlg, string name, string text, string ok)
		{
			dlg.Controls.Find("m_name", true).Single().Text = name;
			if (text != null)
				dlg.Controls.Find("m_hostmask", true).Single().Text = text;
			((Button)dlg.Controls.Find(ok, true).Single()).PerformClick();
		}

		/// <summary>Clicks the row whose tag has that name.</summary>
		static void Select(ListControl3 list, string name)
		{
			int index = list.Rows.Cast<XPTable.Models.Row>().ToList().FindIndex(r => r.Tag.ToString().EndsWith(name));
			// The click point sits in the middle of the row under a header taken as font height +
			// 6. With font height 13: rowHeight = max(17, 18) = 18, and row 2 is at y = 19 + 36 +
			// 9 = 64.
			int rowHeight = Math.Max(list.Table.Font.Height + 4, 18);
			// OnMouseDown is protected, so it is called by reflection, as a real click on the
			// table would call it.
			typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list.Table,
				new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, list.Table.Font.Height + 6 + index * rowHeight + rowHeight / 2, 0) });
		}

		/// <summary>
		/// A group made in a cancelled options window is not saved by the next one; a user made
		/// and then edited, and a group made and then deleted, before OK: the profile gets the
		/// edited user once and no group.
		/// </summary>
		[Fact]
		public void ContactsChangedBeforeOkAreSavedAsLastSeen()
		{
			string name = MainFormFixture.Unique("contact");
			f.Ui(delegate
			{
				using (OptionsForm form = new OptionsForm())
				{
					form.Show();
					ListControl3 groups = ((Control)Page(form, "Contact list", "Groups").Tag).Controls.OfType<ListControl3>().Single();
					// This form is disposed without OK, so the group made here must not reach the
					// profile.
					OnDialogs(d => Fill(d, name + "c", null, "m_okBtn"));
					groups.NewBtn.PerformClick();
				}
				using (OptionsForm form = new OptionsForm())
				{
					form.Show();
					ListControl3 users = ((Control)Page(form, "Contact list", "Users").Tag).Controls.OfType<ListControl3>().Single();
					// The first answer fills the new user dialog; the second renames the user in
					// the edit dialog to name + "e".
					OnDialogs(d => Fill(d, name, name + "!.*", "m_okButton"), d => Fill(d, name + "e", null, "m_okButton"));
					users.NewBtn.PerformClick();
					Select(users, name);
					users.EditBtn.PerformClick();
					ListControl3 groups = ((Control)Page(form, "Contact list", "Groups").Tag).Controls.OfType<ListControl3>().Single();
					// The Yes answers the confirmation that the delete button asks for.
					OnDialogs(d => Fill(d, name, null, "m_okBtn"), d => d.DialogResult = DialogResult.Yes);
					groups.NewBtn.PerformClick();
					Select(groups, name);
					groups.DeleteBtn.PerformClick();
					Ok(form);
				}
			});
			// StartsWith still finds the renamed user; Single shows the edit did not add a second
			// one.
			User user = f.Ui(() => f.Form.Profile.GroupMgr.GetUsers()).Single(u => u.Name.StartsWith(name));
			// Removed before the asserts, so a failing assert does not leave the user in the
			// shared profile.
			f.Ui(() => f.Form.Profile.GroupMgr.RemoveUser(user));
			Assert.Equal(name + "e", user.Name);
			Assert.DoesNotContain(f.Ui(() => f.Form.Profile.GroupMgr.GetGroups()), g => g.Name.StartsWith(name));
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
			// The default language gets an empty file beside it; the finally block loads that
			// language back.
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
						// The list shows display names rather than file names.
						language.SelectedItem = language.Items.Cast<string>().Single(l => l.StartsWith("Deutsch"));
						Ok(form);
					}
				});
				Assert.Equal("Konsole", f.Ui(() => Language.Instance.GetString("Console")));
				// The menu text shows that the form itself took the new strings, not only the
				// string table.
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
		/// A channel, a server and an identity saved with their encodings keep them when they are
		/// edited and OK is pressed without a change.
		/// </summary>
		[Fact]
		public void EditedChannelServerAndIdentityKeepTheirEncodings()
		{
			// 28591 is ISO-8859-1 and 65001 is UTF-8; the identity uses the other one so that
			// values cannot be mixed up between objects.
			System.Text.Encoding latin1 = System.Text.Encoding.GetEncoding(28591);
			System.Text.Encoding utf8 = System.Text.Encoding.GetEncoding(65001);
			Channel channel = new Channel("#enc");
			channel.MessageEncoder = latin1;
			channel.MessageDecoder = latin1;
			Server server = new Server("EncSrv", "Default", "127.0.0.1");
			server.StreamEncoding = server.MessageEncoder = server.MessageDecoder = latin1;
			Identity identity = new Identity("EncId");
			identity.StreamEncoding = identity.MessageEncoder = identity.MessageDecoder = utf8;
			Channel editedChannel = f.Ui(delegate
			{
				// The dialogs are never shown: each must fill its fields from the object and
				// return them unchanged.
				using (EditChannel edit = new EditChannel(new System.Collections.Generic.List<Channel> { channel }, channel, Language.Instance))
					return edit.Channel;
			});
			Server editedServer = f.Ui(delegate
			{
				using (EditServer edit = new EditServer(server, new string[] { "Default" }, Language.Instance))
					return edit.CreateServer();
			});
			Identity editedIdentity = f.Ui(delegate
			{
				using (EditIdentity edit = new EditIdentity(new List<Identity> { identity }, identity, Language.Instance))
					return edit.CreateIdentity();
			});
			Assert.Equal(new[] { 28591, 28591 }, new[] { editedChannel.MessageEncoder, editedChannel.MessageDecoder }.Select(e => e.CodePage));
			// A null maps to 0, so a lost encoding fails the comparison instead of throwing.
			Assert.Equal(new[] { 28591, 28591, 28591 }, new[] { editedServer.StreamEncoding, editedServer.MessageEncoder, editedServer.MessageDecoder }.Select(e => e == null ? 0 : e.CodePage));
			Assert.Equal(new[] { 65001, 65001, 65001 }, new[] { editedIdentity.StreamEncoding, editedIdentity.MessageEncoder, editedIdentity.MessageDecoder }.Select(e => e == null ? 0 : e.CodePage));
		}

		/// <summary>A key binding new in the profile works once OK is pressed, without a restart.</summary>
		[Fact]
		public void KeyBindingWorksAfterOk()
		{
			// The bound command writes its output to this window.
			ServerWindow server = f.Ui(() => f.Form.NewServer());
			// made in the dialog with a command typed in, none picked from the list
			KeyBinding binding = f.Ui(delegate
			{
				using (LannoDor.Options.Other.EditKeyBinding dlg = new LannoDor.Options.Other.EditKeyBinding(Language.Instance))
				{
					((ComboBox)dlg.Controls.Find("m_key", true).Single()).SelectedItem = Keys.F9;
					((CheckBox)dlg.Controls.Find("m_enabled", true).Single()).Checked = true;
					dlg.Controls.Find("m_name", true).Single().Text = "ptest";
					dlg.Controls.Find("m_cmdEx", true).Single().Text = "/PTEST bound";
					return (KeyBinding)dlg.CreateBinding();
				}
			});
			try
			{
				f.Ui(delegate
				{
					// The binding goes straight into the profile, so only OK has to register it.
					f.Form.Profile.KeyBindings.Bindings.Add(binding);
					using (OptionsForm form = new OptionsForm())
					{
						form.Show();
						Ok(form);
					}
					// 0x100 is WM_KEYDOWN; FilterMessage runs the registered filters as if F9 had
					// come from the message queue.
					Message key = Message.Create(IntPtr.Zero, 0x100, (IntPtr)Keys.F9, IntPtr.Zero);
					Application.FilterMessage(ref key);
				});
				// "Argv[0] = bound" shows that the typed command ran with its argument.
				f.WaitFor(() => server.TextBox.Text.Contains("Argv[0] = bound"));
			}
			finally
			{
				f.Ui(delegate
				{
					f.Form.Profile.KeyBindings.Bindings.Remove(binding);
					// Registering again after the removal leaves F9 unbound for the other tests.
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
			// The static instance list is used as the lock that is probed below.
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
					// Disposed before the push, so it must keep the default of 512.
					closed.Dispose();
					// 77 differs from the default 512, so it shows which boxes got the push.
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
					// started only shows that the worker began; the sleep makes it likely that it
					// is already inside LoadProfileForAll.
					System.Threading.Thread.Sleep(500);
					// The worker now waits in Invoke for this thread, which must still be able to
					// make a text box.
					if (!System.Threading.Monitor.TryEnter(list, 1000))
						return false;
					// With a timeout on TryEnter, a held list fails the test after a second
					// instead of hanging this thread; the lock is let go at once.
					System.Threading.Monitor.Exit(list);
					new LannoDor.IrcTextBox().Dispose();
					return true;
				});
				Assert.True(listFree);
				// A bounded Join makes a stuck push a failure, not a hang.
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
				// The default is pushed to the remaining boxes only after the worker has ended, so
				// two pushes never run together.
				if (worker != null && worker.Join(10000))
					LannoDor.IrcTextBox.LoadProfileForAll(f.Form.Profile);
			}
		}
	}
}
