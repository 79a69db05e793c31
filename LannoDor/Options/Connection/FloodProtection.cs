/*
 * Binds the incoming flood-protection settings of a profile to this options page: LoadInternal
 * reads each Flood.Incoming key into a checkbox or number box, and SaveInternal writes the same
 * keys back. LoadLanguage swaps the designer's English captions for translated ones before calling
 * the base step. The master enable checkbox switches the whole settings table on or off.
 */
using System;
using System.Text;
using System.Windows.Forms;
using LannoDor.Settings;

namespace LannoDor.Options.Connection {
	public partial class FloodProtection : OptionsControl {
		public FloodProtection() {
			InitializeComponent();
		}

		public FloodProtection(OptionsForm form) : base(form) {
			InitializeComponent();
		}

		public override void LoadLanguage() {
			Text = Lang.GetString("Flood protection");
			m_tabPage1.Text = Lang.GetString("Incoming");
			m_tabPage2.Text = Lang.GetString("Outgoing");
			m_inEnable.Text = Lang.GetString("Enable incoming flood protection");
			m_inOptionsBox.Text = Lang.GetString("Options");
			m_inChannel.Text = Lang.GetString("Channel");
			m_inPrivate.Text = Lang.GetString("Private");
			// CTCP stays literal in every language.
			m_inCtcp.Text = "CTCP";
			m_inProtectBox.Text = Lang.GetString("Protect");
			m_inTriggerLabel.Text = m_inTriggerLabel2.Text = Lang.GetString("Trigger after");
			m_inTriggerCharsLabel.Text = Lang.GetString("characters");
			m_inTriggerLinesLabel.Text = Lang.GetString("lines");
			m_inResetLabel.Text = Lang.GetString("Reset after");
			m_inIgnoreSecondsLabel.Text = m_inResetSecondsLabel.Text = Lang.GetString("seconds");
			m_inIgnoreLabel.Text = Lang.GetString("Ignore for");

			base.LoadLanguage();
		}

		protected override void LoadInternal(Profile profile) {
			m_inEnable.Checked = profile.GetBool("Flood.Incoming.Enable", true);
			SetUpDown(m_inChars, "Flood.Incoming.TriggerAfterChars", 300, profile);
			SetUpDown(m_inLines, "Flood.Incoming.TriggerAfterLines", 10, profile);
			SetUpDown(m_inReset, "Flood.Incoming.ResetAfter", 5, profile);
			SetUpDown(m_inIgnore, "Flood.Incoming.IgnoreFor", 30, profile);
			m_inChannel.Checked = profile.GetBool("Flood.Incoming.EnableChannel", false);
			m_inPrivate.Checked = profile.GetBool("Flood.Incoming.EnablePrivate", false);
			m_inCtcp.Checked = profile.GetBool("Flood.Incoming.EnableCtcp", true);

			// Setting Checked raises CheckedChanged only when the value changes, so the handler is
			// called directly to sync the table's Enabled state even when the box already held the
			// loaded value; it ignores its arguments, so nulls are fine.
			m_inEnable_CheckedChanged(null, null);
		}

		protected override void SaveInternal(Profile profile) {
			// NumericUpDown values are decimals cast to int here; no decimal places are set on
			// these boxes, so no fraction is dropped.
			profile.SetString("Flood.Incoming.Enable", m_inEnable.Checked);
			profile.SetString("Flood.Incoming.TriggerAfterChars", (int)m_inChars.Value);
			profile.SetString("Flood.Incoming.TriggerAfterLines", (int)m_inLines.Value);
			profile.SetString("Flood.Incoming.ResetAfter", (int)m_inReset.Value);
			profile.SetString("Flood.Incoming.IgnoreFor", (int)m_inIgnore.Value);
			profile.SetString("Flood.Incoming.EnableChannel", m_inChannel.Checked);
			profile.SetString("Flood.Incoming.EnablePrivate", m_inPrivate.Checked);
			profile.SetString("Flood.Incoming.EnableCtcp", m_inCtcp.Checked);
		}

		/// <summary>
		/// Disabling m_inTable greys out every option box and protect checkbox together, since all
		/// are inside it.
		/// </summary>
		private void m_inEnable_CheckedChanged(object sender, EventArgs e) {
			m_inTable.Enabled = m_inEnable.Checked;
		}
	}
}
