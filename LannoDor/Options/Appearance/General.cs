using System;
using System.Collections.Generic;
using System.Text;
using LannoDor.Settings;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using LannoDor.Plugins;
using Welsabex.Common.Localization;
using Welsabex.Win32;
using System.Diagnostics;
using System.Globalization;
using WeifenLuo.WinFormsUI.Docking;
using Timer = System.Windows.Forms.Timer;
using LannoDor.Forms;
using Welsabex.Common;

namespace LannoDor.Options.Appearance
{
	public class General: OptionsControl
	{
		#region Theme preview window

		/// <summary>
		/// The current preview window, replaced on every UpdateThemePreview call; null until the
		/// first preview is built.
		/// </summary>
		private ChannelWindow m_previewControl;

		#endregion

		private System.ComponentModel.IContainer components;

		#region Constructors

		/// <summary>
		/// Builds the controls only and adds no document-style entries, so the document-style list
		/// stays empty and the IndexOf lookup in LoadInternal yields -1.
		/// </summary>
		public General()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The document-style list is filled once here, with "&lt;Default&gt;" first and the two
		/// enum names after it. SaveInternal depends on that order.
		/// </summary>
		public General(OptionsForm form)
			: base(form)
		{
			// This must run first because it creates m_documentStyle, which is still null before
			// this call.
			this.InitializeComponent();

			// document styles
			m_documentStyle.Items.Add("<" + Lang.GetString("Default") + ">");
			m_documentStyle.Items.Add(DocumentStyle.DockingMdi.ToString());
			m_documentStyle.Items.Add(DocumentStyle.SystemMdi.ToString());
		}

		#endregion

		#region LoadLanguage
		/// <summary>
		/// Replaces the designer's placeholder captions with localized text, including the tab
		/// titles and the preview group box.
		/// </summary>
		public override void LoadLanguage()
		{
			Text = Lang.GetString("General");
			m_enableThumbnails.Text = Lang.GetString("Enable thumbnails");
			m_languageLabel.Text = Lang.GetString("Language");
			m_linksEnable.Text = Lang.GetString("Enable links");
			m_linksLabel.Text = Lang.GetString("Links");
			m_linksUseInternalWebBrowser.Text = Lang.GetString("Use internal webbrowser");
			m_themeLabel.Text = Lang.GetString("Theme");
			m_thumbnailsLabel.Text = Lang.GetString("Thumbnails");
			m_timeFormatDescLabel.Text = Lang.GetString("Same format as .NET's DateTime.ToString() method. Some themes may override this option. Default value is '%1'.", "HH:mm");
			m_timeFormatLabel.Text = Lang.GetString("Time format");
			m_titlebarLabel.Text = Lang.GetString("Titlebar text");
			m_titlebarVarsLabel.Text = Lang.GetString("Variables: %1", "$nick $server $address $port $target");
			m_docStyleLabel.Text = Lang.GetString("Document style");
			m_visLabel.Text = Lang.GetString("Visual styles");
			m_visClient.Text = Lang.GetString("Use in client area");
			m_visNonClient.Text = Lang.GetString("Use in non-client area");
			m_ircUriEnable.Text = Lang.GetString("Enable IRC links");
			m_ircUriNoConfirm.Text = Lang.GetString("Open IRC links without confirmation");
			m_ircUriRegister.Text = Lang.GetString("Register as default IRC client");
			m_ircUriAssumeChannel.Text = Lang.GetString("Handle all targets as channels");
			m_tabPage1.Text = Lang.GetString("Options");
			m_tabPage2.Text = Lang.GetString("Theme");
			m_tabPage3.Text = Lang.GetString("Links");
			m_hlLabel.Text = Lang.GetString("Highlighting");
			m_hlEmail.Text = Lang.GetString("E-mails");
			m_hlChannels.Text = Lang.GetString("Channels");
			m_hlUrls.Text = Lang.GetString("Urls");
			m_maxLinesLabel.Text = Lang.GetString("Textbox line limit");
			m_themeBox.Text = Lang.GetString("Preview");

			// The "<Default>" entries were added before the language was loaded, so only their
			// text is replaced here. Their position at index 0 stays fixed because other code
			// relies on it.
			if (m_documentStyle.Items.Count > 0)
				m_documentStyle.Items[0] = "<" + Lang.GetString("Default") + ">";
			if (m_theme.Items.Count > 0)
				m_theme.Items[0] = "<" + Lang.GetString("Default") + ">";
			base.LoadLanguage();
		}
		#endregion

		/// <summary>
		/// Rebuilds the language combo from every Languages folder and selects the culture whose
		/// file name equals the profile's Language tag. For example, a stored "de-DE" with a file
		/// de-DE.xml selects "Deutsch (Deutschland)". If nothing matches, the combo is left with no
		/// selection after Items.Clear.
		/// </summary>
		private void LoadLanguage(Profile profile)
		{
			m_language.Items.Clear();
			// Both collections are cleared together, so m_cultures holds only names that are in
			// the freshly filled combo, which SaveInternal relies on.
			m_cultures.Clear();

			// Language.DefaultLanguageName is used when the profile has no Language entry.
			string profileLangTag = profile.GetString("Language", Language.DefaultLanguageName);
			string profileLang = null;

			// find all the language files
			foreach (string path in MainForm.Instance.Paths)
			{
				string parentDir = path + Path.DirectorySeparatorChar + "Languages";
				if (Directory.Exists(parentDir))
				{
					string[] files = Directory.GetFiles(parentDir, "*.xml");

					foreach (string file in files)
					{
						string cultureTag = Path.GetFileNameWithoutExtension(file);

						try
						{
							// The file name must be an IETF tag such as "en-US". A file with an
							// unknown tag throws, which is caught below, and that file is skipped.
							CultureInfo culture = CultureInfo.GetCultureInfoByIetfLanguageTag(cultureTag);

							if (culture != null)
							{
								string nativeName = culture.NativeName;
								m_language.Items.Add(nativeName);
								// The dictionary ignores case, and a culture found in several
								// search paths overwrites the earlier entry. The combo, however,
								// receives one item per file, so duplicates can show up in the
								// list.
								m_cultures[nativeName] = culture;

								// This is an exact, case-sensitive comparison: a stored "en-us"
								// does not match a file named en-US.xml, even though m_cultures
								// itself ignores case.
								if (cultureTag == profileLangTag)
									profileLang = nativeName;
							}
						}
						catch (Exception e)
						{
							Trace.WriteLine(e);
						}
					}
				}
			}

			// Sorting must happen before the saved language is looked up, because sorting reorders
			// the items and would invalidate an index taken earlier.
			m_language.Sorted = true;

			if (profileLang != null)
				m_language.SelectedIndex = m_language.Items.IndexOf(profileLang);
		}

		/// <summary>
		/// Rebuilds the theme combo with "&lt;Default&gt;" first, followed by each *.XmlTheme file
		/// name in path order, unsorted. Setting SelectedIndex raises SelectedIndexChanged, which
		/// runs UpdateThemePreview.
		/// </summary>
		private void LoadTheme(Profile profile)
		{
			m_theme.Items.Clear();
			m_theme.Items.Add("<" + Lang.GetString("Default") + ">");

			foreach (string path in MainForm.Instance.Paths)
			{
				string parentDir = path + Path.DirectorySeparatorChar + "Themes";
				if (Directory.Exists(parentDir))
				{
					string[] themeFiles = Directory.GetFiles(parentDir, "*.XmlTheme");
					foreach (string themeFile in themeFiles)
					{
						string themeName = Path.GetFileNameWithoutExtension(themeFile);
						// A file named only ".XmlTheme" yields an empty name. It is skipped
						// because an empty theme name already stands for the default.
						if (themeName.Length > 0)
							m_theme.Items.Add(themeName);
					}
				}
			}

			// Profile stores an empty string for the default theme, which IndexOf never finds, so
			// the else branch lands on the "<Default>" entry at index 0. A stored name whose file
			// no longer exists also falls back to index 0.
			int i = m_theme.Items.IndexOf(profile.GetString("Theme", ""));
			if (i > -1)
			{
				// The warning flag is cleared only around this programmatic selection and then
				// restored, so loading the saved theme does not count as a user change.
				bool showWarning = m_showThemeWarning;
				m_showThemeWarning = false;
				m_theme.SelectedIndex = i;
				m_showThemeWarning = showWarning;
			}
			else
			{
				m_theme.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Returns one of the two enum names for the stored DockPanel.DocumentStyle. For example, a
		/// stored "systemmdi" gives "SystemMdi", and an empty value gives "DockingMdi".
		/// LoadInternal and SaveInternal both compare against this normalised value.
		/// </summary>
		private string GetDocumentStyle(Profile profile)
		{
			// Only a case-insensitive match for SystemMdi is kept; anything else, including
			// "DockingSdi", is treated as DockingMdi.
			string docStyle = profile.GetString("DockPanel.DocumentStyle", DocumentStyle.DockingMdi.ToString());
			if (String.Compare(docStyle, DocumentStyle.SystemMdi.ToString(), true) == 0)
				return DocumentStyle.SystemMdi.ToString();
			else
				return DocumentStyle.DockingMdi.ToString();
		}

		#region Dictionary

		/// <summary>
		/// Maps a culture's native name, as shown in m_language, to its CultureInfo, ignoring case.
		/// LoadLanguage fills it and SaveInternal reads it to store the IETF tag.
		/// </summary>
		private Dictionary<string, CultureInfo> m_cultures = new Dictionary<string, CultureInfo>(StringComparer.InvariantCultureIgnoreCase);

		#endregion

		#region LoadInternal

		protected override void LoadInternal(Profile profile)
		{
			// Language and theme lists are rebuilt from disk each time the profile is loaded.
			LoadLanguage(profile);
			LoadTheme(profile);

			// GetDocumentStyle never returns an empty string, so a profile holding the default
			// still selects DockingMdi at index 1, never "<Default>" at index 0.
			m_documentStyle.SelectedIndex = m_documentStyle.Items.IndexOf(GetDocumentStyle(profile));
			m_titlebarText.Text = profile.GetString("MainForm.Text", ":: $nick@$server $target");
			m_timeFormat.Text = profile.GetString("TimeFormat", "HH:mm");
			// These lookups have no explicit default, unlike most of the others, so the Profile's
			// own default applies when the key is absent.
			m_enableThumbnails.Checked = profile.GetBool("Thumbnails.Enable");
			m_visClient.Checked = profile.GetBool("VisualStyles.ClientAreaEnabled", true);
			m_visNonClient.Checked = profile.GetBool("VisualStyles.NonClientAreaEnabled", true);
			m_linksEnable.Checked = profile.GetBool("Links.Enable", true);
			m_linksUseInternalWebBrowser.Checked = profile.GetBool("Links.UseInternalWebBrowser");
			m_hlEmail.Checked = profile.GetBool("IrcTextBox.DetectEmails", true);
			m_hlChannels.Checked = profile.GetBool("IrcTextBox.DetectIrcChannels", true);
			m_hlUrls.Checked = profile.GetBool("IrcTextBox.DetectUrls", true);
			// The stored line limit is clamped to the 0..2048 range that the up-down control also
			// enforces. For example, a stored 5000 becomes 2048.
			Util.SetUpDownValue(m_maxLines, profile.GetInt("IrcTextBox.MaxLines", 512), 0, 2048);
			m_ircUriEnable.Checked = profile.GetBool("Links.IrcUri.Enable", true);
			m_ircUriRegister.Checked = profile.GetBool("Links.IrcUri.Register", false);
			m_ircUriAssumeChannel.Checked = profile.GetBool("Links.IrcUri.AssumeChannel", false);
			m_ircUriNoConfirm.Checked = profile.GetBool("Links.IrcUri.NoConfirm", false);
			
			// This runs after LoadTheme has set the selection, so the preview shows the saved
			// theme even if no change event fired.
			UpdateThemePreview();
		}
		#endregion

		/// <summary>
		/// For a DropDownList, Text is the selected item, meaning the theme file name without its
		/// extension. That name is passed to Theme.LoadXml and stored under the Theme key.
		/// </summary>
		protected string ThemeName
		{
			get
			{
				// Index 0 is "<Default>" and -1 is no selection; both map to an empty theme name.
				if (m_theme.SelectedIndex <= 0)
					return String.Empty;
				return m_theme.Text;
			}
		}

		#region SaveInternal

		/// <summary>
		/// Only the language, theme and document style are compared against stored values; the
		/// remaining keys are written unconditionally. Only theme and document-style changes set
		/// OptionsForm.RestartNeeded.
		/// </summary>
		protected override void SaveInternal(Profile profile)
		{
			// The combo text is the native culture name, which is mapped back to its IETF tag for
			// storage. If no language file was found the list is empty and the saved language is
			// left untouched.
			if (m_language.Text.Length > 0 && m_cultures.ContainsKey(m_language.Text))
				profile.SetString("Language", m_cultures[m_language.Text].IetfLanguageTag);

			// ThemeName returns an empty string for "<Default>" and for no selection, matching the
			// empty default read back here. Changing the theme only takes full effect after a
			// restart.
			String s = ThemeName;
			if (s != profile.GetString("Theme", ""))
			{
				profile.SetString("Theme", s);
				OptionsForm.RestartNeeded = true;
			}

			// doc style
			s = m_documentStyle.SelectedIndex > 0 ? m_documentStyle.Text : "";
			// GetDocumentStyle normalises the stored value to one of the two enum names, so an
			// empty or unknown stored value compares as DockingMdi. Picking "<Default>" therefore
			// still differs and is rewritten on every save.
			if (s != GetDocumentStyle(profile))
			{
				profile.SetString("DockPanel.DocumentStyle", s);
				OptionsForm.RestartNeeded = true;
			}

			// titlebar
			profile.SetString("MainForm.Text", m_titlebarText.Text);

			// time format
			profile.SetString("TimeFormat", m_timeFormat.Text);

			// Some booleans go straight to SetString and others pass Checked.ToString();
			// LoadInternal reads all of them back with GetBool.
			profile.SetString("VisualStyles.ClientAreaEnabled", m_visClient.Checked);
			profile.SetString("VisualStyles.NonClientAreaEnabled", m_visNonClient.Checked);
			profile.SetString("Links.Enable", m_linksEnable.Checked.ToString());
			profile.SetString("Links.UseInternalWebBrowser", m_linksUseInternalWebBrowser.Checked.ToString());
			profile.SetString("Thumbnails.Enable", m_enableThumbnails.Checked.ToString());
			profile.SetString("IrcTextBox.DetectEmails", m_hlEmail.Checked);
			profile.SetString("IrcTextBox.DetectIrcChannels", m_hlChannels.Checked);
			profile.SetString("IrcTextBox.DetectUrls", m_hlUrls.Checked);
			// The designer sets Maximum to 2048 and leaves Minimum at 0, so the cast value lies
			// within 0..2048.
			profile.SetString("IrcTextBox.MaxLines", (int)m_maxLines.Value);
			profile.SetString("Links.IrcUri.Enable", m_ircUriEnable.Checked);
			profile.SetString("Links.IrcUri.Register", m_ircUriRegister.Checked);
			profile.SetString("Links.IrcUri.AssumeChannel", m_ircUriAssumeChannel.Checked);
			profile.SetString("Links.IrcUri.NoConfirm", m_ircUriNoConfirm.Checked);
		}
		#endregion

		/// <summary>
		/// Starts true. LoadTheme saves it, clears it around its own programmatic selection, and
		/// then restores it.
		/// </summary>
		private bool m_showThemeWarning = true;

		/// <summary>
		/// Fires for user changes and also for LoadTheme's programmatic selection. A load can
		/// therefore build the preview twice: once through here and again at the end of
		/// LoadInternal.
		/// </summary>
		private void m_theme_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateThemePreview();
		}

		/// <summary>
		/// The theme is loaded before the old preview is touched. If LoadXml throws, the previous
		/// preview window stays in place and the error message is written into it.
		/// </summary>
		private void UpdateThemePreview()
		{
			try
			{				
				Theme theme = null;
				// An empty name means "<Default>": the preview is shown without loading any theme.
				if (ThemeName.Length > 0)
				{
					theme = new Theme();
					theme.LoadXml(ThemeName);
				}

				// Each call throws away the previous preview window and builds a new one. This way
				// no style from the last theme carries over into the next preview.
				if (m_previewControl != null)
				{
					m_previewControl.Close(true);
					m_previewControl = null;
				}

				m_previewControl = new ChannelWindow();
				// ShowDocument receives this page's own m_dockPanel, the one inside the Theme
				// tab's preview box, rather than any other dock panel.
				MainForm.Instance.ShowDocument(m_previewControl, m_dockPanel);

				// Styles are applied only after the window is shown. With no theme selected, the
				// window keeps its default styling.
				if (theme != null)
					theme.LoadComponentStyle(m_previewControl);

				// These notices are literal strings and are not passed through Lang, so they stay
				// untranslated.
				m_previewControl.WriteNotice("This is a preview.");
				m_previewControl.WriteNotice("Theme support is experimental and may not work as expected.");
				m_previewControl.WriteNotice("You'll have to restart LannoDor to make sure the theme is loaded properly.");
			}
			catch (Exception e)
			{
				// The preview window may not exist yet if the theme failed to load before it was
				// created. In that case the error only goes to the trace.
				if (m_previewControl != null)
					m_previewControl.WriteError(e.Message);
				Trace.WriteLine(e);
			}
		}

		/// <summary>
		/// Follows the usual pattern: the component container is released only when disposing is
		/// true, and then the base control disposes itself and its child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out three tabs (Options, Theme, Links), wires the theme combo's
		/// SelectedIndexChanged handler, and gives m_maxLines a maximum of 2048. Most Text values
		/// here are placeholders that LoadLanguage overwrites; label10 keeps its designer text.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_themeLabel = new System.Windows.Forms.Label();
			this.m_theme = new System.Windows.Forms.ComboBox();
			this.m_titlebarLabel = new System.Windows.Forms.Label();
			this.m_titlebarText = new System.Windows.Forms.TextBox();
			this.m_titlebarVarsLabel = new System.Windows.Forms.Label();
			this.m_timeFormatLabel = new System.Windows.Forms.Label();
			this.m_timeFormat = new System.Windows.Forms.TextBox();
			this.m_timeFormatDescLabel = new System.Windows.Forms.Label();
			this.m_linksUseInternalWebBrowser = new System.Windows.Forms.CheckBox();
			this.m_enableThumbnails = new System.Windows.Forms.CheckBox();
			this.m_linksLabel = new System.Windows.Forms.Label();
			this.m_linksEnable = new System.Windows.Forms.CheckBox();
			this.m_thumbnailsLabel = new System.Windows.Forms.Label();
			this.m_language = new System.Windows.Forms.ComboBox();
			this.m_languageLabel = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.m_documentStyle = new System.Windows.Forms.ComboBox();
			this.m_docStyleLabel = new System.Windows.Forms.Label();
			this.m_visClient = new System.Windows.Forms.CheckBox();
			this.m_visLabel = new System.Windows.Forms.Label();
			this.m_visNonClient = new System.Windows.Forms.CheckBox();
			this.m_tabControl = new System.Windows.Forms.TabControl();
			this.m_tabPage1 = new System.Windows.Forms.TabPage();
			this.m_maxLines = new System.Windows.Forms.NumericUpDown();
			this.m_maxLinesLabel = new System.Windows.Forms.Label();
			this.m_tabPage2 = new System.Windows.Forms.TabPage();
			this.m_themeBox = new System.Windows.Forms.GroupBox();
			this.m_themePreviewPanel = new System.Windows.Forms.Panel();
			this.m_dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_tabPage3 = new System.Windows.Forms.TabPage();
			this.m_hlEmail = new System.Windows.Forms.CheckBox();
			this.m_hlChannels = new System.Windows.Forms.CheckBox();
			this.m_hlUrls = new System.Windows.Forms.CheckBox();
			this.m_hlLabel = new System.Windows.Forms.Label();
			this.m_ircUriNoConfirm = new System.Windows.Forms.CheckBox();
			this.m_ircUriAssumeChannel = new System.Windows.Forms.CheckBox();
			this.m_ircUriEnable = new System.Windows.Forms.CheckBox();
			this.m_ircUriRegister = new System.Windows.Forms.CheckBox();
			this.m_tabControl.SuspendLayout();
			this.m_tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_maxLines)).BeginInit();
			this.m_tabPage2.SuspendLayout();
			this.m_themeBox.SuspendLayout();
			this.m_themePreviewPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.m_tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_themeLabel
			// 
			this.m_themeLabel.AutoSize = true;
			this.m_themeLabel.Location = new System.Drawing.Point(3, 13);
			this.m_themeLabel.Name = "m_themeLabel";
			this.m_themeLabel.Size = new System.Drawing.Size(40, 13);
			this.m_themeLabel.TabIndex = 0;
			this.m_themeLabel.Text = "Theme";
			// 
			// m_theme
			// 
			this.m_theme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_theme.FormattingEnabled = true;
			this.m_theme.Location = new System.Drawing.Point(89, 10);
			this.m_theme.Name = "m_theme";
			this.m_theme.Size = new System.Drawing.Size(228, 21);
			this.m_theme.TabIndex = 2;
			this.m_theme.SelectedIndexChanged += new System.EventHandler(this.m_theme_SelectedIndexChanged);
			// 
			// m_titlebarLabel
			// 
			this.m_titlebarLabel.AutoSize = true;
			this.m_titlebarLabel.Location = new System.Drawing.Point(7, 69);
			this.m_titlebarLabel.Name = "m_titlebarLabel";
			this.m_titlebarLabel.Size = new System.Drawing.Size(66, 13);
			this.m_titlebarLabel.TabIndex = 2;
			this.m_titlebarLabel.Text = "Titlebar Text";
			// 
			// m_titlebarText
			// 
			this.m_titlebarText.Location = new System.Drawing.Point(125, 66);
			this.m_titlebarText.Name = "m_titlebarText";
			this.m_titlebarText.Size = new System.Drawing.Size(228, 20);
			this.m_titlebarText.TabIndex = 3;
			// 
			// m_titlebarVarsLabel
			// 
			this.m_titlebarVarsLabel.AutoSize = true;
			this.m_titlebarVarsLabel.Location = new System.Drawing.Point(124, 89);
			this.m_titlebarVarsLabel.Name = "m_titlebarVarsLabel";
			this.m_titlebarVarsLabel.Size = new System.Drawing.Size(71, 13);
			this.m_titlebarVarsLabel.TabIndex = 4;
			this.m_titlebarVarsLabel.Text = "Variables: xxx";
			// 
			// m_timeFormatLabel
			// 
			this.m_timeFormatLabel.AutoSize = true;
			this.m_timeFormatLabel.Location = new System.Drawing.Point(7, 117);
			this.m_timeFormatLabel.Name = "m_timeFormatLabel";
			this.m_timeFormatLabel.Size = new System.Drawing.Size(65, 13);
			this.m_timeFormatLabel.TabIndex = 5;
			this.m_timeFormatLabel.Text = "Time Format";
			// 
			// m_timeFormat
			// 
			this.m_timeFormat.Location = new System.Drawing.Point(127, 114);
			this.m_timeFormat.Name = "m_timeFormat";
			this.m_timeFormat.Size = new System.Drawing.Size(228, 20);
			this.m_timeFormat.TabIndex = 4;
			// 
			// m_timeFormatDescLabel
			// 
			this.m_timeFormatDescLabel.Location = new System.Drawing.Point(124, 137);
			this.m_timeFormatDescLabel.Name = "m_timeFormatDescLabel";
			this.m_timeFormatDescLabel.Size = new System.Drawing.Size(315, 41);
			this.m_timeFormatDescLabel.TabIndex = 8;
			this.m_timeFormatDescLabel.Text = "FormatInfo";
			// 
			// m_linksUseInternalWebBrowser
			// 
			this.m_linksUseInternalWebBrowser.AutoSize = true;
			this.m_linksUseInternalWebBrowser.Location = new System.Drawing.Point(108, 38);
			this.m_linksUseInternalWebBrowser.Name = "m_linksUseInternalWebBrowser";
			this.m_linksUseInternalWebBrowser.Size = new System.Drawing.Size(184, 17);
			this.m_linksUseInternalWebBrowser.TabIndex = 6;
			this.m_linksUseInternalWebBrowser.Text = "Open links in internal webbrowser";
			this.m_linksUseInternalWebBrowser.UseVisualStyleBackColor = true;
			// 
			// m_enableThumbnails
			// 
			this.m_enableThumbnails.AutoSize = true;
			this.m_enableThumbnails.Location = new System.Drawing.Point(108, 241);
			this.m_enableThumbnails.Name = "m_enableThumbnails";
			this.m_enableThumbnails.Size = new System.Drawing.Size(244, 17);
			this.m_enableThumbnails.TabIndex = 7;
			this.m_enableThumbnails.Text = "Show thumbnails when hovering an image link";
			this.m_enableThumbnails.UseVisualStyleBackColor = true;
			// 
			// m_linksLabel
			// 
			this.m_linksLabel.AutoSize = true;
			this.m_linksLabel.Location = new System.Drawing.Point(7, 15);
			this.m_linksLabel.Name = "m_linksLabel";
			this.m_linksLabel.Size = new System.Drawing.Size(32, 13);
			this.m_linksLabel.TabIndex = 11;
			this.m_linksLabel.Text = "Links";
			// 
			// m_linksEnable
			// 
			this.m_linksEnable.AutoSize = true;
			this.m_linksEnable.Location = new System.Drawing.Point(108, 15);
			this.m_linksEnable.Name = "m_linksEnable";
			this.m_linksEnable.Size = new System.Drawing.Size(87, 17);
			this.m_linksEnable.TabIndex = 5;
			this.m_linksEnable.Text = "Enable Links";
			this.m_linksEnable.UseVisualStyleBackColor = true;
			// 
			// m_thumbnailsLabel
			// 
			this.m_thumbnailsLabel.AutoSize = true;
			this.m_thumbnailsLabel.Location = new System.Drawing.Point(7, 242);
			this.m_thumbnailsLabel.Name = "m_thumbnailsLabel";
			this.m_thumbnailsLabel.Size = new System.Drawing.Size(61, 13);
			this.m_thumbnailsLabel.TabIndex = 14;
			this.m_thumbnailsLabel.Text = "Thumbnails";
			// 
			// m_language
			// 
			this.m_language.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_language.FormattingEnabled = true;
			this.m_language.Location = new System.Drawing.Point(125, 12);
			this.m_language.Name = "m_language";
			this.m_language.Size = new System.Drawing.Size(228, 21);
			this.m_language.TabIndex = 1;
			// 
			// m_languageLabel
			// 
			this.m_languageLabel.AutoSize = true;
			this.m_languageLabel.Location = new System.Drawing.Point(7, 15);
			this.m_languageLabel.Name = "m_languageLabel";
			this.m_languageLabel.Size = new System.Drawing.Size(55, 13);
			this.m_languageLabel.TabIndex = 15;
			this.m_languageLabel.Text = "Language";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(124, 261);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(150, 13);
			this.label10.TabIndex = 16;
			this.label10.Text = "(experimental, possibly unsafe)";
			// 
			// m_documentStyle
			// 
			this.m_documentStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_documentStyle.FormattingEnabled = true;
			this.m_documentStyle.Location = new System.Drawing.Point(125, 39);
			this.m_documentStyle.Name = "m_documentStyle";
			this.m_documentStyle.Size = new System.Drawing.Size(228, 21);
			this.m_documentStyle.TabIndex = 18;
			// 
			// m_docStyleLabel
			// 
			this.m_docStyleLabel.AutoSize = true;
			this.m_docStyleLabel.Location = new System.Drawing.Point(7, 42);
			this.m_docStyleLabel.Name = "m_docStyleLabel";
			this.m_docStyleLabel.Size = new System.Drawing.Size(80, 13);
			this.m_docStyleLabel.TabIndex = 17;
			this.m_docStyleLabel.Text = "Document style";
			// 
			// m_visClient
			// 
			this.m_visClient.AutoSize = true;
			this.m_visClient.Location = new System.Drawing.Point(125, 171);
			this.m_visClient.Name = "m_visClient";
			this.m_visClient.Size = new System.Drawing.Size(108, 17);
			this.m_visClient.TabIndex = 19;
			this.m_visClient.Text = "Use in client area";
			this.m_visClient.UseVisualStyleBackColor = true;
			// 
			// m_visLabel
			// 
			this.m_visLabel.AutoSize = true;
			this.m_visLabel.Location = new System.Drawing.Point(7, 172);
			this.m_visLabel.Name = "m_visLabel";
			this.m_visLabel.Size = new System.Drawing.Size(64, 13);
			this.m_visLabel.TabIndex = 20;
			this.m_visLabel.Text = "Visual styles";
			// 
			// m_visNonClient
			// 
			this.m_visNonClient.AutoSize = true;
			this.m_visNonClient.Location = new System.Drawing.Point(125, 194);
			this.m_visNonClient.Name = "m_visNonClient";
			this.m_visNonClient.Size = new System.Drawing.Size(129, 17);
			this.m_visNonClient.TabIndex = 21;
			this.m_visNonClient.Text = "Use in non-client area";
			this.m_visNonClient.UseVisualStyleBackColor = true;
			// 
			// m_tabControl
			// 
			this.m_tabControl.Controls.Add(this.m_tabPage1);
			this.m_tabControl.Controls.Add(this.m_tabPage2);
			this.m_tabControl.Controls.Add(this.m_tabPage3);
			this.m_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_tabControl.Location = new System.Drawing.Point(0, 0);
			this.m_tabControl.Name = "m_tabControl";
			this.m_tabControl.SelectedIndex = 0;
			this.m_tabControl.Size = new System.Drawing.Size(667, 449);
			this.m_tabControl.TabIndex = 22;
			// 
			// m_tabPage1
			// 
			this.m_tabPage1.Controls.Add(this.m_maxLines);
			this.m_tabPage1.Controls.Add(this.m_maxLinesLabel);
			this.m_tabPage1.Controls.Add(this.m_languageLabel);
			this.m_tabPage1.Controls.Add(this.m_visNonClient);
			this.m_tabPage1.Controls.Add(this.m_language);
			this.m_tabPage1.Controls.Add(this.m_visLabel);
			this.m_tabPage1.Controls.Add(this.m_visClient);
			this.m_tabPage1.Controls.Add(this.m_titlebarLabel);
			this.m_tabPage1.Controls.Add(this.m_titlebarText);
			this.m_tabPage1.Controls.Add(this.m_documentStyle);
			this.m_tabPage1.Controls.Add(this.m_titlebarVarsLabel);
			this.m_tabPage1.Controls.Add(this.m_docStyleLabel);
			this.m_tabPage1.Controls.Add(this.m_timeFormatLabel);
			this.m_tabPage1.Controls.Add(this.m_timeFormat);
			this.m_tabPage1.Controls.Add(this.m_timeFormatDescLabel);
			this.m_tabPage1.Location = new System.Drawing.Point(4, 22);
			this.m_tabPage1.Name = "m_tabPage1";
			this.m_tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.m_tabPage1.Size = new System.Drawing.Size(659, 423);
			this.m_tabPage1.TabIndex = 0;
			this.m_tabPage1.Text = "Options";
			this.m_tabPage1.UseVisualStyleBackColor = true;
			// 
			// m_maxLines
			// 
			this.m_maxLines.Location = new System.Drawing.Point(125, 238);
			this.m_maxLines.Maximum = new decimal(new int[] {
            2048,
            0,
            0,
            0});
			this.m_maxLines.Name = "m_maxLines";
			this.m_maxLines.Size = new System.Drawing.Size(120, 20);
			this.m_maxLines.TabIndex = 23;
			// 
			// m_maxLinesLabel
			// 
			this.m_maxLinesLabel.AutoSize = true;
			this.m_maxLinesLabel.Location = new System.Drawing.Point(7, 240);
			this.m_maxLinesLabel.Name = "m_maxLinesLabel";
			this.m_maxLinesLabel.Size = new System.Drawing.Size(84, 13);
			this.m_maxLinesLabel.TabIndex = 22;
			this.m_maxLinesLabel.Text = "Textbox line limit";
			// 
			// m_tabPage2
			// 
			this.m_tabPage2.Controls.Add(this.m_themeBox);
			this.m_tabPage2.Controls.Add(this.panel1);
			this.m_tabPage2.Location = new System.Drawing.Point(4, 22);
			this.m_tabPage2.Name = "m_tabPage2";
			this.m_tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.m_tabPage2.Size = new System.Drawing.Size(659, 423);
			this.m_tabPage2.TabIndex = 1;
			this.m_tabPage2.Text = "Theme";
			this.m_tabPage2.UseVisualStyleBackColor = true;
			// 
			// m_themeBox
			// 
			this.m_themeBox.Controls.Add(this.m_themePreviewPanel);
			this.m_themeBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_themeBox.Location = new System.Drawing.Point(3, 43);
			this.m_themeBox.Name = "groupBox1";
			this.m_themeBox.Size = new System.Drawing.Size(653, 377);
			this.m_themeBox.TabIndex = 4;
			this.m_themeBox.TabStop = false;
			this.m_themeBox.Text = "Preview";
			// 
			// m_themePreviewPanel
			// 
			this.m_themePreviewPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_themePreviewPanel.Controls.Add(this.m_dockPanel);
			this.m_themePreviewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_themePreviewPanel.Location = new System.Drawing.Point(3, 16);
			this.m_themePreviewPanel.Name = "m_themePreviewPanel";
			this.m_themePreviewPanel.Padding = new System.Windows.Forms.Padding(5);
			this.m_themePreviewPanel.Size = new System.Drawing.Size(647, 358);
			this.m_themePreviewPanel.TabIndex = 0;
			// 
			// m_dockPanel
			// 
			this.m_dockPanel.ActiveAutoHideContent = null;
			this.m_dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingSdi;
			this.m_dockPanel.Theme = new DockTheme.MinimalTheme();
			this.m_dockPanel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.m_dockPanel.Location = new System.Drawing.Point(5, 5);
			this.m_dockPanel.Name = "m_dockPanel";
			this.m_dockPanel.Size = new System.Drawing.Size(633, 344);
			this.m_dockPanel.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_themeLabel);
			this.panel1.Controls.Add(this.m_theme);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(653, 40);
			this.panel1.TabIndex = 3;
			// 
			// m_tabPage3
			// 
			this.m_tabPage3.Controls.Add(this.m_hlEmail);
			this.m_tabPage3.Controls.Add(this.m_hlChannels);
			this.m_tabPage3.Controls.Add(this.m_hlUrls);
			this.m_tabPage3.Controls.Add(this.m_hlLabel);
			this.m_tabPage3.Controls.Add(this.m_ircUriNoConfirm);
			this.m_tabPage3.Controls.Add(this.m_ircUriAssumeChannel);
			this.m_tabPage3.Controls.Add(this.m_ircUriEnable);
			this.m_tabPage3.Controls.Add(this.m_ircUriRegister);
			this.m_tabPage3.Controls.Add(this.m_linksLabel);
			this.m_tabPage3.Controls.Add(this.m_linksUseInternalWebBrowser);
			this.m_tabPage3.Controls.Add(this.m_linksEnable);
			this.m_tabPage3.Controls.Add(this.m_thumbnailsLabel);
			this.m_tabPage3.Controls.Add(this.m_enableThumbnails);
			this.m_tabPage3.Controls.Add(this.label10);
			this.m_tabPage3.Location = new System.Drawing.Point(4, 22);
			this.m_tabPage3.Name = "m_tabPage3";
			this.m_tabPage3.Size = new System.Drawing.Size(659, 423);
			this.m_tabPage3.TabIndex = 2;
			this.m_tabPage3.Text = "Links";
			this.m_tabPage3.UseVisualStyleBackColor = true;
			// 
			// m_hlEmail
			// 
			this.m_hlEmail.AutoSize = true;
			this.m_hlEmail.Location = new System.Drawing.Point(108, 210);
			this.m_hlEmail.Name = "m_hlEmail";
			this.m_hlEmail.Size = new System.Drawing.Size(59, 17);
			this.m_hlEmail.TabIndex = 24;
			this.m_hlEmail.Text = "E-mails";
			this.m_hlEmail.UseVisualStyleBackColor = true;
			// 
			// m_hlChannels
			// 
			this.m_hlChannels.AutoSize = true;
			this.m_hlChannels.Location = new System.Drawing.Point(108, 187);
			this.m_hlChannels.Name = "m_hlChannels";
			this.m_hlChannels.Size = new System.Drawing.Size(70, 17);
			this.m_hlChannels.TabIndex = 23;
			this.m_hlChannels.Text = "Channels";
			this.m_hlChannels.UseVisualStyleBackColor = true;
			// 
			// m_hlUrls
			// 
			this.m_hlUrls.AutoSize = true;
			this.m_hlUrls.Location = new System.Drawing.Point(108, 164);
			this.m_hlUrls.Name = "m_hlUrls";
			this.m_hlUrls.Size = new System.Drawing.Size(44, 17);
			this.m_hlUrls.TabIndex = 22;
			this.m_hlUrls.Text = "Urls";
			this.m_hlUrls.UseVisualStyleBackColor = true;
			// 
			// m_hlLabel
			// 
			this.m_hlLabel.AutoSize = true;
			this.m_hlLabel.Location = new System.Drawing.Point(7, 165);
			this.m_hlLabel.Name = "m_hlLabel";
			this.m_hlLabel.Size = new System.Drawing.Size(62, 13);
			this.m_hlLabel.TabIndex = 21;
			this.m_hlLabel.Text = "Highlighting";
			// 
			// m_ircUriNoConfirm
			// 
			this.m_ircUriNoConfirm.AutoSize = true;
			this.m_ircUriNoConfirm.Location = new System.Drawing.Point(108, 131);
			this.m_ircUriNoConfirm.Name = "m_ircUriNoConfirm";
			this.m_ircUriNoConfirm.Size = new System.Drawing.Size(194, 17);
			this.m_ircUriNoConfirm.TabIndex = 20;
			this.m_ircUriNoConfirm.Text = "Open IRC links without confirmation";
			this.m_ircUriNoConfirm.UseVisualStyleBackColor = true;
			// 
			// m_ircUriAssumeChannel
			// 
			this.m_ircUriAssumeChannel.AutoSize = true;
			this.m_ircUriAssumeChannel.Location = new System.Drawing.Point(108, 108);
			this.m_ircUriAssumeChannel.Name = "m_ircUriAssumeChannel";
			this.m_ircUriAssumeChannel.Size = new System.Drawing.Size(208, 17);
			this.m_ircUriAssumeChannel.TabIndex = 19;
			this.m_ircUriAssumeChannel.Text = "Handle all IRC link targets as channels";
			this.m_ircUriAssumeChannel.UseVisualStyleBackColor = true;
			// 
			// m_ircUriEnable
			// 
			this.m_ircUriEnable.AutoSize = true;
			this.m_ircUriEnable.Location = new System.Drawing.Point(108, 61);
			this.m_ircUriEnable.Name = "m_ircUriEnable";
			this.m_ircUriEnable.Size = new System.Drawing.Size(104, 17);
			this.m_ircUriEnable.TabIndex = 18;
			this.m_ircUriEnable.Text = "Enable IRC links";
			this.m_ircUriEnable.UseVisualStyleBackColor = true;
			// 
			// m_ircUriRegister
			// 
			this.m_ircUriRegister.AutoSize = true;
			this.m_ircUriRegister.Location = new System.Drawing.Point(108, 85);
			this.m_ircUriRegister.Name = "m_ircUriRegister";
			this.m_ircUriRegister.Size = new System.Drawing.Size(163, 17);
			this.m_ircUriRegister.TabIndex = 17;
			this.m_ircUriRegister.Text = "Register as default IRC client";
			this.m_ircUriRegister.UseVisualStyleBackColor = true;
			// 
			// General
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.m_tabControl);
			this.Name = "General";
			this.Size = new System.Drawing.Size(667, 449);
			this.m_tabControl.ResumeLayout(false);
			this.m_tabPage1.ResumeLayout(false);
			this.m_tabPage1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_maxLines)).EndInit();
			this.m_tabPage2.ResumeLayout(false);
			this.m_themeBox.ResumeLayout(false);
			this.m_themePreviewPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.m_tabPage3.ResumeLayout(false);
			this.m_tabPage3.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.Label m_themeLabel;
		private System.Windows.Forms.ComboBox m_theme;
		private System.Windows.Forms.Label m_titlebarLabel;
		private System.Windows.Forms.TextBox m_titlebarText;
		private System.Windows.Forms.Label m_titlebarVarsLabel;
		private System.Windows.Forms.Label m_timeFormatLabel;
		private System.Windows.Forms.TextBox m_timeFormat;
		private System.Windows.Forms.Label m_timeFormatDescLabel;
		private System.Windows.Forms.CheckBox m_linksUseInternalWebBrowser;
		private System.Windows.Forms.CheckBox m_enableThumbnails;
		private System.Windows.Forms.Label m_linksLabel;
		private System.Windows.Forms.CheckBox m_linksEnable;
		private System.Windows.Forms.Label m_thumbnailsLabel;
		private System.Windows.Forms.ComboBox m_language;
		private System.Windows.Forms.Label m_languageLabel;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox m_documentStyle;
		private System.Windows.Forms.Label m_docStyleLabel;
		private System.Windows.Forms.CheckBox m_visClient;
		private System.Windows.Forms.Label m_visLabel;
		private System.Windows.Forms.CheckBox m_visNonClient;
		private System.Windows.Forms.TabControl m_tabControl;
		private System.Windows.Forms.TabPage m_tabPage1;
		private System.Windows.Forms.TabPage m_tabPage2;
		private System.Windows.Forms.GroupBox m_themeBox;
		private System.Windows.Forms.Panel m_themePreviewPanel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TabPage m_tabPage3;
		private System.Windows.Forms.CheckBox m_ircUriEnable;
		private System.Windows.Forms.CheckBox m_ircUriRegister;
		/// <summary>
		/// Hosts the preview ChannelWindow. It is fixed to DockingSdi with MinimalTheme,
		/// independent of the document-style option chosen on this page.
		/// </summary>
		private WeifenLuo.WinFormsUI.Docking.DockPanel m_dockPanel;
		private System.Windows.Forms.CheckBox m_ircUriNoConfirm;
		private System.Windows.Forms.CheckBox m_ircUriAssumeChannel;
		private System.Windows.Forms.Label m_maxLinesLabel;
		private System.Windows.Forms.CheckBox m_hlEmail;
		private System.Windows.Forms.CheckBox m_hlChannels;
		private System.Windows.Forms.CheckBox m_hlUrls;
		private System.Windows.Forms.Label m_hlLabel;
		private System.Windows.Forms.NumericUpDown m_maxLines;
	}
}
