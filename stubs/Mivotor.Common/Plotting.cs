// Stand-in for the maker's common plotting library (Mivotor.Common.Plotting[.Views.Gdi]): a plot is
// something that draws itself into a rectangle; the GDI viewer control shows one and hands mouse
// presses to the plot's event dispatcher. Also the list helper of Mivotor.Common.Utilities.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Mivotor.Common.Plotting
{
    public interface IPlot
    {
        void Draw(Graphics graphics, Rectangle bounds);
        /// <summary>Raised when the plot must be drawn again.</summary>
        event EventHandler Changed;
    }

    /// <summary>Receives the viewer's mouse input.</summary>
    public interface IPlotEventDispatcher
    {
        void MouseDown(MouseEventArgs e);
    }
}

namespace Mivotor.Common.Plotting.Views.Gdi
{
    public class PlotViewer : Control
    {
        IPlot m_Plot;

        public PlotViewer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
        }

        public IPlot Plot
        {
            get => m_Plot;
            set
            {
                if (m_Plot != null) m_Plot.Changed -= OnPlotChanged;
                m_Plot = value;
                if (m_Plot != null) m_Plot.Changed += OnPlotChanged;
                Invalidate();
            }
        }

        public IPlotEventDispatcher EventDispatcher { get; set; }

        void OnPlotChanged(object sender, EventArgs e) => Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            m_Plot?.Draw(e.Graphics, ClientRectangle);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            EventDispatcher?.MouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Plot = null;
            base.Dispose(disposing);
        }
    }
}

namespace Mivotor.Common.Utilities
{
    public static class ListExtensions
    {
        /// <summary>Sorts the list in place; items that compare equal keep their order (List.Sort does not promise that).</summary>
        public static void StableSort<T>(this List<T> list, Comparison<T> comparison)
        {
            var sorted = list.Select((item, index) => new { item, index })
                .OrderBy(x => x.item, Comparer<T>.Create(comparison)).ThenBy(x => x.index)
                .Select(x => x.item).ToList();
            list.Clear();
            list.AddRange(sorted);
        }
    }
}
