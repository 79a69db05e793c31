/*
 * Shows the profile's groups in a table and lets the user add, edit and delete them through the
 * EditGroup dialog, without changing the profile until save. Changes are queued in two static
 * lists, pending additions and pending removals, which LoadInternal empties and SaveInternal
 * applies and then empties. Each row's Tag holds its Group, so edit and delete map selected rows
 * back to the objects they queue. Because the lists are static, every instance of this page shares
 * one queue.
 */
using System;
using LannoDor.Settings;
using XPTable.Models;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LannoDor.Options.ContactList
{
    public partial class Groups : OptionsControl
    {

        /// <summary>
        /// Groups created or edited since the last load or save; each is added to the profile on
        /// save.
        /// </summary>
        internal static List<Group> m_newGroups = new List<Group>();
        /// <summary>
        /// Groups already in the profile that were edited or deleted; each is removed from the
        /// profile by Guid on save.
        /// </summary>
        internal static List<Group> m_removedGroups = new List<Group>();

        public Groups(OptionsForm form)
            : base(form)
        {
            InitializeComponent();
            // Column order here fixes the cell order in AddGroupRow and the Cols indexes used in
            // LoadLanguage.
            m_listControl.AddColumn("Name", 150);
            m_listControl.AddColumn("Description", 300);

            m_listControl.NewBtn.Click += New_Click;
            m_listControl.EditBtn.Click += Edit_Click;
            m_listControl.DeleteBtn.Click += Delete_Click;
        }

        public override void LoadLanguage()
        {
            base.LoadLanguage();
            Text = Lang.GetString("Groups");
            m_listControl.LoadLanguage(Lang);

            m_listControl.LoadLanguage(Lang);
            m_listControl.Cols[0].Text = Lang.GetString("Name");
            m_listControl.Cols[1].Text = Lang.GetString("Description");
        }

        private void New_Click(object sender, EventArgs e)
        {
            try
            {
                // Users.m_users is filled by LoadInternal, so the dialog is offered the loaded
                // profile's users.
                using (EditGroup edit = new EditGroup(Users.m_users, Lang))
                {
                    // Cancelling the dialog leaves both queues and the table unchanged.
                    if (edit.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }

                    Group group = edit.CreateGroup();
                    m_newGroups.Add(group);
                    AddGroupRow(group);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the dialog, is shown with the full exception
                // text instead of escaping the click handler.
                ShowError(ex.ToString());
            }
        }

        private void Edit_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selection nothing happens; with several rows selected the user is told
                // to pick one, since only one group can be edited at a time.
                if (m_listControl.Table.SelectedItems.Length < 1)
                {
                    return;
                }

                if (m_listControl.Table.SelectedItems.Length != 1)
                {
                    ShowInfo(Lang.GetString("Please select only one item"));
                    return;
                }

                Row row = m_listControl.Table.SelectedItems[0];
                Group oldGroup = row.Tag as Group;

                using (EditGroup edit = new EditGroup(oldGroup, Users.m_users, Lang))
                {
                    if (edit.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    
                    // An edit is stored as a removal of the old group plus an addition of the new
                    // one, so saving removes then re-adds rather than updating in place. An unsaved
                    // group is only dropped from the pending additions.
                    Group group = edit.CreateGroup();

                    if (!m_newGroups.Remove(oldGroup))
                        m_removedGroups.Add(oldGroup);
                    m_listControl.RemoveRow(row);

                    m_newGroups.Add(group);
                    AddGroupRow(group);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex.ToString());
            }
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_listControl.Table.SelectedItems.Length < 1)
                {
                    return;
                }

                if (!ShowConfirm(Lang.GetString("Delete selected items?")))
                {
                    return;
                }

                // Each pass takes the first selected row and removes it, so the loop ends once no
                // selected row remains.
                while (m_listControl.Table.SelectedItems.Length > 0)
                {
                    Row row = m_listControl.Table.SelectedItems[0];
                    Group oldGroup = row.Tag as Group;

                    // An unsaved group is dropped from the pending additions; a group already in
                    // the profile is queued for removal on save instead.
                    if (!m_newGroups.Remove(oldGroup))
                        m_removedGroups.Add(oldGroup);
                    m_listControl.RemoveRow(row);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex.ToString());
            }
        }

        protected override void LoadInternal(Profile profile)
        {
            // Pending changes from an earlier load are thrown away, so reloading discards unsaved
            // edits.
            m_removedGroups.Clear();
            m_newGroups.Clear();
            Users.LoadUsers(profile);
            m_listControl.Rows.Clear();
            foreach (Group group in profile.GroupMgr.GetGroups())
            {
                AddGroupRow(group);
            }
        }

        protected override void SaveInternal(Profile profile)
        {
            // Removals run before additions, so a group replaced by an edit is taken out before
            // its replacement goes in.
            foreach (Group group in m_removedGroups)
            {
                profile.GroupMgr.RemoveGroup(group.Guid);
            }
            m_removedGroups.Clear();

            foreach (Group group in m_newGroups)
            {
                profile.GroupMgr.AddGroup(group, true);
            }
            m_newGroups.Clear();
        }

        private void AddGroupRow(Group group)
        {
            Row row = new Row();
            row.Cells.Add(new Cell(group.Name));
            row.Cells.Add(new Cell(group.Description));
            // Edit_Click and Delete_Click read this Tag to find the Group behind a selected row.
            row.Tag = group;

            m_listControl.AddRow(row);
        }
    }
}
