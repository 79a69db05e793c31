// Stands in for a DockPanelSuite theme (the ThemeVS20xx packages are not served; DockPanelSuite 3.1.1 ships none):
// plain document tabs that switch on a click, inactive ones in the content's InactiveTabForeColor/BackColor, and captions on tool windows. Set it before any content is shown.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DockTheme
{
    public class MinimalTheme : ThemeBase
    {
        public MinimalTheme()
        {
            Factory f = new Factory();
            Extender.AutoHideStripFactory = f;
            Extender.AutoHideWindowFactory = f;
            Extender.WindowSplitterControlFactory = f;
            Extender.DockWindowFactory = f;
            Extender.DockPaneSplitterControlFactory = f;
            Extender.DockPaneCaptionFactory = f;
            Extender.DockPaneStripFactory = f;
            Extender.DockIndicatorFactory = f;
            Extender.DockOutlineFactory = f;
            Extender.PaneIndicatorFactory = f;
            Extender.PanelIndicatorFactory = f;
        }

        class Factory : DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockWindowFactory,
            DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockIndicatorFactory,
            DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IPaneIndicatorFactory, DockPanelExtender.IPanelIndicatorFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new SplitterBase(); }
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new Window(dockPanel, dockState); }
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) { return new DockPanel.DockDragHandler.DockIndicator(handler); }
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new Indicator(); }
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new Indicator(); }
        }

        class Window : DockWindow
        {
            public Window(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
        }

        class Outline : DockOutlineBase
        {
            /// <summary>
            /// Draws nothing while content is dragged, unlike the real themes, which show where it
            /// would dock.
            /// </summary>
            protected override void OnShow() { }
            protected override void OnClose() { }
        }

        class Indicator : Control, DockPanel.IPaneIndicator, DockPanel.IPanelIndicator
        {
            readonly GraphicsPath m_path = new GraphicsPath();
            public DockStyle Status { get; set; }
            public GraphicsPath DisplayingGraphicsPath { get { return m_path; } }
            /// <summary>
            /// Always None, so a drop is never aimed through these indicators. The real themes
            /// report the side under the pointer.
            /// </summary>
            public DockStyle HitTest(Point pt) { return DockStyle.None; }
        }

        // No auto-hide tabs. Kept at zero size: DockPanel sizes this strip to the whole panel and relies on a
        // Region that Mono ignores, so at full size it covers the left and top docked windows.
        class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel) { }
            protected override int MeasureHeight() { return 0; }
            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
            protected override IDockContent HitTest(Point point) { return null; }
            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            {
                base.SetBoundsCore(x, y, 0, 0, specified);
            }
        }

        class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { SetStyle(ControlStyles.ResizeRedraw, true); }
            protected override int MeasureHeight() { return Font.Height + 6; }
            protected override void OnRefreshChanges() { Invalidate(); }
            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(DockPane.IsActivated ? SystemBrushes.ActiveCaption : SystemBrushes.InactiveCaption, ClientRectangle);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, new Rectangle(4, 0, Width - 4, Height),
                    DockPane.IsActivated ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        // One tab per content, laid out left to right from its TabText; the base class activates a clicked tab.
        class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane) : base(pane) { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

            protected override int MeasureHeight()
            {
                return Appearance == DockPane.AppearanceStyle.ToolWindow && Tabs.Count <= 1 ? 0 : Font.Height + 8;
            }

            /// <summary>
            /// Does nothing, so a tab past the strip's right edge stays out of view, where the real
            /// themes bring it into view.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content) { }
            protected override void OnRefreshChanges() { Invalidate(); }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                foreach (Tab t in Tabs)
                {
                    int w = TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? "", Font).Width + 12;
                    if (t == tab) return new Rectangle(x, 0, w, Height);
                    x += w;
                }
                return Rectangle.Empty;
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point)) return i;
                return -1;
            }

            public override GraphicsPath GetOutline(int index)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(DockPane.RectangleToScreen(DockPane.ClientRectangle));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                foreach (Tab tab in Tabs)
                {
                    Rectangle r = GetTabBounds(tab);
                    bool active = tab.Content == DockPane.ActiveContent;
                    using (Brush back = new SolidBrush(active ? SystemColors.Window : TabColor(tab, "InactiveTabBackColor", SystemColors.ControlLight)))
                        e.Graphics.FillRectangle(back, r);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, r,
                        active ? SystemColors.ControlText : TabColor(tab, "InactiveTabForeColor", SystemColors.ControlText));
                }
            }

            // The content's Color property of that name, where it has one that is set and not transparent.
            static Color TabColor(Tab tab, string name, Color color)
            {
                PropertyInfo property = tab.Content.GetType().GetProperty(name, typeof(Color));
                Color c = property == null ? Color.Empty : (Color)property.GetValue(tab.Content, null);
                return c.A == 0 ? color : c;
            }
        }
    }
}
