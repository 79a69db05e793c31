using System;
using System.Drawing;
using System.Windows.Forms;
using LannoDor.Settings;

namespace TextToSpeech
{
  /// <summary>
  /// The plug-in's page under "Plugins": the voice volume and which kinds of text are spoken, read
  /// and written through the loaded plug-in, so its defaults and "Plugin.TextToSpeech." keys apply.
  /// </summary>
  public class OptionsControl : LannoDor.Options.OptionsControl
  {
    static readonly string[] s_keys = { "Channel.Enable", "Private.Enable", "Highlight.Enable", "Server.Enable", "Replace.Enable", "FloodProt.Enable" };
    static readonly string[] s_titles = { "Speak channel messages", "Speak private messages", "Speak highlights", "Speak server events", "Replace smileys and symbols", "Flood protection" };

    NumericUpDown m_volume = new NumericUpDown();
    CheckBox[] m_checks = new CheckBox[s_keys.Length];

    public OptionsControl()
    {
      Name = "TextToSpeech";
      Text = "Text To Speech";

      Label label = new Label();
      label.Text = "Volume";
      label.AutoSize = true;
      label.Location = new Point( 4, 6 );
      Controls.Add( label );
      m_volume.Maximum = 100;
      m_volume.Location = new Point( 70, 4 );
      m_volume.Width = 60;
      Controls.Add( m_volume );

      for( int i = 0; i < s_keys.Length; i++ )
      {
        m_checks[i] = new CheckBox();
        m_checks[i].Text = s_titles[i];
        m_checks[i].AutoSize = true;
        m_checks[i].Location = new Point( 4, 34 + i * 24 );
        Controls.Add( m_checks[i] );
      }
    }

    Plugin Owner
    {
      get { return (Plugin)LannoDor.PluginMgr.Instance.GetPlugin( "TextToSpeech" ); }
    }

    protected override void LoadInternal( Profile profile )
    {
      Owner.SetUpDown( m_volume, "Volume", profile );
      for( int i = 0; i < s_keys.Length; i++ )
        m_checks[i].Checked = Owner.GetBool( s_keys[i], profile );
    }

    protected override void SaveInternal( Profile profile )
    {
      Owner.SetString( "Volume", (int)m_volume.Value, profile );
      for( int i = 0; i < s_keys.Length; i++ )
        Owner.SetString( s_keys[i], m_checks[i].Checked, profile );
    }
  }
}
