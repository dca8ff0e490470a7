using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    public partial class ColumnPage : UserControl, IInitPage, IGcPage, ISupportGcSubPages, ISupportIMEPageDefaults
    {
        #region Fields and Properties

        private IEditorComponent m_EditorComp;
        private readonly Trace1300PlugIn m_BrimerelGCPlugIn;
        private GcRampComponent m_GcGradientComponent;
        private readonly List<IGcPage> m_SubPages;
        private const string m_FlowCtrlPropName = "FlowCtrl";
        private const string m_PressCtrlPropName = "PressureCtrl";
        private readonly IDevice m_Carrier;
        private IPage m_Page;
        private bool m_IsInlet;

        #endregion Fields and Properties

        #region Constructors

        /// <summary>
        /// Default control constructor.
        /// </summary>
        public ColumnPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="carrier">Carrier Symbol.</param>
        /// <param name="plugIn">Trace1300 PlugIn object.</param>
        public ColumnPage(IDevice carrier, Trace1300PlugIn plugIn)
        {
            InitializeComponent();
            m_BrimerelGCPlugIn = plugIn;
            m_Carrier = carrier;
            m_SubPages = new List<IGcPage>();
            // True only when a carrier exists and has an "InletType" child. A null carrier counts
            // as a column page.
            m_IsInlet = (carrier != null) && (carrier.Child("InletType") != null);
            // The use-column switch exists only on column pages. Inlet pages get their on/off
            // state from PageEnabled and ShowPageInWizard alone.
            checkBoUseColumn.Enabled = checkBoUseColumn.Visible = !m_IsInlet;            
        }

        #endregion Constructors

        #region IInitPage Members

        /// <summary>
        /// Inits the page.
        /// </summary>
        /// <param name="page">Passed page.</param>
        /// <param name="editMethod">Passed edit method.</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // set the help topic Id before any other initialization:
            IPageHelpSupport helpSupport = page as IPageHelpSupport;
            if (helpSupport != null)
            {
                helpSupport.TopicId = m_IsInlet ? HelpTopicId.HID_Inlet_Trace1300_UI :
                                                  HelpTopicId.HID_Columns_Trace1300_UI;
            }

            m_Page = page;

            m_EditorComp = page.Component;
            // The handler uses m_EditorComp, so the component is assigned before subscribing. Each
            // Initialize call adds another subscription.
            m_EditorComp.PageEnterEvent += PageEnterEvent;

            var rampDescriptions = new List<GcRampDescription>();

            // Flow Control modes
            if (m_Carrier.Child("FlowMode") != null)
            {
                // Either factory may return null. Only the descriptions that are built are added,
                // so a FlowMode device can end up with zero, one or two ramps.
                GcRampDescription descrP = GcRampDescription.CreateDefaultFlowRampDescription(m_Carrier, 1, null);
                if (descrP != null)
                {
                    rampDescriptions.Add(descrP);
                }

                descrP = GcRampDescription.CreateDefaultPressureRampDescription(m_Carrier, 0, null);
                if (descrP != null)
                {
                    rampDescriptions.Add(descrP);
                }
            }
            else
            {
                // Devices without FlowMode get a single pressure ramp with three modes: use
                // current settings, off and constant pressure.
                GcRampDescription descrP = new GcRampDescription(m_Carrier, "Pressure",
                    m_PressCtrlPropName, "Pressure.Nominal");
                descrP.AddSupportedRampMode(RampTypes.UseCurrentSettings, Properties.ColumnLabels.UseCurrentSettings);
                descrP.AddSupportedRampMode(RampTypes.Disabled, Properties.ColumnLabels.Off);
                descrP.AddSupportedRampMode(RampTypes.Constant, Properties.ColumnLabels.ConstantPressure);

                rampDescriptions.Add(descrP);
            }

            // The count is zero only when FlowMode exists and both factories return null. In that
            // case no grid is created and m_GcGradientComponent stays null, which
            // ActivateDeactivatePage allows for.
            if (rampDescriptions.Count > 0)
            {
                // Create the gradient component and add it to the gradient panel
                m_GcGradientComponent = new GcRampComponent()
                {
                    Dock = DockStyle.Fill
                };
                m_GcGradientComponent.Initialize(page.Component, rampDescriptions);
                m_GradientPanel.Controls.Add(m_GcGradientComponent);
            }
        }

        #endregion IInitPage Members

        #region Private methods

        /// <summary>
        /// Gets the string from the resource file.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <returns>Null by an error or the description string other.</returns>
        private string GetResourceString(string itemName)
        {
            return Properties.ColumnLabels.ResourceManager.GetString(itemName);
        }

        /// <summary>
        /// Handle Page enter event to adopt the checkbox.
        /// </summary>
        /// <param name="sender">Passed sender.</param>
        /// <param name="e">Passed event arguments.</param>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            // The defaults button appears only on inlet pages, and only while the plug-in does not
            // hide these buttons.
            btnSetDefaultValues.Visible = !m_BrimerelGCPlugIn.HidePageSetDefaultsButtons && m_IsInlet;

            // Inlet pages keep their state on page enter. Only column pages recompute it from the
            // checkbox.
            if (!m_IsInlet)
            {
                // In batch mode the switch is hidden and forced on, so the column page is always
                // active. Setting Checked raises CheckedChanged only when the value changes, so
                // the call below applies the state either way.
                if (m_EditorComp.EditMethod.Mode == EditMode.Experiment)
                {
                    checkBoUseColumn.Visible = false;
                    checkBoUseColumn.Checked = true;
                }
                else
                {
                    checkBoUseColumn.Visible = true;
                    // Outside batch mode the switch is on only if the method already holds steps
                    // for this carrier.
                    checkBoUseColumn.Checked = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(m_Carrier, m_EditorComp.EditMethod);
                }
                ActivateDeactivatePage(checkBoUseColumn.Checked);
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoUseColumn control.
        /// </summary>
        /// <param name="sender">Passed sender.</param>
        /// <param name="e">Passed event arguments.</param>
        private void checkBoUseColumn_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_IsInlet)
            {
                ActivateDeactivatePage(checkBoUseColumn.Checked);
            }
        }

        /// <summary>
        /// Activates or deactivates the page.
        /// </summary>
        /// <param name="state">True to activate.</param>
        private void ActivateDeactivatePage(bool state)
        {
            // Set page state
            if (m_GradientPanel != null)
            {
                m_GradientPanel.Enabled = state;
            }
            if (m_IsInlet)
            {
                // Column pages leave m_Page.Enabled alone, so switching the column off does not
                // disable the page that holds the switch. m_Page and m_EditorComp are used without
                // a null check, so this path needs Initialize to have run first.
                m_Page.Enabled = state;
            }

            if (m_GcGradientComponent != null)
            {
                m_GcGradientComponent.Enabled = state;
                // Enabled greys out the grid. Activate passes the same state to the ramp component
                // itself.
                m_GcGradientComponent.Activate(state);
            }

            if (m_SubPages != null)
            {
                // Sub pages always follow this page's state.
                m_SubPages.ForEach(elem => elem.PageEnabled = state);
            }

            // Set Editor Status
            m_EditorComp.Enabled = state;
        }

        #endregion Private methods

        #region IGcPage Members

        /// <summary>
        /// Carrier device name mentioned in wizard page.
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (m_Carrier == null)
                {
                    return string.Empty;
                }
                // Formatted with the current UI culture. A null carrier gives an empty name
                // instead of a formatting call.
                return string.Format(CultureInfo.CurrentCulture, Properties.Resources.FluidicSetupCarrierExtension, m_Carrier.Name);
            }
        }

        /// <summary>
        /// GC side for multiple systems.
        /// </summary>
        public int? GcSide
        {
            get
            {
                return GcPageHelper.GetGcSideAttributeValue(m_Carrier);
            }
        }

        /// <summary>
        /// Sets a property whether the page is currently turned on or off in the page wizard.
        /// </summary>
        public bool ShowPageInWizard
        {
            set
            {
                ActivateDeactivatePage(value);
                if (m_Page != null)
                {
                    // Enabled and Visible change together, so a page switched off in the wizard is
                    // also hidden.
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }
            }
        }

        /// <summary>
        /// Returns a reference to the device for which this page was generated.
        /// </summary>
        public IDevice Device
        {
            get
            {
                return m_Carrier;
            }
        }

        /// <summary>
        /// Gets the editor component.
        /// </summary>
        public IEditorComponent EditorComponent
        {
            get
            {
                return m_EditorComp;
            }
        }

        /// <summary>
        /// Enables or disables the page.
        /// </summary>
        public bool PageEnabled
        {
            set
            {
                ActivateDeactivatePage(value);
            }
        }

        /// <summary>
        /// Adds the subpages.
        /// </summary>
        /// <param name="subPage">Subpage to add.</param>
        public void AddSubPages(IGcPage subPage)
        {
            if (m_SubPages != null)
            {
                // A sub page that is already in the list is ignored, so adding it twice does not
                // toggle it twice.
                if (!m_SubPages.Contains(subPage))
                {
                    m_SubPages.Add(subPage);
                }
            }
        }

        /// <summary>
        /// Gets the subpages.
        /// </summary>
        public IList<IGcPage> SubPages
        {
            get
            {
                return m_SubPages;
            }
        }

        #endregion IGcPage Members

        #region ISupportIMEPageDefaults Members

        private void btnSetDefaultValues_Click(object sender, System.EventArgs e)
        {
            // Each click uses a new defaulter, so no state carries over between clicks.
            ApplyDefaults(new IMEPageDefaults());
        }

        public void ApplyDefaults(IMEPageDefaults defaulter)
        {
            defaulter.SetPageDefaults(this);
        }

        // Gets the page's user control to look for changed values in all (sub)controls.
        public Control PageUserControl
        {
            get 
            {
                return this; 
            }
        }

        // This Stream will be used for initialisation of sub pages.
        // The stream may contain an Xml document with defaulted descriptions for the sub page.
        public Stream EditorXmlStream
        {
            get 
            {
                return m_BrimerelGCPlugIn.EditorDescriptionStream;
            }
        }

        // Returns the device name "Inlet" or "Carrier"
        public string PageDeviceName
        {
            get 
            {
                // Together with PageType, PageChildSymbolValue and PageFilter, this name selects
                // the matching default description.
                return m_IsInlet ? "Inlet" : "Carrier";
            }
        }

        // Returns a page type defined in Xml, a legacy name such as "PressureRampPage".
        public string PageType
        {
            get 
            {
                return "PressureRampPage";
            }
        }

        public string PageChildSymbolValue
        {
            get
            {
                // Returns null when there is no carrier, no numeric InletType child or no value.
                INumericProperty inletTypeProperty = m_Carrier == null ? null :
                    (m_Carrier.Child("InletType") as INumericProperty);

                if (inletTypeProperty != null)
                {
                    if (inletTypeProperty.Value != null)
                    {
                        // A value that is not a Trace1300InletType member is replaced by -1 before
                        // formatting. An enum value without a named member formats as its number.
                        return ((Trace1300InletType)(Enum.IsDefined(typeof(Trace1300InletType), Convert.ToInt32(inletTypeProperty.Value.Value)) ?
                            (int)inletTypeProperty.Value.Value : -1)).ToString();
                    }
                }
                return null;
            }
        }

        public string PageFilter
        {
            get 
            {
                // Defaults are filtered by the device's pressure unit, so values come from the
                // description for that unit.
                return m_BrimerelGCPlugIn.GetPressureUnits(Device).ToString();
            }
        }

        #endregion ISupportIMEPageDefaults Members
    }
}
