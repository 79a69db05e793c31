/*
 * Provides an abstract plugin base that records what each plugin adds to the host, so that it can
 * be removed again on unload or after a failed load. Commands are recorded by name. Menu items are
 * recorded per parent menu, and menu changes are moved onto the main form's thread with
 * BeginInvoke. Load hooks the options form's creation event and then runs LoadImpl, and both
 * Unload and a throwing Load run the same cleanup. Setting accessors put BaseKey in front of each
 * key and fall back to this plugin's Defaults when the profile lacks a value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using Welsabex.Plugins;

using LannoDor.Options;
using LannoDor.Settings;

namespace LannoDor {
    public abstract class Plugin : GenericPlugin {

        /// <summary>
        /// Names of the commands this plugin registered, so that UnregisterAllCmds undoes exactly
        /// those registrations.
        /// </summary>
        private List<string> m_commands = new List<string>();
        /// <summary>
        /// Maps each parent menu to the items this plugin put into it; menu_Disposed drops a menu's
        /// entry when that menu is disposed.
        /// </summary>
        private Dictionary<ToolStripMenuItem, List<ToolStripItem>> m_toolStripItems = new Dictionary<ToolStripMenuItem, List<ToolStripItem>>();
        /// <summary>
        /// Null or empty means the getter rebuilds the prefix from ShortName on the next read.
        /// </summary>
        private string m_baseKey;
        private ValueContainer m_defaultValues = new ValueContainer();

        public static MainForm MainForm {
            get {
                return MainForm.Instance;
            }
        }

        public static Profile Profile {
            get {
                return MainForm.Instance.Profile;
            }
        }

        public void Trace(object obj) {
            System.Diagnostics.Trace.WriteLine(obj, ShortName);
        }

        /// <summary>
        /// Registers with CmdManager under this plugin's ShortName and records the name for later
        /// unregistration.
        /// </summary>
        protected void RegisterCmd(string name, CmdProc cmd) {
            CmdManager.Instance.RegisterCmd(name, cmd, ShortName);
            m_commands.Add(name);
        }

        /// <summary>
        /// Passes false and autoInvoke through to CmdManager's longer overload; the name is
        /// recorded the same way as above.
        /// </summary>
        protected void RegisterCmd(string name, CmdProc cmd, bool autoInvoke) {
            CmdManager.Instance.RegisterCmd(name, cmd, ShortName, false, autoInvoke);
            m_commands.Add(name);
        }

        /// <summary>
        /// Clearing afterwards means a second cleanup does not try to unregister the same names
        /// again.
        /// </summary>
        protected void UnregisterAllCmds() {
            foreach(string regname in m_commands) {
                CmdManager.Instance.UnregisterCmd(regname);
            }
            m_commands.Clear();
        }

        private delegate void ToolStripItemDelegate(ToolStripMenuItem menu, ToolStripItem item);
        /// <summary>
        /// Off the UI thread it queues itself on MainForm and returns at once, so the item appears
        /// later and any exception is traced on the UI thread instead of reaching the caller.
        /// </summary>
        protected void AddToolStripItem(ToolStripMenuItem menu, ToolStripItem item) {
            try {
                if(MainForm.Instance.InvokeRequired) {
                    MainForm.Instance.BeginInvoke(new ToolStripItemDelegate(AddToolStripItem), menu, item);
                    return;
                }
                menu.DropDownItems.Add(item);
                // Watching Disposed lets the tracking entry go away when the menu itself is
                // destroyed.
                menu.Disposed += menu_Disposed;
                if(!m_toolStripItems.ContainsKey(menu)) {
                    m_toolStripItems[menu] = new List<ToolStripItem>();
                }
                m_toolStripItems[menu].Add(item);
            } catch(Exception ex) {
                Trace(ex);
            }
        }

        /// <summary>
        /// Uses the same thread hand-off as AddToolStripItem; the item is taken off the drop-down
        /// even if the menu is not tracked.
        /// </summary>
        protected void RemoveToolStripItem(ToolStripMenuItem menu, ToolStripItem item) {
            try {
                if(MainForm.Instance.InvokeRequired) {
                    MainForm.Instance.BeginInvoke(new ToolStripItemDelegate(RemoveToolStripItem), menu, item);
                    return;
                }
                menu.DropDownItems.Remove(item);
                menu.Disposed -= menu_Disposed;
                if(m_toolStripItems.ContainsKey(menu)) {
                    m_toolStripItems[menu].Remove(item);
                }
            } catch(Exception ex) {
                Trace(ex);
            }
        }

        /// <summary>
        /// Drops the whole item list of the disposed menu, so the dictionary keeps no dead menus.
        /// </summary>
        private void menu_Disposed(object sender, EventArgs e) {
            try {
                if(MainForm.Instance.InvokeRequired) {
                    MainForm.Instance.BeginInvoke(new EventInvoker<EventArgs>(menu_Disposed), sender, e);
                    return;
                }
                ToolStripMenuItem menu = sender as ToolStripMenuItem;
                if(m_toolStripItems.ContainsKey(menu)) {
                    m_toolStripItems.Remove(menu);
                }
            } catch(Exception ex) {
                Trace(ex);
            }
        }

        /// <summary>
        /// Detaches every tracked item from its menu and clears the dictionary only after the loop,
        /// because a dictionary cannot be changed while it is being enumerated.
        /// </summary>
        protected void RemoveAllMenuItems() {
            try {
                if(MainForm.Instance.InvokeRequired) {
                    MainForm.Instance.BeginInvoke(new MethodInvoker(RemoveAllMenuItems));
                    return;
                }
                foreach(KeyValuePair<ToolStripMenuItem, List<ToolStripItem>> entry in m_toolStripItems) {
                    foreach(ToolStripItem item in entry.Value) {
                        entry.Key.DropDownItems.Remove(item);
                        entry.Key.Disposed -= menu_Disposed;
                    }
                }
                m_toolStripItems.Clear();
            } catch(Exception ex) {
                Trace(ex);
            }
        }

        /// <summary>
        /// The default null means no page is added to the options form.
        /// </summary>
        protected virtual OptionsControl GetOptionsControl() {
            return null;
        }

        /// <summary>
        /// FormCreated is hooked before LoadImpl so that later options forms get this plugin's
        /// page. If LoadImpl throws, the cleanup undoes its commands and menu items before the
        /// exception is rethrown.
        /// </summary>
        public override void Load() {
            try {
                OptionsForm.FormCreated += OptionsForm_FormCreated;
                LoadImpl();
            } catch(Exception ex) {
                InternalCleanup();
                throw ex;
            }
        }

        protected virtual void LoadImpl() { }
        protected virtual void UnloadImpl() { }

        /// <summary>
        /// Cleanup runs first, so the commands and menu items are already gone when the subclass's
        /// own teardown runs.
        /// </summary>
        public override void Unload() {
            InternalCleanup();
            UnloadImpl();
        }

        private void InternalCleanup() {
            OptionsForm.FormCreated -= OptionsForm_FormCreated;
            UnregisterAllCmds();
            RemoveAllMenuItems();
        }

        /// <summary>
        /// Each time an options form is created, the subclass's control is added under that form's
        /// Plugins node.
        /// </summary>
        void OptionsForm_FormCreated(object sender, EventArgs e) {
            OptionsControl control = GetOptionsControl();
            if(control != null) {
                OptionsForm form = sender as OptionsForm;
                TreeNode node = form.GetNode("Plugins");
                form.AddControl(node, control);
            }
        }

        /// <summary>
        /// These overloads act on the active profile taken from MainForm.
        /// </summary>
        public int GetInt(string key) {
            return GetInt(key, Profile);
        }

        public bool GetBool(string key) {
            return GetBool(key, Profile);
        }

        public string GetString(string key) {
            return GetString(key, Profile);
        }

        public string[] GetStringArray(string key) {
            return GetStringArray(key, Profile);
        }

        public void SetString(string key, object value) {
            SetString(key, value, Profile);
        }

        public void SetStringList(string key, List<string> strings) {
            SetStringList(key, strings, Profile);
        }

        public void SetStringList(string key, string[] strings) {
            SetStringList(key, strings, Profile);
        }

        /// <summary>
        /// Reads the default by the bare key, then asks the profile for the prefixed key with that
        /// default; for example, key Width in a plugin with ShortName Foo reads Plugin.Foo.Width.
        /// </summary>
        public int GetInt(string key, Profile profile) {
            int value = Defaults.GetInt(key);
            return profile.GetInt(BaseKey + key, value);
        }

        public bool GetBool(string key, Profile profile) {
            bool value = Defaults.GetBool(key);
            return profile.GetBool(BaseKey + key, value);
        }

        public string GetString(string key, Profile profile) {
            string value = Defaults.GetString(key);
            return profile.GetString(BaseKey + key, value);
        }

        public string[] GetStringArray(string key, Profile profile) {
            string[] value = Defaults.GetStringArray(key);
            return profile.GetStringArray(BaseKey + key, value);
        }

        /// <summary>
        /// The setters write only the prefixed key and leave Defaults untouched.
        /// </summary>
        public void SetString(string key, object value, Profile profile) {
            profile.SetString(BaseKey + key, value);
        }

        public void SetStringList(string key, List<string> strings, Profile profile) {
            profile.SetStringList(BaseKey + key, strings);
        }

        public void SetStringList(string key, string[] strings, Profile profile) {
            profile.SetStringList(BaseKey + key, strings);
        }

        /// <summary>
        /// Clamps the stored value into the control's range before assigning it, because
        /// NumericUpDown.Value throws outside Minimum to Maximum; for example, a stored 500 with
        /// Maximum 100 shows 100.
        /// </summary>
        public void SetUpDown(NumericUpDown control, string key, Profile profile) {
            int value = GetInt(key, profile);
            if(value < control.Minimum) {
                value = (int)control.Minimum;
            }
            else if(value > control.Maximum) {
                value = (int)control.Maximum;
            }
            control.Value = value;
        }

        public string BaseKey {
            get {
                if(String.IsNullOrEmpty(m_baseKey)) {
                    m_baseKey = "Plugin." + ShortName + ".";
                }
                return m_baseKey;
            }
            set {
                m_baseKey = value;
            }
        }

        /// <summary>
        /// Defaults are stored and looked up by the unprefixed key.
        /// </summary>
        public ValueContainer Defaults {
            get {
                return m_defaultValues;
            }
        }
    }

    /// <summary>
    /// Adds no members to Plugin.
    /// </summary>
    public abstract class BooPlugin : Plugin {}
}
