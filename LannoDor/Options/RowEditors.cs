using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;
using LannoDor.Settings;
using Welsabex.Common.Localization;

namespace LannoDor.Options
{
	/// <summary>
	/// What a TableEditor needs to know about its rows: the columns, the cells of one data object
	/// and the dialog that edits one (null when cancelled).
	/// </summary>
	public interface ITableRowEditor
	{
		/// <summary>
		/// FillRow must add cells in the same order and number as CreateCols adds columns.
		/// </summary>
		void CreateCols(ColumnModel cols, Language lang);
		void FillRow(Row row, object data, Language lang);
		/// <summary>
		/// A null data means a new row, and a null result means nothing changed.
		/// </summary>
		object EditRow(IWin32Window owner, object data, Language lang);
	}

	/// <summary>
	/// Rows of KeyValuePair&lt;string, string&gt; (contact and group options).
	/// </summary>
	public class KeyValueRowEditor : ITableRowEditor
	{
		public void CreateCols(ColumnModel cols, Language lang)
		{
			cols.Columns.Add(new TextColumn(lang.GetString("Key"), 150));
			cols.Columns.Add(new TextColumn(lang.GetString("Value"), 150));
		}

		public void FillRow(Row row, object data, Language lang)
		{
			KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)data;
			row.Cells.Add(new Cell(kvp.Key));
			row.Cells.Add(new Cell(kvp.Value));
		}

		public object EditRow(IWin32Window owner, object data, Language lang)
		{
			// The controls added below belong to the dialog and are disposed with it when the
			// using block ends.
			using (OptionsDialog dlg = new OptionsDialog(lang))
			{
				dlg.Text = lang.GetString(data == null ? "New option" : "Edit option");
				dlg.ClientSize = new Size(300, 100);
				TextBox key = new TextBox();
				TextBox value = new TextBox();
				key.SetBounds(10, 10, 280, 20);
				value.SetBounds(10, 38, 280, 20);
				if (data != null)
				{
					key.Text = ((KeyValuePair<string, string>)data).Key;
					value.Text = ((KeyValuePair<string, string>)data).Value;
				}
				Button ok = new Button();
				ok.Text = lang.GetString("OK");
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(134, 68, 75, 23);
				Button cancel = new Button();
				cancel.Text = lang.GetString("Cancel");
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(215, 68, 75, 23);
				dlg.Controls.AddRange(new Control[] { key, value, ok, cancel });
				dlg.AcceptButton = ok;
				dlg.CancelButton = cancel;
				// A blank key counts as cancelled, so the table never holds an option without a
				// key. The key is trimmed, but the value is kept exactly as typed.
				if (dlg.ShowDialog(owner) != DialogResult.OK || key.Text.Trim().Length == 0)
					return null;
				return new KeyValuePair<string, string>(key.Text.Trim(), value.Text);
			}
		}
	}

	/// <summary>
	/// Rows of BotCommand, edited with EditBotCmd.
	/// </summary>
	public class BotCmdRowEditor : ITableRowEditor
	{
		public void CreateCols(ColumnModel cols, Language lang)
		{
			cols.Columns.Add(new TextColumn(lang.GetString("Name"), 100));
			cols.Columns.Add(new TextColumn(lang.GetString("Command"), 150));
			cols.Columns.Add(new TextColumn(lang.GetString("Description"), 150));
		}

		public void FillRow(Row row, object data, Language lang)
		{
			BotCommand cmd = (BotCommand)data;
			row.Cells.Add(new Cell(cmd.Name));
			row.Cells.Add(new Cell(cmd.Command));
			row.Cells.Add(new Cell(cmd.Description));
		}

		public object EditRow(IWin32Window owner, object data, Language lang)
		{
			using (EditBotCmd dlg = new EditBotCmd(lang))
			{
				// For a new row this passes null, because data is null.
				dlg.Value = data as BotCommand;
				if (dlg.ShowDialog(owner) != DialogResult.OK)
					return null;
				return dlg.Value;
			}
		}
	}

	/// <summary>
	/// Rows of BotParamInfo, edited with EditBotCmdParam.
	/// </summary>
	public class BotCmdParamRowEditor : ITableRowEditor
	{
		public void CreateCols(ColumnModel cols, Language lang)
		{
			cols.Columns.Add(new TextColumn(lang.GetString("Name"), 80));
			cols.Columns.Add(new TextColumn(lang.GetString("Description"), 120));
			cols.Columns.Add(new TextColumn(lang.GetString("Source"), 70));
			cols.Columns.Add(new TextColumn(lang.GetString("Optional"), 60));
		}

		public void FillRow(Row row, object data, Language lang)
		{
			BotParamInfo param = (BotParamInfo)data;
			row.Cells.Add(new Cell(param.Name));
			row.Cells.Add(new Cell(param.Description));
			// AutoParam shows its enum name, untranslated, unlike the Optional column.
			row.Cells.Add(new Cell(param.AutoParam.ToString()));
			row.Cells.Add(new Cell(param.Optional ? lang.GetString("Yes") : lang.GetString("No")));
		}

		public object EditRow(IWin32Window owner, object data, Language lang)
		{
			using (EditBotCmdParam dlg = new EditBotCmdParam(lang))
			{
				dlg.Value = data as BotParamInfo;
				if (dlg.ShowDialog(owner) != DialogResult.OK)
					return null;
				return dlg.Value;
			}
		}
	}

	/// <summary>
	/// Rows of Highlight, edited with EditHighlight.
	/// </summary>
	public class HighlightRowEditor : ITableRowEditor
	{
		public void CreateCols(ColumnModel cols, Language lang)
		{
			cols.Columns.Add(new TextColumn(lang.GetString("Regex"), 180));
			cols.Columns.Add(new TextColumn(lang.GetString("Networks"), 80));
			cols.Columns.Add(new TextColumn(lang.GetString("Channels"), 80));
			cols.Columns.Add(new TextColumn(lang.GetString("Commands"), 100));
			cols.Columns.Add(new TextColumn(lang.GetString("Enabled"), 60));
		}

		public void FillRow(Row row, object data, Language lang)
		{
			Highlight hl = (Highlight)data;
			// Several patterns, networks or channels share one cell, joined with spaces.
			row.Cells.Add(new Cell(string.Join(" ", hl.Patterns)));
			row.Cells.Add(new Cell(string.Join(" ", hl.Networks)));
			row.Cells.Add(new Cell(string.Join(" ", hl.Channels)));
			row.Cells.Add(new Cell(hl.Command));
			row.Cells.Add(new Cell(hl.Enabled ? lang.GetString("Yes") : lang.GetString("No")));
		}

		public object EditRow(IWin32Window owner, object data, Language lang)
		{
			// With no data the dialog starts empty. The result is always a new object from
			// CreateHighlight, never the Highlight passed in.
			using (Appearance.EditHighlight dlg = data == null ? new Appearance.EditHighlight(lang) : new Appearance.EditHighlight((Highlight)data, lang))
			{
				if (dlg.ShowDialog(owner) != DialogResult.OK)
					return null;
				return dlg.CreateHighlight();
			}
		}
	}

	/// <summary>
	/// Rows of KeyBindingBase (in-program and global), edited with EditKeyBinding.
	/// </summary>
	public class KeyBindingRowEditor : ITableRowEditor
	{
		public void CreateCols(ColumnModel cols, Language lang)
		{
			cols.Columns.Add(new TextColumn(lang.GetString("Name"), 120));
			cols.Columns.Add(new TextColumn(lang.GetString("Button"), 120));
			cols.Columns.Add(new TextColumn(lang.GetString("Command"), 150));
			cols.Columns.Add(new TextColumn(lang.GetString("Global"), 60));
		}

		public void FillRow(Row row, object data, Language lang)
		{
			KeyBindingBase binding = (KeyBindingBase)data;
			// Modifiers is read from the concrete type. The object cast gives both branches of the
			// conditional one type, and the cell reads as "modifiers + key".
			object mod = binding is GlobalKeyBinding ? (object)((GlobalKeyBinding)binding).Modifiers : ((KeyBinding)binding).Modifiers;
			row.Cells.Add(new Cell(binding.Name));
			row.Cells.Add(new Cell(mod + " + " + binding.Key));
			row.Cells.Add(new Cell(binding.Command));
			row.Cells.Add(new Cell(binding is GlobalKeyBinding ? lang.GetString("Yes") : lang.GetString("No")));
		}

		public object EditRow(IWin32Window owner, object data, Language lang)
		{
			using (Other.EditKeyBinding dlg = data == null ? new Other.EditKeyBinding(lang) : new Other.EditKeyBinding((KeyBindingBase)data, lang))
			{
				if (dlg.ShowDialog(owner) != DialogResult.OK)
					return null;
				// KeyBindingList.SaveInternal files the returned binding by its own type, whatever
				// type the edited row had.
				return dlg.CreateBinding();
			}
		}
	}
}
