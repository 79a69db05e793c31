/*
 * Presents a user control for editing scripts: a drop-down lists a profile-stored default script
 * plus file-backed scripts, a rich text box edits the selected one, and a read-only log shows
 * test-compile results. LoadProfile fills the list and SaveProfile writes it back, while switching
 * the drop-down selection copies the editor text into the script being left before showing the
 * next one. Edits therefore reach a UserScript only on a selection change, which is why
 * SaveProfile clears the selection first. Test compiles run the current editor text through
 * ScriptedEventMgr and report the outcome both by an event and in the log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

using Welsabex.Plugins;

namespace LannoDor
{
    public class ScriptEditor : UserControl
    {
        public event EventHandler SelectedScriptChanged;
        private UserScript m_selectedScript = null;
        public UserScript SelectedScript
        {
            get { return m_selectedScript; }
        }
        /// <summary>
        /// Setter raises SelectedScriptChanged only when the reference actually changes, and passes
        /// null rather than EventArgs.Empty as the event arguments.
        /// </summary>
        protected UserScript selected
        {
            get { return m_selectedScript; }
            set
            {
                if (m_selectedScript != value)
                {
                    m_selectedScript = value;
                    if (SelectedScriptChanged != null)
                        SelectedScriptChanged(this, null);
                }
            }
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RichTextBox m_editor;
        private System.Windows.Forms.RichTextBox m_errorLog;
        private System.Windows.Forms.SplitContainer m_splitContainer;
        private System.Windows.Forms.Button m_newBtn;
        private System.Windows.Forms.Button m_deleteBtn2;
        private System.Windows.Forms.ComboBox m_scripts;
        private System.Windows.Forms.Button m_compileBtn;
        private System.Windows.Forms.Button m_helpBtn;

        public ScriptEditor()
        {
            // Button captions are replaced after InitializeComponent so the localized text
            // overrides the designer's defaults.
            InitializeComponent();

            m_newBtn.Text       = _L.Get("New");
            m_deleteBtn2.Text   = _L.Get("Delete");
            m_compileBtn.Text   = _L.Get("Test");
            m_helpBtn.Text      = _L.Get("Help");
        }

        /// <summary>
        /// With force false an entry whose file name matches under current-culture case-insensitive
        /// comparison is returned instead of adding a second one; with force true a new entry is
        /// always appended, even for a duplicate path.
        /// </summary>
        private UserScript AddScript(string fileName, bool force)
        {

            if (!force)
            {
                foreach (UserScript uScript in m_scripts.Items)
                {
                    if (uScript.fileName != null &&
                        uScript.fileName.Equals(fileName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return uScript;
                    }
                }
            }
                UserScript uScript2 = new UserScript();
                uScript2.fileName = fileName;
                uScript2.name = Path.GetFileNameWithoutExtension(fileName);
                uScript2.writable = Util.IsWritable(fileName);

                // A file that does not exist yet leaves code null; since the editor's Text reads
                // back as an empty string, leaving such a script marks it changed and SaveProfile
                // then creates the file.
                if (File.Exists(fileName))
                {
                    using (StreamReader reader = new StreamReader(fileName))
                    {
                        uScript2.code = reader.ReadToEnd();
                    }
                }

                m_scripts.Items.Add(uScript2);

                return uScript2;
            
        }

        /// <summary>
        /// Returns false without changing the selection when the script is not in the list; setting
        /// SelectedItem fires m_scripts_SelectedIndexChanged, which loads the script into the
        /// editor.
        /// </summary>
        private bool SelectScript(UserScript script)
        {
            foreach (UserScript uScript in m_scripts.Items)
            {
                if (uScript == script)
                {
                    m_scripts.SelectedItem = script;
                    return true;
                }
            }
            return false;
        }

        public void LoadProfile(Settings.Profile profile)
        {
            // The default script has no fileName, which is how SaveProfile and the delete button
            // tell it apart from file-backed scripts.
            UserScript defaultScript = new UserScript();
            defaultScript.name = "<Default>";
            defaultScript.code = profile.GetString("Scripts.EventScript", "");


            m_scripts.Items.Clear();

            // Add stuff from profile
            m_scripts.Items.Add(defaultScript);

            string[] filenames = MainForm.Instance.GetUserScripts(profile);
            foreach (string filename in filenames)
                AddScript(filename, true);

            // Selecting index 0 shows the default script, which is always the first entry.
            m_scripts.SelectedIndex = 0;
        }

        public void SaveProfile(Settings.Profile profile)
        {
            // Clearing the selection fires m_scripts_SelectedIndexChanged, which flushes the
            // editor text into the selected script before anything is saved; the editor is left
            // empty and read-only afterwards.
            m_scripts.SelectedIndex = -1;

            List<string> filenames = new List<string>();
            foreach (UserScript userScript in m_scripts.Items)
            {
                if (userScript.fileName == null)
                {
                    profile.SetString("Scripts.EventScript", userScript.code);
                }
                else
                {
                    // Only scripts edited since loading and writable on disk are written, as UTF-8
                    // overwriting the whole file.
                    if (userScript.changed && userScript.writable)
                    {
                        // Save to file.
                        using (StreamWriter wr = new StreamWriter(userScript.fileName, false, System.Text.Encoding.UTF8))
                            wr.Write(userScript.code);
                        userScript.changed = false;
                    }

                    // Files inside a plugin Scripts folder are not listed in the profile; only
                    // those elsewhere go into Scripts.FileNames.
                    if (IsOutsideScripts(userScript.fileName))
                        filenames.Add(userScript.fileName);
                }
            }

            profile.SetStringList("Scripts.FileNames", filenames);
        }

        public RichTextBox Editor
        {
            get { return m_editor; }
        }


        public event EventHandler<CompilerEventArgs> CompilerResult;
        /// <summary>
        /// Subscribers are notified before the log is rewritten; an exception from either is only
        /// traced, so a failing handler leaves the log unchanged.
        /// </summary>
        protected void OnCompilerResult(CompilerEventArgs e)
        {
            try
            {
                if (CompilerResult != null)
                    CompilerResult(this, e);

                m_errorLog.Text = string.Empty;

                // Only one error is shown, checked in the order compile, parse, other; an args
                // object with none set means success.
                if (e.Error != null)
                {
                    m_errorLog.AppendText("Compile Error\n");
                    m_errorLog.AppendText(e.Error.ToString());
                }
                else if (e.ParseError != null)
                {
                    m_errorLog.AppendText("Parse Error\n");
                    m_errorLog.AppendText(e.ParseError.ToString());
                }
                else if (e.OtherError != null)
                {
                    m_errorLog.AppendText("Error\n");
                    m_errorLog.AppendText(e.OtherError.ToString());
                }
                else
                {
                    m_errorLog.AppendText("Compile OK\n");
                }

            }
            catch (Exception x)
            {
                Trace.WriteLine(x);
            }
        }

        public class CompilerEventArgs : EventArgs
        {
            public BooCompilerErrors Error = null;
            public ScriptedEvent.ParseError ParseError = null;
            public Exception OtherError = null;
        }
        /// <summary>
        /// Compiles the editor's current text, not the stored code of the selected script, so
        /// unsaved edits are tested. Zero events is reported as an OtherError, and the catches go
        /// from the most specific exception type to the general one.
        /// </summary>
        protected void TestCompile()
        {
            try
            {
                ScriptedEvent[] events = ScriptedEventMgr.Instance.LoadEvents(m_editor.Text, null);
                if (events.Length < 1)
                    throw new Exception("No events found");

                CompilerEventArgs args = new CompilerEventArgs();
                OnCompilerResult(args);
            }
            catch (ScriptedEvent.ParseError x)
            {
                CompilerEventArgs args = new CompilerEventArgs();
                args.ParseError = x;
                OnCompilerResult(args);
            }
            catch (BooCompilerErrors x)
            {
                CompilerEventArgs args = new CompilerEventArgs();
                args.Error = x;
                OnCompilerResult(args);
            }
            catch (Exception x)
            {
                CompilerEventArgs args = new CompilerEventArgs();
                args.OtherError = x;
                OnCompilerResult(args);
            }
        }

        /// <summary>
        /// Returns false when the file's directory equals some plugin path with "Scripts" appended,
        /// compared after GetFullPath and ignoring case; for example a file directly in such a
        /// folder gives false, while one in a subfolder of it gives true.
        /// </summary>
        private bool IsOutsideScripts(string fileName)
        {
            string path = Path.GetFullPath(Path.GetDirectoryName(fileName));

            foreach (string pluginsPath in MainForm.Instance.Paths)
            {
                string scriptsPath = Path.GetFullPath(pluginsPath + "Scripts");

                if (scriptsPath.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    return false;
            }

            return true;
        }

        private void toolStripNewButton_Click(object sender, EventArgs e)
        {

        }
        private void m_deleteBtn_Click(object sender, EventArgs e)
        {

        }
        private void toolStripOpenButton_Click(object sender, EventArgs e)
        {

        }
        private void toolStripCompileButton_Click(object sender, EventArgs e)
        {

        }
        private void MsgError(object text)
        {
            MsgError(text, _L.Get("Error"));
        }
        private void MsgError(object text, object caption)
        {
            MessageBox.Show(this, text.ToString(), caption.ToString(),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        private void MsgBox(object text)
        {
            MsgBox(text, _L.Get("Message"));
        }
        private void MsgBox(object text, object caption)
        {
            MessageBox.Show(this, text.ToString(), caption.ToString(),
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void m_newBtn_Click(object sender, EventArgs e)
        {
            // The folder is created up front so the save dialog can open in it.
            string scriptsPath = MainForm.Instance.WorkingPath + "Scripts";
            if (!Directory.Exists(scriptsPath))
            {
                Directory.CreateDirectory(scriptsPath);
            }

            using (SaveFileDialog fd = new SaveFileDialog())
            {
                fd.InitialDirectory = scriptsPath;
                fd.FileName = "MyScript";
                fd.Filter = "Scripts (*.script)|*.script|All files (*.*)|*.*";
                fd.AddExtension = true;
                if (fd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // Choosing a file already in the list selects that existing entry rather than
                    // adding another.
                    UserScript uScript = AddScript(fd.FileName, false);
                    SelectScript(uScript);
                }
            }
        }

        private void m_compileBtn_Click(object sender, EventArgs e)
        {
            TestCompile();
        }

        private void m_deleteBtn2_Click(object sender, EventArgs e)
        {
            // The button is disabled for read-only scripts and the default script, so this is
            // reached with a file-backed writable script.
            if (selected == null)
                return;

            if (MessageBox.Show(this, _L.Get("Delete this script?"), _L.Get("Confirm"), MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // Delete file (the four-argument form: Mono's three-argument one deletes a directory;
            // where there is no recycle bin the file is deleted)
            if (!IsOutsideScripts(selected.fileName))
                Welsabex.CSharp.MyServices.My.Computer.FileSystem.DeleteFile(selected.fileName, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.ThrowException);



            // Remove item
            m_scripts.Items.Remove(selected);

            // Selecting the first entry refreshes the editor; with an empty list the removed
            // script's text stays in the editor.
            if (m_scripts.Items.Count > 0)
                m_scripts.SelectedIndex = 0;
        }

        private void m_helpBtn_Click(object sender, EventArgs e)
        {
            // Not implemented.
            MsgBox(_L.Get("Not implemented"));
        }

        private void m_scripts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the editor text into the script being left; read-only scripts are skipped so
            // their text can never be marked changed. Once changed is set it stays set until
            // SaveProfile writes the file, and later switches keep copying the text.
            if (selected != null && selected.writable)
            {
                if (!selected.changed && selected.code != m_editor.Text)
                    selected.changed = true;

                if (selected.changed)
                    selected.code = m_editor.Text;
            }

            selected = m_scripts.SelectedItem as UserScript;
            if (selected != null)
            {
                m_editor.Text = selected.code;
                m_editor.ReadOnly = !selected.writable;
                // Deleting is allowed only for writable scripts that have a file, which excludes
                // the default script.
                m_deleteBtn2.Enabled = (selected.writable && selected.fileName != null);
            }
            else
            {
                m_editor.Text = string.Empty;
                m_editor.ReadOnly = true;
                m_deleteBtn2.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the button row and drop-down sit above a horizontal split container
        /// whose top panel holds the editor and whose bottom panel holds the read-only error log.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_editor = new System.Windows.Forms.RichTextBox();
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_errorLog = new System.Windows.Forms.RichTextBox();
            this.m_newBtn = new System.Windows.Forms.Button();
            this.m_deleteBtn2 = new System.Windows.Forms.Button();
            this.m_scripts = new System.Windows.Forms.ComboBox();
            this.m_compileBtn = new System.Windows.Forms.Button();
            this.m_helpBtn = new System.Windows.Forms.Button();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_editor
            // 
            this.m_editor.AcceptsTab = true;
            this.m_editor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_editor.Location = new System.Drawing.Point(0, 0);
            this.m_editor.Name = "m_editor";
            this.m_editor.Size = new System.Drawing.Size(565, 325);
            this.m_editor.TabIndex = 0;
            this.m_editor.Text = "";
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_splitContainer.Location = new System.Drawing.Point(0, 29);
            this.m_splitContainer.Name = "m_splitContainer";
            this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_editor);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_errorLog);
            this.m_splitContainer.Size = new System.Drawing.Size(565, 397);
            this.m_splitContainer.SplitterDistance = 325;
            this.m_splitContainer.TabIndex = 2;
            // 
            // m_errorLog
            // 
            this.m_errorLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_errorLog.Location = new System.Drawing.Point(0, 0);
            this.m_errorLog.Name = "m_errorLog";
            this.m_errorLog.ReadOnly = true;
            this.m_errorLog.Size = new System.Drawing.Size(565, 68);
            this.m_errorLog.TabIndex = 1;
            this.m_errorLog.Text = "";
            // 
            // m_newBtn
            // 
            this.m_newBtn.Location = new System.Drawing.Point(0, 0);
            this.m_newBtn.Name = "m_newBtn";
            this.m_newBtn.Size = new System.Drawing.Size(75, 23);
            this.m_newBtn.TabIndex = 3;
            this.m_newBtn.Text = "New";
            this.m_newBtn.UseVisualStyleBackColor = true;
            this.m_newBtn.Click += new System.EventHandler(this.m_newBtn_Click);
            // 
            // m_deleteBtn2
            // 
            this.m_deleteBtn2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_deleteBtn2.Location = new System.Drawing.Point(409, 0);
            this.m_deleteBtn2.Name = "m_deleteBtn2";
            this.m_deleteBtn2.Size = new System.Drawing.Size(75, 23);
            this.m_deleteBtn2.TabIndex = 4;
            this.m_deleteBtn2.Text = "Delete";
            this.m_deleteBtn2.UseVisualStyleBackColor = true;
            this.m_deleteBtn2.Click += new System.EventHandler(this.m_deleteBtn2_Click);
            // 
            // m_scripts
            // 
            this.m_scripts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_scripts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_scripts.FormattingEnabled = true;
            this.m_scripts.Location = new System.Drawing.Point(81, 2);
            this.m_scripts.Name = "m_scripts";
            this.m_scripts.Size = new System.Drawing.Size(241, 21);
            this.m_scripts.TabIndex = 5;
            this.m_scripts.SelectedIndexChanged += new System.EventHandler(this.m_scripts_SelectedIndexChanged);
            // 
            // m_compileBtn
            // 
            this.m_compileBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_compileBtn.Location = new System.Drawing.Point(328, 0);
            this.m_compileBtn.Name = "m_compileBtn";
            this.m_compileBtn.Size = new System.Drawing.Size(75, 23);
            this.m_compileBtn.TabIndex = 6;
            this.m_compileBtn.Text = "Test";
            this.m_compileBtn.UseVisualStyleBackColor = true;
            this.m_compileBtn.Click += new System.EventHandler(this.m_compileBtn_Click);
            // 
            // m_helpBtn
            // 
            this.m_helpBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_helpBtn.Location = new System.Drawing.Point(490, 0);
            this.m_helpBtn.Name = "m_helpBtn";
            this.m_helpBtn.Size = new System.Drawing.Size(75, 23);
            this.m_helpBtn.TabIndex = 7;
            this.m_helpBtn.Text = "Help";
            this.m_helpBtn.UseVisualStyleBackColor = true;
            this.m_helpBtn.Click += new System.EventHandler(this.m_helpBtn_Click);
            // 
            // ScriptEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_helpBtn);
            this.Controls.Add(this.m_compileBtn);
            this.Controls.Add(this.m_scripts);
            this.Controls.Add(this.m_deleteBtn2);
            this.Controls.Add(this.m_newBtn);
            this.Controls.Add(this.m_splitContainer);
            this.Name = "ScriptEditor";
            this.Size = new System.Drawing.Size(565, 426);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// One entry of the drop-down: code holds the text shown in the editor, changed marks it
        /// for writing on save, and a null fileName marks the profile's default script.
        /// </summary>
        public class UserScript
        {
            public string name;
            public string fileName;
            public string code;
            public bool changed = false;
            public bool writable = true;

            /// <summary>
            /// The combo box displays items through ToString, so the list shows the file name
            /// without its extension, or "&lt;Default&gt;".
            /// </summary>
            public override string ToString()
            {
                return name;
            }
        }
    }
}
