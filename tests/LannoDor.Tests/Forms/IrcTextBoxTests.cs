using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Welsabex.Forms;
using Xunit;

namespace LannoDor.Tests.Forms
{
    [Collection("Forms")]
    public class IrcTextBoxTests
    {
        class Box : Welsabex.Forms.IrcTextBox
        {
            public void MouseTo(int index, MouseButtons button)
            {
                Point p = GetPositionFromCharIndex(index);
                // The offsets put the point inside the character rather than on its top-left edge.
                var e = new MouseEventArgs(button, 1, p.X + 1, p.Y + 2, 0);
                OnMouseMove(e);
                // None only moves the pointer; any other button also releases, which counts as a
                // click.
                if (button != MouseButtons.None) OnMouseUp(e);
            }

            /// <summary>
            /// Moves the pointer to a raw client point without clicking.
            /// </summary>
            public void MouseAt(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)); }
        }

        static void WithBox(System.Action<Box, Form> test)
        {
            Ui.Run(() =>
            {
                using (var form = new Form { ClientSize = new Size(600, 300) })
                {
                    var box = new Box { Dock = DockStyle.Fill };
                    form.Controls.Add(box);
                    form.Show();
                    test(box, form);
                }
            });
        }

        // The caret just after a character reports that character's style (Mono misreads one-character selections).
        static FontStyle StyleAt(RichTextBox box, int index) { box.Select(index + 1, 0); return box.SelectionFont.Style; }
        /// <summary>
        /// Same caret trick as StyleAt, for the colour.
        /// </summary>
        static Color ColorAt(RichTextBox box, int index) { box.Select(index + 1, 0); return box.SelectionColor; }

        [Fact]
        public void IrcCodesBecomeStyledText()
        {
            WithBox((box, form) =>
            {
                // Bold toggles around b, c is colour 4 on 12, a bare colour code ends colour
                // before d, underline covers e, and the reset code clears it before f; the codes
                // themselves are dropped.
                box.IrcAppendLine("a\u0002b\u0002\u00034,12c\u0003d\u001fe\u000ff\u0003");
                box.IrcAppendLine("\u00039\u0016r");
                // None of the control characters remain in the text.
                Assert.Equal(new[] { "abcdef", "r" }, box.Lines);
                Assert.Equal(FontStyle.Regular, StyleAt(box, 0));
                Assert.Equal(FontStyle.Bold, StyleAt(box, 1));
                // Colour 4 is red.
                Assert.Equal(Color.Red, ColorAt(box, 2));
                // The bare colour code returns d to the box's fore colour.
                Assert.Equal(box.ForeColor, ColorAt(box, 3));
                Assert.Equal(FontStyle.Underline, StyleAt(box, 4));
                // The reset code after e clears the underline.
                Assert.Equal(FontStyle.Regular, StyleAt(box, 5));
                // Reverse swaps colours: the green foreground becomes the background, the box's back colour the text.
                Assert.Equal(box.BackColor, ColorAt(box, 7));
            });
        }

        [Fact]
        public void AppendedLinesGetLinksThatRaiseEvents()
        {
            WithBox((box, form) =>
            {
                // channels are detected by default
                box.DetectUrls = true;
                box.EnableRichTextBoxLinks = true;
                var events = new List<string>();
                box.RichTextBoxLinkEnter += (s, e) => events.Add("enter " + e.Link.Type + " " + e.Text);
                box.RichTextBoxLinkClick += (s, e) => events.Add("click " + e.Text);
                box.RichTextBoxLinkLeave += (s, e) => events.Add("leave " + e.Text);

                box.IrcAppendLine("hello");
                // The bold codes inside the channel name must not split the link, and the full
                // stop after the URL must stay outside it.
                box.IrcAppendText(" join \u0002#dev-2.x\u0002 or http://example.org/a. ok");
                string text = box.Text;
                int chan = text.IndexOf('#'), url = text.IndexOf("http");
                // A link is underlined on top of the style it already had.
                Assert.Equal(FontStyle.Underline | FontStyle.Bold, StyleAt(box, chan + 3));
                Assert.Equal(Color.Blue, ColorAt(box, url + 5));
                // The full stop after the URL keeps the regular style.
                Assert.Equal(FontStyle.Regular, StyleAt(box, text.IndexOf(". ok")));

                // Click on the channel, move onto the URL without a button, then click plain text:
                // leaving one link raises leave before the next enter, and a click outside any
                // link raises no click.
                box.MouseTo(chan + 2, MouseButtons.Left);
                box.MouseTo(url + 3, MouseButtons.None);
                box.MouseTo(1, MouseButtons.Left);
                Assert.Equal(new[] { "enter ircChannel #dev-2.x", "click #dev-2.x", "leave #dev-2.x",
                    "enter url http://example.org/a", "leave http://example.org/a" }, events);
            });
        }

        /// <summary>
        /// Mono's GetCharIndexFromPosition gives the nearest caret position: the right half of a link's
        /// last character still finds the link, and a point below the last line finds none.
        /// </summary>
        [Fact]
        public void LinkIsFoundOverItsCharactersOnly()
        {
            WithBox((box, form) =>
            {
                box.DetectUrls = true;
                box.EnableRichTextBoxLinks = true;
                var events = new List<string>();
                box.RichTextBoxLinkEnter += (s, e) => events.Add("enter " + e.Text);
                box.RichTextBoxLinkLeave += (s, e) => events.Add("leave " + e.Text);
                box.IrcAppendLine("hello");
                box.IrcAppendLine("see http://example.org/page");

                // last is the final character of the text, end the caret position after it.
                Point last = box.GetPositionFromCharIndex(box.TextLength - 1), end = box.GetPositionFromCharIndex(box.TextLength);
                // Right half of the final character: still on the link.
                box.MouseAt(new Point(end.X - 1, last.Y + 2));
                // One line below the last line: off the link.
                box.MouseAt(new Point(last.X + 1, last.Y + box.Font.Height + 2));
                Assert.Equal(new[] { "enter http://example.org/page", "leave http://example.org/page" }, events);
            });
        }

        [Fact]
        public void MaxLinesDropsTheOldestLines()
        {
            WithBox((box, form) =>
            {
                box.MaxLines = 3;
                for (int i = 1; i <= 5; i++) box.IrcAppendLine("line " + i);
                // Only the newest three lines are kept.
                Assert.Equal(new[] { "line 3", "line 4", "line 5" }, box.Lines);
            });
        }
    }
}
