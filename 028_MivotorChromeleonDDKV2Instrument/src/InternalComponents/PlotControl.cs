/*
 * A user control that shows one IPlotModel in a PlotViewer. The viewer is created on the first
 * CreatePlot call and fills the control. Every CreatePlot first detaches the viewer's event
 * dispatcher and context menu and disposes the previous model if it is IDisposable, then wires in
 * the new model. Disposing the control runs the same cleanup, and in design mode a hint is shown
 * instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using Mivotor.Common.Plotting.Views.Gdi;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    public class PlotControl : UserControl
    {
        private PlotViewer m_PlotView;
        private IPlotModel m_PlotModel;
        private System.ComponentModel.IContainer components;

        public PlotControl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignModeHelper.IsDesignMode(this))
            {
                DesignModeHelper.ShowDesignModeHint(this, "Call CreatePlot() to apply a plot model to the plot viewer.");
            }
        }
        /// <summary>
        /// Throws on null; the previously shown model is disposed before the new one is stored, so
        /// callers should not reuse it after replacing it.
        /// </summary>
        public void CreatePlot(IPlotModel plotModel)
        {
            if (plotModel == null)
                throw new ArgumentNullException("plotModel");

            DisposePlotModel();

            m_PlotModel = plotModel;

            if (m_PlotView == null)
            {
                CreatePlotView();
            }

            m_PlotView.Plot = plotModel.PlotModel;

            // A null dispatcher leaves the viewer's dispatcher as the cleared value set by
            // DisposePlotModel.
            if (plotModel.EventDispatcher != null)
            {
                m_PlotView.EventDispatcher = plotModel.EventDispatcher;
            }

            // The model's context menu is attached only when it has zoom controllers; otherwise
            // the viewer stays without a menu.
            if (plotModel.ContextMenu != null && plotModel.HasZoomControllers)
            {
                m_PlotView.ContextMenuStrip = plotModel.ContextMenu;
            }
        }

        /// <summary>
        /// Applies the "m_PlotView" resources from PlotControl's resource set first, so the name
        /// and fill docking set afterwards win.
        /// </summary>
        private void CreatePlotView()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlotControl));
            this.m_PlotView = new PlotViewer();
            resources.ApplyResources(this.m_PlotView, "m_PlotView");

            this.m_PlotView.Name = "PlotView";

            this.m_PlotView.Dock = DockStyle.Fill;
            Controls.Add(this.m_PlotView);
        }

        /// <summary>
        /// Clears the viewer's references to the old model's dispatcher and menu before disposing
        /// the model.
        /// </summary>
        private void DisposePlotModel()
        {
            if (this.m_PlotView != null)
            {
                m_PlotView.EventDispatcher = null;
                m_PlotView.ContextMenuStrip = null;
            }

            if (m_PlotModel != null && m_PlotModel is IDisposable)
            {
                (m_PlotModel as IDisposable).Dispose();
            }
        }

        /// <summary>
        /// Disposes designer components and the current plot model before the base control disposes
        /// its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                DisposePlotModel();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlotControl));
            this.SuspendLayout();
            // 
            // PlotControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PlotControl";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
