#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;

#endregion

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
  /// <summary>
  /// Represents a page containing timetable entries.
  /// </summary>
  public partial class TimedEventsPage : UserControl, IInitPage, IGcPage
  {
    #region Fields

    IPage m_Page;
    IEditorComponent m_EditorComponent;
    IEditMethod m_EditMethod;
    readonly IList<IDevice> m_Devices;
    readonly GcTimedEventsPage m_TimedEventsPage;
    readonly List<ISymbol> m_HandledSymbols;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="TimedEventsPage"/> class.
    /// </summary>
    /// <param name="devices">All Peltetec Devices</param>
    public TimedEventsPage(IList<IDevice> devices)
    {
      InitializeComponent();
      m_Devices = devices;
      m_TableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;

      m_HandledSymbols = new List<ISymbol>();
      List<TimeGridColumnInfoCore> infos = new List<TimeGridColumnInfoCore>();

      foreach (IDevice timeDevice in m_Devices)
      {
        ISymbol durationChild = timeDevice.Child("Duration");
        ISymbol stateChild = timeDevice.Child("State");
        // Only devices with both a State and a Duration child get columns, added as a
        // state/duration pair, so a device missing either one is skipped and its symbols are never
        // tracked or deleted. For a device named V1 the headers read "V1", a line break, then "On
        // / Off" or "Duration".
        if ((stateChild != null) && (durationChild != null))
        {
          m_HandledSymbols.Add(stateChild);
          infos.Add(new TimeGridColumnInfoCore(stateChild,
            string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", timeDevice.Name, Environment.NewLine, Resources.State)));

          m_HandledSymbols.Add(durationChild);
          infos.Add(new TimeGridColumnInfoCore(durationChild,
            string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", timeDevice.Name, Environment.NewLine, Resources.Duration)));
        }
      }

      // With no qualifying device no grid is created, and m_TimedEventsPage stays null, which also
      // turns off step deletion in ActivateDeactivatePage.
      if (infos.Count > 0)
      {
        // The device list is non-empty here because infos has entries, so the first device is
        // passed.
        m_TimedEventsPage = new GcTimedEventsPage(m_Devices.FirstOrDefault(), infos) { Dock = DockStyle.Fill };
        // Row 2 places the grid below the initial state panel (row 0) and the separator (row 1).
        m_TableLayout.Controls.Add(m_TimedEventsPage, 0, 2);
      }
    }

    #region IInitPage Members

    /// <summary>
    /// Adds the instruction page to the IEditMethod interface.
    /// </summary>
    public void Initialize(IPage page, IEditMethod editMethod)
    {
      m_Page = page;
      (page as IPageHelpSupport).TopicId = HelpConstants.PageTimedEvents;
      m_EditorComponent = page.Component;
      m_EditMethod = editMethod;
    }
    #endregion

    #region IGcPage Members

    /// <summary>
    /// Gets the Device name of the GC device or an empty string
    /// </summary>
    public string DeviceName
    {
      // The page spans several devices, so it reports no single device name, side or device.
      get { return string.Empty; }
    }

    /// <summary>
    /// Gets the side (1,...,4) of the GC device or <c>null</c>.
    /// </summary>
    public Nullable<int> GcSide
    {
      get { return null; }
    }

    /// <summary>
    /// <c>true</c> if the pages should be shown in the wizard.
    /// </summary>
    public bool ShowPageInWizard
    {
      set
      {
        // Unlike PageEnabled, this also hides or shows the page.
        ActivateDeactivatePage(value);
        if (m_Page != null)
        {
          m_Page.Enabled = value;
          m_Page.Visible = value;
        }
      }
    }

    /// <summary>
    /// Gets the GC device or <c>null</c>.
    /// </summary>
    public IDevice Device
    {
      get { return null; }
    }

    /// <summary>
    /// Activate / De-Activate the Real time Events page.
    /// </summary>
    public bool PageEnabled
    {
      set { ActivateDeactivatePage(value); }
    }

    /// <summary>
    /// Activate / De-Activate the Real time Events page.
    /// </summary>
    /// <param name="state">Enable / Disable RTE.</param>
    private void ActivateDeactivatePage(bool state)
    {
      if (m_EditorComponent != null)
      {
        m_EditorComponent.Enabled = state;
      }

      if (m_Page != null)
      {
        m_Page.Enabled = state;
      }

      if (m_TimedEventsPage != null)
      {
        m_TimedEventsPage.PageEnabled = state;

        // Disabling deletes the time-table steps of the handled symbols for every device; enabling
        // again does not restore them.
        if (!state && (m_Devices != null))
        {
          foreach (var item in m_Devices)
          {
            CyvoraPlugIn.DeleteTimeTableSteps(m_HandledSymbols, item, m_EditMethod);
          }
        }
      }

    }
    #endregion
  }
}
