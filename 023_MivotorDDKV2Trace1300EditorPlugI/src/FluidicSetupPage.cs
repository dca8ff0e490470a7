namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Windows.Forms;

  using Chromeleon.DDK.V2.InstrumentMethodEditor;
  using Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
  using Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
  using Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;

  using Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties;

  /// <summary>
  /// Represents contents of the Fluidic Setup page.
  /// </summary>
  public partial class FluidicSetupPage : UserControl, IInitPage
  {
    /// <summary>
    /// List of all inlet pages.
    /// </summary>
    private List<IGcPage> m_Inlets;

    /// <summary>
    /// List of all detector pages.
    /// </summary>
    private List<IGcPage> m_Detectors;

    /// <summary>
    /// List of all column pages.
    /// </summary>
    private List<IGcPage> m_Columns;

    /// <summary>
    /// Reference to the adapter for the GC Oven device, or <c>null</c> if no such device is configured.
    /// </summary>
    private IGcPage m_OvenPage;

    /// <summary>
    /// Reference to the adapter for the Valve Events device, or <c>null</c> if no such device is configured.
    /// </summary>
    private IGcPage m_TimedEventsPage;

    /// <summary>
    /// Reference to the adapter for the GsvValve device, or <c>null</c> if no such device is configured.
    /// </summary>
    private IGcPage m_GsvValvePage;

    /// <summary>
    /// Reference to the adapter for the HeaterDevice device, or <c>null</c> if no such device is configured.
    /// </summary>
    private IGcPage m_AuxHeatersPage;

    /// <summary>
    /// List of the pages for the devices that are enabled/available for use.
    /// </summary>
    private List<IGcPage> m_PagesToShow;

    /// <summary>
    /// Reference to the list of all inlet, column and detector pages.
    /// </summary>
    private List<IGcPage> m_AllPages;

    /// <summary>
    /// Reference to this page instance.
    /// </summary>
    private IPage m_Page;

    /// <summary>
    /// Reference to PlugIn instance.
    /// </summary>
    private readonly Trace1300PlugIn m_PlugIn;

    /// <summary>
    /// The name of the property that returns resource name of the columns available for injection.
    /// </summary>
    private const string StrDisplayMember = "DeviceName";

    private IInjectorDevice m_SelectedInjector;

    #region Initialization

    private Trace1300PlugIn.UsedColumnSide m_UsedSide;

    /// <summary>
    /// Constructor for the Trace1300 Fluidic Setup page
    /// </summary>
    /// <param name="plugIn">The PlugIn.</param>
    public FluidicSetupPage(Trace1300PlugIn plugIn)
    {
      this.InitializeComponent();
      m_PlugIn = plugIn;
      m_UsedSide = Trace1300PlugIn.UsedColumnSide.Both;

      // CheckedChanged is not raised during construction, so the enabled state is set here once,
      // the same way as in OnParametersOnlyCheckedChanged.
      this.chkSpecifyOven.Enabled =
        this.chkSpecifyTimedEvents.Enabled =
        this.chkSpecifyAuxHeaters.Enabled = this.chkParametersOnly.Checked;

      this.chkParametersOnly.CheckedChanged += this.OnParametersOnlyCheckedChanged;
    }

    /// <summary>
    /// Initialize pages
    /// </summary>
    /// <param name="page">Reference to current page [instance of this class]</param>
    /// <param name="editMethod"></param>
    public void Initialize(IPage page, IEditMethod editMethod)
    {
      (page as IPageHelpSupport).TopicId = Chromeleon.Help.HelpTopicId.GC_Setup_Fluidic;

      this.m_Inlets = new List<IGcPage>(m_PlugIn.GetPages<MasterInletPage>());
      this.m_Detectors = new List<IGcPage>(m_PlugIn.GetPages<DetectorPage>());
      this.m_Columns = new List<IGcPage>(m_PlugIn.GetPages<ColumnPage>());
      // Only the first page of each of these device types is used, and the field is null when
      // there is none.
      this.m_OvenPage = m_PlugIn.GetPages<GCGeneralPage>().FirstOrDefault();
      this.m_TimedEventsPage = m_PlugIn.GetPages<TimedEventsPage>().FirstOrDefault();
      this.m_GsvValvePage = m_PlugIn.GetPages<GsvValvePage>().FirstOrDefault();
      this.m_AuxHeatersPage = m_PlugIn.GetPages<HeatersPage>().FirstOrDefault();

      this.chkSpecifyOven.Visible = (this.m_OvenPage != null);
      this.chkSpecifyAuxHeaters.Visible = (this.m_AuxHeatersPage != null);
      // One check box covers both the timed events and the GSV valve, so it is shown if either
      // page exists.
      this.chkSpecifyTimedEvents.Visible = (this.m_TimedEventsPage != null || this.m_GsvValvePage != null);

      m_PagesToShow = new List<IGcPage>();
      m_AllPages = new List<IGcPage>(25);
      // Only inlet, column and detector pages go into m_AllPages, so only they have their wizard
      // visibility switched by this page.
      m_AllPages.AddRange(m_Inlets);
      m_AllPages.AddRange(m_Columns);
      m_AllPages.AddRange(m_Detectors);

      m_Page = page;

      page.Component.PageLeaveEvent += PageLeaveEvent;

      // Changing the injector reruns the preselection and discards any manual check changes made
      // on this page.
      m_Page.Component.SystemComponent.InjectorSubsystem.InjectorDevices.InjectorSelectionChanged += SystemInjectorSelectionChanged;

      // Detectors alone do not keep this page visible. It is hidden only when there are neither
      // inlets nor columns.
      if (m_Inlets.Count == 0 && m_Columns.Count == 0)
      {
        m_Page.Visible = false;
      }

      // The lists must be bound before ResolveFluidicAndCheckItems, otherwise IndexOf finds
      // nothing and no item is preselected.
      FillCheckboList(m_Inlets, this.m_CheckLiboInlets, this.inletPanel);
      FillCheckboList(m_Columns, this.m_CheckLiboColumns, this.columnPanel);
      FillCheckboList(m_Detectors, this.m_CheckLiboDetectors, this.detectorPanel);
      ResolveFluidicAndCheckItems();
    }

    /// <summary>
    /// Handles the change of used components pane options
    /// </summary>
    /// <param name="sender">Sender of the message</param>
    /// <param name="e">Event arguments</param>
    private void OnParametersOnlyCheckedChanged(object sender, EventArgs e)
    {
      this.chkSpecifyOven.Enabled =
        this.chkSpecifyTimedEvents.Enabled =
        this.chkSpecifyAuxHeaters.Enabled = this.chkParametersOnly.Checked;
    }

    /// <summary>
    /// Event handler for page leave
    /// </summary>
    /// <param name="sender">Sender of this event</param>
    /// <param name="e">Page leave event arguments</param>
    private void PageLeaveEvent(object sender, PageLeaveArgs e)
    {
      // Wizard visibility and page enablement are settled before defaults are applied to the
      // pages.
      this.NotifyDependendDevices();

      m_PlugIn.HidePageSetDefaultsButtons = true;

      if (this.chkUseDefaultValues.Checked)
      {
        m_PlugIn.SetAllPagesDefaultValues();
      }
    }

    /// <summary>
    /// Column configuration has changed.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="usedSide">Used side</param>
    private void m_PlugIn_OnFluidicSetupChanged(object sender, Trace1300PlugIn.UsedColumnSide usedSide)
    {
      this.m_UsedSide = usedSide;
      // All pages are reset before the lists are resolved again, the same way as when the injector
      // changes.
      foreach (IGcPage page in m_AllPages)
      {
        page.ShowPageInWizard = false;
      }
      this.ResolveFluidicAndCheckItems();
    }

    /// <summary>
    /// Fluidic configuration has changed.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event arguments</param>
    private void SystemInjectorSelectionChanged(object sender, EventArgs e)
    {
      // Every page is hidden first. The values that reach the wizard are written again from
      // m_PagesToShow on page leave.
      foreach (IGcPage page in m_AllPages)
      {
        page.ShowPageInWizard = false;
      }
      this.ResolveFluidicAndCheckItems();
    }

    #endregion Initialization

    #region Event handlers

    /// <summary>
    /// Occurs when a Detector checked item is set
    /// </summary>
    /// <param name="sender">Sender of the message.</param>
    /// <param name="e">Item check event.</param>
    private void liboDetectors_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      var page = m_CheckLiboDetectors.Items[e.Index] as IGcPage;
      if (page == null)
      {
        return;
      }

      // ItemCheck fires before the control updates, so e.NewValue is the only reliable new state.
      // Indeterminate leaves the list unchanged, and the Contains check keeps each page listed at
      // most once.
      if (e.NewValue == CheckState.Checked)
      {
        if (!this.m_PagesToShow.Contains(page))
        {
          this.m_PagesToShow.Add(page);
        }
      }
      else if (e.NewValue == CheckState.Unchecked)
      {
        this.m_PagesToShow.Remove(page);
      }
    }

    /// <summary>
    /// Occurs when a Inlet checked item is set
    /// </summary>
    /// <param name="sender">Sender of the message.</param>
    /// <param name="e">Item check event.</param>
    private void CheckLiboInlets_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      // Any change to the inlet selection drops the error icon, which is set again on the next
      // failed validation.
      this.m_ErrorProvider.Clear();

      var page = m_CheckLiboInlets.Items[e.Index] as IGcPage;
      if (page == null)
      {
        return;
      }

      if (e.NewValue == CheckState.Checked)
      {
        if (!this.m_PagesToShow.Contains(page))
        {
          this.m_PagesToShow.Add(page);
        }
      }
      else if (e.NewValue == CheckState.Unchecked)
      {
        this.m_PagesToShow.Remove(page);
      }
    }

    /// <summary>
    /// CheckedListBox for columns item checked or unchecked
    /// </summary>
    /// <param name="sender">column CheckedListBox</param>
    /// <param name="e">Checkedlist event arguments</param>
    private void CheckLiboColumns_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      this.m_ErrorProvider.Clear();

      var page = m_CheckLiboColumns.Items[e.Index] as IGcPage;
      if (page == null)
      {
        return;
      }

      if (e.NewValue == CheckState.Checked)
      {
        if (!this.m_PagesToShow.Contains(page))
        {
          this.m_PagesToShow.Add(page);
        }
      }
      else if (e.NewValue == CheckState.Unchecked)
      {
        this.m_PagesToShow.Remove(page);
      }
    }

    /// <summary>
    /// Validated event handler
    /// </summary>
    /// <param name="sender">Column CheckedListBox</param>
    /// <param name="e">Event arguments</param>
    private void CheckLiboColumns_Validated(object sender, EventArgs e)
    {
      this.m_ErrorProvider.Clear();
    }

    /// <summary>
    /// Validating event handler
    /// </summary>
    /// <param name="sender">ColumnCheckedListBox</param>
    /// <param name="e">Cancel event arguments</param>
    private void CheckLiboColumns_Validating(object sender, CancelEventArgs e)
    {
      // The rule applies only when the list has items. If the panel was removed because there are
      // no columns, the list is empty and validation passes. Cancelling keeps focus on the list
      // until a column is checked or parameters-only mode is on.
      if (m_CheckLiboColumns.Items.Count > 0 && m_CheckLiboColumns.CheckedItems.Count == 0 && !this.chkParametersOnly.Checked)
      {
        e.Cancel = true;
        this.m_ErrorProvider.SetError(this.m_CheckLiboColumns, Resources.FluidicPage_ErrSelectColumn);
      }
    }

    /// <summary>
    /// Validating event handler
    /// </summary>
    /// <param name="sender">Inlet CheckedListBox</param>
    /// <param name="e">Cancel event arguments</param>
    private void CheckLiboInlets_Validating(object sender, CancelEventArgs e)
    {
      if (m_CheckLiboInlets.Items.Count > 0 && m_CheckLiboInlets.CheckedItems.Count == 0 && !this.chkParametersOnly.Checked)
      {
        e.Cancel = true;
        this.m_ErrorProvider.SetError(this.m_CheckLiboInlets, Resources.FluidicPage_ErrSelectInlet);
      }
    }

    /// <summary>
    /// Validated event handler
    /// </summary>
    /// <param name="sender">Inlet CheckedListBox</param>
    /// <param name="e">Event arguments</param>
    private void CheckLiboInlets_Validated(object sender, EventArgs e)
    {
      this.m_ErrorProvider.Clear();
    }

    #endregion Event handlers

    #region Implementation

    /// <summary>
    /// Notify dependend devices about changes.
    /// </summary>
    private void NotifyDependendDevices()
    {
      // Chosen pages are shown first, then every other page in m_AllPages is hidden. Oven, heater,
      // timed-event and GSV pages are not in m_AllPages and are switched only through PageEnabled
      // below.
      foreach (IGcPage page in this.m_PagesToShow)
      {
        page.ShowPageInWizard = true;
      }

      var inactiveGcPages = from page in m_AllPages where !this.m_PagesToShow.Contains(page) select page;
      foreach (IGcPage page in inactiveGcPages)
      {
        page.ShowPageInWizard = false;
      }
      if (this.m_OvenPage != null)
      {
        // Outside parameters-only mode the page is always enabled. Inside it, the page follows its
        // own check box.
        this.m_OvenPage.PageEnabled = !this.chkParametersOnly.Checked || this.chkSpecifyOven.Checked;
      }
      if (this.m_AuxHeatersPage != null)
      {
        this.m_AuxHeatersPage.PageEnabled = !this.chkParametersOnly.Checked || this.chkSpecifyAuxHeaters.Checked;
      }
      if (this.m_TimedEventsPage != null)
      {
        this.m_TimedEventsPage.PageEnabled = !this.chkParametersOnly.Checked || this.chkSpecifyTimedEvents.Checked;
      }
      if (this.m_GsvValvePage != null)
      {
        // The GSV valve page shares the timed-events check box, matching how that box's visibility
        // is decided in Initialize.
        this.m_GsvValvePage.PageEnabled = !this.chkParametersOnly.Checked || this.chkSpecifyTimedEvents.Checked;
      }
    }

    /// <summary>
    /// Activate all appropriate modules in selected configuration
    /// </summary>
    private void ResolveFluidicAndCheckItems()
    {
      // m_PagesToShow is rebuilt only through the ItemCheck handlers. Clearing it, then unchecking
      // and rechecking the items, leaves it matching the check boxes exactly.
      this.m_PagesToShow.Clear();
      DeselectAllItems();
      this.m_SelectedInjector = this.m_Page.Component.SystemComponent.InjectorSubsystem.InjectorDevices.SelectedInjector;
      // With no injector selected, every item stays unchecked and m_PagesToShow stays empty, so on
      // page leave all inlet, column and detector pages are hidden from the wizard.
      if (this.m_SelectedInjector == null)
      {
        return;
      }

      // Both is always passed here, so every page with a non-null GcSide is checked and only pages
      // without a side are left off.
      ActivateGCModules(Trace1300PlugIn.UsedColumnSide.Both);
    }

    /// <summary>
    /// Activate inlet and detectors modules
    /// </summary>
    /// <param name="usedGCSide">Used GC side to activate these modules</param>
    private void ActivateGCModules(Trace1300PlugIn.UsedColumnSide usedGCSide)
    {
      // take matching items (GCSide or Left or Right), check in count and set checkbox true
      // inlet
      List<IGcPage> inletList =
        this.m_Inlets.FindAll(
          delegate(IGcPage page)
          {
            // A page with no side is never preselected, whatever side is requested.
            if (page.GcSide == null)
            {
              return false;
            }

            // For a single side, the page's GcSide must equal the integer value of that side. For
            // Both, any non-null side matches.
            return (usedGCSide != Trace1300PlugIn.UsedColumnSide.Both) ?
              page.GcSide == (int)usedGCSide : true;
          });

      if (inletList.Count > 0)
      {
        foreach (IGcPage inlet in inletList)
        {
          // IndexOf returns -1 when the page is not bound to this list, and then the page is
          // skipped.
          int itemIndex = m_CheckLiboInlets.Items.IndexOf(inlet);

          if (itemIndex >= 0)
          {
            m_CheckLiboInlets.SetItemChecked(itemIndex, true);
          }
        }
      }

      // columns
      List<IGcPage> columnList =
        this.m_Columns.FindAll(
          delegate(IGcPage page)
          {
            if (page.GcSide == null)
            {
              return false;
            }

            return (usedGCSide != Trace1300PlugIn.UsedColumnSide.Both) ?
              page.GcSide == (int)usedGCSide : true;
          });

      if (columnList.Count > 0)
      {
        foreach (IGcPage column in columnList)
        {
          int itemIndex = m_CheckLiboColumns.Items.IndexOf(column);

          if (itemIndex >= 0)
          {
            m_CheckLiboColumns.SetItemChecked(itemIndex, true);
          }
        }
      }

      // detectors
      List<IGcPage> detectorList =
        this.m_Detectors.FindAll(
          delegate(IGcPage page)
          {
            if (page.GcSide == null)
            {
              return false;
            }

            return (usedGCSide != Trace1300PlugIn.UsedColumnSide.Both) ?
              page.GcSide == (int)usedGCSide : true;
          });

      if (detectorList.Count > 0)
      {
        foreach (IGcPage detector in detectorList)
        {
          int itemIndex = m_CheckLiboDetectors.Items.IndexOf(detector);

          if (itemIndex >= 0)
          {
            m_CheckLiboDetectors.SetItemChecked(itemIndex, true);
          }
        }
      }
    }

    #region Helper routines

    /// <summary>
    /// Fill devices list box with appropriate items
    /// </summary>
    /// <param name="devicePages">Device pages list</param>
    /// <param name="checkLibo"> CheckedListBox to fill</param>
    /// <param name="panel">Panel where CheckedListBoxis located</param>
    private void FillCheckboList(ICollection<IGcPage> devicePages, CheckedListBox checkLibo, Control panel)
    {
      if (devicePages != null && devicePages.Count > 0)
      {
        checkLibo.DataSource = null;
        checkLibo.DataSource = devicePages;
        checkLibo.DisplayMember = StrDisplayMember;
        checkLibo.Enabled = true;
      }
      else
      {
        // An empty category removes its whole panel, label included, from the flow layout, and its
        // list is left with no items.
        flowLayoutPanel1.Controls.Remove(panel);
      }
    }

    /// <summary>
    /// Deselect all checked items
    /// </summary>
    private void DeselectAllItems()
    {
      var indexies = m_CheckLiboInlets.CheckedIndices;
      // CheckedIndices reflects the current check state, so each uncheck drops index 0 and the
      // loop ends once the list is empty. A snapshot copy would never shrink and the loop would
      // not end.
      while (indexies.Count > 0)
      {
        m_CheckLiboInlets.SetItemChecked(indexies[0], false);
      }

      indexies = m_CheckLiboDetectors.CheckedIndices;
      while (indexies.Count > 0)
      {
        m_CheckLiboDetectors.SetItemChecked(indexies[0], false);
      }

      indexies = m_CheckLiboColumns.CheckedIndices;
      while (indexies.Count > 0)
      {
        m_CheckLiboColumns.SetItemChecked(indexies[0], false);
      }
    }

    #endregion Helper routines

    #endregion Implementation

    private void btnSetDefaultValues_Click(object sender, EventArgs e)
    {
    }
  }
}
