/*
 * Builds a method editor page with one column panel per device, each holding a separator headed by
 * the device name, a "use this column" checkbox and a legal-values control bound to the device's
 * Mode property. The constructor builds the panels, Initialize hands the edit method to every
 * panel and subscribes to page entry, and SetSelectedColumns stores the device list that page
 * entry reads. On entry in single method mode the checkboxes are hidden and only columns of
 * selected devices stay visible; otherwise each checkbox is shown and checked when the method
 * already holds steps for that device. Initialize, and in single method mode SetSelectedColumns,
 * must run before the page is entered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    public partial class ColumnsPage : UserControl, IInitPage, IGcPage
    {
        /// <summary>
        /// One column per device; its child controls are added to the panel itself, stacked
        /// top-down.
        /// </summary>
        internal class FlowLayoutPanelColumn : FlowLayoutPanel
        {
            /// <summary>
            /// Set through SetEditMethod after construction and read on every page entry, so it
            /// must be assigned before ShowPanelIfDeviceSeletced or SetCheckBoxVisible(true) is
            /// called.
            /// </summary>
            private IEditMethod m_EditMethod;
            private LegalValuesPropertyControl m_LegalValuesPropertyControl;
            private CheckBox m_CheckBox;

            private readonly IDevice m_Device;
            private readonly FlowLayoutPanel m_Panel;

            public FlowLayoutPanelColumn(IDevice device, string label)
            {
                m_Device = device;
                m_Panel = this;
                CreateControls(label);
            }

            private void CreateControls(string label)
            {
                AutoSize = true;
                this.FlowDirection = FlowDirection.TopDown;
                Dock = DockStyle.Fill;

                m_CheckBox = new CheckBox() { Text = Resources.UseThisColumn };
                m_CheckBox.CheckedChanged += OnCheckBoUseInletCheckedChanged;

                // The control edits the device child named by PropertiesColumn.Mode, labelled with
                // the text chosen by the column's position.
                m_LegalValuesPropertyControl = AdvancedControlFactory.CreateLegalValuesPropertyControl(
                    m_Device,
                    PropertiesColumn.Mode,
                    label);

                m_Panel.Controls.Add(CreateSeparator(m_Device.Name));
                m_Panel.Controls.Add(m_CheckBox);
                m_Panel.Controls.Add(m_LegalValuesPropertyControl);
            }

            /// <summary>
            /// Matches by reference against the selected list. In Experiment mode the result drives
            /// the checkbox, whose CheckedChanged handler enables or disables the value control; in
            /// SingleMethod mode it shows or hides the whole column and its value control. Other
            /// modes change nothing.
            /// </summary>
            public void ShowPanelIfDeviceSeletced(List<IDevice> listSeletctedDevices)
            {
                bool found = false;

                foreach (var dev in listSeletctedDevices)
                {
                    if (dev == m_Device)
                    {
                        found = true;
                        break;
                    }
                }
                if (m_EditMethod.Mode == EditMode.Experiment)
                {
                    m_CheckBox.Checked = found;
                }
                if (m_EditMethod.Mode == EditMode.SingleMethod)
                {
                    m_Panel.Visible = found;
                    m_LegalValuesPropertyControl.Enabled = found;
                    m_LegalValuesPropertyControl.EditorComponent.SetEnabled(found, true);
                }
            }

            public void SetCheckBoxVisible(bool state)
            {
                m_CheckBox.Visible = state;
                // Enabled is also set directly because CheckedChanged does not fire when the
                // computed value equals the current one.
                if (state)
                {
                    m_CheckBox.Checked = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(m_Device, m_EditMethod);;
                    m_LegalValuesPropertyControl.Enabled = m_CheckBox.Checked;
                }
            }

            public void SetEditMethod(IEditMethod editMethod)
            {
                m_EditMethod = editMethod;
            }

            /// <summary>
            /// Keeps both the WinForms control and its editor component in step with the checkbox.
            /// </summary>
            private void OnCheckBoUseInletCheckedChanged(object sender, EventArgs e)
            {
                m_LegalValuesPropertyControl.Enabled = m_CheckBox.Checked;
                m_LegalValuesPropertyControl.EditorComponent.SetEnabled(m_CheckBox.Checked, true);
            }

            private SeparatorLine CreateSeparator(string text)
            {
                // Fixed 350 by 30 size, anchored top-left, so separators line up across columns.
                return new SeparatorLine()
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Left,                    
                    Text = text,
                    Size = new System.Drawing.Size(350, 30),                    
                };
            }
        }

        /// <summary>
        /// Name of the device property that each column's value control edits.
        /// </summary>
        internal static class PropertiesColumn
        {
            public const string Mode = "Mode";
        }

        private List<FlowLayoutPanelColumn> m_Panels;
        private IEditMethod m_EditMethod;
        private IEditorComponent m_EditorComponent;
        private readonly IList<IDevice> m_Devices;
        private IPage m_Page;
        /// <summary>
        /// Devices whose columns are shown in single method mode, read at page entry.
        /// </summary>
        private List<IDevice> m_SelectedDevices;
        #region Constructors

        public ColumnsPage(IList<IDevice> devices)
        {
            m_Devices = devices;
            InitializeComponent();
            // The designer gives m_ColumnsPanel one child, leftPanel; with deleteHeadlineToo false
            // one child is kept, so leftPanel survives and receives the columns.
            ClearPanel(m_ColumnsPanel, false);
            CreateControls();
        }

        #endregion

        #region IInitPage Members


        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            var helpSupport = page as IPageHelpSupport;
            if(helpSupport!=null)
            helpSupport.TopicId = HelpTopicId.MIMPageKey_ColumnsPage;
            m_EditMethod = editMethod;

            m_EditorComponent = page.Component;
            m_EditorComponent.PageEnterEvent += PageEnterEvent;

            foreach (var panel in m_Panels)
            {
                panel.SetEditMethod(editMethod);
            }
        }

        public void SetSelectedColumns(List<IDevice> listSelectedDevices)
        {
            m_SelectedDevices = listSelectedDevices;
        }

        #endregion

        private void CreateControls()
        {
            // An exception from any step stops creation there and is swallowed, so columns added
            // before it remain.
            try
            {
                // Counts devices and serves as both the label selector and the table row in
                // leftPanel.
                ushort i = 0;
                m_Panels = new List<FlowLayoutPanelColumn>();

                foreach (IDevice device in m_Devices)
                {
                    string label = Resources.Mode2;
                    // Device 0 gets Mode0, device 1 Mode1, device 2 Mode2; a fourth or later
                    // device keeps the Mode2 default.
                    switch (i)
                    {
                        case 0:
                            label = Resources.Mode0;
                            break;
                        case 1:
                            label = Resources.Mode1;
                            break;
                        case 2:
                            label = Resources.Mode2;
                            break;
                    }

                    FlowLayoutPanelColumn flowLayoutPanel = new FlowLayoutPanelColumn(device, label);
                    m_Panels.Add(flowLayoutPanel);
                    leftPanel.Controls.Add(flowLayoutPanel, 0 , i);
                    i++;
                }                
                // Runs after all columns exist so labels are aligned across every column.
                var layoutManager = new AdvancedControlsLayoutManager();
                layoutManager.AlignControlsAccordingToLabels(m_ColumnsPanel);
            }
            catch (Exception)
            {
            }
        }

        private void ClearPanel(Control c, bool deleteHeadlineToo)
        {
            // Removes from the end until the given number is left; with three children and
            // deleteHeadlineToo false, indices 2 then 1 go and the first child stays.
            int numItemsLeft = deleteHeadlineToo ? 0 : 1;
            while (c.Controls.Count > numItemsLeft)
                c.Controls.RemoveAt(c.Controls.Count - 1);
        }

        private void ActivateDeactivatePage(bool state)
        {
            // Null checks allow calls through PageEnabled or ShowPageInWizard before Initialize
            // has stored the page.
            if (m_EditorComponent != null)
                m_EditorComponent.Enabled = state;

            m_ColumnsPanel.Enabled = state;

            if (m_Page != null)
                m_Page.Enabled = state;
        }

        /// <summary>
        /// Subscribed in Initialize; each entry reapplies the mode-dependent column state and then
        /// enables the page.
        /// </summary>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (m_EditMethod.Mode == EditMode.SingleMethod)
            {
                foreach (var panel in m_Panels)
                {
                    // Hiding the checkbox first means ShowPanelIfDeviceSeletced controls
                    // visibility alone in this mode.
                    panel.SetCheckBoxVisible(false);
                    panel.ShowPanelIfDeviceSeletced(m_SelectedDevices);
                }
            }
            else
            {
                foreach (var panel in m_Panels)
                {
                    panel.SetCheckBoxVisible(true);
                }
            }

            ActivateDeactivatePage(true);
        }

        #region IGcPage members

        /// <summary>
        /// The page is built from a list of devices, so it reports no single device, name or side.
        /// </summary>
        public IDevice Device
        {
            get { return null; }
        }

        public String DeviceName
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
                // This already sets m_Page.Enabled; the block below adds visibility.
                ActivateDeactivatePage(value);
                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }
            }
        }

        #endregion
    }
}
