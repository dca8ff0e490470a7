/*
 * Shows two gradient plots, one for the analytical pump and one for the inverse-gradient pump,
 * above a two-tab control that holds a grid for each, all working on one IInverseGradient model.
 * Initialize must follow the constructor that takes the model, since it looks up both pumps'
 * descriptions from the model's devices and then builds the plots and grids from them. A single
 * flag tracks which side is selected; clicking a plot or switching tabs sets it, and its setter
 * keeps plot highlighting, tab selection and the active grid in step. In Modify mode the page
 * fails validation while the model reports an error.
 */
namespace Brimerel.DDK.V2.InverseGradient.EditorPlugIn
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents;
    using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

    using Mivotor.Chromeleon.Help;

    using Brimerel.DDK.V2.InverseGradient.EditorPlugIn.Properties;

    public partial class DualGradientPage : UserControl, IInitPage
    {
        public DualGradientPage()
        {
            this.InitializeComponent();
        }

        public DualGradientPage(IInverseGradient inverseGradientModel)
        {
            // The model is stored before InitializeComponent, and Initialize reads it later; the
            // parameterless constructor leaves it null.
            this.m_InverseGradientModel = inverseGradientModel;
            this.InitializeComponent();
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Page and edit method must be stored first, because GetPumpDescription reads the
            // page's component and InitPlots reads the edit method.
            this.m_Page = page;
            this.m_EditMethod = editMethod;
            (page as IPageHelpSupport).TopicId = HelpTopics.InstrumentInverseGradient;
            this.m_AnalyticalPumpDescription = GetPumpDescription(this.m_InverseGradientModel.AnalyticalPump);
            this.m_ReconditioningPumpDescription = GetPumpDescription(this.m_InverseGradientModel.InverseGradientPump);

            this.InitPlots();
            this.InitGrids();

            // Applies the starting selection, which is the analytical side because the flag starts
            // true: analytical plot highlighted and tab 0 shown.
            this.UpdateSelection();

            if (editMethod.Mode == EditMode.Modify)
            {
                // The view should not allow an invalid input
                this.m_Page.Component.PageValidationEvent += this.OnPageValidation;
            }
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // The minimum scroll area is scaled by the same factor as the controls, so scrolling
            // still covers the grown layout; for example a factor of 1.25 turns a width of 400
            // into 500.
            this.AutoScrollMinSize = new System.Drawing.Size(
                (int)(factor.Width * this.AutoScrollMinSize.Width),
                (int)(factor.Height * this.AutoScrollMinSize.Height));
        }

        private void InitPlots()
        {
            var plot = this.m_EditMethod.MethodVisualization.CreatePumpGradientPlot(this.m_AnalyticalPumpDescription);
            this.m_AnalyticalPlot.InitPlot(plot);
            // The pump's device name is appended to the existing caption, so a caption "Gradient"
            // for a pump named "Pump1" becomes "Gradient (Pump1)".
            this.m_AnalyticalPlot.Caption += string.Format(" ({0})", this.m_AnalyticalPumpDescription.DeviceSymbol.Name);

            plot = this.m_EditMethod.MethodVisualization.CreatePumpGradientPlot(this.m_ReconditioningPumpDescription);
            this.m_InverseGradientPlot.InitPlot(plot);
            this.m_InverseGradientPlot.Caption += string.Format(" ({0})", this.m_ReconditioningPumpDescription.DeviceSymbol.Name);

            this.m_AnalyticalPlot.OnComponentMouseDown += this.OnAnalyticalGradientPlotMouseDown;
            this.m_InverseGradientPlot.OnComponentMouseDown += this.OnReconditioningGradientPlotMouseDown;
        }

        private void InitGrids()
        {
            this.m_AnalyticalGradientGrid.Init(this.m_Page.Component, this.m_InverseGradientModel, this.m_AnalyticalPumpDescription, true);
            // Only the analytical grid is editable and creates a default gradient; the
            // inverse-gradient grid is shown read-only.
            this.m_AnalyticalGradientGrid.IsReadOnly = false;

            this.m_InverseGradientGrid.Init(this.m_Page.Component, this.m_InverseGradientModel, this.m_ReconditioningPumpDescription, false);
            this.m_InverseGradientGrid.IsReadOnly = true;
        }

        private bool IsAnalyticalPlotSelected
        {
            get
            {
                return this.m_IsAnalyticalPlotSelected;
            }

            set
            {
                // The equality check also stops re-entry: UpdateSelection sets the tab index, and
                // if that raises SelectedIndexChanged the handler assigns the same value, so
                // nothing runs twice.
                if (this.m_IsAnalyticalPlotSelected != value)
                {
                    this.m_IsAnalyticalPlotSelected = value;
                    this.UpdateSelection();
                    this.GetCurrentGrid().OnActivatePane();
                    
                }
            }
        }

        private void OnPageValidation(object sender, PageValidationArgs e)
        {
            // Any non-null Error text blocks leaving the page, with the text inserted into a
            // resource message.
            if (this.m_InverseGradientModel.Error != null)
            {
                string messageString = string.Format(Resources.InverseGradientErrorMessage, this.m_InverseGradientModel.Error);
                e.Fail(messageString);
            }
        }

        private void OnReconditioningGradientPlotMouseDown(object sender, EventArgs e)
        {
            this.IsAnalyticalPlotSelected = false;
        }

        private void OnAnalyticalGradientPlotMouseDown(object sender, EventArgs e)
        {
            this.IsAnalyticalPlotSelected = true;
        }

        private void OnGradientGridsSelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab 0 holds the analytical grid, so index 0 selects the analytical side and any
            // other index the inverse-gradient side.
            this.IsAnalyticalPlotSelected = (this.m_GradientGrids.SelectedIndex == 0);
        }

        private void UpdateSelection()
        {
            this.m_AnalyticalPlot.IsSelected = this.IsAnalyticalPlotSelected;
            this.m_InverseGradientPlot.IsSelected = !this.IsAnalyticalPlotSelected;
            this.m_GradientGrids.SelectedIndex = this.IsAnalyticalPlotSelected ? 0 : 1;
        }

        private DualGradientGrid GetCurrentGrid()
        {
            return this.IsAnalyticalPlotSelected
                ? this.m_AnalyticalGradientGrid
                : this.m_InverseGradientGrid;
        }

        private IPumpDescription GetPumpDescription(IDevice pumpDevice)
        {
            // Matches a pump by its device symbol against the model's device; yields null when no
            // pump in the subsystem has that symbol.
            return
                this.m_Page.Component.SystemComponent.PumpSubsystem.Pumps.FirstOrDefault(
                    pump => pump.DeviceSymbol == pumpDevice);
        }

        private IInverseGradient m_InverseGradientModel;
        private IPage m_Page;
        private IEditMethod m_EditMethod;
        private IPumpDescription m_AnalyticalPumpDescription;
        private IPumpDescription m_ReconditioningPumpDescription;
        private bool m_IsAnalyticalPlotSelected = true;
    }
}
