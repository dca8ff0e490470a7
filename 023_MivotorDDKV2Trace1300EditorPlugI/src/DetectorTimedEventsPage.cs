/*
 * A Windows Forms user control that shows the detector's timed events as a time-grid page in the
 * instrument method editor. The constructor checks the device for up to five timed child symbols
 * and builds one grid column for each symbol it finds. It creates and docks the inner
 * GcTimedEventsPage only when at least one column exists, and that result fixes m_DisplayPage for
 * the control's lifetime. Initialize must then bind the editor page, its component and the edit
 * method, because enabling and disabling work through them. Turning the page off deletes the
 * method's time-table steps for the handled symbols.
 */
namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
    using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
    using Mivotor.Chromeleon.Help;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
    using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;

    /// <summary>
    /// Handles the timed events (autozero, current, etc.)
    /// </summary>
    public class DetectorTimedEventsPage : UserControl, IInitPage, IGcPage, 
                                                   ISupportIMEPageDefaults {
        readonly IDevice m_Device;
        private IEditorComponent m_EditorComponent;
        private IPage m_Page;
        /// <summary>
        /// True only when the device has at least one timed symbol; while false, every enable,
        /// disable and show request is ignored.
        /// </summary>
        private readonly bool m_DisplayPage;
        private readonly Trace1300PlugIn m_BrimerelGCPlugIn;
        private GcTimedEventsPage m_TimedEventsPage;
        private IEditMethod m_EditMethod;
        /// <summary>
        /// One symbol per grid column; these are the symbols whose time-table steps are deleted
        /// when the page is deactivated.
        /// </summary>
        private readonly List<ISymbol> m_HandledSymbols;
        private IContainer components;

        /// <summary>
        /// Default constructor
        /// </summary>
        public DetectorTimedEventsPage() {
            // Used without a device, so m_Device stays null, DeviceName returns an empty string,
            // m_DisplayPage is false and no grid is created.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device"></param>
        public DetectorTimedEventsPage(IDevice device, Trace1300PlugIn plugIn) {
            InitializeComponent();
            m_Device = device;
            m_BrimerelGCPlugIn = plugIn;
            var columns = new List<TimeGridColumnInfoCore>();
            // Check each relevant symbol, if present, add its column to the table
            if (m_Device.Child("TimedAutozero") != null) {
                columns.Add(new TimeGridColumnInfoCore(m_Device.Child("TimedAutozero"),
                    Properties.DetectorLabels.TimedAutozero));
            }
            if (m_Device.Child("TimedBeadCurrent") != null) {
                columns.Add(new TimeGridColumnInfoCore(m_Device.Child("TimedBeadCurrent"),
                    Properties.DetectorLabels.TimedBeadCurrent));
            }
            if (m_Device.Child("TimedPolarity") != null) {
                columns.Add(new TimeGridColumnInfoCore(m_Device.Child("TimedPolarity"),
                    Properties.DetectorLabels.TimedPolarity));
            }
            if (m_Device.Child("TimedFlame") != null) {
                columns.Add(new TimeGridColumnInfoCore(m_Device.Child("TimedFlame"),
                    Properties.DetectorLabels.TimedFlame));
            }
            if (m_Device.Child("TimedPulseGen") != null) {
                columns.Add(new TimeGridColumnInfoCore(m_Device.Child("TimedPulseGen"),
                    Properties.DetectorLabels.TimedPulseGen));
            }
            m_HandledSymbols = new List<ISymbol>();
            // Each symbol is looked up again by name on the device, so the handled list always has
            // one entry per column.
            foreach (TimeGridColumnInfoCore column in columns) {
                m_HandledSymbols.Add(device.Child(column.Symbol.Name));
            }
            // With zero matching symbols, m_TimedEventsPage stays null and the control stays
            // empty.
            m_DisplayPage = m_HandledSymbols.Count > 0;
            if (m_DisplayPage) {
                m_TimedEventsPage = new GcTimedEventsPage(m_Device, columns) { Dock = DockStyle.Fill };
                Controls.Add(m_TimedEventsPage);
            }
        }
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="page"></param>
        /// <param name="editMethod"></param>
        public void Initialize(IPage page, IEditMethod editMethod) {
            m_Page = page;
            (m_Page as IPageHelpSupport).TopicId = HelpTopics.T_1300DetectorTimedEvents;
            m_EditorComponent = page.Component;
            // A device without timed symbols gets its page hidden and disabled, so the editor
            // never shows an empty grid.
            page.Enabled = page.Visible =  m_DisplayPage;
            page.Component.Enabled = m_DisplayPage;
            m_EditMethod = editMethod;
        }
        /// <summary>
        /// Returns the device name
        /// </summary>
        public string DeviceName {
            get { return m_Device == null ? String.Empty : m_Device.Name; }
        }
        /// <summary>
        /// Returns the gc side of thios device
        /// </summary>
        public int? GcSide {
            // Nullable: the side comes from the device's attribute through GcPageHelper.
            get { return GcPageHelper.GetGcSideAttributeValue(m_Device); }
        }
        /// <summary>
        /// Show page
        /// </summary>
        public bool ShowPageInWizard {
            set {
                // Ignored when the page was never built, so a device without timed symbols cannot
                // be made visible this way.
                if (m_DisplayPage) {
                    ActivateDeactivatePage(value);
                    // Display/hide page
                    if (m_Page != null) {
                        // Besides the enabled state set by ActivateDeactivatePage, this setter
                        // also changes visibility.
                        m_Page.Enabled = value;
                        m_Page.Visible = value;
                    }
                }
            }
        }
        ///<summary>
        /// Gets the device
        ///</summary>
        public IDevice Device {
            get { return m_Device; }
        }
        /// <summary>
        /// Disable the page if we want to.
        /// </summary>
        public bool PageEnabled {
            set {
                // Unlike ShowPageInWizard, this changes only the enabled state and leaves
                // visibility as it is.
                if (m_DisplayPage) {
                    ActivateDeactivatePage(value);
                }
            }
        }
        /// <summary>
        /// Each target is null-checked because this can run before Initialize has bound
        /// m_EditorComponent, m_Page and m_EditMethod.
        /// </summary>
        private void ActivateDeactivatePage(bool state) {
            // Enable/disable page
            if (m_EditorComponent != null) {
                m_EditorComponent.Enabled = state;
            }
            if (m_Page != null) {
                m_Page.Enabled = state;
            }
            if (m_TimedEventsPage != null) {
                m_TimedEventsPage.PageEnabled = state;
                if (!state) {
                    // Disabling removes the handled symbols' timed steps from the edited method;
                    // re-enabling does not bring them back.
                    Trace1300PlugIn.DeleteTimeTableSteps(m_HandledSymbols, Device, m_EditMethod);
                }
            }
        }
        /// <summary>
        /// Apply defaults
        /// </summary>
        public void ApplyDefaults(IMEPageDefaults defaulter) {
        }
        /// <summary>
        /// PageUserControl
        /// </summary>
        public Control PageUserControl {
            get { return this; }
        }
        /// <summary>
        /// EditorXmlStream
        /// </summary>
        public System.IO.Stream EditorXmlStream {
            // Read from the plug-in passed to the constructor, so the default constructor leaves
            // this without a source.
            get { return m_BrimerelGCPlugIn.EditorDescriptionStream; }
        }
        /// <summary>
        /// PageDeviceName
        /// </summary>
        public string PageDeviceName {
            get { return "Detector"; }
        }
        /// <summary>
        /// PageType
        /// </summary>
        public string PageType {
            get { return "TimedEventPage"; }
        }
        /// <summary>
        /// PageChildSymbolValue
        /// </summary>
        public string PageChildSymbolValue {
            get { return null; }
        }
        /// <summary>
        /// Page filter
        /// </summary>
        public string PageFilter {
            // The filter is the plug-in's pressure-unit value for this device, turned into a
            // string.
            get { return m_BrimerelGCPlugIn.GetPressureUnits(Device).ToString(); }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // The designer container is disposed only on an explicit Dispose call, not during
            // finalization.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DetectorTimedEventsPage));
            SuspendLayout();
            // 
            // DetectorTimedEventsPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "DetectorTimedEventsPage";
            ResumeLayout(false);
        }
#endregion
    }
}
