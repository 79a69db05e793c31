/*
 * Shows a small modal palette of sixteen numbered colour swatches and returns the picked swatch's
 * index as a string. Show is the only way in, since the constructor is private: it builds the
 * form, places it by hand at a given point, shows it modally and reads ColorCode once it closes.
 * Clicking a swatch stores its index and closes the form. A key press closes it with the result
 * still empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LannoDor.Forms {
	public class ColorDialog : System.Windows.Forms.Form {
		private System.ComponentModel.Container components = null;
		public string ColorCode {
			get {
				return result;
			}
		}

		/// <summary>
		/// When locationIsAtBottom is true, location marks where the bottom edge should sit, so Y
		/// is raised by the form height; for example Y 500 with Height 64 becomes 436. The method
		/// returns "" when the dialog closes without a swatch click.
		/// </summary>
		public static string Show(IWin32Window owner, Point location, bool locationIsAtBottom) {
			string result = "";
			using(ColorDialog colorDialog = new ColorDialog()) {
				if(locationIsAtBottom) {
					location.Y -= colorDialog.Height;
				}
				// Manual positioning is needed here, because otherwise the CenterParent set in
				// InitializeComponent would ignore Location.
				colorDialog.StartPosition = FormStartPosition.Manual;
				colorDialog.Location = location;
				colorDialog.ShowDialog(owner);
				result = colorDialog.ColorCode;
			}
			return result;
		}

		/// <summary>
		/// The array order sets the number each swatch reports, so reordering it changes the codes
		/// that Show returns.
		/// </summary>
		private static readonly Color[] colors = new Color[]{
															Color.White, Color.Black, Color.Navy,
															Color.Green, Color.Red, Color.Brown,
															Color.Purple, Color.Olive, Color.Yellow,
															Color.LimeGreen, Color.Teal, Color.Aqua,
															Color.RoyalBlue, Color.HotPink,
															Color.DarkGray, Color.LightGray
														};
		private string result = "";
		private Font m_font = new Font("Arial", 6);
		
		/// <summary>
		/// Generates a colordialog.
		/// </summary>
		private ColorDialog() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// The colors are filled by code instead of the Forms designer.
			//
			int left = 2;
			int top = 2;
			for(int i = 0; i < colors.Length; i++) {
				Label newLabel = new Label();
				newLabel.Left = left;
				newLabel.Top = top;
				newLabel.Width = 16;
				newLabel.Height = 16;
				newLabel.BackColor = colors[i];
				// The text colour comes from the mirrored entry: index 0 uses colors[15] and index
				// 15 uses colors[0].
				newLabel.ForeColor = colors[colors.Length - i - 1];
				newLabel.BorderStyle = BorderStyle.FixedSingle;
				newLabel.Click += new EventHandler(panel_Click);
				// Tag holds the index as a boxed int, which panel_Click unboxes.
				newLabel.Tag = i;
				newLabel.TextAlign = ContentAlignment.MiddleCenter;
				newLabel.Text = i.ToString();
				newLabel.Font = m_font;
				Controls.Add(newLabel);

				// Only the swatch at index 7 starts a new row, which gives two rows of eight at a
				// 20-pixel pitch (16 px swatch plus a 4 px gap).
				if(i == 7) {
					left = 2;
					top += 20;
				} else {
					left += 20;
				}
			}
			// This overrides the designer's client size; a row of eight ends at 2 + 7*20 + 16 =
			// 158 px.
			Width = 168;
			Height = 64;
		}

		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
				// All swatch labels share this font, so it is released only here.
				m_font.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			//
			// ColorForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(480, 213);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ColorDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Color";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColorForm_KeyDown);
			this.Load += new System.EventHandler(this.ColorForm_Load);
			this.ResumeLayout(false);
		}
		#endregion
		private void ColorForm_Load(object sender, System.EventArgs e) {
		}

		private void panel_Click(object sender, System.EventArgs e) {
			Label label = (Label)sender;
			int colorNumber = (int)label.Tag;
			result = colorNumber.ToString();
			Close();
		}

		/// <summary>
		/// Any key closes the form without a selection, so Show returns "".
		/// </summary>
		private void ColorForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			Close();
		}
	}
}
