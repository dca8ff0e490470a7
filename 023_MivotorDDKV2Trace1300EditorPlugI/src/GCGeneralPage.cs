/*
 * Builds an instrument method editor page for a GC device that puts general run settings above an
 * oven temperature ramp page. The device constructor first creates the designer panels, then fills
 * the flow panel with property controls bound to the device, and places a GcOvenPage beneath it.
 * The host then calls Initialize, which stores the page and its editor component and subscribes to
 * page-enter events; each event shows or hides the defaults button from a flag on the plug-in. The
 * IGcPage members expose the device and toggle the page's enabled and visible state. The remaining
 * properties return fixed page identifiers and the plug-in's editor description stream.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    public class GCGeneralPage : UserControl, IInitPage, IGcPage, ISupportIMEPageDefaults
    {
        #region [Data Members]

        /// <summary>
        /// Stays null until Initialize runs, which is why ShowPageInWizard checks it before use.
        /// </summary>
        private IEditorComponent m_EditorComponent;
        /// <summary>
        /// Device that every property control and the oven page bind to; stays null with the
        /// parameterless constructor, and DeviceName then returns an empty string.
        /// </summary>
        private readonly Mivotor.Chromeleon.DDK.V2.Symbols.Client.IDevice m_Device = null;

        /// <summary>
        /// Supplies the flag that decides whether the defaults button is shown, and the editor
        /// description stream.
        /// </summary>
        private readonly Trace1300PlugIn m_BrimerelGCPlugIn;

        private IPage m_Page;

        #endregion
        #region contructors
        /// <summary>
        /// Designer constructor: it builds only the empty panels, so no device controls are created
        /// and the device and plug-in stay null.
        /// </summary>
        public GCGeneralPage()
        {
            InitializeComponent();
        }

        public GCGeneralPage(Mivotor.Chromeleon.DDK.V2.Symbols.Client.IDevice device, Trace1300PlugIn plugIn, EditMode editMode)
        {
            InitializeComponent();
            m_Device = device;
            m_BrimerelGCPlugIn = plugIn;

            // Must run after InitializeComponent, because it adds controls to the panels created
            // there.
            CreateControls(editMode);

        }
        #endregion
       
        #region [Methods]

        private void CreateControls(EditMode editMode)
        {
            // The three timing settings become numeric controls, added to the flow panel in this
            // order.
            SimpleNumericPropertyControl PrepRunTimeoutctrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, "PrepRunTimeout", Properties.Resources.PrepRunTimeout);
            m_GeneralSettingsFlowLayoutPanel.Controls.Add(PrepRunTimeoutctrl);

            SimpleNumericPropertyControl equilibrationTimectrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, "EquilibrationTime", Properties.Resources.EquilibrationTime);
            m_GeneralSettingsFlowLayoutPanel.Controls.Add(equilibrationTimectrl);

            SimpleNumericPropertyControl ReadyDelayctrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, "ReadyDelay", Properties.Resources.ReadyDelay);
            m_GeneralSettingsFlowLayoutPanel.Controls.Add(ReadyDelayctrl);

            // The cryo control is used only when the factory returns one, and it is limited to two
            // states.
            ControlledPropertyControl cryoCtrlPropCtrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Device, "CryoCtrl", Properties.Resources.CryoCtrl);
            if (cryoCtrlPropCtrl != null)
            {
                cryoCtrlPropCtrl.ThreeState = false;
                m_GeneralSettingsFlowLayoutPanel.Controls.Add(cryoCtrlPropCtrl);
            }
            // SendParametersOnly is offered only when a method is being edited.
            if (editMode == EditMode.Method)
            {
                
                ControlledPropertyControl sendParamOnlyPropCtrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Device, "SendParametersOnly", Properties.Resources.SendParametersOnly);
                if (sendParamOnlyPropCtrl != null)
                {
                    m_GeneralSettingsFlowLayoutPanel.Controls.Add(sendParamOnlyPropCtrl);
                
                }
            
            }
            // When both controls exist, StartCryo is also registered with the CryoCtrl control
            // through AddControl, so the two are linked.
            SimpleNumericPropertyControl startCryoPropCtrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, "StartCryo", Properties.Resources.StartCryo);
            if (startCryoPropCtrl != null)
            {
                m_GeneralSettingsFlowLayoutPanel.Controls.Add(startCryoPropCtrl);
                if (cryoCtrlPropCtrl != null)
                    cryoCtrlPropCtrl.AddControl(startCryoPropCtrl);
            }
            
            // Alignment runs only after every settings control has been added, so their labels
            // line up; a control added after this call would not be aligned.
            var layoutManger = new AdvancedControlsLayoutManager();
            layoutManger.AlignControlsAccordingToLabels(m_GeneralSettingsFlowLayoutPanel);

            // Oven:
            var ovenRampDescription = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid.GcRampDescription.CreateDefaultTemperatureRampDescription(m_Device);
            // Wizard-created oven ramps default to the ramped type instead of whatever the default
            // description chose.
            ovenRampDescription.DefaultWizardRampType = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid.RampTypes.Ramped;
            var Oven = new GcOvenPage(m_Device,ovenRampDescription);
            Oven.Dock = DockStyle.Fill;
            // Cell column 0, row 1 puts the oven page below the settings flow panel, which the
            // designer placed at column 0, row 0.
            m_TableLayoutPanel.Controls.Add(Oven, 0, 1);

        }

        #endregion

        #region [Implementation of IInitPage]

        /// <summary>
        /// The page must implement IPageHelpSupport, or the cast below throws an
        /// InvalidCastException.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_EditorComponent = page.Component;
            m_Page = page;
            ((Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IPageHelpSupport)(page)).TopicId = (Mivotor.Chromeleon.Help.HelpTopicId)33100600;
            m_EditorComponent.PageEnterEvent += PageEnterEvent;
            
        }

        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            // The flag is read again on every page entry, so a change on the plug-in takes effect
            // the next time the page is entered.
            btnSetDefaultValues.Visible = !m_BrimerelGCPlugIn.HidePageSetDefaultsButtons;
        }
        #endregion

        #region [Implementation of IGcPage]

        public string DeviceName
        {
            get
            {
                return m_Device == null ? string.Empty : m_Device.Name;
            }
        }

        public int? GcSide
        {
            get { return GcPageHelper.GetGcSideAttributeValue(m_Device); }
        }

        /// <summary>
        /// Write-only. Setting it to false disables the component and both disables and hides the
        /// page, and the null checks let it be set before Initialize.
        /// </summary>
        public bool ShowPageInWizard
        {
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

        public Mivotor.Chromeleon.DDK.V2.Symbols.Client.IDevice Device
        {
            get { return m_Device; }
        }

        /// <summary>
        /// Changes only the enabled state and leaves visibility as it is.
        /// </summary>
        public bool PageEnabled
        {
            set
            {
                m_EditorComponent.Enabled = value;
                m_Page.Enabled = value;
            }
        }

        #endregion

        #region [Implementation of IMEPageDefaults support]
        private void btnSetDefaultValues_Click(object sender, EventArgs e)
        {
            // Each click applies a new IMEPageDefaults to this page through ApplyDefaults.
            this.ApplyDefaults(new IMEPageDefaults());
        }

        public void ApplyDefaults(IMEPageDefaults defaulter)
        {
            // The defaulter receives this page and does the work, reading the page's identifying
            // properties below.
            defaulter.SetPageDefaults(this);
        }
        #endregion

        public Control PageUserControl
        {
            get { return this; }
        }

        public Stream EditorXmlStream
        {
            get { return m_BrimerelGCPlugIn.EditorDescriptionStream; }
        }


        /// <summary>
        /// The page reports itself as the oven's temperature ramp page. It has no child symbol
        /// value and no filter.
        /// </summary>
        public string PageDeviceName
        {
            get { return "Oven";  }
        }

        public string PageType
        {
            get {  return "TemperatureRampPage";  }
        }

        public string PageChildSymbolValue
        {
            get { return null; }
        }

        public string PageFilter
        {
            get { return null; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed ... resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class is always disposed, whether or not disposing is true.
            base.Dispose(disposing);
        }

        #region [Designer generated code]

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GCGeneralPage));
            this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_GeneralSettingsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSetDefaultValues = new System.Windows.Forms.Button();
            this.m_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TableLayoutPanel
            // 
            resources.ApplyResources(this.m_TableLayoutPanel, "m_TableLayoutPanel");
            this.m_TableLayoutPanel.Controls.Add(this.m_GeneralSettingsFlowLayoutPanel, 0, 0);
            this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            // 
            // m_GeneralSettingsFlowLayoutPanel
            // 
            resources.ApplyResources(this.m_GeneralSettingsFlowLayoutPanel, "m_GeneralSettingsFlowLayoutPanel");
            this.m_GeneralSettingsFlowLayoutPanel.Name = "m_GeneralSettingsFlowLayoutPanel";
            // 
            // btnSetDefaultValues
            // 
            resources.ApplyResources(this.btnSetDefaultValues, "btnSetDefaultValues");
            this.btnSetDefaultValues.Name = "btnSetDefaultValues";
            this.btnSetDefaultValues.UseVisualStyleBackColor = true;
            this.btnSetDefaultValues.Click += new System.EventHandler(this.btnSetDefaultValues_Click);
            // 
            // GCGeneralPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSetDefaultValues);
            this.Controls.Add(this.m_TableLayoutPanel);
            this.Name = "GCGeneralPage";
            this.m_TableLayoutPanel.ResumeLayout(false);
            this.m_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region [Visual Studio Designer Data-members]

        private IContainer components;


        /// <summary>
        /// A table with the settings flow panel in row 0 and the oven page, added in code, in row
        /// 1.
        /// </summary>
        private TableLayoutPanel m_TableLayoutPanel;
        private FlowLayoutPanel m_GeneralSettingsFlowLayoutPanel;
        private Button btnSetDefaultValues;
        #endregion
    }
}
