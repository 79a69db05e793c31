/*
 * Sends an AUTH message to Q whenever a tracked server's network is set to QuakeNet, and adds an
 * options page for the credentials. Load subscribes to server add and remove events and to
 * options-form creation, and registers a manual command; Unload undoes these. Each added server's
 * IrcClient raises NetworkSet, which leads to Auth when auto-auth is enabled. The plugin
 * properties and the options control read and write the same three profile keys, and the password
 * is stored encrypted.
 */
#region Using Directives

using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;

using LannoDor;
using LannoDor.Forms;
using LannoDor.Options;

#endregion

[Serializable]
public class QuakeNet : BooPlugin
{
    #region Member Variables

    public const string KeyEnableAuth = "QuakeNet.Auth.Enable";
    public const string KeyAuthUsername = "QuakeNet.Auth.Username";
    public const string KeyAuthPassword = "QuakeNet.Auth.Password";
    /// <summary>
    /// Auth replaces $username first and then $password, inserting the profile values as they are.
    /// </summary>
    protected const string AuthFormat = "PRIVMSG q@cserve.quakenet.org :AUTH $username $password";

    /// <summary>
    /// Holds each added server window; the shown code only adds to it and removes from it.
    /// </summary>
    protected ArrayList _Servers = new ArrayList();

    #endregion


    #region Properties

    public bool EnableAuth
    {
        get
        {
            // Returns false when the key is absent, so auto-auth is off by default.
            return Profile.GetBool(KeyEnableAuth, false);
        }
        set { Profile.SetString(KeyEnableAuth, value.ToString()); }
    }

    public string AuthUsername
    {
        get
        {
            return Profile.GetString(KeyAuthUsername);
        }
        set { Profile.SetString(KeyAuthUsername, value); }
    }

    public string AuthPassword
    {
        get
        {
            string password = Profile.GetString(KeyAuthPassword);
            // The profile holds the encrypted form written by the setter below; decrypting here
            // gives Auth the plain text it sends.
            return Util.Decrypt(password);
        }
        set { Profile.SetString(KeyAuthPassword, Util.Encrypt(value)); }
    }

    #endregion

    #region Methods

    public void OnServerAdded(object sender, ServerWindow server)
    {
        server.IrcClient.NetworkSet += new EventHandler<EventArgs>(IrcClient_NetworkSet);
        _Servers.Add(server);
    }

    public void OnServerRemoved(object sender, ServerWindow server)
    {
        // A new delegate for the same method and instance compares equal, so this detaches the
        // handler attached in OnServerAdded.
        server.IrcClient.NetworkSet -= new EventHandler<EventArgs>(IrcClient_NetworkSet);
        _Servers.Remove(server);
    }

    public override void Load()
    {
        ServerMgr.Instance.AddServerEvents(new ServerEventHandler(OnServerAdded), new ServerEventHandler(OnServerRemoved), true);
        OptionsForm.FormCreated += new EventHandler<EventArgs>(OptionsFormCreated);

        RegisterCmd("QuakeNet.Auth", new CmdProc(Cmd_Auth));
    }

    public override void Unload()
    {
        UnregisterAllCmds();
        OptionsForm.FormCreated -= new EventHandler<EventArgs>(OptionsFormCreated);
        ServerMgr.Instance.RemoveServerEvents(new ServerEventHandler(OnServerAdded), new ServerEventHandler(OnServerRemoved), true);
    }

    public void OptionsFormCreated(object sender, EventArgs e)
    {
        OptionsForm form = (sender as OptionsForm);
        // The options page is added under the form's "Plugins" tree node.
        TreeNode node = form.GetNode("Plugins");

        QuakeNetOptions options = new QuakeNetOptions(form);
        form.AddControl(node, options);
    }

    public bool Auth(IrcClient irc, TextWindow wnd)
    {
        // NetworkSet passes no window, so messages go to the window stored in the client's Tag.
        if (wnd == null) wnd = irc.Tag as TextWindow;
        try
        {
            // Case-insensitive match; on any other network it returns false without printing
            // anything.
            if (String.Compare(irc.Network, "QuakeNet", true) == 0)
            {
                string username = AuthUsername;
                string password = AuthPassword;
                // Null or empty credentials stop before anything is sent.
                if (username == null || username.Length < 1) { wnd.PrintError("Auth username not set"); return false; }
                if (password == null || password.Length < 1) { wnd.PrintError("Auth password not set"); return false; }

                string output = AuthFormat.Replace("$username", username);
                output = output.Replace("$password", password);
                irc.WriteLine(output);
                wnd.PrintNotice("Q Auth sent");
                return true;
            }
        }
        catch (Exception e)
        {
            // Any exception is traced and shown in the window, and the method then returns false.
            Trace(e);
            wnd.PrintError(e.Message);
        }

        return false;
    }

    public void Cmd_Auth(CmdArgs args)
    {
        // On failure this generic message is printed in addition to any specific error from Auth.
        if (Auth(args.Irc, args.Window) == false)
        {
            args.Window.PrintError("Auth failed, not connected to a QuakeNet server?");
            return;
        }
    }

    public void IrcClient_NetworkSet(object sender, EventArgs e)
    {
        if (!EnableAuth) return;
        // Runs only when auto-auth is enabled.
        Auth(sender as IrcClient, null);
    }

    #endregion
}



[Serializable]
public class QuakeNetOptions : OptionsControl
{
    #region Member Variables

    protected CheckBox _EnableAuth = new CheckBox();

    protected Label _UsernameLabel = new Label();
    protected TextBox _AuthUsername = new TextBox();

    protected Label _PasswordLabel = new Label();
    protected TextBox _AuthPassword = new TextBox();

    #endregion


    public QuakeNetOptions(OptionsForm form) : base(form)
    {
        InitializeComponent();
    }


    #region Methods

    /// <summary>
    /// Lays the controls out at fixed pixel positions; the password box masks its text.
    /// </summary>
    public void InitializeComponent()
    {
        QuakeNetOptions form = this;

        _EnableAuth.AutoSize = true;
        _EnableAuth.Text = "Auth with Q on connect";
        _EnableAuth.Location = new System.Drawing.Point(4, 4);
        form.Controls.Add(_EnableAuth);

        _UsernameLabel.Location = new System.Drawing.Point(4, 30);
        _UsernameLabel.AutoSize = true;
        _UsernameLabel.Text = "Username";
        form.Controls.Add(_UsernameLabel);
        _AuthUsername.Location = new System.Drawing.Point(70, 30);
        _AuthUsername.Size = new System.Drawing.Size(200, 21);
        form.Controls.Add(_AuthUsername);

        _PasswordLabel.Location = new System.Drawing.Point(4, 60);
        _PasswordLabel.AutoSize = true;
        _PasswordLabel.Text = "Password";
        form.Controls.Add(_PasswordLabel);
        _AuthPassword.Location = new System.Drawing.Point(70, 60);
        _AuthPassword.Size = new System.Drawing.Size(200, 21);
        _AuthPassword.UseSystemPasswordChar = true;
        form.Controls.Add(_AuthPassword);

        Text = "QuakeNet";
        form.Name = "QuakeNetOptions";
    }

    protected override void LoadInternal(LannoDor.Settings.Profile profile)
    {
        _EnableAuth.Checked = profile.GetBool(QuakeNet.KeyEnableAuth);
        _AuthUsername.Text = profile.GetString(QuakeNet.KeyAuthUsername);
        // Decrypts for display; SaveInternal encrypts again, so the profile keeps the same
        // encrypted form the plugin reads.
        _AuthPassword.Text = Util.Decrypt(profile.GetString(QuakeNet.KeyAuthPassword));
    }

    protected override void SaveInternal(LannoDor.Settings.Profile profile)
    {
        // Stores the bool as text, in the same way as the EnableAuth setter.
        profile.SetString(QuakeNet.KeyEnableAuth, _EnableAuth.Checked.ToString());
        profile.SetString(QuakeNet.KeyAuthUsername, _AuthUsername.Text);
        profile.SetString(QuakeNet.KeyAuthPassword, Util.Encrypt(_AuthPassword.Text));
    }

    #endregion
}
