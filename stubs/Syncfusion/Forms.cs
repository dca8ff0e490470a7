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
    /// <summary>Two panels side by side (Orientation.Vertical: one above the other), split at SplitterDistance.</summary>
    public class SplitContainerAdv : Control, System.ComponentModel.ISupportInitialize
    {
        Orientation m_Orientation = Orientation.Horizontal;
        int m_SplitterDistance = 100;
        int m_SplitterWidth = 4;

        public SplitContainerAdv()
        {
            Panel1 = new SplitterPanelAdv();
            Panel2 = new SplitterPanelAdv();
            Controls.Add(Panel1);
            Controls.Add(Panel2);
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
        /// <summary>Horizontal: Panel1 left of Panel2; Vertical: Panel1 above Panel2.</summary>
        public Orientation Orientation { get => m_Orientation; set { m_Orientation = value; PerformLayout(); } }
        public int SplitterDistance { get => m_SplitterDistance; set { m_SplitterDistance = value; PerformLayout(); } }
        public int SplitterWidth { get => m_SplitterWidth; set { m_SplitterWidth = value; PerformLayout(); } }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (Panel1 == null)
                return;
            Rectangle area = ClientRectangle;
            if (m_Orientation == Orientation.Horizontal)
            {
                Panel1.Bounds = new Rectangle(area.X, area.Y, m_SplitterDistance, area.Height);
                Panel2.Bounds = new Rectangle(area.X + m_SplitterDistance + m_SplitterWidth, area.Y, Math.Max(0, area.Width - m_SplitterDistance - m_SplitterWidth), area.Height);
            }
            else
            {
                Panel1.Bounds = new Rectangle(area.X, area.Y, area.Width, m_SplitterDistance);
                Panel2.Bounds = new Rectangle(area.X, area.Y + m_SplitterDistance + m_SplitterWidth, area.Width, Math.Max(0, area.Height - m_SplitterDistance - m_SplitterWidth));
            }
        }

        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() => PerformLayout();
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

    public class TabControlAdv : TabControl { }
    public class TabPageAdv : TabPage { public TabPageAdv() { } public TabPageAdv(string text) : base(text) { } }
}

namespace Syncfusion.Windows.Forms.Tools.Enums
{
    public enum Style { Default, Office2007Blue, Office2007Silver, Office2007Black, Metro }
}
