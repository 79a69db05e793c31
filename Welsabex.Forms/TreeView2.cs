/*
 * Draws TreeNode2 nodes that carry an image by hand. The handler paints the label's background and
 * text, then draws the image in a square just left of the label, with the node's ColorKey made
 * transparent. Any other node falls back to default drawing.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Welsabex.Forms
{
    public class TreeView2 : TreeView
    {
        public TreeView2()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            DrawNode += TreeView2_DrawNode;
            ResumeLayout(false);
        }

        private void TreeView2_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (!(e.Node is TreeNode2 n) || n.Image == null)
            {
                e.DrawDefault = true;
                return;
            }
            var gfx = e.Graphics;
            var bounds = n.Bounds;
            var txtSize = TextRenderer.MeasureText(n.Text, n.TreeView.Font);
            var pt = new Point(bounds.X - 1, bounds.Y);
            // The label box takes its width from the measured text and starts one pixel left of
            // the node bounds. For example, bounds at X 40 with text 60 wide are painted from X 39
            // to 99.
            bounds = new Rectangle(pt, new Size(txtSize.Width, bounds.Height));
            var ns = e.State;
            var f = n.NodeFont != null ? n.NodeFont : n.TreeView.Font;
            // HighlightText is used only when the node is selected and the tree has focus.
            // Otherwise the node's ForeColor is used, or the tree's when the node's is Empty.
            var c = (ns & TreeNodeStates.Selected) == TreeNodeStates.Selected && n.TreeView.Focused ? SystemColors.HighlightText : n.ForeColor != Color.Empty ? n.ForeColor : n.TreeView.ForeColor;
            if ((ns & TreeNodeStates.Selected) == TreeNodeStates.Selected)
            {
                gfx.FillRectangle(SystemBrushes.Highlight, bounds);
                ControlPaint.DrawFocusRectangle(gfx, bounds, c, SystemColors.Highlight);
                TextRenderer.DrawText(gfx, e.Node.Text, f, bounds, c, TextFormatFlags.Default);
            }
            else
            {
                gfx.FillRectangle(SystemBrushes.Window, bounds);
                TextRenderer.DrawText(gfx, e.Node.Text, f, bounds, c, TextFormatFlags.Default);
            }

            var ia = new ImageAttributes();
            ia.SetColorKey(n.ColorKey, n.ColorKey, ColorAdjustType.Bitmap);
            // The image square's side equals the row height, and it ends at the label's left edge.
            // With a height of 16 and pt.X of 39, it spans X 23 to 39.
            var r = new Rectangle(pt.X - bounds.Height, pt.Y, bounds.Height, bounds.Height);
            var i = n.Image;
            gfx.DrawImage(i, r, 0, 0, i.Width, i.Height, GraphicsUnit.Pixel, ia);
        }
    }
}
