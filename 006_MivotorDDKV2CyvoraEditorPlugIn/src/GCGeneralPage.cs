using System.Windows.Forms;
using Mivotor.Chromeleon.Help;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
using GcRampGrid = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    public partial class GCGeneralPage : UserControl, IInitPage, IGcPage
    {
        /// <summary>
        /// Property names as the device exposes them; they are looked up by these exact strings, so
        /// renaming one breaks its control.
        /// </summary>
        internal static class PropertiesGeGeneral
        {
            public const string StabilizationTime = "StabilizationTime";
            public const string TemperatureNominal = "Temperature.Nominal";
            public const string Temperature = "Temperature";
            public const string Cryo = "Cryo";
            public const string CryoThreshold = "CryoThreshold";
            public const string CryoTimeout = "CryoTimeout";
        }

        #region ////////////////// Member variables /////////////////////////////
        private IEditorComponent m_EditorComponent;
        private readonly IDevice m_Device;
        IPage m_Page;
        #endregion ////////////////// Member variables /////////////////////////////

        #region //////////////////////// constructors ///////////////////////////

        /// <summary>
        /// Initializes a new instance of <see cref="GCGeneralPage"/>.
        /// </summary>
        public GCGeneralPage()
        {
            // Designer-only path: no device controls are built and m_Device stays null.
            InitializeComponent();
        }
        
        /// <summary>
        /// Initializes a new instance of <see cref="GCGeneralPage"/>.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> for which this page is used.</param>
        public GCGeneralPage(IDevice device)
        {
            InitializeComponent();
            m_Device = device;
            CreateControls();
        }
        #endregion //////////////////////// constructors ///////////////////////////

        /// <summary>
        /// Creates the controls.
        /// </summary>
        private void CreateControls()
        {
            var stabilizationTimeControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, PropertiesGeGeneral.StabilizationTime, Properties.Resources.StabilizationTime);
            m_GeneralSettingsFlowLayoutPanel.Controls.Add(stabilizationTimeControl);
            var cryoControl = AdvancedControlFactory.CreateControlledPropertyControl(m_Device, PropertiesGeGeneral.Cryo, Properties.Resources.CryoEnable);
            if (cryoControl != null)
            {
                // Keeps the cryo switch to plain on and off, with no indeterminate state.
                cryoControl.ThreeState = false;
                m_GeneralSettingsFlowLayoutPanel.Controls.Add(cryoControl);
            }

            var cryoTimeoutControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, PropertiesGeGeneral.CryoTimeout, Properties.Resources.CryoTimeout);
            var thresholdControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, PropertiesGeGeneral.CryoThreshold, Properties.Resources.CryoThreshold);

            // The timeout and threshold controls are added only when the threshold control was created,
            // and registered with the cryo switch only when that switch exists as well.
            if (thresholdControl != null)
            {
                m_GeneralSettingsFlowLayoutPanel.Controls.Add(cryoTimeoutControl);
                if (cryoControl != null) cryoControl.AddControl(cryoTimeoutControl);

                m_GeneralSettingsFlowLayoutPanel.Controls.Add(thresholdControl);
                if (cryoControl != null) cryoControl.AddControl(thresholdControl);
            }

            AdvancedControlsLayoutManager alm = new AdvancedControlsLayoutManager();

            // Runs after every settings control is in the flow panel, because only the controls
            // present at this point get aligned.
            alm.AlignControlsAccordingToLabels(m_GeneralSettingsFlowLayoutPanel);

            // The ramp grid edits the Temperature program and reads the set point from
            // Temperature.Nominal.
            GcRampGrid.GcRampDescription gcRampDescription = new GcRampGrid.GcRampDescription(m_Device, PropertiesGeGeneral.Temperature, string.Empty, PropertiesGeGeneral.TemperatureNominal);
            // These values stand for off and on in the temperature controller property.
            gcRampDescription.ControllerPropertyOffValue = 0;
            gcRampDescription.ControllerPropertyOnValue = 1;
            gcRampDescription.AddSupportedRampMode(GcRampGrid.RampTypes.UseCurrentSettings, Properties.Resources.UseCurrentSettings);
            gcRampDescription.AddSupportedRampMode(GcRampGrid.RampTypes.Ramped, Properties.Resources.RampedTemperature);
            gcRampDescription.AddSupportedRampMode(GcRampGrid.RampTypes.Constant, Properties.Resources.ConstantTemperature);
            // A new method made in the wizard starts with a constant oven temperature.
            gcRampDescription.DefaultWizardRampType = GcRampGrid.RampTypes.Constant;
            GcOvenPage gcOvenPage = new GcOvenPage(m_Device, gcRampDescription);

            gcOvenPage.Dock = DockStyle.Fill;
            // Row 1 of the table, below the general settings panel in row 0.
            m_TableLayoutPanel.Controls.Add(gcOvenPage, 0, 1);
        }

        #region ///////////////////////// public methods ////////////////////////

        /// <summary>
        /// Initializes this page.
        /// </summary>
        /// <param name="page">Instance of <see cref="IPage"/></param>
        /// <param name="editMethod">Instance of <see cref="IEditMethod"/></param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Store the editor component.
            m_EditorComponent = page.Component;
            // Kept for ShowPageInWizard and PageEnabled, which switch the page and its component.
            m_Page = page;

           (page as IPageHelpSupport).TopicId = (HelpTopicId)34600100;
        }

        #endregion ///////////////////////// public methods ////////////////////////

        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string DeviceName
        {
            // Empty when the page was built without a device.
            get { return m_Device == null ? string.Empty : m_Device.Name; }
        }

        /// <summary>
        /// Gets the <see cref="GcOvenProperties.GcSideProperty"/> attribute value.
        /// </summary>
        public int? GcSide
        {
            get
            {
                return GcPageHelper.GetGcSideAttributeValue(m_Device);
            }
        }

        /// <summary>
        /// Sets the value whether pages should be shown the wizard or not.
        /// </summary>
        public bool ShowPageInWizard
        {
            // Both null checks let this be set before Initialize; hiding the page also disables it
            // and its component.
            set
            {
                if (m_EditorComponent != null)
                    m_EditorComponent.Enabled = value;

                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;  
                }
            }
        }

        /// <summary>
        /// Gets the value of <see cref="IDevice"/>.
        /// </summary>
        public IDevice Device { get { return m_Device; } }

        /// <summary>
        /// Enable or disable page and its components. It enables or disables the component that the page belongs to and the page itself. T
        /// This is required for the pages that are inside the drag and drop component ,so that the component shows disabled when the component is not added and similarly for enabled.
        /// </summary>
        public bool PageEnabled
        {
            // Changes only Enabled and leaves visibility as it is; set it only after Initialize
            // has stored the page and component.
            set
            {
                m_EditorComponent.Enabled = value;
                m_Page.Enabled = value;
            }
        }
    }
}
