using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Welsabex.Forms;
using Xunit;

namespace LannoDor.Tests.Forms
{
    [Collection("Forms")]
    public class ControlsTests
    {
        class ByFirstChar : IComparer
        {
            /// <summary>
            /// Compares only the first character, so m1 and m2 are equal keys.
            /// </summary>
            public int Compare(object x, object y) { return ((string)x)[0].CompareTo(((string)y)[0]); }
        }

        [Fact]
        public void ListBox2KeepsItemsSorted()
        {
            Ui.Run(() =>
            {
                using (var form = new Form())
                {
                    // The comparer is set before the control is shown and any item is added.
                    var list = new ListBox2 { Comparer = new ByFirstChar() };
                    form.Controls.Add(list);
                    form.Show();
                    foreach (var nick in new[] { "m1", "b", "z", "m2", "a" }) list.AddItem(nick);
                    // Equal keys keep their arrival order.
                    Assert.Equal(new[] { "a", "b", "m1", "m2", "z" }, list.Items.Cast<string>());
                    Assert.True(list.RemoveItem("b"));
                    Assert.False(list.RemoveItem("b"));
                    list.AddItemNoSort("c");
                    list.Comparer = null;
                    Assert.Equal(new[] { "a", "c", "m1", "m2", "z" }, list.Items.Cast<string>());
                }
            });
        }

        [Fact]
        public void TreeView2DrawsNodeImageWithColorKey()
        {
            Ui.Run(() =>
            {
                using (var form = new Form { ClientSize = new Size(200, 100) })
                using (var image = new Bitmap(16, 16))
                {
                    using (var g = Graphics.FromImage(image))
                    {
                        // Magenta is the colour key; only the left half is then painted blue.
                        g.Clear(Color.FromArgb(255, 0, 255));
                        g.FillRectangle(Brushes.Blue, 0, 0, 8, 16);
                    }
                    var tree = new TreeView2 { Dock = DockStyle.Fill };
                    var node = new TreeNode2("node", image);
                    tree.Nodes.Add(node);
                    tree.Nodes.Add(new TreeNode2("plain"));
                    form.Controls.Add(tree);
                    form.Show();
                    // A node given its own picture has no ImageList index.
                    Assert.Equal(-1, node.ImageIndex);
                    using (var shot = new Bitmap(tree.Width, tree.Height))
                    {
                        tree.DrawToBitmap(shot, new Rectangle(Point.Empty, tree.Size));
                        int blue = 0, magenta = 0;
                        for (int x = 0; x < shot.Width; x++)
                            for (int y = 0; y < shot.Height; y++)
                            {
                                Color c = shot.GetPixel(x, y);
                                if (c.ToArgb() == Color.Blue.ToArgb()) blue++;
                                if (c.ToArgb() == Color.FromArgb(255, 0, 255).ToArgb()) magenta++;
                            }
                        // The picture is a row-high square left of the text; its colour-key half stays see-through.
                        Assert.Equal(node.Bounds.Height * node.Bounds.Height / 2, blue);
                        // Magenta must never reach the screen.
                        Assert.Equal(0, magenta);
                        // The picture starts one row height left of the node's bounds; this pixel
                        // is two pixels into it.
                        Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(node.Bounds.X - node.Bounds.Height + 2, node.Bounds.Y + 4).ToArgb());
                    }
                }
            });
        }

        [Fact]
        public void FadeInFormFadesUpToFadeTo()
        {
            Ui.Run(() =>
            {
                // 0.8 is not a multiple of 0.3: opacity goes 0.3, 0.6, then must stop at 0.8
                // rather than reach 0.9.
                using (var form = new FadeInForm { FadeTo = 0.8, FadeInterval = 10, FadeIncrement = 0.3 })
                {
                    // The form starts fully transparent before it is shown.
                    Assert.Equal(0, form.Opacity);
                    form.Show();
                    var watch = Stopwatch.StartNew();
                    while (form.Opacity < 0.8 && watch.ElapsedMilliseconds < 5000) Application.DoEvents();
                    // A few more timer ticks show that the fade stops instead of overshooting.
                    for (int i = 0; i < 5; i++) { System.Threading.Thread.Sleep(15); Application.DoEvents(); }
                    // Compared to three decimals, since opacity is stored with limited precision.
                    Assert.Equal(0.8, form.Opacity, 3);
                }
            });
        }
    }
}
