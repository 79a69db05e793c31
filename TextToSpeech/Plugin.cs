/*
 * Speaks IRC client events aloud through a SAPI voice as a plugin. Events from each server's
 * client and highlights from chat windows are turned into sentences: a configured template is
 * picked, its placeholders are filled, and the result goes to the shared Speak path. That path
 * applies regex replacements and then flood limiting before queuing the text on the voice.
 * LoadImpl must run first: it hooks servers that already exist and servers added later, and their
 * chat windows. UnloadImpl removes the window and server-manager hooks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using LannoDor;
using LannoDor.Forms;
using SpeechLib;

namespace TextToSpeech
{
  public class Plugin : LannoDor.Plugin
  {
    /// <summary>
    /// Total characters spoken inside the current flood window. It is compared against
    /// FloodProt.Trigger.
    /// </summary>
    int m_floodCounter = 0;
    /// <summary>
    /// Servers whose client events are currently subscribed. Entries are added and removed in
    /// OnServerAdded and OnServerRemoved.
    /// </summary>
    List<ServerWindow> servers = new List<ServerWindow>();
    SpVoice voice = new SpVoiceClass();
    OptionsControl optionsControl = new OptionsControl();
    /// <summary>
    /// Flood-checked speech is dropped until this time. It is pushed FloodProt.Reset seconds ahead
    /// whenever the trigger trips.
    /// </summary>
    DateTime m_nextFloodCheck = DateTime.Now;
    /// <summary>
    /// Time of the last counted utterance. If more than FloodProt.Timespan seconds have passed
    /// since then, the counter starts over.
    /// </summary>
    DateTime m_lastFloodCheck = DateTime.Now;

    public Plugin()
      : base()
    {
      Defaults.Set( "Volume", 100 );

      Defaults.Set( "Channel.Enable", false );
      Defaults.Set( "Private.Enable", true );
      Defaults.Set( "Highlight.Enable", true );
      Defaults.Set( "Server.Enable", true );

      // Placeholders in templates are replaced literally by Speak(key, replace), using whatever
      // name/value pairs each handler supplies.
      Defaults.Set( "Channel.Message", "Channel: $eTarget: $eWho says $eMessage" );
      Defaults.Set( "Channel.Action", "Channel: $eTarget: $eWho $eMessage" );
      Defaults.Set( "Channel.Join", "You've joined $eTarget" );
      Defaults.Set( "Channel.Part", "You've left $eTarget" );
      Defaults.Set( "Channel.Kick", "You where kicked from $eTarget: $eMessage" );

      Defaults.Set( "Private.Message", "PM: $eTarget: $eWho says $eMessage" );
      Defaults.Set( "Private.Action", "PM: $eTarget: $eWho $eMessage" );

      Defaults.Set( "Highlight.Message", "Highlight: $eTarget: $eWho says $eMessage" );
      Defaults.Set( "Highlight.Action", "Highlight: $eTarget: $eWho $eMessage" );

      Defaults.Set( "Server.Connected", "Connected to $eNetwork" );
      Defaults.Set( "Server.Disconnected", "Disconnected from $eNetwork" );
      Defaults.Set( "Server.NickChanged", "Your nickname is now: $me" );
      Defaults.Set( "Server.DccFile", "Incoming file transfer from $eWho: $eFilename" );
      Defaults.Set( "Server.DccChat", "Incoming chat request from $eWho" );

      Defaults.Set( "Replace.Enable", true );
      // Alternating regex pattern and replacement. The last pair strips the listed characters by
      // replacing them with an empty string.
      Defaults.Set( "Replace.Strings", new string[] {
        @":\)|:D|=\)|=D", "Happy smiley.",
        @":\(|=\(", "Sad smiley.",
        @"#|`|´|\^", ""
      } );

      Defaults.Set( "FloodProt.Enable", true );
      Defaults.Set( "FloodProt.Trigger", 200 );
      Defaults.Set( "FloodProt.Timespan", 20 );
      Defaults.Set( "FloodProt.Reset", 30 );
    }

    public void Speak( string text )
    {
      Speak( text, true );
    }

    /// <summary>
    /// Passing false for floodCheck skips flood limiting entirely. Regex replacement still runs
    /// either way.
    /// </summary>
    public void Speak( string text, bool floodCheck )
    {
      if( GetBool( "Replace.Enable" ) )
      {
        try
        {
          string[] replace = GetStringArray( "Replace.Strings" );
          if( replace.Length > 1 )
          {
            // Steps through pairs: i=1 pairs elements 0 and 1, and i=3 pairs elements 2 and 3.
            // With a length of 5, the unpaired fifth element is ignored. Replacements run in
            // order, so later patterns see the output of earlier ones.
            for( int i = 1; i < replace.Length; i += 2 )
              text = Regex.Replace( text, replace[i - 1], replace[i] );
          }
        }
        catch( Exception Ex )
        {
          // A bad pattern ends the loop early. The text keeps the replacements already applied and
          // is still spoken.
          Trace( Ex );
        }
      }

      if( floodCheck && GetBool( "FloodProt.Enable" ) )
      {
        int trigger = GetInt( "FloodProt.Trigger" );
        int timespan = GetInt( "FloodProt.Timespan" );
        int reset = GetInt( "FloodProt.Reset" );

        // While the reset period is active, the text is silently dropped by the else branch below
        // rather than queued.
        if( m_nextFloodCheck <= DateTime.Now )
        {
          if( m_lastFloodCheck.AddSeconds( timespan ) < DateTime.Now )
            m_floodCounter = 0;

          m_lastFloodCheck = DateTime.Now;
          // The length is measured after replacement. Example with defaults 200/20/30: messages of
          // 80, 80 and 80 characters within 20 seconds give counts of 80, 160 and 240. The third
          // trips the trigger, is spoken with the notice appended, and anything else flood-checked
          // in the next 30 seconds is dropped.
          m_floodCounter += text.Length;
          
          if( m_floodCounter > trigger )
          {
            m_floodCounter = 0;
            m_nextFloodCheck = DateTime.Now.AddSeconds( reset );

            Trace( "Speak: Flood protection enabled." );
            text = text + ". Flood protection enabled for " + reset + " seconds.";
          }
        }
        else
          return;
      }

      Trace( "Speak: " + text );
      // The asynchronous flag makes the call return without waiting for speech to finish.
      voice.Speak( text, SpeechVoiceSpeakFlags.SVSFlagsAsync );
    }

    void Cmd_Speak( LannoDor.CmdArgs e )
    {
      Speak( e.ParamStr, true );
    }

    void Cmd_Volume( LannoDor.CmdArgs e )
    {
      int volume;
      // A non-numeric argument, or no argument, changes nothing and just reports the current
      // volume. Example: "150" clamps to 100. Only the voice is changed; the Volume setting is
      // read once in LoadImpl.
      if( Int32.TryParse( e.ParamStr, out volume ) )
      {
        if( volume < 0 )
          volume = 0;
        else if( volume > 100 )
          volume = 100;

        voice.Volume = volume;
      }

      e.Window.PrintNotice( "TTS Volume: " + voice.Volume );
    }

    void Server_StatusChanged( object sender, EventArgs e )
    {
      MyIrcClient server = sender as MyIrcClient;
      ServerWindow sw = server.Tag as ServerWindow;
      
      if( server != null && GetBool( "Server.Enable" ) )
      {
        string key = null;
        // Statuses other than Online and Offline produce no speech.
        if( server.Status == ConnectionStatus.Online )
          key = "Server.Connected";
        else if( server.Status == ConnectionStatus.Offline )
          key = "Server.Disconnected";
        else
          return;

        string[] replace = new string[] {
          "$eNetwork", sw.GetNetwork(),
          "$me", sw.IrcClient.Nickname
        };

        Speak( key, replace );
      }
    }

    void Chat_Highlight( object sender, HighlightEventArgs e )
    {
      ChatWindow window = sender as ChatWindow;
      if( window != null && GetBool( "Highlight.Enable" ) )
      {
        string key = null;
        if( e.Action )
          key = "Highlight.Action";
        else
          key = "Highlight.Message";

        string[] replace = new string[] {
          "$eNetwork", window.Server.GetNetwork(),
          "$eTarget", e.Target,
          "$eWho", e.Who,
          "$me", window.Server.IrcClient.Nickname,
          "$eMessage", e.Text
        };

        Speak( key, replace );
      }
    }

    /// <summary>
    /// Looks up the template for key and replaces each placeholder name with the value that follows
    /// it, in array order.
    /// </summary>
    void Speak( string key, string[] replace )
    {
      StringBuilder sb = new StringBuilder( GetString( key ) );
      for( int i = 1; i < replace.Length; i += 2 )
        sb.Replace( replace[i - 1], replace[i] );

      Speak( sb.ToString() );
    }

    void Speak( string key, MessageEventArgs e )
    {
      // $eMessage comes last, so placeholder-like text inside the message itself is not expanded
      // by the earlier pairs.
      string[] replace = new string[] {
        "$eNetwork", e.IrcClient.Network,
        "$eTarget", e.Target,
        "$eWho", e.Who,
        "$me", e.IrcClient.Nickname,
        "$eMessage", e.Message
      };

      Speak( key, replace );
    }

    /// <summary>
    /// The channel, query and nick handlers each catch and trace their own exceptions, so a failure
    /// is logged by Trace rather than propagated from the handler.
    /// </summary>
    void Server_ChannelMessage( object sender, ChannelMessageEventArgs e )
    {
      try
      {
        if( GetBool( "Channel.Enable" ) )
          Speak( "Channel.Message", e );
      }
      catch( Exception Ex )
      {
        Trace( Ex );
      }
    }

    void Server_ChannelAction( object sender, ChannelActionEventArgs e )
    {
      try
      {
        if( GetBool( "Channel.Enable" ) )
          Speak( "Channel.Action", e );
      }
      catch( Exception Ex )
      {
        Trace( Ex );
      }
    }

    void Server_QueryMessage( object sender, QueryMessageEventArgs e )
    {
      try
      {
        if( GetBool( "Private.Enable" ) )
          Speak( "Private.Message", e );
      }
      catch( Exception Ex )
      {
        Trace( Ex );
      }
    }

    void Server_QueryAction( object sender, QueryActionEventArgs e )
    {
      try
      {
        if( GetBool( "Private.Enable" ) )
          Speak( "Private.Action", e );
      }
      catch( Exception Ex )
      {
        Trace( Ex );
      }
    }

    void Server_NickChanged( object sender, NickChangedEventArgs e )
    {
      try
      {
        // Only the local user's own nick changes are announced, as decided by IsMe on the new
        // nick.
        if( GetBool( "Server.Enable" ) && e.IrcClient.IsMe( e.NewNick ) )
        {
          string[] replace = new string[] {
            "$eNetwork", e.IrcClient.Network,
            "$eOldNick", e.OldNick,
            "$eNewNick", e.NewNick,
            "$me", e.IrcClient.Nickname
          };

          Speak( "Server.NickChanged", replace );
        }
      }
      catch( Exception Ex )
      {
        Trace( Ex );
      }
    }

    /// <summary>
    /// Highlight subscriptions are attached per chat window, which pairs with BaseWindowClosed for
    /// removal.
    /// </summary>
    void BaseWindowCreated( object sender, EventArgs e )
    {
      if( sender is ChatWindow )
      {
        ChatWindow window = sender as ChatWindow;
        window.Highlight += Chat_Highlight;
      }
    }

    void BaseWindowClosed( object sender, EventArgs e )
    {
      if( sender is ChatWindow )
      {
        ChatWindow window = sender as ChatWindow;
        window.Highlight -= Chat_Highlight;
      }
    }

    /// <summary>
    /// Subscribes the six client events that drive speech and records the server. It can be reached
    /// with a null sender, as LoadImpl does for servers that already exist.
    /// </summary>
    void OnServerAdded( object sender, ServerWindow server )
    {
      server.IrcClient.StatusChanged += Server_StatusChanged;
      server.IrcClient.NickChanged += Server_NickChanged;
      server.IrcClient.ChannelAction += Server_ChannelAction;
      server.IrcClient.ChannelMessage += Server_ChannelMessage;
      server.IrcClient.QueryAction += Server_QueryAction;
      server.IrcClient.QueryMessage += Server_QueryMessage;

      servers.Add( server );

      // add already created windows
      foreach( IServerChildWindow window in server.ChildWindows )
      {
        // BaseWindowCreated does not fire again for windows opened before this point, so their
        // highlight handlers are attached here.
        if( window is ChatWindow )
          BaseWindowCreated( window, null );
      }
    }

    /// <summary>
    /// Mirrors OnServerAdded: detaches the same six events and the highlight handler of every
    /// remaining chat window.
    /// </summary>
    void OnServerRemoved( object sender, ServerWindow server )
    {
      server.IrcClient.StatusChanged -= Server_StatusChanged;
      server.IrcClient.NickChanged -= Server_NickChanged;
      server.IrcClient.ChannelAction -= Server_ChannelAction;
      server.IrcClient.ChannelMessage -= Server_ChannelMessage;
      server.IrcClient.QueryAction -= Server_QueryAction;
      server.IrcClient.QueryMessage -= Server_QueryMessage;

      servers.Remove( server );

      // remove reference to closed windows
      foreach( IServerChildWindow window in server.ChildWindows )
      {
        if( window is ChatWindow )
          BaseWindowClosed( window, null );
      }
    }

    protected override LannoDor.Options.OptionsControl GetOptionsControl()
    {
      // A fresh OptionsControl is built on each call instead of returning the field.
      return new OptionsControl();
    }

    protected override void LoadImpl()
    {
      RegisterCmd( "tts.speak", Cmd_Speak );
      RegisterCmd( "tts.volume", Cmd_Volume );

      voice.Volume = GetInt( "Volume" );

      // Existing servers are hooked by hand before registering for notifications about later
      // additions and removals.
      foreach( ServerWindow server in LannoDor.ServerMgr.Instance.Servers )
        OnServerAdded( null, server );

      LannoDor.ServerMgr.Instance.AddServerEvents( OnServerAdded, OnServerRemoved, false );
      
      BaseWindow.BaseWindowCreated += BaseWindowCreated;
      BaseWindow.BaseWindowClosed += BaseWindowClosed;
    }

    protected override void UnloadImpl()
    {
      // Unsubscribes the window events that LoadImpl attached, then drops the server-manager
      // registration.
      BaseWindow.BaseWindowCreated -= BaseWindowCreated;
      BaseWindow.BaseWindowClosed -= BaseWindowClosed;

      LannoDor.ServerMgr.Instance.RemoveServerEvents( OnServerAdded, OnServerRemoved, true );
    }
  }
}
