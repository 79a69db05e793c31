/*
 * Options page that lists the certificates in the current user's certificate store and lets the
 * user import, view and delete them. Imports and deletions are only queued in m_newCerts and
 * m_oldCerts. The store changes when SaveInternal runs, which adds the queued imports and then
 * removes the queued deletions. Each table row carries its X509Certificate2 in Tag, and the view
 * and delete handlers read it back from there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using LannoDor.Settings;
using XPTable.Events;
using XPTable.Models;

namespace LannoDor.Options.Connection
{
	public class Certificates
		: OptionsControl
	{
		private IContainer components = null;
		private ListControl3 m_listControl;
		/// <summary>
		/// Certificates imported since loading that are not yet in the store.
		/// </summary>
		private List<X509Certificate2> m_newCerts;
		/// <summary>
		/// Certificates from the store that the user deleted and that SaveInternal will remove.
		/// </summary>
		private List<X509Certificate2> m_oldCerts;

		/// <summary>
		/// Creates the lists and components only, without the columns or button handlers that the
		/// form-taking constructor sets up.
		/// </summary>
		public Certificates()
		{
			m_newCerts = new List<X509Certificate2>();
			m_oldCerts = new List<X509Certificate2>();

			InitializeComponent();
		}

		public Certificates(OptionsForm form)
			: base(form)
		{
			m_newCerts = new List<X509Certificate2>();
			m_oldCerts = new List<X509Certificate2>();

			InitializeComponent();

			// Headers start empty; LoadLanguage fills them as Issuer, Subject, Not before and Not
			// after, in this column order.
			m_listControl.AddColumn("", 180);
			m_listControl.AddColumn("", 180);
			m_listControl.AddColumn("", 80);
			m_listControl.AddColumn("", 80);

			m_listControl.NewBtn.Click += new EventHandler(NewBtn_Click);
			m_listControl.EditBtn.Click += new EventHandler(EditBtn_Click);
			m_listControl.DeleteBtn.Click += new EventHandler(DeleteBtn_Click);
		}

		private void NewBtn_Click(object sender, EventArgs e)
		{
			try
			{
				using (OpenFileDialog dlg = new OpenFileDialog())
				{
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						foreach (string file in dlg.FileNames)
						{
							// A file that fails to load throws into the catch below, so files
							// after it in the same selection are skipped while earlier ones stay
							// queued. The key of a file that holds one is kept with the stored
							// certificate.
							X509Certificate2 newCert = new X509Certificate2(file, (string)null, X509KeyStorageFlags.PersistKeySet);
							m_newCerts.Add(newCert);
							AddCert(newCert);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Lang.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void EditBtn_Click(object sender, EventArgs e)
		{
			if (m_listControl.Table.SelectedItems.Length > 0)
			{
				X509Certificate2 cert = m_listControl.Table.SelectedItems[0].Tag as X509Certificate2;
				// Only the first selected row is shown, in the system certificate dialog.
				X509Certificate2UI.DisplayCertificate(cert);
			}
		}

		private void DeleteBtn_Click(object sender, EventArgs e)
		{
			if (m_listControl.Table.SelectedItems.Length < 1)
				return;

			if (!ShowConfirm(Lang.GetString("Delete selected items?")))
				return;

			foreach (Row row in m_listControl.Table.SelectedItems)
			{
				X509Certificate2 cert = row.Tag as X509Certificate2;

				// A certificate imported in this session is simply dropped from the import queue,
				// because it never reached the store; any other certificate is queued for removal.
				if (m_newCerts.Contains(cert))
					m_newCerts.Remove(cert);
				else
					m_oldCerts.Add(cert);
			}

			// Rows are removed one at a time, re-reading the selection after each removal, until
			// nothing is selected.
			while (m_listControl.Table.SelectedItems.Length > 0)
				m_listControl.Rows.Remove(m_listControl.Table.SelectedItems[0]);
		}

		public override void LoadLanguage()
		{
			base.LoadLanguage();

			m_listControl.LoadLanguage(Lang);

			Text = Lang.GetString("Certificates");
			m_listControl.NewBtn.Text = Lang.GetString("Import");
			m_listControl.EditBtn.Text = Lang.GetString("View");
			m_listControl.Cols[0].Text = Lang.GetString("Issuer");
			m_listControl.Cols[1].Text = Lang.GetString("Subject");
			m_listControl.Cols[2].Text = Lang.GetString("Not before");
			m_listControl.Cols[3].Text = Lang.GetString("Not after");
		}

		private void AddCert(X509Certificate2 cert)
		{
			Row row = new Row();
			row.Tag = cert;
			row.Cells.Add(new Cell(cert.IssuerName.Name));
			row.Cells.Add(new Cell(cert.SubjectName.Name));
			row.Cells.Add(new Cell(cert.NotBefore.ToShortDateString()));
			row.Cells.Add(new Cell(cert.NotAfter.ToShortDateString()));
			m_listControl.Rows.Add(row);
		}

		override protected void LoadInternal(Profile profile)
		{
			// An X509Store built with only a location opens the current user's personal (My)
			// store, the same store SaveInternal writes to. The profile is not used.
			X509Store store = new X509Store(StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);

			foreach (X509Certificate2 cert in store.Certificates)
			{
				AddCert(cert);
			}

			store.Close();
		}

		override protected void SaveInternal(Profile profile)
		{
			// The store is opened for writing only when an import or deletion is pending.
			if (m_newCerts.Count > 0 || m_oldCerts.Count > 0)
			{
				X509Store store = new X509Store(StoreLocation.CurrentUser);
				store.Open(OpenFlags.ReadWrite);

				foreach (X509Certificate2 cert in m_newCerts)
				{
					store.Add(cert);
				}

				foreach (X509Certificate2 cert in m_oldCerts)
				{
					store.Remove(cert);
				}

				store.Close();
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		override protected void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			this.m_listControl = new ListControl3();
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
			// Certificates
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_listControl);
			this.MinimumSize = new System.Drawing.Size(0, 0);
			this.Name = "Certificates";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
