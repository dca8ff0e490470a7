/*
 * A user control that shows a gradient plot beneath a caption label and can be drawn as selected.
 * Selecting it changes the background colour, switches the caption to a bold font and makes
 * OnPaint draw a blue border. Mouse presses on the control itself, on the caption label and on the
 * plot model all lead to the single OnComponentMouseDown event, so a container can tell which plot
 * was clicked. InitPlot has to be called to give the plot control its model.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    /// <summary>
    /// Represents a selectable gradient plot. <see cref="SelectableGradientControl"/> for usage.
    /// </summary>
    public class SelectableGradientPlot : UserControl
    {
        bool m_IsSelected;
        Pen m_BorderPen;

        IGradientPlot m_PlotModel;

        Font m_CaptionFont;
        Font m_BoldCaptionFont;

        public SelectableGradientPlot()
        {
            // Repaints on every resize so the selection border follows the new size.
            ResizeRedraw = true;
            m_BorderPen = new Pen(Color.Blue);
            InitializeComponent();
            // Reduce flickering
            m_CaptionFont = m_LabelPlotName.Font;
            // The bold font is built from the label's own font and owned by this control, which is
            // why Dispose releases it; the regular font stays the label's.
            m_BoldCaptionFont = new Font(m_CaptionFont, FontStyle.Bold);
            // Replaces the designer's ControlLight, so a new plot, which starts unselected, shows
            // the unselected colour.
            BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Determines if this instance of <see cref="SelectableGradientPlot"/> is highlighted.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                // Only a real change restyles and repaints the control.
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    BackColor = (m_IsSelected) ? SystemColors.ControlLight : SystemColors.Control;
                    m_LabelPlotName.Font = (IsSelected) ? m_BoldCaptionFont : m_CaptionFont;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets /sets the caption of the plot preview (does not effect the plot itself)
        /// </summary>
        [Localizable(true)]
        public string Caption
        {
            get { return m_LabelPlotName.Text; }
            set { m_LabelPlotName.Text = value; }
        }

        /// <summary>
        /// Fires when a mouse button is pressed on the component.
        /// </summary>
        public event EventHandler OnComponentMouseDown;

        /// <summary>
        /// See base class documentation.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IsSelected)
            {
                // The frame is 2 pixels smaller than the client area so its right and bottom edges
                // stay visible: a 100 by 50 control gets a 98 by 48 frame from the origin.
                Size size = new Size(ClientRectangle.Width - 2, ClientRectangle.Height - 2);
                Rectangle rect = new Rectangle(ClientRectangle.Location, size);
                e.Graphics.DrawRectangle(m_BorderPen, rect);
            }
        }

        /// <summary>
        /// Initializes the plot with the model.
        /// </summary>
        public void InitPlot(IGradientPlot plotModel)
        {
            m_PlotModel = plotModel;
            m_PlotControl.CreatePlot(m_PlotModel);
            // Clicks on the plot reach this control through the model's OnMouseDown event; the
            // designer code wires no mouse handler on the plot control itself.
            m_PlotModel.OnMouseDown += OnPlotModelMouseDown;
        }

        void RaiseComponentMouseDown()
        {
            var del = OnComponentMouseDown; // Thread-Safe
            if (del != null)
            {
                del(this, EventArgs.Empty);
            }
        }

        void OnPlotModelMouseDown(object sender, EventArgs e)
        {
            RaiseComponentMouseDown();
        }

        private void OnLabelPlotNameMouseDown(object sender, MouseEventArgs e)
        {
            RaiseComponentMouseDown();
        }

        private void OnGradientPreviewPlotMouseDown(object sender, MouseEventArgs e)
        {
            RaiseComponentMouseDown();
        }

        /// <summary>
        /// Prevent wrong background refresh
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // Only the bold font is disposed here, since the regular font belongs to the
                // label.
                if (m_BoldCaptionFont != null)
                    m_BoldCaptionFont.Dispose();

            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private PlotControl m_PlotControl;
        private Label m_LabelPlotName;

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectableGradientPlot));
            this.m_PlotControl = new PlotControl();
            this.m_LabelPlotName = new Label();
            this.SuspendLayout();
            // 
            // m_PlotControl
            // 
            resources.ApplyResources(this.m_PlotControl, "m_PlotControl");
            this.m_PlotControl.BackColor = Color.Transparent;
            this.m_PlotControl.Name = "m_PlotControl";
            // 
            // m_LabelPlotName
            // 
            resources.ApplyResources(this.m_LabelPlotName, "m_LabelPlotName");
            this.m_LabelPlotName.Name = "m_LabelPlotName";
            this.m_LabelPlotName.MouseDown += new MouseEventHandler(this.OnLabelPlotNameMouseDown);
            // 
            // SelectableGradientPlot
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = SystemColors.ControlLight;
            this.Controls.Add(this.m_LabelPlotName);
            this.Controls.Add(this.m_PlotControl);
            this.Name = "SelectableGradientPlot";
            resources.ApplyResources(this, "$this");
            this.MouseDown += new MouseEventHandler(this.OnGradientPreviewPlotMouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
