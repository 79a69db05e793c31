using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using LannoDor.Options;
using LannoDor.Tests.App;

namespace LannoDor.Tests.Plugins
{
	/// <summary>
	/// Puts the built plug-ins (LannoDor/bin/&lt;configuration&gt;/Plugins) where the program's
	/// PluginMgr looks (RootPath + PluginDir), and loads them through it.
	/// </summary>
	static class BuiltPlugins
	{
		static readonly HashSet<string> s_copied = new HashSet<string>();

		static string ProgramFolder([CallerFilePath] string source = "")
		{
			string config = Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../../LannoDor/bin", config));
		}

		/// <summary>Copied once per run, before anything from that file is loaded.</summary>
		public static void Install(string file, string folder)
		{
			lock (s_copied)
			{
				if (!s_copied.Add(file))
					return;
				Directory.CreateDirectory(folder);
				File.Copy(Path.Combine(ProgramFolder(), file), Path.Combine(folder, Path.GetFileName(file)), true);
			}
		}

		public static void Load(MainFormFixture f, string name)
		{
			Install("Plugins/" + name + ".plugin", f.Form.RootPath + PluginMgr.PluginDir);
			f.Ui(() => PluginMgr.Instance.Load(name));
		}

		public static void Unload(MainFormFixture f, string name)
		{
			f.Ui(() => PluginMgr.Instance.Unload(name));
		}

		/// <summary>
		/// Opens the options window, shows the page under Plugins, lets edit change it and presses OK.
		/// </summary>
		public static void EditOptions(MainFormFixture f, string page, Action<Control> edit)
		{
			f.Ui(delegate
			{
				using (OptionsForm form = new OptionsForm())
				{
					form.Show();
					TreeNode node = form.GetNode("Plugins").Nodes.Cast<TreeNode>().Single(n => n.Text == page);
					node.TreeView.SelectedNode = node;
					edit((Control)node.Tag);
					form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
				}
			});
		}
	}
}
