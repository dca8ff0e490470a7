/*
 * Builds an editor page for an inlet device that shows either a temperature ramp grid with cryo
 * controls or pressure and flow ramp grids, as chosen by the page type given to the constructor.
 * The constructor stores the device, works out whether it is an inlet, and resolves the
 * constant-flow-mode numbers; temperature pages also get their cryo controls there. Initialize
 * must run afterwards, because the ramp grid needs the page's editor component. It stores the
 * page, subscribes to page-enter and active-changed events, then builds the grid. Those events and
 * the IGcPage setters all go through ActivateDeactivatePage, which enables or disables the grid,
 * the table panel, the editor component and, for inlets, the page.
 */
namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
    using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
    using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
    using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;
    using RampTypes = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid.RampTypes;

    public class InletGradientPage : UserControl, IInitPage, IGcPage
    {
        /// <summary>
        /// Symbol names passed to the device's Child lookup and to GcRampDescription; the dotted
        /// names are used as they stand for the nominal symbols.
        /// </summary>
        internal static class PropertiesInlet
        {
            public const string Flow         = "Flow";
            public const string ConstantFlowMode = "ConstantFlowMode";
            public const string ConstantFlow = "ConstantFlow";
            public const string FlowNominal  = "Flow.Nominal";

            public const string PulseEnable   = "PulseEnable";
            public const string PulsePressure = "PulsePressure";
            public const string PulseTime     = "PulseTime";

            public const string Pressure        = "Pressure";
            public const string PressureNominal = "Pressure.Nominal";

            public const string TempCtrl           = "TempCtrl";
            public const string Temperature        = "Temperature";
            public const string TemperatureNominal = "Temperature.Nominal";

            public const string Type = "Type";
            public static string Cryo = "Cryo";
            internal static class PressureProperties
            {
                public const string Nominal = "Nominal";
            }
        }

        /// <summary>
        /// Legal-value names of the ConstantFlowMode symbol, which InitializeConstantFlowModes
        /// turns into numbers.
        /// </summary>
        public struct NameConstantFlowMode
        {
            public const string Off = "Off";
            public const string On = "On";
        }

        /// <summary>
        /// Chooses what Initialize builds: Temperature gives a temperature ramp, and the
        /// constructor adds cryo controls; PressureFlow gives pressure and/or flow ramps depending
        /// on the EFC inlet type.
        /// </summary>
        public enum TypeGradientPage
        {
            Temperature,
            PressureFlow
        }

        private IEditorComponent                     m_EditorComp;
        private GcRampComponent                      m_GcGradientComponent;
        private readonly TypeGradientPage            m_GradientPageType;
        /// <summary>
        /// Nullable because the legal-value lookup for On or Off may yield no number.
        /// </summary>
        private double?                              m_ConstantFlowModeOn;
        private double?                              m_ConstantFlowModeOff;
        private readonly IDevice                     m_Device;
        private IPage                                m_Page;
        /// <summary>
        /// True only when a device was given and it has a Type child; only then does
        /// ActivateDeactivatePage also toggle m_Page.Enabled.
        /// </summary>
        private readonly bool                        m_IsInlet;

        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel m_GeneralSettingsFlowLayoutPanel;
        private TableLayoutPanel m_TableLayoutPanel;

        public TypeGradientPage GradientPageType
        {
            get
            {
                return m_GradientPageType;
            }
        }

        /// <summary>
        /// Builds only the layout; the device stays null and the page type keeps its default value,
        /// Temperature.
        /// </summary>
        public InletGradientPage()
        {
            InitializeComponent();
        }

        public InletGradientPage(IDevice inletDevice, TypeGradientPage pageGradientType) 
        {
            InitializeComponent();

            m_Device                     = inletDevice;

            m_GradientPageType           = pageGradientType;
            
            // The null test comes first, so a missing device gives false instead of calling Child
            // on null.
            m_IsInlet = (inletDevice != null) && (inletDevice.Child(PropertiesInlet.Type) != null);

            InitializeConstantFlowModes();

            // The cryo controls need only the device, so they are built now; the ramp grid waits
            // for Initialize, which supplies the page component.
            if (pageGradientType == TypeGradientPage.Temperature)
            {
                CreateControls();
            }
        }

        private void CreateControls()
        {
            // Uses the literal name "Cryo", which matches PropertiesInlet.Cryo, the symbol tested
            // further down before anything is shown.
            var cryo = AdvancedControlFactory.CreateControlledPropertyControl(m_Device, "Cryo", Properties.InletLabels.CryoEnable);

            if (cryo != null)
            {
                // Turning off ThreeState makes the cryo switch a plain on/off check box.
                cryo.ThreeState = false;
            }

            var cryoTimeout   = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, "CryoTimeout", Properties.InletLabels.CryoTimeout);
            var cryoThreshold = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, "CryoThreshold", Properties.InletLabels.CryoThreshold);

            // The numeric fields become dependents of the cryo control only when the cryo control
            // and the threshold control were both created.
            if (cryo != null && cryoThreshold != null)
            {
                cryo.AddControl(cryoTimeout);
                cryo.AddControl(cryoThreshold);
            }

            // The three controls appear only when the device has a Cryo symbol and its control
            // exists; otherwise the general settings panel stays empty.
            if (m_Device.Child(PropertiesInlet.Cryo) != null && cryo != null )
            {
                m_GeneralSettingsFlowLayoutPanel.Controls.Add(cryo);
                m_GeneralSettingsFlowLayoutPanel.Controls.Add(cryoTimeout);
                m_GeneralSettingsFlowLayoutPanel.Controls.Add(cryoThreshold);
                AdvancedControlsLayoutManager aclm = new AdvancedControlsLayoutManager();
                // Runs after all three controls are added, so their labels line up with each
                // other.
                aclm.AlignControlsAccordingToLabels(m_GeneralSettingsFlowLayoutPanel);
            }
        }

        private void CreateControlsDuringInitializeTemperature()
        {
            var gradientDescriptions = new List<GcRampDescription>();

            var tempCtrl        = m_Device.Child(PropertiesInlet.TempCtrl);
            var temperatureNom  = m_Device.Child(PropertiesInlet.TemperatureNominal);

            // Both the controller and the nominal symbol must exist; if either is missing, no grid
            // is built and the page shows only the general settings.
            if (tempCtrl != null && temperatureNom != null)
            {
                var tempDescription = new GcRampDescription(m_Device, PropertiesInlet.Temperature, PropertiesInlet.TempCtrl, PropertiesInlet.TemperatureNominal)
                                      {
                                          ControllerPropertyOffValue = 0,
                                          ControllerPropertyOnValue = 1,
                                      };

                // Temperature is the only ramp here that offers a Disabled mode.
                tempDescription.AddSupportedRampMode(RampTypes.Disabled, Properties.InletLabels.Off);
                tempDescription.AddSupportedRampMode(RampTypes.UseCurrentSettings, Properties.InletLabels.UseCurrentSettings);
                tempDescription.AddSupportedRampMode(RampTypes.Ramped, Properties.InletLabels.RampedTemperature);
                tempDescription.AddSupportedRampMode(RampTypes.Constant, Properties.InletLabels.ConstantTemperature);

                tempDescription.DefaultWizardRampType = RampTypes.Constant;
                gradientDescriptions.Add(tempDescription);
            }

            if (gradientDescriptions.Count > 0)
            {
                m_GcGradientComponent = new GcRampComponent { Dock = DockStyle.Fill };

                // m_Page must already be set; Initialize assigns it before calling this method.
                m_GcGradientComponent.Initialize(m_Page.Component, gradientDescriptions);

                // Row 2 of the table, below the general settings panel, which sits in row 1.
                m_TableLayoutPanel.Controls.Add(m_GcGradientComponent, 0,2);
            }
        }

        private void CreateControlsDuringInitialize()
        {
            var gradientDescriptions = new List<GcRampDescription>();

            var pressureNom  = m_Device.Child(PropertiesInlet.PressureNominal);
            var flowNom      = m_Device.Child(PropertiesInlet.FlowNominal);

            // The EFC type picks the grids. Type3 gives a flow ramp if Flow.Nominal exists. Type4
            // gives a pressure ramp plus a flow row if Pressure.Nominal exists. Any other type
            // gives no grid.
            var efcInletType = MasterInletPage.GetEfcType(m_Device);
            
            if (efcInletType == MasterInletPage.TypeEfcInlet.Type3)
            {
                if (flowNom != null)
                {
                    var flowDescription = new GcRampDescription(m_Device, PropertiesInlet.Flow, "there_is_no_symbol_defined", PropertiesInlet.FlowNominal);

                    flowDescription.AddSupportedRampMode(RampTypes.UseCurrentSettings, Properties.InletLabels.UseCurrentSettings);
                    flowDescription.AddSupportedRampMode(RampTypes.Ramped, Properties.InletLabels.RampedFlow);
                    flowDescription.AddSupportedRampMode(RampTypes.Constant, Properties.InletLabels.ModeConstantFlow);

                    flowDescription.DefaultWizardRampType = RampTypes.Constant;

                    gradientDescriptions.Add(flowDescription);
                }
            }
            else
            {
                if (efcInletType == MasterInletPage.TypeEfcInlet.Type4)
                {
                    if (pressureNom != null)
                    {
                        var pressureDescription = new GcRampDescription(m_Device,
                                                                        PropertiesInlet.Pressure,
                                                                        "there_is_no_symbol_defined",
                                                                        PropertiesInlet.PressureNominal);

                        pressureDescription.AddSupportedRampMode(RampTypes.UseCurrentSettings, Properties.InletLabels.UseCurrentSettings);
                        pressureDescription.AddSupportedRampMode(RampTypes.Ramped, Properties.InletLabels.RampedPressure);
                        pressureDescription.AddSupportedRampMode(RampTypes.Constant, Properties.InletLabels.ConstantPressure);

                        pressureDescription.DefaultWizardRampType = RampTypes.Constant;

                        gradientDescriptions.Add(pressureDescription);

                        // Added together with the pressure ramp whenever Pressure.Nominal exists;
                        // Flow.Nominal itself is not checked in this branch.
                        var flowDescription = new GcRampDescription(m_Device,
                                                                    PropertiesInlet.Flow,
                                                                    "there_is_no_symbol_defined",
                                                                    PropertiesInlet.FlowNominal);

                        // Under Type4, flow offers only the Constant mode and sets no default
                        // wizard ramp type.
                        flowDescription.AddSupportedRampMode(RampTypes.Constant, Properties.InletLabels.ModeConstantFlow);

                        gradientDescriptions.Add(flowDescription);
                    }
                }
            }
            if (gradientDescriptions.Count > 0)
            {
                m_GcGradientComponent = new GcRampComponent{Dock = DockStyle.Fill};

                m_GcGradientComponent.Initialize(m_Page.Component, gradientDescriptions);

                m_TableLayoutPanel.Controls.Add(m_GcGradientComponent, 0, 2);
            }
        }
        #region Public Memebers
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // The help topic is set only when the page supports help.
            if (page as IPageHelpSupport is IPageHelpSupport documentationSupport)
            {
                documentationSupport.TopicId = Mivotor.Chromeleon.Help.HelpTopicId.PID_inlet_f;
            }

            // Page and component are stored before the grid is built, because both builders read
            // m_Page.Component; each call to this method subscribes the handlers again.
            m_Page = page;
            m_EditorComp = page.Component;
            //register for the page enter event
            m_EditorComp.PageEnterEvent += PageEnterEvent;
            m_Page.Component.IsActiveChanged += OnComponentIsActiveChanged;

            if (m_GradientPageType == TypeGradientPage.Temperature)
            {
                CreateControlsDuringInitializeTemperature();
                // Returning here keeps temperature pages from also building pressure and flow
                // grids.
                return;
            }

            CreateControlsDuringInitialize();
        }

        #endregion

        #region Events

        /// <summary>
        /// This method handles the page enter event.
        /// </summary>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Entering the page always activates it, whatever m_Page.Enabled currently is.
            ActivateDeactivatePage(true);
        }

        private void OnComponentIsActiveChanged(object sender, ActiveChangedEventArgs e)
        {
            // Follows the page's own Enabled state rather than anything in the event arguments.
            ActivateDeactivatePage(m_Page.Enabled);
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Asks for the numeric values of the "On" and "Off" legal values of ConstantFlowMode; this
        /// runs in the constructor, before Initialize.
        /// </summary>
        private void InitializeConstantFlowModes()
        {
            m_ConstantFlowModeOn   = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameConstantFlowMode.On, m_Device, PropertiesInlet.ConstantFlowMode);
            m_ConstantFlowModeOff  = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(NameConstantFlowMode.Off, m_Device, PropertiesInlet.ConstantFlowMode);
        }

        /// <summary>
        /// Each target is null-checked, so this can run before Initialize. Then only the table
        /// panel exists, since InitializeComponent creates it.
        /// </summary>
        private void ActivateDeactivatePage(bool state)
        {
            if (m_GcGradientComponent != null)
            {
                m_GcGradientComponent.Activate(state);
            }

            if (m_TableLayoutPanel != null)
            {
                m_TableLayoutPanel.Enabled = state;
            }

            // Only inlet devices have the whole page toggled; the editor component is toggled for
            // every device.
            if (m_IsInlet && (m_Page != null))
            {
                m_Page.Enabled = state;
            }

            if (m_EditorComp != null)
            {
                m_EditorComp.Enabled = state;
            }
        }
        #endregion Private Function

        #region IGcPage Members

        public string DeviceName
        {
            get
            {
                // With no device, the name is empty instead of the formatted text.
                if (m_Device == null)
                {
                    return string.Empty;
                }

                // Puts the device name into the localized resource pattern
                // FluidicSetupCarrierExtension, using the current culture.
                return string.Format(CultureInfo.CurrentCulture,
                                     Resources.FluidicSetupCarrierExtension,
                                     m_Device.Name);
            }
        }

        public int? GcSide 
        {
            get 
            {
                // The side attribute is read from the device by GcPageHelper, so it is looked up
                // again on each get.
                return GcPageHelper.GetGcSideAttributeValue(m_Device);
            }
        }

        public bool ShowPageInWizard
        {
            set
            {
                // Besides the usual toggling, this sets the page's Enabled and Visible for any
                // device, not only inlets.
                ActivateDeactivatePage(value);

                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }
            }
        }

        public IDevice Device 
        { 
            get 
            { 
                return m_Device;
            } 
        }

        public bool PageEnabled
        {
            set
            {
                // Unlike ShowPageInWizard, this leaves visibility alone and changes the page's
                // Enabled state only for inlets.
                ActivateDeactivatePage(value);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the ramp component and added controls
            // are children of the panels.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the page from resources. The general settings panel goes into column 0, row 1
        /// of the table, leaving row 2 for the ramp grid added later.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InletGradientPage));
            this.m_GeneralSettingsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GeneralSettingsFlowLayoutPanel
            // 
            resources.ApplyResources(this.m_GeneralSettingsFlowLayoutPanel, "m_GeneralSettingsFlowLayoutPanel");
            this.m_GeneralSettingsFlowLayoutPanel.Name = "m_GeneralSettingsFlowLayoutPanel";
            // 
            // m_TableLayoutPanel
            // 
            resources.ApplyResources(this.m_TableLayoutPanel, "m_TableLayoutPanel");
            this.m_TableLayoutPanel.Controls.Add(this.m_GeneralSettingsFlowLayoutPanel, 0, 1);
            this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            // 
            // InletGradientPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TableLayoutPanel);
            this.Name = "InletGradientPage";
            this.m_TableLayoutPanel.ResumeLayout(false);
            this.m_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
