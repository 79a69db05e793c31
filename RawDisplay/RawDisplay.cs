/*
 * Registers a "RawDisplay" command that opens a window showing the raw lines read from and written
 * to one chosen server's IRC client. The command handler posts form creation to the main form's
 * thread, and the new form is shown owned by the main form. The form listens to server manager add
 * and remove events to keep its drop-down of server windows current. Picking an entry moves the
 * line-read and line-write handlers from the old client to the new one. Each line is prefixed with
 * "<<< " if received or ">>> " if sent, and put at the top of the text box, so the newest line
 * shows first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LannoDor;
using LannoDor.Forms;
using Boo.Lang;
using System.Windows.Forms;
[System.Serializable()]
public class RawDisplay : LannoDor.BooPlugin
{
    public void CreateForm()
    {
        RawDisplayForm form = new RawDisplayForm();
        form.Show(LannoDor.MainForm.Instance);
    }
    public void Cmd_RawDisplay(CmdArgs e)
    {
        // Posting to the main form makes the window get created on the main form's thread
        // whichever thread runs the command, so it runs on that thread's message loop.
        LannoDor.MainForm.Instance.BeginInvoke((CompilerGenerated.VoidCallable) delegate()
        {
            this.CreateForm();
        })
        ;
    }
    override public void Load()
    {
        this.RegisterCmd("RawDisplay", new CmdProc(this.Cmd_RawDisplay));
    }
    override public void Unload()
    {
        // Removes every command this plugin registered, which covers the one added in Load.
        this.UnregisterAllCmds();
    }
}
[System.Serializable()]
public class RawDisplayForm : System.Windows.Forms.Form
{
    protected Panel topPanel;
    protected ComboBox serverList;
    protected TextBox textBox;
    protected Button clearButton;
    protected LannoDor.Forms.ServerWindow server;
    public RawDisplayForm()
    {
        // Must run first, because every line below uses controls that stay null until
        // InitializeFields creates them.
        this.InitializeFields();
        serverList.Dock = System.Windows.Forms.DockStyle.Fill;
        serverList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        serverList.SelectedIndexChanged += new EventHandler(this.serverSelect_SelectedIndexChanged);
        clearButton.Text = "Clear";
        clearButton.Click += new EventHandler(this.clear_Click);
        clearButton.Dock = System.Windows.Forms.DockStyle.Right;
        topPanel.Height = 21;
        topPanel.Dock = System.Windows.Forms.DockStyle.Top;
        // Windows Forms docks the last added control first, so the Right-docked button takes its
        // strip before the Fill combo box takes what is left.
        topPanel.Controls.Add(serverList);
        topPanel.Controls.Add(clearButton);
        textBox.Dock = System.Windows.Forms.DockStyle.Fill;
        textBox.Multiline = true;
        textBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        textBox.WordWrap = false;
        this.Width = 500;
        this.Height = 300;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "RawDisplay";
        this.Name = "RawDisplayForm";
        this.Closed += new EventHandler(this.self_Closed);
        // Adding the text box before the panel makes the Top panel dock first and the Fill text
        // box take the rest of the form.
        this.Controls.Add(textBox);
        this.Controls.Add(topPanel);
        // The same handler pair and flag are passed to RemoveServerEvents in self_Closed, so the
        // server manager stops calling into this form once it is closed.
        LannoDor.ServerMgr.Instance.AddServerEvents(new ServerEventHandler(this.ServerAdded), new ServerEventHandler(this.ServerRemoved), true);
    }
    public void self_Closed(object sender, System.EventArgs e)
    {
        if (server != null)
        {
            // Detaching keeps the client from calling handlers on a form that has been closed.
            server.IrcClient.LineRead -= new ReadLineEventHandler(this.irc_LineRead);
            server.IrcClient.LineWrite -= new WriteLineEventHandler(this.irc_LineWrite);
        }
        LannoDor.ServerMgr.Instance.RemoveServerEvents(new ServerEventHandler(this.ServerAdded), new ServerEventHandler(this.ServerRemoved), true);
    }
    public void serverSelect_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Unsubscribing before switching keeps lines from the previous server out of the display.
        if (server != null)
        {
            server.IrcClient.LineRead -= new ReadLineEventHandler(this.irc_LineRead);
            server.IrcClient.LineWrite -= new WriteLineEventHandler(this.irc_LineWrite);
        }
        if (serverList.SelectedIndex > -1)
        {
            // Items come only from ServerAdded, so each selected item is a ServerWindow.
            server = serverList.SelectedItem as LannoDor.Forms.ServerWindow;
            server.IrcClient.LineRead += new ReadLineEventHandler(this.irc_LineRead);
            server.IrcClient.LineWrite += new WriteLineEventHandler(this.irc_LineWrite);
        }
    }
    public void ServerAdded(object sender, LannoDor.Forms.ServerWindow e)
    {
        serverList.Items.Add(e);
    }
    public void ServerRemoved(object sender, LannoDor.Forms.ServerWindow e)
    {
        // Clearing the reference makes self_Closed and the next selection change skip
        // unsubscribing from a server that is gone.
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(e, server))
        {
            server = null;
        }
        serverList.Items.Remove(e);
    }
    public void irc_LineRead(object sender, LannoDor.ReadLineEventArgs e)
    {
        // Client events can arrive on another thread, so the call is posted again to the form's
        // thread with the same arguments, and the else branch then runs there.
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new CompilerGenerated.LineReadCallable(this.irc_LineRead), new object[] { sender, e});
        }
        else
        {
            // Builds prefix, line, newline and then the old text. For example, old text "a" plus
            // the read line "PING x" gives "<<< PING x", a newline, then "a".
            textBox.Text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("<<< ", e.Line), System.Environment.NewLine), textBox.Text);
        }
    }
    public void irc_LineWrite(object sender, LannoDor.WriteLineEventArgs e)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new CompilerGenerated.LineWriteCallable(this.irc_LineWrite), new object[] { sender, e});
        }
        else
        {
            // Same prepend as irc_LineRead, but sent lines get the ">>> " prefix.
            textBox.Text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(">>> ", e.Line), System.Environment.NewLine), textBox.Text);
        }
    }
    public void clear_Click(object sender, System.EventArgs e)
    {
        textBox.Clear();
    }
    internal void InitializeFields()
    {
        topPanel = new System.Windows.Forms.Panel();
        serverList = new System.Windows.Forms.ComboBox();
        textBox = new System.Windows.Forms.TextBox();
        clearButton = new System.Windows.Forms.Button();
        // A null server means no client currently has this form's handlers attached.
        server = null;
    }
}
/// <summary>
/// Extension methods that give the three delegate types BeginInvoke overloads without the trailing
/// state argument. That argument is always passed as null, and the shorter overloads also pass a
/// null callback.
/// </summary>
public sealed class CompilerGeneratedExtensions
{
    private CompilerGeneratedExtensions()
    {
    }
    [Boo.Lang.Extension()]
    public static System.IAsyncResult BeginInvoke(CompilerGenerated.VoidCallable self, System.AsyncCallback callback)
    {
        return self.BeginInvoke(callback, null);
    }
    [Boo.Lang.Extension()]
    public static System.IAsyncResult BeginInvoke(CompilerGenerated.VoidCallable self)
    {
        return self.BeginInvoke(null, null);
    }
    [Boo.Lang.Extension()]
    public static System.IAsyncResult BeginInvoke(CompilerGenerated.LineReadCallable self, object sender, LannoDor.ReadLineEventArgs e, System.AsyncCallback callback)
    {
        return self.BeginInvoke(sender, e, callback, null);
    }
    [Boo.Lang.Extension()]
    public static System.IAsyncResult BeginInvoke(CompilerGenerated.LineReadCallable self, object sender, LannoDor.ReadLineEventArgs e)
    {
        return self.BeginInvoke(sender, e, null, null);
    }
    [Boo.Lang.Extension()]
    public static System.IAsyncResult BeginInvoke(CompilerGenerated.LineWriteCallable self, object sender, LannoDor.WriteLineEventArgs e, System.AsyncCallback callback)
    {
        return self.BeginInvoke(sender, e, callback, null);
    }
    [Boo.Lang.Extension()]
    public static System.IAsyncResult BeginInvoke(CompilerGenerated.LineWriteCallable self, object sender, LannoDor.WriteLineEventArgs e)
    {
        return self.BeginInvoke(sender, e, null, null);
    }
}
