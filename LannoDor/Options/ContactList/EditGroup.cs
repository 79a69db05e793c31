/*
 * Edits a contact-list group in a dialog. A constructor fills the member table, the option editor
 * and the command editor, either empty or from an existing Group, and the combo box lists the
 * users that can be added. When OK is pressed with a non-empty name, the dialog closes with
 * DialogResult.OK. CreateGroup then reads the same controls back into a new Group that carries the
 * stored GUID.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LannoDor.Settings;
using Welsabex.Common.Localization;
using XPTable.Models;

namespace LannoDor.Options.ContactList
{
    public partial class EditGroup : OptionsDialog
    {
        // Maintain the GUID of new objects
        Guid m_guid = Guid.NewGuid();

        // True if this is a new group
        bool m_new = true;

        /// <summary>
        /// These two editors are created with the dialog, but they appear in the Options and
        /// Commands tabs only once InitLang adds and docks them.
        /// </summary>
        TableEditor m_optEditor = new TableEditor();
        TableEditor m_cmdEditor = new TableEditor();

        /// <summary>
        /// Creates a new EditGroup dialog
        /// </summary>
        /// <param name="users">User list</param>
        /// <param name="language">Instance of Language class</param>
        public EditGroup(Dictionary<Guid, User> users, Language language)
            : base(language)
        {
            InitializeComponent();
            // InitMemberColumns has to come before InitLang, which sets header text on member
            // columns 0 to 2 and fails if they don't exist yet.
            InitMemberColumns();

            AddUsers(users);
            InitLang();
        }

        /// <summary>
        /// Creates a new EditGroup dialog with existing group values
        /// </summary>
        /// <param name="group">Existing group</param>
        /// <param name="users">Available user list</param>
        /// <param name="language">Instance of Language class</param>
        public EditGroup(Group group, Dictionary<Guid, User> users, Language language)
            : base(language)
        {
            // This must be set before InitLang so that the title reads "Edit group %1" rather than
            // "New group".
            m_new = false;

            InitializeComponent();
            InitMemberColumns();

            AddUsers(users);

            // Keeping the existing GUID means CreateGroup returns a Group with the same identity
            // as the one being edited.
            m_guid = group.Guid;
            m_name.Text = group.Name;
            m_desc.Text = group.Description;
            // After the name is filled, because InitLang puts it in the window title.
            InitLang();

            foreach (User user in group.Users)
            {
                AddMember(user);
            }

            foreach (BotCommand cmd in group.BotCommands.Values)
            {
                m_cmdEditor.AddRow(cmd);
            }

            foreach (KeyValuePair<string, string> opt in group.Options)
            {
                m_optEditor.AddRow(opt);
            }

        }

        /// <summary>
        /// Create a new Group object from dialog data
        /// </summary>
        /// <returns>Group object</returns>
        public Group CreateGroup()
        {
            // A new Group is built on every call, with members, options and commands copied from
            // the controls, so repeated calls give equal but separate objects.
            Group group = new Group(null, m_name.Text, m_guid);
            group.Description = m_desc.Text;

            foreach (Row row in m_memberTableModel.Rows)
            {
                // Only rows whose Tag holds a User become members; any other row is skipped.
                User user = row.Tag as User;
                if (user != null)
                {
                    group.AddUser(user);
                }
            }

            foreach (KeyValuePair<string, string> opt in m_optEditor.RowData)
            {
                group.Options.Add(opt.Key, opt.Value);
            }

            foreach (BotCommand cmd in m_cmdEditor.RowData)
            {
                // Commands are keyed by their Name, so the name given in the command editor
                // becomes the lookup key.
                group.BotCommands.Add(cmd.Name, cmd);
            }

            return group;
        }

        void InitMemberColumns()
        {
            // Clearing first leaves exactly three columns, so indexes 0 to 2 match the cell order
            // in AddMember and the header text set in InitLang.
            m_memberColumnModel.Columns.Clear();
            m_memberColumnModel.Columns.Add(new TextColumn("Network", 100));
            m_memberColumnModel.Columns.Add(new TextColumn("Name", 100));
            m_memberColumnModel.Columns.Add(new TextColumn("Hostmask", 200));
        }

        void AddUsers(Dictionary<Guid, User> users)
        {
            m_userSelect.Items.Clear();
            foreach (User user in users.Values)
            {
                m_userSelect.Items.Add(user);
            }
        }

        /// <summary>
        /// No duplicate check is made, so adding the same user twice gives two rows, and
        /// CreateGroup passes both to AddUser.
        /// </summary>
        void AddMember(User user)
        {

            Row row = new Row();
            row.Cells.Add(new Cell(user.Network));
            row.Cells.Add(new Cell(user.Name));
            row.Cells.Add(new Cell(user.HostmaskPattern));
            // The Tag is how CreateGroup gets the User object back from a row.
            row.Tag = user;

            m_memberTableModel.Rows.Add(row);
        }

        #region Init

        void InitLang()
        {
            // For example, editing a group named "ops" gives the title built from "Edit group %1"
            // with "ops" as the argument.
            Text = ((m_new) ? Lang.GetString("New group") : Lang.GetString("Edit group %1", m_name.Text));

            m_tabGeneral.Text = Lang.GetString("General");
            m_tabMembers.Text = Lang.GetString("Members");
            m_tabOptions.Text = Lang.GetString("Options");
            m_tabCmd.Text = Lang.GetString("Commands");

            m_okBtn.Text = Lang.GetString("OK");
            m_cancelBtn.Text = Lang.GetString("Cancel");

            m_nameLabel.Text = Lang.GetString("Name");
            m_descLabel.Text = Lang.GetString("Description");

            m_addMemberBtn.Text = Lang.GetString("Add");
            m_removeMemberBtn.Text = Lang.GetString("Remove");

            // More ugliness brought to you by XPTable
            m_memberColumnModel.Columns[0].Text = Lang.GetString("Network");
            m_memberColumnModel.Columns[1].Text = Lang.GetString("Name");
            m_memberColumnModel.Columns[2].Text = Lang.GetString("Hostmask");

            // Init table editor stuff
            m_optEditor.InitLang(Lang);
            m_cmdEditor.InitLang(Lang);

            // Keys and values go to KeyValueRowEditor, and bot commands go to BotCmdRowEditor;
            // CreateGroup reads each editor's RowData with the matching element type.
            m_optEditor.RowEditor = new KeyValueRowEditor();
            m_cmdEditor.RowEditor = new BotCmdRowEditor();

            m_tabOptions.Controls.Add(m_optEditor);
            m_tabCmd.Controls.Add(m_cmdEditor);
            m_optEditor.Dock = DockStyle.Fill;
            m_cmdEditor.Dock = DockStyle.Fill;
        }

        #endregion

        #region Events

        private void m_okBtn_Click(object sender, EventArgs e)
        {
            // The trimmed name is written back, so CreateGroup sees it too. A name of only spaces
            // becomes empty, shows the error and leaves the dialog open.
            m_name.Text = m_name.Text.Trim();
            if (String.IsNullOrEmpty(m_name.Text))
            {
                ShowError(Lang.GetString("Invalid name"));
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void m_addMemberBtn_Click(object sender, EventArgs e)
        {
            // With DropDownList style the selection can only be one of the users from AddUsers, or
            // null when nothing is chosen.
            if (m_userSelect.SelectedItem != null)
            {
                AddMember(m_userSelect.SelectedItem as User);
            }
        }

        private void m_removeMemberBtn_Click(object sender, EventArgs e)
        {
            // With no rows selected, the user is not asked to confirm.
            if (m_memberTable.SelectedItems.Length < 1)
                return;

            if (ShowConfirm(Lang.GetString("Remove selected members from this group?")))
            {
                // Each removal takes the row out of SelectedItems, so removing index 0 again and
                // again empties the selection.
                while (m_memberTable.SelectedItems.Length > 0)
                {
                    m_memberTableModel.Rows.Remove(m_memberTable.SelectedItems[0]);
                }
            }
        }

        #endregion

    }
}
