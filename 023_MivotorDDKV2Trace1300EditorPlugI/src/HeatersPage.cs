using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    public partial class HeatersPage : UserControl, IInitPage, IGcPage, ISupportIMEPageDefaults
    {
        #region Fields and Properties

        private IEditorComponent m_EditorComponent;

        /// <summary>
        /// Gets or sets a list of the devices for which this <see cref="HeatersPage"/> was generated.
        /// </summary>
        private readonly IList<IDevice> m_Devices;

        private readonly Trace1300PlugIn m_BrimerelGCPlugIn;
        private IPage m_Page;

        #endregion Fields and Properties

        #region Constructors

        /// <summary>
        /// Default constructor. Shows the page GUI based on the given list of passed devices.
        /// </summary>
        /// <param name="devices">List of devices.</param>
        /// <param name="plugIn">Trace1300 PlugIn object.</param>
        public HeatersPage(IList<IDevice> devices, Trace1300PlugIn plugIn)
        {
            // The device list must be set before FillHeatersPanel reads it. InitializeComponent
            // must run before ClearPanel, which needs the panel.
            m_Devices = devices;
            m_BrimerelGCPlugIn = plugIn;
            InitializeComponent();
            // Passing false keeps the panel's first child. FillHeatersPanel clears the panel the
            // same way before it builds.
            ClearPanel(m_HeatersPanel, false);
            FillHeatersPanel();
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
            m_Page = page;

            // set the help topic Id before any other initialization:
            IPageHelpSupport helpSupport = page as IPageHelpSupport;
            if (helpSupport != null)
            {
                helpSupport.TopicId = HelpTopicId.HID_Heaters_Trace1300_UI;
            }

            // Set Editor Component
            m_EditorComponent = page.Component;
            m_EditorComponent.PageEnterEvent += PageEnterEvent;
        }

        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            // This page always hides its defaults button, so ApplyDefaults runs only when called
            // from outside.
            btnSetDefaultValues.Visible = false;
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
            return Properties.DetectorLabels.ResourceManager.GetString(itemName);
        }

        /// <summary>
        /// Creates the controls for the nominal temperatures and adds them to the panel.
        /// </summary>
        private void FillHeatersPanel()
        {
            try
            {
                ClearPanel(m_HeatersPanel, false);
                // Any exception while building, including one from a null device list, is
                // swallowed. The panel keeps the rows added so far and skips the alignment below.
                foreach (IDevice device in m_Devices)
                {
                    // Creates a control for the nominal temperature
                    Control ctrlNominal = AdvancedControlFactory.CreateControlledPropertyWithHeadlineControl(
                        device, "TempCtrl", "Temperature.Nominal", Properties.Resources.Enable, 
                        Properties.Resources.Temperature, device.Name);
                    // The factory may return null for a device, and such a device gets no row.
                    if (ctrlNominal != null)
                    {
                        m_HeatersPanel.Controls.Add(ctrlNominal);                        
                    }
                }

                AdvancedControlsLayoutManager acMgr = new AdvancedControlsLayoutManager();
                // Alignment runs after all rows are added so labels line up across every device.
                acMgr.AlignControlsAccordingToLabels(m_HeatersPanel);
            }
            catch (Exception)
            {
                //should not happen.
            }
        }

        /// <summary>
        /// Clears the panel.
        /// </summary>
        /// <param name="c">The control which should be cleared.</param>
        /// <param name="deleteHeadlineToo">Switch for deleting the headline of the notes.</param>
        private void ClearPanel(Control c, bool deleteHeadlineToo)
        {
            // Keeps the first `number` children and removes the rest from the end, so no indexes
            // shift. With four children and false, children 1 to 3 go and child 0 stays.
            int number = deleteHeadlineToo ? 0 : 1;
            while (c.Controls.Count > number)
            {
                c.Controls.RemoveAt(c.Controls.Count - 1);
            }
        }

        /// <summary>
        /// Activates or deactivates the page.
        /// </summary>
        /// <param name="state">True to activate.</param>
        private void ActivateDeactivatePage(bool state)
        {
            // Editor Status
            if (m_EditorComponent != null)
            {
                // The editor component is null until Initialize has run.
                m_EditorComponent.Enabled = state;
            }

            // Panel state
            m_HeatersPanel.Enabled = state;

            if (m_Page != null)
            {
                m_Page.Enabled = state;
            }
        }
        #endregion Private methods

        #region ISupportIMEPageDefaults Members

        private void btnSetDefaultValues_Click(object sender, EventArgs e)
        {
            ApplyDefaults(new IMEPageDefaults());
        }

        public void ApplyDefaults(IMEPageDefaults defaulter)
        {
            defaulter.SetPageDefaults(this);
        }

        // Gets the page's user control to look for changed values in all (sub)controls.
        public Control PageUserControl
        {
            get { return this; }
        }

        // This Stream will be used for initialisation of sub pages.
        // The stream may contain an Xml document with defaulted descriptions for the sub page.
        public Stream EditorXmlStream
        {
            get { return m_BrimerelGCPlugIn.EditorDescriptionStream; }
        }

        // Returns a device name like "Gradient"
        public string PageDeviceName
        {
            // Together with PageType this name selects the defaults for this page.
            // PageChildSymbolValue and PageFilter add no further selection.
            get { return "Heaters"; }
        }

        // Returns a page type defined in Xml, a legacy name such as "SinglePropertyPage" or "RampPage".
        public string PageType
        {
            get { return "MultipleDevicePropertyPage"; }
        }

        public string PageChildSymbolValue
        {
            get { return null; }
        }

        public string PageFilter
        {
            // A null value means no filter is used.
            get { return null; }
        }

        #endregion ISupportIMEPageDefaults Members

        #region IGCPage Members

        public IDevice Device
        {
            // The page spans several devices, so it reports no single device, name or GC side.
            get { return null; }
        }

        public string DeviceName
        {
            get { return String.Empty; }
        }

        public int? GcSide
        {
            get { return null; }
        }

        public bool PageEnabled
        {
            set { ActivateDeactivatePage(value); }
        }

        public bool ShowPageInWizard
        {
            set
            {
                // ActivateDeactivatePage already sets Enabled. Visible is set only here, so
                // PageEnabled never hides the page.
                ActivateDeactivatePage(value);
                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }
            }
        }
        #endregion IGCPage Members
    }
}
