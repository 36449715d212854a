// Stand-in for DockPanelSuite.ThemeVS2005: a plain theme, so that DockPanelSuite 3 shows its
// contents. Tabs, captions and drag indicators are plain rectangles with text.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2005Theme : ThemeBase
    {
        public VS2005Theme()
        {
            Extender.DockPaneCaptionFactory = new Factory();
            Extender.DockPaneStripFactory = new Factory();
            Extender.AutoHideStripFactory = new Factory();
            Extender.AutoHideWindowFactory = new Factory();
            Extender.DockWindowFactory = new Factory();
            Extender.DockPaneSplitterControlFactory = new Factory();
            Extender.WindowSplitterControlFactory = new Factory();
            Extender.DockOutlineFactory = new Factory();
            Extender.PaneIndicatorFactory = new Factory();
            Extender.PanelIndicatorFactory = new Factory();
            Extender.DockIndicatorFactory = new Factory();
        }

        private class Factory : DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IDockPaneStripFactory,
            DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory, DockPanelExtender.IDockWindowFactory,
            DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IWindowSplitterControlFactory,
            DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IPaneIndicatorFactory, DockPanelExtender.IPanelIndicatorFactory,
            DockPanelExtender.IDockIndicatorFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
            public DockWindow CreateDockWindow(DockPanel panel, DockState state) { return new PlainDockWindow(panel, state); }
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new PaneSplitter(pane); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new WindowSplitter(); }
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new PaneIndicator(); }
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new PanelIndicator(style); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) { return new DockPanel.DockDragHandler.DockIndicator(handler); }
        }

        /// <summary>
        /// The caption paints only its fill and its text. Unlike the VS2005 theme, it draws no
        /// close or auto-hide button, so a pane cannot be closed or pinned from its caption.
        /// </summary>
        private class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { }

            protected override int MeasureHeight() { return Font.Height + 6; }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(DockPane.IsActivated ? SystemBrushes.ActiveCaption : SystemBrushes.Control, ClientRectangle);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, ClientRectangle, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        /// <summary>The tabs of a pane side by side, each as wide as its text.</summary>
        private class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane) : base(pane) { }

            protected override int MeasureHeight() { return Font.Height + 8; }

            /// <summary>
            /// This does nothing, so tabs that reach past the strip's right edge stay out of sight.
            /// The VS2005 theme shifts its document tabs to bring the content's tab into view.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content) { }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                {
                    if (GetTabBounds(Tabs[i]).Contains(point))
                        return i;
                }
                return -1;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                for (int i = 0; i < Tabs.Count; i++)
                {
                    int width = TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText ?? "", Font).Width + 16;
                    if (Tabs[i] == tab)
                        return new Rectangle(x, 0, width, Height);
                    x += width;
                }
                return Rectangle.Empty;
            }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
                for (int i = 0; i < Tabs.Count; i++)
                {
                    var content = Tabs[i].Content;
                    var bounds = GetTabBounds(Tabs[i]);
                    e.Graphics.FillRectangle(content == DockPane.ActiveContent ? SystemBrushes.Window : SystemBrushes.ControlLight, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    TextRenderer.DrawText(e.Graphics, content.DockHandler.TabText, Font, bounds, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                }
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        /// <summary>
        /// Every auto-hide tab gets empty bounds and no hit, and the strip paints nothing of its
        /// own, so an auto-hidden content has no tab to show it again. The VS2005 theme draws and
        /// hit-tests these tabs.
        /// </summary>
        private class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel) { }

            protected override int MeasureHeight() { return Font.Height + 6; }

            protected override IDockContent HitTest(Point point) { return null; }

            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
        }

        private class PlainDockWindow : DockWindow
        {
            public PlainDockWindow(DockPanel panel, DockState state) : base(panel, state) { }
        }

        private class PaneSplitter : DockPane.SplitterControlBase
        {
            public PaneSplitter(DockPane pane) : base(pane) { }
        }

        private class WindowSplitter : SplitterBase
        {
            protected override int SplitterSize { get { return 4; } }
        }

        /// <summary>No outline is drawn while a content is dragged.</summary>
        private class Outline : DockOutlineBase
        {
            protected override void OnShow() { }
            protected override void OnClose() { }
        }

        /// <summary>A cross of five squares: the sides of a pane and its middle (Fill).</summary>
        private class PaneIndicator : Control, DockPanel.IPaneIndicator, DockPanel.IHitTest
        {
            private const int Cell = 24;

            public PaneIndicator()
            {
                Size = new Size(3 * Cell, 3 * Cell);
                var path = new GraphicsPath();
                foreach (var cell in new[] { new Point(1, 0), new Point(0, 1), new Point(1, 1), new Point(2, 1), new Point(1, 2) })
                    path.AddRectangle(new Rectangle(cell.X * Cell, cell.Y * Cell, Cell, Cell));
                DisplayingGraphicsPath = path;
                Region = new Region(path);
            }

            public GraphicsPath DisplayingGraphicsPath { get; private set; }

            public DockStyle Status { get; set; }

            public DockStyle HitTest(Point pt)
            {
                var p = PointToClient(pt);
                if (!Visible || !DisplayingGraphicsPath.IsVisible(p))
                    return DockStyle.None;
                int column = p.X / Cell, row = p.Y / Cell;
                if (row == 0) return DockStyle.Top;
                if (row == 2) return DockStyle.Bottom;
                return column == 0 ? DockStyle.Left : column == 2 ? DockStyle.Right : DockStyle.Fill;
            }

            /// <summary>
            /// Status is not used here, so the cross keeps one colour whichever side is under the
            /// pointer. The VS2005 indicator highlights the side that is hit.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillPath(SystemBrushes.ActiveCaption, DisplayingGraphicsPath);
            }
        }

        /// <summary>One square at an edge of the dock panel.</summary>
        private class PanelIndicator : Control, DockPanel.IPanelIndicator, DockPanel.IHitTest
        {
            private readonly DockStyle _dockStyle;

            public PanelIndicator(DockStyle dockStyle)
            {
                _dockStyle = dockStyle;
                Size = new Size(24, 24);
            }

            public DockStyle Status { get; set; }

            public DockStyle HitTest(Point pt)
            {
                return Visible && ClientRectangle.Contains(PointToClient(pt)) ? _dockStyle : DockStyle.None;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(Status == _dockStyle ? SystemBrushes.Highlight : SystemBrushes.ActiveCaption, ClientRectangle);
            }
        }
    }
}
