/*
 * Options page that shows a profile's users in a three-column table and lets them be added, edited
 * and deleted, holding every change until save. LoadInternal clears the pending lists and refills
 * the static user dictionary from the profile's group manager. It then builds one row per user and
 * caches the server categories that are passed to the edit dialog. The click handlers record
 * changes in the static pending-addition and pending-removal lists instead of touching the
 * profile. SaveInternal applies removals, then additions, and empties both lists.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using XPTable.Models;

using LannoDor.Settings;

namespace LannoDor.Options.ContactList
{
	public class Users : OptionsControl
	{
    /// <summary>
    /// Users created or produced by an edit since the last load or save; SaveInternal hands each
    /// one to the group manager's AddUser.
    /// </summary>
    internal static List<User> m_newUsers = new List<User>();
    /// <summary>
    /// Users to delete by Guid on the next save.
    /// </summary>
    internal static List<User> m_removedUsers = new List<User>();
    /// <summary>
    /// Keyed by Guid; LoadUsers replaces the contents, so if two users share a Guid the later one
    /// returned wins.
    /// </summary>
    internal static Dictionary<Guid, User> m_users = new Dictionary<Guid, User>();

    public static void LoadUsers(Profile profile)
    {
      m_users.Clear();
      foreach (User user in profile.GroupMgr.GetUsers())
      {
        m_users[user.Guid] = user;
      }
    }
    /// <summary>
    /// Network names offered by the edit dialog; empty until LoadInternal fills it from the
    /// profile's server categories.
    /// </summary>
    private string[] m_networks = new string[0];

		public Users(OptionsForm form) : base( form )
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();

      // Column order must match the cell order in AddUser and the Cols indices in LoadLanguage.
      m_listControl.AddColumn("Name", 150);
      m_listControl.AddColumn("Hostmask", 250);
      m_listControl.AddColumn("Description", 120);

      m_listControl.NewBtn.Click += new EventHandler(New_Click);
      m_listControl.EditBtn.Click += new EventHandler(Edit_Click);
      m_listControl.DeleteBtn.Click += new EventHandler(Delete_Click);

      // The category column stays hidden, though LoadLanguage still sets its label.
      m_listControl.CategoryVisible = false;
		}

		public override void LoadLanguage()
		{
			base.LoadLanguage();

      m_listControl.LoadLanguage(Lang);
      m_listControl.CategoryLabel.Text = Lang.GetString("Network");

      Text = Lang.GetString("Users");

      m_listControl.Cols[0].Text = Lang.GetString("Name");
      m_listControl.Cols[1].Text = Lang.GetString("Hostmask");
      m_listControl.Cols[2].Text = Lang.GetString("Description");
		}

		#region " UI Things "
		
		private void Delete_Click(object sender, EventArgs e)
		{
			try
			{
				if ( m_listControl.Table.SelectedItems.Length < 1 )
				{
					return;
				}
				
				if ( !ShowConfirm( Lang.GetString( "Delete selected items?" ) ) )
				{
					return;
				}
				
				while ( m_listControl.Table.SelectedItems.Length > 0 )
				{
					Row r = m_listControl.Table.SelectedItems[ 0 ];

          User user = r.Tag as User;
          // Deleting a user added since the last save only cancels its pending addition; any other
          // user is queued for removal.
          if (!m_newUsers.Remove(user))
            m_removedUsers.Add(user);

					m_listControl.RemoveRow( r );
				}
			}
			catch ( Exception ex )
			{
				// Any failure is shown to the user as the full exception text instead of leaving
				// the handler.
				ShowError( ex.ToString() );
			}
		}

    private void Edit_Click(object sender, EventArgs e)
    {
      try
      {
        if (m_listControl.Table.SelectedItems.Length < 1)
          return;

        // Editing needs exactly one selected row; a multi-row selection gets a notice and nothing
        // changes.
        if (m_listControl.Table.SelectedItems.Length != 1)
        {
          ShowInfo(Lang.GetString("Please select only one item"));
          return;
        }

        Row r = m_listControl.Table.SelectedItems[0];

        User user = r.Tag as User;

        using (EditUser dlg = new EditUser(Lang, m_networks))
        {
          dlg.Value = user;
          if (dlg.ShowDialog(this) != DialogResult.OK)
            return;

          user = dlg.Value;

          // An edit is saved as a removal of the old user plus an addition of the dialog's value,
          // so SaveInternal can apply it with RemoveUser and AddUser alone. An unsaved user is
          // only dropped from the pending additions.
          if (!m_newUsers.Remove(r.Tag as User))
            m_removedUsers.Add(r.Tag as User);
          // The old row is dropped and the edited user gets a fresh row at the end of the table,
          // so the table order can change after an edit.
          m_listControl.RemoveRow(r);

          m_newUsers.Add(user);
          // The one-argument AddUser passes false, so m_users is not updated for the edited user.
          AddUser(user);
        }
      }
      catch (Exception ex)
      {
        ShowError(ex.ToString());
      }
    }
    private void New_Click(object sender, EventArgs e)
    {
      try
      {
        using (EditUser dlg = new EditUser(Lang, m_networks))
        {
          if (dlg.ShowDialog(this) != DialogResult.OK)
            return;

          User user = dlg.Value;

          AddUser(user);
          m_newUsers.Add(user);
        }
      }
      catch ( Exception ex )
      {
        ShowError( ex.ToString() );
      }
    }

		#endregion

		protected override void LoadInternal( Profile profile )
		{
      // Reloading discards any unsaved additions and removals.
      m_removedUsers.Clear();
      m_newUsers.Clear();

			m_listControl.Rows.Clear();

      LoadUsers(profile);

      foreach (User user in m_users.Values)
      {
				AddUser( user, false );
      }

      m_networks = profile.Servers.GetCategories();

      return;
    }
		protected override void SaveInternal( Profile profile )
		{
      // Removals run before additions, so a replaced user from Edit_Click is removed before its
      // successor is added.
      foreach (User user in m_removedUsers)
      {
        profile.GroupMgr.RemoveUser(user.Guid);
      }
      m_removedUsers.Clear();

      foreach (User user in m_newUsers)
      {
        profile.GroupMgr.AddUser(user);
      }
      m_newUsers.Clear();
		}

    private void AddUser(User user)
    {
      AddUser(user, false);
    }
    /// <summary>
    /// Builds a row of name, hostmask pattern and description, with the User in Tag for the click
    /// handlers. When updateUsers is true, the user is also stored in m_users under its Guid.
    /// </summary>
    private void AddUser(User user, bool updateUsers)
    {
      Row r = new Row();

      r.Cells.Add( new Cell( user.Name ) );
      r.Cells.Add(new Cell(user.HostmaskPattern));
      r.Cells.Add( new Cell( user.Description ) );

      r.Tag = user;

      m_listControl.AddRow( r );

      if (updateUsers)
        m_users[user.Guid] = user;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region " Component Designer generated code "

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private ListControl3 m_listControl;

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
			this.m_listControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_listControl.Location = new System.Drawing.Point(0, 0);
			this.m_listControl.Name = "m_listControl";
			this.m_listControl.TabIndex = 0;
			// 
			// Users
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.m_listControl);
			this.Name = "Users";
			this.ResumeLayout(false);
    }

    #endregion
  }
}
