// Stand-in for the third-party WinForms control library (namespaces Syncfusion.Drawing,
// Syncfusion.Windows.Forms, Syncfusion.Windows.Forms.Tools): brushes, popup event data and the
// split / tab containers that the method-editor components call, on top of plain WinForms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Drawing
{
    public enum GradientStyle { None, Vertical, Horizontal, ForwardDiagonal, BackwardDiagonal }

    /// <summary>A solid or two-colour gradient fill.</summary>
    public class BrushInfo
    {
        public BrushInfo(Color color) { BackColor = ForeColor = color; }
        public BrushInfo(GradientStyle style, Color foreColor, Color backColor) { Style = style; ForeColor = foreColor; BackColor = backColor; }
        public GradientStyle Style { get; }
        public Color ForeColor { get; }
        public Color BackColor { get; }

        public void Fill(Graphics g, Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            if (Style == GradientStyle.None)
                using (var brush = new SolidBrush(BackColor)) g.FillRectangle(brush, bounds);
            else
                using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, ForeColor, BackColor,
                    Style == GradientStyle.Vertical ? 90f : Style == GradientStyle.Horizontal ? 0f : Style == GradientStyle.ForwardDiagonal ? 45f : 135f))
                    g.FillRectangle(brush, bounds);
        }
    }
}

namespace Syncfusion.Windows.Forms
{
    public enum PopupCloseType { Done, Canceled, Deactivated }

    public class PopupClosedEventArgs : EventArgs
    {
        public PopupClosedEventArgs(PopupCloseType closeType) { PopupCloseType = closeType; }
        public PopupCloseType PopupCloseType { get; }
    }

    /// <summary>Something that handles mouse input of a cell (handed to hit tests).</summary>
    public interface IMouseController
    {
        string Name { get; }
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>Two panels split at SplitterDistance (Orientation.Vertical: side by side; Horizontal: one above the other).</summary>
    public class SplitContainerAdv : Control, System.ComponentModel.ISupportInitialize
    {
        Orientation m_Orientation = Orientation.Vertical;
        int m_SplitterDistance = 100;
        int m_SplitterWidth = 4;

        public SplitContainerAdv()
        {
            Panel1 = new SplitterPanelAdv();
            Panel2 = new SplitterPanelAdv { Dock = DockStyle.Fill };
            // Docking lays out the last added control first: Panel1 takes its side, Panel2 the rest.
            Controls.Add(Panel2);
            Controls.Add(Panel1);
            Arrange();
        }

        public SplitterPanelAdv Panel1 { get; }
        public SplitterPanelAdv Panel2 { get; }
        public int Panel1MinSize { get; set; }
        public int Panel2MinSize { get; set; }
        public Syncfusion.Drawing.BrushInfo BackgroundColor { get; set; }
        public Syncfusion.Drawing.BrushInfo HotBackgroundColor { get; set; }
        public Color HotExpandLine { get; set; }
        public bool IgnoreThemeBackground { get; set; }
        public Enums.Style Style { get; set; }
        /// <summary>Vertical (a vertical splitter): Panel1 left of Panel2; Horizontal: Panel1 above Panel2.</summary>
        public Orientation Orientation { get => m_Orientation; set { m_Orientation = value; Arrange(); } }
        /// <summary>Width (Vertical) or height (Horizontal) of Panel1.</summary>
        public int SplitterDistance { get => m_SplitterDistance; set { m_SplitterDistance = value; Arrange(); } }
        public int SplitterWidth { get => m_SplitterWidth; set { m_SplitterWidth = value; Arrange(); } }

        void Arrange()
        {
            if (Panel1 == null)
                return;
            bool vertical = m_Orientation == Orientation.Vertical;
            Panel1.Dock = vertical ? DockStyle.Left : DockStyle.Top;
            if (vertical) Panel1.Width = m_SplitterDistance; else Panel1.Height = m_SplitterDistance;
            Panel2.Padding = vertical ? new Padding(m_SplitterWidth, 0, 0, 0) : new Padding(0, m_SplitterWidth, 0, 0);
        }

        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() => Arrange();
    }

    public class SplitterPanelAdv : Panel
    {
        public Syncfusion.Drawing.BrushInfo BackgroundColor { get; set; }
        public bool IgnoreThemeBackground { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackgroundColor == null)
                base.OnPaintBackground(e);
            else
                BackgroundColor.Fill(e.Graphics, ClientRectangle);
        }
    }

    /// <summary>Tabs on a WinForms TabControl; the designer brackets its setup with BeginInit/EndInit.</summary>
    public class TabControlAdv : TabControl, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Frame style as the designer sets it (the WinForms tab control draws its own frame).</summary>
        public BorderStyle BorderStyle { get; set; } = BorderStyle.FixedSingle;
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            PerformLayout();
        }

        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() => PerformLayout();
    }

    public class TabPageAdv : TabPage
    {
        public TabPageAdv() { }
        public TabPageAdv(string text) : base(text) { }
        /// <summary>Image shown on the tab (none here: the tab shows its text).</summary>
        public System.Drawing.Image Image { get; set; }
        public System.Drawing.Size ImageSize { get; set; } = new System.Drawing.Size(16, 16);
        public bool ShowCloseButton { get; set; }
        public bool ThemesEnabled { get; set; }
    }
}

namespace Syncfusion.Windows.Forms.Tools.Enums
{
    public enum Style { Default, Office2007Blue, Office2007Silver, Office2007Black, Metro }
}
