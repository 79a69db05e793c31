using System.Drawing;
using System.Windows.Forms;

namespace Welsabex.Forms
{
	/// <summary>
	/// Extension of the .NET TreeNode class to allow images in nodes
	/// </summary>
	public class TreeNode2 : TreeNode
	{
		private Image m_image = null;

		/// <summary>
		/// Setting an image clears both image indexes so the list image does not show as well.
		/// </summary>
		public Image Image { get { return m_image; } set { m_image = value; if (m_image != null) { ImageIndex = SelectedImageIndex = -1; } } }
		public Color ColorKey { get { return _ColorKey; } set { _ColorKey = value; } }
		/// <summary>
		/// Defaults to magenta (255, 0, 255).
		/// </summary>
		private Color _ColorKey = Color.FromArgb(255, 0, 255);

		public TreeNode2() : base() { }
		public TreeNode2(string text) : this(text, null) { }
		public TreeNode2(string text, Image image) { this.Text = text; this.Image = image; }

	}
}
