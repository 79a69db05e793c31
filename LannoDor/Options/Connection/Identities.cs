/*
 * Options page that edits a profile's identities in a table. LoadInternal fills a working list
 * with the copies returned by each identity's Clone and adds one row per copy, with each row's Tag
 * pointing at its identity. The New, Edit and Delete buttons change that list and the rows
 * together. SaveInternal then replaces the profile's identities with the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using LannoDor.Settings;
using Welsabex.Win32;

namespace LannoDor.Options.Connection
{
	public class Identities : OptionsControl
	{
		#region Designer Code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_listControl = new LannoDor.Options.ListControl3();
			this.SuspendLayout();
			// 
			// m_listControl
			// 
			this.m_listControl.CategoryVisible = false;
			this.m_listControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_listControl.Location = new System.Drawing.Point(0, 0);
			this.m_listControl.Name = "m_listControl";
			this.m_listControl.TabIndex = 0;
			// 
			// Identities
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.m_listControl);
			this.Name = "Identities";
			this.ResumeLayout(false);

		}
		#endregion

		private LannoDor.Options.ListControl3 m_listControl;

		#endregion

		/// <summary>
		/// Working set written back by SaveInternal. It must stay in step with the table rows,
		/// whose Tags point at the same objects.
		/// </summary>
		private List<Identity> m_identities = new List<Identity>();

		public Identities(OptionsForm form)
			: base(form)
		{
			InitializeComponent();

			// Columns are added in the same order that SetRowIdent fills cells and that
			// LoadLanguage indexes Cols 0 to 6.
			m_listControl.AddColumn("Name", 100);
			m_listControl.AddColumn("Nickname", 100);
			m_listControl.AddColumn("Username", 100);
			m_listControl.AddColumn("Real name", 100);
			m_listControl.AddColumn("Auto UTF8", 75);
			m_listControl.AddColumn("Encoder / decoder", 150);
			m_listControl.AddColumn("Stream encoding", 150);

			m_listControl.NewBtn.Click += _Add_Click;
			m_listControl.EditBtn.Click += _Edit_Click;
			m_listControl.DeleteBtn.Click += _Delete_Click;
		}

		public override void LoadLanguage()
		{
			base.LoadLanguage();
			
			m_listControl.LoadLanguage(Lang);
			m_listControl.NewBtn.Text = Lang.GetString("New identity");
			Text = Lang.GetString("Identities");

			m_listControl.Cols[0].Text = Lang.GetString("Name");
			m_listControl.Cols[1].Text = Lang.GetString("Nickname");
			m_listControl.Cols[2].Text = Lang.GetString("Username");
			m_listControl.Cols[3].Text = Lang.GetString("Real name");
			m_listControl.Cols[4].Text = Lang.GetString("Auto UTF8");
			m_listControl.Cols[5].Text = Lang.GetString("Encoder / decoder");
			m_listControl.Cols[6].Text = Lang.GetString("Stream encoding");
			
		}

		protected override void LoadInternal(Profile profile)
		{
			// clear old list, if any
			m_listControl.Rows.Clear();
			m_identities.Clear();

			// load list
			foreach (Identity ident in profile.Identities.GetAll())
			{
				AddIdentity(ident.Clone() as Identity);
			}
		}

		/// <summary>
		/// Clears the row's cells first, so the same row can be refilled after an edit. Cells go in
		/// column order. For example, an encoder with BodyName utf-8 and a null decoder give "utf-8
		/// / " followed by the translated None.
		/// </summary>
		private void SetRowIdent(XPTable.Models.Row row, Identity ident)
		{
			row.Cells.Clear();
			row.Cells.Add(new XPTable.Models.Cell(ident.Name));
			row.Cells.Add(new XPTable.Models.Cell(ident.Nickname));
			row.Cells.Add(new XPTable.Models.Cell(ident.Username));
			row.Cells.Add(new XPTable.Models.Cell(ident.Realname));
			row.Cells.Add(new XPTable.Models.Cell(ident.AutoDetectUTF8 ? Lang.GetString("Yes") : Lang.GetString("No")));
			row.Cells.Add(new XPTable.Models.Cell((ident.MessageEncoder != null ? ident.MessageEncoder.BodyName : Lang.GetString("None")) + " / " + (ident.MessageDecoder != null ? ident.MessageDecoder.BodyName : Lang.GetString("None"))));
			row.Cells.Add(new XPTable.Models.Cell(ident.StreamEncoding != null ? ident.StreamEncoding.BodyName : Lang.GetString("None")));
			// The Tag is how the edit and delete handlers find the identity behind a selected row.
			row.Tag = ident;
		}

		private void AddIdentity(Identity ident)
		{
			XPTable.Models.Row row = new XPTable.Models.Row();
			SetRowIdent(row, ident);
			m_identities.Add(ident);
			m_listControl.AddRow(row);
		}

		/// <summary>
		/// The profile's list is cleared first, so identities deleted on this page are dropped from
		/// it on save.
		/// </summary>
		protected override void SaveInternal(Profile profile)
		{
			// clear old identities
			profile.Identities.Clear();
			// add identities
			foreach (Identity id in m_identities)
			{
				profile.Identities.Add(id);
			}
		}

		private void _Add_Click(object sender, EventArgs e)
		{
			EditIdentity editDlg = new EditIdentity(m_identities, Lang);
			if (editDlg.ShowDialog() != DialogResult.OK) return;
			AddIdentity(editDlg.CreateIdentity());
		}

		private void _Edit_Click(object sender, EventArgs e)
		{
			// No selection does nothing, and more than one selected row shows an error, so exactly
			// one row is edited.
			if (m_listControl.Table.SelectedItems.Length < 1) return;
			if (m_listControl.Table.SelectedItems.Length != 1)
			{
				ShowError(Lang.GetString("Please select only one item"));
				return;
			}

			XPTable.Models.Row row = m_listControl.Table.SelectedItems[0];
			Identity oldIdent = row.Tag as Identity;
			EditIdentity editDlg = new EditIdentity(m_identities, oldIdent, Lang);
			if (editDlg.ShowDialog() != DialogResult.OK) return;

			// The old object is removed and the new one is appended to the end of the list, while
			// the row keeps its place. After an edit, the saved order can therefore differ from
			// the table order.
			m_identities.Remove(oldIdent);
			Identity newIdent = editDlg.CreateIdentity();

			SetRowIdent(row, newIdent);
			m_identities.Add(newIdent);
		}

		private void _Delete_Click(object sender, System.EventArgs e)
		{
			if (m_listControl.Table.SelectedItems.Length < 1) return;
			if (!ShowConfirm(Lang.GetString("Delete selected items?"))) return;

			// Each pass removes the first selected row. The loop ends once removal has cleared
			// every selected row from SelectedItems.
			while (m_listControl.Table.SelectedItems.Length > 0)
			{
				XPTable.Models.Row row = m_listControl.Table.SelectedItems[0];
				Identity ident = row.Tag as Identity;
				m_identities.Remove(ident);
				m_listControl.Rows.Remove(row);
			}
		}
	}
}
