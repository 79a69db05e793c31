/*
 * Extends the IRC text box with shared profile settings, link actions, text search and image
 * previews. Every live box is kept in s_instances so LoadProfileForAll can push a new profile to
 * each, and a box built later takes the last profile in its constructor. Clicking a link opens a
 * URL, asks about an e-mail, or offers to join an IRC channel on the server found through Tag.
 * Entering a URL with an image suffix shows a borderless preview near the pointer that follows
 * hover events, loads the image asynchronously under a progress overlay and shrinks to the image's
 * proportions; leaving the link closes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using LannoDor.Settings;
using LannoDor.Forms;
using Welsabex.Forms;

namespace LannoDor
{
	public class IrcTextBox : Welsabex.Forms.IrcTextBox
	{
		private int m_searchStart = 0;

		private delegate void LoadProfileDelegate(Profile profile);

		// We limit these to one per irc message window to prevent a PC meltdown
		private FadeInForm containerForm;
		private PictureBox pictureBox;
		/// <summary>
		/// Percent loaded of the preview image, or -1 when no load is running, which hides the
		/// overlay in pictureBox_Paint.
		/// </summary>
		private float pictureLoadProgress = -1;

		private static List<IrcTextBox> s_instances = new List<IrcTextBox>();
		private static Profile s_profile = null;

		/// <summary>
		/// The profile is stored and the boxes are listed under the lock, then applied to each
		/// listed box outside it, so a box's Invoke cannot wait on a thread that waits for the lock.
		/// A box constructed at the same time therefore either is in the list or sees the new value.
		/// </summary>
		public static void LoadProfileForAll(Profile profile)
		{
			IrcTextBox[] boxes;
			Monitor.Enter(s_instances);
			try
			{
				boxes = s_instances.ToArray();
				s_profile = profile;
			}
			finally
			{
				Monitor.Exit(s_instances);
			}
			foreach (IrcTextBox itb in boxes)
			{
				itb.LoadProfile(profile);
			}
		}

		public IrcTextBox()
		{
			try
			{
				this.RichTextBoxLinkClick += new EventHandler<RichTextBoxLinkEventArgs>(IrcTextBox_RichTextBoxLinkClick);
				this.RichTextBoxLinkHover += new EventHandler<RichTextBoxLinkEventArgs>(IrcTextBox_RichTextBoxLinkHover);
				this.RichTextBoxLinkEnter += new EventHandler<RichTextBoxLinkEventArgs>(IrcTextBox_RichTextBoxLinkEnter);
				this.RichTextBoxLinkLeave += new EventHandler<RichTextBoxLinkEventArgs>(IrcTextBox_RichTextBoxLinkLeave);

				this.ReadOnly = true;
				this.DetectEmails = true;
				this.DetectUrls = true;
				this.DetectIrcChannels = true;
				this.AutoCopySelection = true;
				this.MaxLines = 512;
			}
			catch (Exception x)
			{
				throw x;
			}

			// Adding the box and applying s_profile under one lock pairs with LoadProfileForAll,
			// so a profile set at the same moment is not missed.
			Monitor.Enter(s_instances);
			try
			{
				s_instances.Add(this);
				if( s_profile != null)
				{
					LoadProfile(s_profile);
				}
			}
			finally
			{
				Monitor.Exit(s_instances);
			}
		}

		/// <summary>
		/// A box leaves s_instances when it is disposed, so the list does not keep it alive and it
		/// gets no later profile loads.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Monitor.Enter(s_instances);
			try
			{
				s_instances.Remove(this);
			}
			finally
			{
				Monitor.Exit(s_instances);
			}
			base.Dispose(disposing);
		}

		public void LoadProfile(Profile profile)
		{
			// Off the UI thread the call is marshalled through Invoke, which blocks until the UI
			// thread has applied the profile.
			if (this.InvokeRequired)
			{
				LoadProfileDelegate d = new LoadProfileDelegate(this.LoadProfile);
				this.Invoke(d, new object[] { profile }); 
			}
			else
			{
				this.AutoCopySelection = true;
				this.DetectEmails = profile.GetBool("IrcTextBox.DetectEmails", true);
				this.DetectUrls = profile.GetBool("IrcTextBox.DetectUrls", true);
				this.DetectIrcChannels = profile.GetBool("IrcTextBox.DetectIrcChannels", true);
				this.MaxLines = profile.GetInt("IrcTextBox.MaxLines", 512);

				// A profile value below 1, such as 0 or -5, falls back to 512.
				if (this.MaxLines < 1)
				{
					this.MaxLines = 512;
				}
			}
		}

		/// <summary>
		/// m_searchStart carries over between calls, so repeated calls step through matches and
		/// wrap after a miss. For text abcabc and regex b: the first call selects index 1 and sets
		/// start 2, the second selects index 4 and sets start 5, the third finds nothing, resets to
		/// 0 and returns false, the fourth selects index 1 again.
		/// </summary>
		public bool SearchFor(Regex regex)
		{
			try
			{
				// The start can lie past the end once lines were trimmed or the text replaced, so
				// the search restarts at the top.
				if (m_searchStart >= this.TextLength)
				{
					m_searchStart = 0;
				}

				Match m = regex.Match(this.Text, m_searchStart);
				if (m.Success == true)
				{
					this.Select(m.Index, m.Length);
					this.ScrollToCaret();
					m_searchStart = m.Index + m.Length;
					return true;
				}
				else
				{
					m_searchStart = 0;
				}
			}
			catch (Exception x)
			{
				// Exceptions from the regex or the selection are traced and reported as no match.
				Trace.WriteLine(x);
			}
			return false;
		}

		public void CopyLinesTo(IrcTextBox other)
		{
			// Replaces the other box's whole content, formatting included, with this box's.
			other.Rtf = this.Rtf;
		}

		private void IrcTextBox_RichTextBoxLinkClick(object sender, RichTextBoxLinkEventArgs e)
		{
			try
			{
				if (e.Link.Type == "url")
				{
					MainForm.Instance.OpenUrl(e.Text);
				}
				else if (e.Link.Type == "email")
				{
					if (MessageBox.Show(this, _L.Get("E-Mail %1?", e.Text), _L.Get("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						MessageBox.Show("Not implemeted");
					}
				}
				else if (e.Link.Type == "ircChannel")
				{
					// The server comes from the window that owns this box through Tag: a server
					// window itself, a chat window's server, or else the main form's active
					// server.
					ServerWindow server = null;
					if (this.Tag is ServerWindow)
					{
						server = (this.Tag as ServerWindow);
					}
					else if (this.Tag is ChatWindow)
					{
						server = (this.Tag as ChatWindow).Server;
					}
					else
					{
						server = MainForm.Instance.GetActiveServer();
					}

					if (server != null)
					{
						// The prompt appears only when the client is not already on the channel.
						if (server.IrcClient.IsOn(e.Text) == false)
						{
							if (MessageBox.Show(this, _L.Get("Join channel %1 on %2?", e.Text, server.GetNetwork()), _L.Get("Confirm"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								server.Join(e.Text);
							}
						}
					}
					else
					{
						MessageBox.Show(this, _L.Get("No active server found"), _L.Get("Information"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
				else
				{
					Trace.WriteLine("Unknown Link (" + e.Link.Type + ") {" + e.Text + "} Clicked");
				}
			}
			catch (Exception x)
			{
				// Any error from opening or joining is shown to the user as well as traced.
				MessageBox.Show(this, x.Message, _L.Get("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				Trace.WriteLine(x);
			}
		}

		private void IrcTextBox_RichTextBoxLinkEnter(object sender, RichTextBoxLinkEventArgs e)
		{
			try
			{
				Profile profile = MainForm.Instance.Profile;

				// Only URL links get previews, and only when the profile enables thumbnails; the
				// form and picture box are built once per box and rebuilt after the form has been
				// disposed.
				if (e.Link.Type == "url" && profile.GetBool("Thumbnails.Enable", false))
				{
					if (containerForm == null || containerForm.IsDisposed)
					{
						containerForm = new FadeInForm();
						containerForm.ShowInTaskbar = false;
						containerForm.TopMost = true;
						containerForm.FormBorderStyle = FormBorderStyle.None;
						containerForm.Opacity = 0;
						containerForm.FadeTo = 0.8;
						containerForm.FadeInterval = 100;
						containerForm.FadeIncrement = 0.2;
						containerForm.FormClosed += new FormClosedEventHandler(containerForm_FormClosed);

						pictureBox = new PictureBox();
						pictureBox.Dock = DockStyle.Fill;
						pictureBox.BorderStyle = BorderStyle.FixedSingle;
						pictureBox.BackColor = Color.Gray;
						pictureBox.Paint += new PaintEventHandler(pictureBox_Paint);
						pictureBox.LoadProgressChanged += new ProgressChangedEventHandler(pictureBox_LoadProgressChanged);
						pictureBox.LoadCompleted += new AsyncCompletedEventHandler(pictureBox_LoadCompleted);
						containerForm.Controls.Add(pictureBox);
					}

					string suffixes = profile.GetString("Thumbnails.ImageSuffixes", ".jpg .jpeg .png .gif");

					string[] possibleSuffixes = suffixes.Split(new char[] { ' ' });

					bool ok = false;
					foreach (string suffix in possibleSuffixes)
					{
						if (e.Text.EndsWith(suffix, StringComparison.InvariantCultureIgnoreCase))
						{
							ok = true;
							break;
						}
					}

					if (ok == false)
					{
						// A non-image URL hides a preview left visible from an earlier link.
						containerForm.Hide();
					}
					else
					{
						int width = profile.GetInt("Thumbnails.ThumbnailWidth", 300);
						int height = profile.GetInt("Thumbnails.ThumbnailHeight", 300);

						// Configured sizes below 16 pixels are raised to 16.
						if (width < 16)
						{
							width = 16;
						}
						if (height < 16)
						{
							height = 16;
						}

						// The preview is offset by the cursor size so it does not sit under the
						// pointer (Mono gives every Cursor a size of 0 by 0; the system size is
						// right everywhere).
						containerForm.Location = this.PointToScreen(e.Location) + SystemInformation.CursorSize;
						containerForm.Size = new Size(width, height);
						// Show(this) makes the box the preview's owner, and focus is handed back
						// to the box afterwards.
						containerForm.Show(this);
						this.Focus();

						try
						{
							pictureBox.LoadAsync(e.Text);
						}
						catch (Exception x)
						{
							// A failed start puts the message in the form's caption and traces the
							// link and the error.
							containerForm.Text = x.Message;
							Trace.WriteLine(e.Text);
							Trace.WriteLine(x);
						}
					}
				}
			}
			catch (Exception x)
			{
				Trace.WriteLine(x);
			}
		}

		void containerForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				// Stops a download still running when the preview closes.
				pictureBox.CancelAsync();
			}
			catch (Exception x)
			{
				Trace.WriteLine(x);
			}
		}

		void pictureBox_Paint(object sender, PaintEventArgs e)
		{
			// While a load runs, the percent is drawn in bold green at the top-left corner of the
			// picture.
			if (pictureLoadProgress >= 0)
			{
				using (Brush b = new SolidBrush(Color.Green))
				{
					e.Graphics.DrawString("Loading " + pictureLoadProgress + "%",
						new Font(this.Font, FontStyle.Bold), b, 1, 1);
				}
			}
		}
		
		private void IrcTextBox_RichTextBoxLinkLeave(object sender, RichTextBoxLinkEventArgs e)
		{
			try
			{
				if (containerForm != null)
				{
					// pictureBox is cleared after Close because Close raises FormClosed, which
					// calls CancelAsync on pictureBox to stop a download still running.
					containerForm.Close();
					containerForm = null;
					pictureBox = null;
				}
			}
			catch (Exception x)
			{
				Trace.WriteLine(x);
			}
		}

		private void IrcTextBox_RichTextBoxLinkHover(object sender, RichTextBoxLinkEventArgs e)
		{
			try
			{
				if (containerForm != null && !containerForm.IsDisposed)
				{
					// Keeps the preview offset from the pointer as it moves along the link.
					containerForm.Location = this.PointToScreen(e.Location) + SystemInformation.CursorSize;
				}
			}
			catch (Exception x)
			{
				Trace.WriteLine(x);
			}
		}

		void pictureBox_LoadProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			try
			{
				this.pictureLoadProgress = e.ProgressPercentage;
				// Invalidate makes pictureBox_Paint redraw with the new percent.
				pictureBox.Invalidate();
			}
			catch (Exception x)
			{
				Trace.WriteLine(x);
			}
		}

		void pictureBox_LoadCompleted(object sender, AsyncCompletedEventArgs e)
		{
			try
			{
				// Resetting to -1 stops the loading overlay.
				this.pictureLoadProgress = -1;
				Size originalSize = containerForm.Size;
				if (pictureBox.Image != null)
				{
					// An image that fits keeps the configured size; a larger one has its longer
					// side set to the configured size and the other scaled to match. With 300 by
					// 300 configured, a 600 by 400 image gives 300 by 200, and a 400 by 800 image
					// gives 150 by 300.
					if (pictureBox.Image.Width <= originalSize.Width && pictureBox.Image.Height <= originalSize.Height)
					{
						containerForm.Size = originalSize;
					}
					else
					{
						// reduce to max size
						float w = pictureBox.Image.Width;
						float h = pictureBox.Image.Height;

						if (pictureBox.Image.Width > pictureBox.Image.Height)
						{
							containerForm.Width = originalSize.Width;
							containerForm.Height = (int)(h / w * originalSize.Width);
						}
						else
						{
							containerForm.Width = (int)(w / h * originalSize.Height);
							containerForm.Height = originalSize.Height;
						}
					}
					// Zoom scales the image into the form while keeping its aspect ratio.
					pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
				}
			}
			catch (Exception x)
			{
				Trace.WriteLine(x);
			}
		}
	}
}
