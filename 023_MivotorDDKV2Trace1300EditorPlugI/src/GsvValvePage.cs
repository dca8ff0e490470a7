#region Using directives

using System.Linq;
using Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.Help;
using System.Globalization;

#endregion

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn {
  public partial class GsvValvePage : UserControl, IGcPage, IInitPage, ISupportIMEPageDefaults {
    private const string m_ParameterName = "Duration";

    private readonly string[] m_CommandNames = { "On", "Off" };
    private readonly List<ISymbol> m_HandledSymbols = new List<ISymbol>();
    private readonly Trace1300PlugIn m_BrimerelGCPlugIn;

    private readonly IList<IDevice> m_Devices;
    private IEditorComponent m_EditorComponent;
    private IEditMethod m_EditMethod;
    private IPage m_Page;
    private readonly GcTimedEventsPage m_TimedEventsPage;

    /// <summary>
    /// Only the designer layout is built here. The plug-in and devices stay unset, and no valve
    /// controls are added.
    /// </summary>
    public GsvValvePage() {
      InitializeComponent();
    }

    /// <summary>
    ///   Constructor
    /// </summary>
    /// <param name = "valves"></param>
    /// <param name = "plugIn"></param>
    public GsvValvePage(List<IDevice> valves, Trace1300PlugIn plugIn) {
      m_BrimerelGCPlugIn = plugIn;
      m_Devices = valves;
      InitializeComponent();

      // An empty list is rejected with the same exception as null. InitializeComponent and the
      // field assignments have already run by then.
      if (valves == null || valves.Count == 0) {
        throw new ArgumentNullException("valves");
      }

      var timedEventSymbols = new List<TimeGridColumnInfoCore>();
      foreach (var device in valves) {
        // InitialState
        if (device.Child("InitialState") != null) {
          var initialState = new ControlledPropertyControl(device,
                                                           "InitialState",
                                                           string.Format(CultureInfo.CurrentCulture, "{0} {1}", device.Name, Resources.GsvInitialState));
          m_InitialStateFlowPanel.Controls.Add(initialState);
        }

        // Timed
        var injectForChild = device.Child("InjectFor") as IProperty;
        if (injectForChild != null) {
          m_HandledSymbols.Add(injectForChild);
          timedEventSymbols.Add(new TimeGridColumnInfoCore(injectForChild, string.Format(CultureInfo.CurrentCulture, "{0} {1}", device.Name, Resources.InjectDuration)));
        }
      }

      if (timedEventSymbols.Count > 0) {
        // Created only when at least one valve has an InjectFor property. Otherwise
        // m_TimedEventsPage stays null and ActivateDeactivatePage deletes no steps. The first
        // valve serves as the grid's device for all columns.
        m_TimedEventsPage = new GcTimedEventsPage(valves.FirstOrDefault(), timedEventSymbols) {
          Dock = DockStyle.Fill,
          AutoSize = true,
          AutoScaleMode = AutoScaleMode.Font,
          AutoSizeMode = AutoSizeMode.GrowAndShrink
        };
        // Row 2 places the grid below the run-time separator, which the designer puts in row 1.
        m_TableLayout.Controls.Add(m_TimedEventsPage, 0, 2);
      }
    }

    #region IGcPage Members

    public void Initialize(IPage page, IEditMethod editMethod) {
      m_Page = page;
      m_EditorComponent = page.Component;
      m_EditMethod = editMethod;

      // Set Help
      var helpPage = page as Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IPageHelpSupport;
      if (helpPage != null) {
        helpPage.TopicId = HelpTopics.Trace1300_EditorPlugIn_GsvValvePage_Topic;
      }

      page.Component.PageEnterEvent += PageEnterEvent;
    }

    #endregion

    private void PageEnterEvent(object sender, PageEnterArgs e) {
      // Evaluated on every page enter, so a change to the plug-in flag shows the next time the
      // page is entered.
      btnSetDefaultValues.Visible = !m_BrimerelGCPlugIn.HidePageSetDefaultsButtons;
    }

    private void btnSetDefaultValues_Click(object sender, EventArgs e) {
      // A new defaulter is made on each click.
      ApplyDefaults(new IMEPageDefaults());
    }

    public void ApplyDefaults(IMEPageDefaults defaulter) {
      defaulter.SetPageDefaults(this);
    }

    #region ISupplyPageInfo

    /// <summary>
    /// Returns a reference to this Page's User Control (if any)
    /// </summary>
    public Control PageUserControl {
      get {
        return this;
      }
    }

    /// <summary>
    /// Returns a Resource Stream - a stream to the xml file that contains any resource strings
    /// used in the Editor Description file.
    /// </summary>
    public Stream EditorXmlStream {
      get {
        return m_BrimerelGCPlugIn.EditorDescriptionStream;
      }
    }

    /// <summary>
    /// Returns the name of the Page's device as it is defined in its cmd file.
    /// </summary>
    /// <remarks>This value is sent when the Method is saved to the Method database.</remarks>
    public string PageDeviceName {
      get {
        return "Valves";
      }
    }

    /// <summary>
    /// Returns the type of this page object, using it's GcPage defined values.
    /// </summary>
    public string PageType {
      get {
        return "MultipleDeviceTimedEventPage";
      }
    }

    /// <summary>
    /// DO NOT USE
    /// </summary>
    public string PageChildSymbolValue {
      get {
        return null;
      }
    }

    /// <summary>
    /// DO NOT USE
    /// </summary>
    public string PageFilter {
      get {
        return null;
      }
    }

    #endregion

    #region ISupplyGcPageInfo

    /// <summary>
    /// Returns the Device Proxy for the device being configured
    /// </summary>
    public IDevice Device {
      // The page spans several valve devices, so no single device or name is reported.
      get {
        return null;
      }
    }

    /// <summary>
    /// Returns the Device Proxy's Device Name
    /// </summary>
    public string DeviceName {
      get {
        return string.Empty;
      }
    }

    /// <summary>
    /// Returns the GC Side, or null if this is a non-gc page
    /// </summary>
    public Int32? GcSide {
      get {
        return null;
      }
    }

    /// <summary>
    /// Sets the PageEnabled flag.
    /// </summary>
    public bool PageEnabled {
      set {
        ActivateDeactivatePage(value);
      }
    }

    #endregion

    /// <summary>
    /// Unlike PageEnabled, this also hides the page. It sets m_Page.Enabled again after
    /// ActivateDeactivatePage has set it.
    /// </summary>
    public bool ShowPageInWizard {
      set {
        ActivateDeactivatePage(value);
        if (m_Page != null) {
          m_Page.Enabled = value;
          m_Page.Visible = value;
        }
      }
    }

    private void ActivateDeactivatePage(bool state) {
      if (m_EditorComponent != null) {
        m_EditorComponent.Enabled = state;
      }
      if (m_Page != null)
        m_Page.Enabled = state;

      if (m_TimedEventsPage != null) {
        m_TimedEventsPage.PageEnabled = state;
        // Steps are removed only on disable, never restored on enable, and only when a timed
        // events page exists. m_HandledSymbols holds the InjectFor properties of every valve, so
        // the same list is passed for each device.
        if (!state && m_Devices != null) {
          foreach (var device in m_Devices) {
            Trace1300PlugIn.DeleteTimeTableSteps(m_HandledSymbols, device, m_EditMethod);
          }
        }
      }
    }
  }
}
