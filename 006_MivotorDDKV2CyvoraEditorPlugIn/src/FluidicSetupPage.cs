/*
 * Lets the user pick which inlets, columns and detectors take part in a GC setup, and turns those
 * choices into which wizard pages are shown. Initialize binds three checked list boxes: two to
 * device lists from the plug-in and one to detector pages. Their ItemCheck handlers keep a set of
 * pages to show in step with each tick. On page leave that set becomes ShowPageInWizard flags on
 * every known page, the checked column devices go to the columns page, and the set is cleared; on
 * page enter the set is rebuilt from the boxes. A change of the selected injector unchecks
 * everything and, if an injector is selected, checks every item again.
 */
#region Using region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;

#endregion Using region

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    /// <summary>
    /// Hosted inside an IPage. Initialize must run before any of its events fire, since the
    /// handlers use the page lists and the set created there.
    /// </summary>
    public class FluidicSetupPage : UserControl, IInitPage
    {
        #region Private members

        /// <summary>
        /// Columns pages from the plug-in; only the first entry is ever shown, hidden or given
        /// column devices, so it serves all column devices together.
        /// </summary>
        private List<IGcPage> m_PagesColumns = null;

        private List<IGcPage> m_PagesInlets = null;

        private List<IGcPage> m_PagesDetectors = null;

        /// <summary>
        /// Pages that should be visible in the wizard. The ItemCheck handlers and
        /// IdentifyPagesToShow build it up, and NotifyDependendDevices applies and empties it.
        /// </summary>
        private HashSet<IGcPage> m_PagesToShow = null;

        /// <summary>
        /// Every inlet, detector and columns page, used to hide whatever is not in m_PagesToShow.
        /// </summary>
        private List<IGcPage> m_AllPages = null;

        private IPage m_Page;

        private readonly CyvoraPlugIn m_PlugIn;

        /// <summary>
        /// Read from the injector subsystem in ResolveFluidicAndCheckItems and only tested for null
        /// here.
        /// </summary>
        private IInjectorDevice m_SelectedInjector = null;

        /// <summary>
        /// Bound as the column list's data source, so a checked index in m_CheckLiboColumns is also
        /// an index into this list.
        /// </summary>
        private readonly IList<IDevice> m_ColumnDevices = null;

        /// <summary>
        /// Bound as the inlet list's data source; each device is matched to its inlet page through
        /// GetDevice.
        /// </summary>
        private readonly IList<IDevice> m_InletDevices = null;

        /// <summary>
        /// Display property for lists bound to pages, which here is the detector list.
        /// </summary>
        private const string StrDisplayMember = "DeviceName";

        /// <summary>
        /// Display property for lists bound to devices, which are the inlet and column lists.
        /// </summary>
        private const string StrDisplayMember2 = "Name";

        #endregion Private members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FluidicSetupPage"/> class.
        /// </summary>
        public FluidicSetupPage(CyvoraPlugIn plugIn) :
            base()
        {
            InitializeComponent();

            m_PlugIn = plugIn;
            // Device lists are fetched once and kept for the page's lifetime; Initialize binds
            // them to the lists.
            m_ColumnDevices = plugIn.GetColumnDevices();
            m_InletDevices = plugIn.GetInletDevices();
        }

        #endregion Constructor

        #region Public members

        /// <summary>
        /// Initializes the page with the specified method edit.
        /// </summary>
        /// <param name="page">The page which needs to be initialized.</param>
        /// <param name="editMethod">The method which should loaded.</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            var helpSupport = page as IPageHelpSupport;
            helpSupport.TopicId =
                HelpTopicId.HardwareSetupPageGuidePeltetec_3800BooleanInputWorkflowsForHardwareSetup;

            m_PagesInlets =
                new List<IGcPage>(m_PlugIn.GetPages<MasterInletPage>());

            m_PagesDetectors =
                new List<IGcPage>(m_PlugIn.GetPages<DetectorPage>());

            m_PagesColumns =
                new List<IGcPage>(m_PlugIn.GetPages<ColumnsPage>());

            // Must exist before ResolveFluidicAndCheckItems below, because checking items fires
            // the ItemCheck handlers that write to this set.
            m_PagesToShow = new HashSet<IGcPage>();

            m_AllPages = new List<IGcPage>();
            m_AllPages.AddRange(m_PagesInlets);
            m_AllPages.AddRange(m_PagesDetectors);
            m_AllPages.AddRange(m_PagesColumns);

            m_Page = page;
            // Leaving the page commits the selection to the wizard, entering rebuilds the set from
            // the current ticks, and an injector change resets the ticks.
            m_Page.Component.PageLeaveEvent += PageLeaveEvent;
            m_Page.Component.PageEnterEvent += PageEnterEvent;
            m_Page.Component.SystemComponent.InjectorSubsystem.InjectorDevices.
                InjectorSelectionChanged += SystemInjectorSelectionChanged;

            // If there are no pages, we should hide the page.
            if (m_PagesInlets.Count == 0 &&
                    m_PagesDetectors.Count == 0 &&
                    m_PagesColumns.Count == 0)
            {
                // The hosting page is hidden when the plug-in produced no inlet, detector or
                // columns pages.
                m_Page.Visible = false;
            }

            // A null or empty source removes that list's panel from the flow layout instead of
            // binding it, so the remaining panels move up.
            FillCheckboList(m_InletDevices, m_CheckLiboInlets, inletPanel);
            FillCheckboList(m_ColumnDevices, m_CheckLiboColumns, columnPanel);

            FillCheckboList(m_PagesDetectors, m_CheckLiboDetectors,
                detectorPanel);

            // Applies the default ticks for the current injector: every item checked if one is
            // selected, nothing otherwise.
            ResolveFluidicAndCheckItems();
        }

        #endregion Public members

        #region Event handlers

        /// <summary>
        /// Commits the current selection to the wizard when the user leaves this page.
        /// </summary>
        private void PageLeaveEvent(object sender, PageLeaveArgs e)
        {
            NotifyDependendDevices();
        }

        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Starts from an empty set and rebuilds it only from what is checked now, so no entry
            // from earlier handler calls survives.
            m_PagesToShow.Clear();
            IdentifyPagesToShow();
        }

        private void SystemInjectorSelectionChanged(object sender, EventArgs e)
        {
            // Every page is hidden first; pages come back only when the next page leave writes out
            // the rebuilt selection.
            foreach (IGcPage page in m_AllPages)
            {
                page.ShowPageInWizard = false;
            }

            ResolveFluidicAndCheckItems();
        }

        /// <summary>
        /// Handles the ItemCheck event of the m_CheckLiboColumns control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.ItemCheckEventArgs"/> instance
        /// containing the event data.
        /// </param>
        private void OnCheckLiboColumns(object sender, ItemCheckEventArgs e)
        {
            // Without a columns page there is nothing to show or hide, so ticks in the column list
            // change no page.
            if (m_PagesColumns == null || m_PagesColumns.Count <= 0)
            {
                return;
            }

            // ItemCheck fires before the state changes, so CheckedItems still counts the item
            // being toggled. Example: with two columns checked, unchecking one sees a count of 2,
            // so the columns page stays; with one checked, unchecking it sees 1 and the page is
            // removed.
            if (e.NewValue == CheckState.Checked ||
                    m_CheckLiboColumns.CheckedItems.Count > 1)
            {
                if (!m_PagesToShow.Contains(m_PagesColumns[0]))
                {
                    m_PagesToShow.Add(m_PagesColumns[0]);
                }
            }
            else if (e.NewValue == CheckState.Unchecked &&
                    m_CheckLiboColumns.CheckedItems.Count <= 1)
            {
                m_PagesToShow.Remove(m_PagesColumns[0]);
            }
        }

        /// <summary>
        /// Handles the ItemCheck event of the m_CheckLiboDetectors control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.ItemCheckEventArgs"/> instance
        /// containing the event data.
        /// </param>
        private void OnCheckLiboDetectors(object sender, ItemCheckEventArgs e)
        {
            // The detector list is bound to m_PagesDetectors, so each item is itself the page to
            // show or hide.
            IGcPage page =
                m_CheckLiboDetectors.Items[e.Index] as IGcPage;

            if (page != null)
            {
                if (e.NewValue == CheckState.Checked)
                {
                    if (!m_PagesToShow.Contains(page))
                    {
                        m_PagesToShow.Add(page);
                    }
                }
                else if (e.NewValue == CheckState.Unchecked)
                {
                    m_PagesToShow.Remove(page);
                }
            }
        }

        /// <summary>
        /// Finds the inlet page whose device is this same device, or returns null when no inlet
        /// page in m_AllPages matches it.
        /// </summary>
        private IGcPage GetInletPageIfGenerated(IDevice device)
        {
            foreach (var page in m_AllPages)
            {
                MasterInletPage inletPage = page as MasterInletPage;
                if (inletPage != null && inletPage.GetDevice() == device)
                {
                    return page;
                }
            }
            return null;
        }

        /// <summary>
        /// Handles the ItemCheck event of the m_CheckLiboInlets control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.ItemCheckEventArgs"/> instance
        /// containing the event data.
        /// </param>
        private void OnCheckLiboInlets(object sender, ItemCheckEventArgs e)
        {
            // Any tick change clears every error on the provider, including a pending message
            // asking to select an inlet.
            m_ErrorProvider.Clear();

            IDevice device =
                m_CheckLiboInlets.Items[e.Index] as IDevice;

            if (device != null)
            {
                IGcPage page = GetInletPageIfGenerated(device);

                // An inlet without its own page changes no wizard page, but its tick still counts
                // for validation.
                if (page != null)
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        m_PagesToShow.Add(page);
                    }
                    else if (e.NewValue == CheckState.Unchecked)
                    {
                        m_PagesToShow.Remove(page);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Validating event of the m_CheckLiboInlets control.
        /// </summary>
        /// <remarks>
        /// The master inlet is required to be selected. It should be checked.
        /// If it the field is empty then it cancels the event and displays
        /// the error message.
        /// </remarks>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.ComponentModel.CancelEventArgs"/>
        /// instance containing the event data.
        /// </param>
        private void OnCheckLiboInlets(object sender, CancelEventArgs e)
        {
            // Cancelling keeps focus on the list until an inlet is ticked; a list with no items
            // always passes.
            if (m_CheckLiboInlets.Items.Count > 0 &&
                    m_CheckLiboInlets.CheckedItems.Count == 0)
            {
                e.Cancel = true;
                m_ErrorProvider.SetError(m_CheckLiboInlets,
                    Resources.FluidicPage_ErrSelectInlet);
            }
        }

        /// <summary>
        /// Handles the Validated event of the m_CheckLiboInlets control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
		/// <remarks>
		/// Clears out the error representing a empty field as it is not
		/// required once leaving the control.
		/// </remarks>
        private void OnCheckLiboInletsValidated(object sender, EventArgs e)
        {
            // Clear removes every error on the provider, so a message on the column list goes too.
            m_ErrorProvider.Clear();
        }

        /// <summary>
        /// Handles the Validating event of the m_CheckLiboColumns control.
        /// </summary>
        /// <remarks>
        /// The column is required to be selected. It should be checked.
        /// If it the field is empty then it cancels the event and
        /// displays the error message.
        /// </remarks>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnCheckLiboColumnsValidating(object sender,
            CancelEventArgs e)
        {
            // Same rule as the inlet list: at least one column must be ticked whenever any are
            // listed.
            if (m_CheckLiboColumns.Items.Count > 0 &&
                    m_CheckLiboColumns.CheckedItems.Count == 0)
            {
                e.Cancel = true;
                m_ErrorProvider.SetError(m_CheckLiboColumns,
                    Resources.FluidicPage_ErrSelectColumn);
            }
        }

        /// <summary>
        /// Handles the Validated event of the m_CheckLiboColumns
        /// control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        /// <remarks>
		/// Clears out the error representing a empty field as it is not
		/// required once leaving the control.
		/// </remarks>
		private void OnCheckLiboColumnsValidated(object sender, EventArgs e)
        {
            m_ErrorProvider.Clear();
        }

        #endregion Event handlers

        #region Private methods

        /// <summary>
        /// Rebuilds m_PagesToShow from the current ticks: each checked inlet that has a page, each
        /// checked detector page, and the first columns page if any column is checked.
        /// </summary>
        private void IdentifyPagesToShow()
        {
            foreach (IDevice device in m_CheckLiboInlets.CheckedItems)
            {
                IGcPage page = GetInletPageIfGenerated(device);
                if (page != null)
                {
                    m_PagesToShow.Add(page);
                }
            }

            foreach (var item in m_CheckLiboDetectors.CheckedItems)
            {
                IGcPage page = item as IGcPage;
                m_PagesToShow.Add(page);
            }

            if (m_CheckLiboColumns.CheckedItems.Count > 0 && m_PagesColumns.Count > 0)
            {
                m_PagesToShow.Add(m_PagesColumns[0]);
            }
        }

        /// <summary>
        /// Turns m_PagesToShow into ShowPageInWizard flags on the pages, then empties the set so
        /// the next page enter starts fresh.
        /// </summary>
        private void NotifyDependendDevices()
        {
            foreach (IGcPage page in m_PagesToShow)
            {
                page.ShowPageInWizard = true;
            }

            // Every page in m_AllPages that was not set visible above is hidden here.
            var pagesToHide = m_AllPages.Where
            (
                page => !m_PagesToShow.Contains(page)
            );

            foreach (IGcPage page in pagesToHide)
            {
                page.ShowPageInWizard = false;
            }

            foreach (IGcPage page in m_PagesToShow)
            {
                ColumnsPage columnPage = page as ColumnsPage;
                if (columnPage != null)
                {
                    List<IDevice> selectedColumnDevice = new List<IDevice>();


                    // Checked indices map to m_ColumnDevices by position because that list is the
                    // column box's data source; an index past its end is skipped. Example: with
                    // indices 0 and 2 checked, the first and third column devices are passed.
                    foreach (int index in m_CheckLiboColumns.CheckedIndices)
                    {
                        if (m_ColumnDevices.Count > index)
                        {
                            selectedColumnDevice.Add(m_ColumnDevices[index]);
                        }
                    }

                    columnPage.SetSelectedColumns(selectedColumnDevice);
                }
            }

            m_PagesToShow.Clear();
        }

        private void ResolveFluidicAndCheckItems()
        {
            m_PagesToShow.Clear();
            // Unchecking each item goes through the ItemCheck handlers. The set is cleared first,
            // so nothing remains from before the reset.
            DeselectAllItems();

            m_SelectedInjector = m_Page.Component.SystemComponent
                    .InjectorSubsystem.InjectorDevices.SelectedInjector;

            // Without a selected injector, all lists stay unchecked.
            if (m_SelectedInjector == null)
            {
                return;
            }

            ActivateGcModules();
        }

        /// <summary>
        /// Checks every detector page, every column device (only when a columns page exists) and
        /// every inlet device. Each SetItemChecked raises ItemCheck, which fills m_PagesToShow.
        /// </summary>
        private void ActivateGcModules()
        {
            var result = m_PagesDetectors;

            if (result.Count > 0)
            {
                foreach (IGcPage page in result)
                {
                    // IndexOf returns -1 when the item is not in the list, and such items are
                    // skipped.
                    int index =
                        m_CheckLiboDetectors.Items.IndexOf(page);

                    if (index >= 0)
                    {
                        m_CheckLiboDetectors.SetItemChecked(index, true);
                    }
                }
            }

            if (m_PagesColumns.Count > 0)
            {
                foreach (IDevice deivce in m_ColumnDevices)
                {
                    int index =
                        m_CheckLiboColumns.Items.IndexOf(deivce);

                    if (index >= 0)
                    {
                        m_CheckLiboColumns.SetItemChecked(index, true);
                    }
                }
            }

            if (m_InletDevices.Count > 0)
            {
                foreach (IDevice deivce in m_InletDevices)
                {
                    int index =
                        m_CheckLiboInlets.Items.IndexOf(deivce);

                    if (index >= 0)
                    {
                        m_CheckLiboInlets.SetItemChecked(index, true);
                    }
                }
            }
        }

        /// <summary>
        /// Binds devices to a list that shows them by their Name property. A null or empty
        /// collection drops the list's panel from the layout, and nothing in this class adds it
        /// back.
        /// </summary>
        private void FillCheckboList(ICollection<IDevice> devices,
            CheckedListBox checkLibo, Control panel)
        {
            if (devices != null && devices.Count > 0)
            {
                // Trick to workaround accessibility issue from the designer
                checkLibo.DataSource = null;
                checkLibo.DataSource = devices;
                checkLibo.DisplayMember = StrDisplayMember2;
                checkLibo.Enabled = true;
            }
            else
            {
                flowLayoutPanel1.Controls.Remove(panel);
            }
        }

        /// <summary>
        /// Page overload that shows items by DeviceName; it is used for the detector list.
        /// </summary>
        private void FillCheckboList(ICollection<IGcPage> devicePages,
            CheckedListBox checkLibo, Control panel)
        {
            if (devicePages != null && devicePages.Count > 0)
            {
                // Trick to workaround accessibility issue from the designer
                checkLibo.DataSource = null;
                checkLibo.DataSource = devicePages;
                checkLibo.DisplayMember = StrDisplayMember;
                checkLibo.Enabled = true;
            }
            else
            {
                flowLayoutPanel1.Controls.Remove(panel);
            }
        }

        private void DeselectAllItems()
        {
            // CheckedIndices is a live view, so its count drops after each uncheck and the loop
            // always takes the new first entry; each uncheck raises ItemCheck.
            CheckedListBox.CheckedIndexCollection indices =
                m_CheckLiboInlets.CheckedIndices;
            while (indices.Count > 0)
            {
                m_CheckLiboInlets.SetItemChecked(indices[0], false);
            }

            indices = m_CheckLiboDetectors.CheckedIndices;

            while (indices.Count > 0)
            {
                m_CheckLiboDetectors.SetItemChecked(indices[0], false);
            }

            indices = m_CheckLiboColumns.CheckedIndices;
            while (indices.Count > 0)
            {
                m_CheckLiboColumns.SetItemChecked(indices[0], false);
            }
        }

        #endregion Private methods

        #region Component Designer generated code

        private IContainer components;

        private Label laInlets;

        private SeparatorLine separatorLine1;

        private ErrorProvider m_ErrorProvider;

        private Label laDetectors;

        private CheckedListBox m_CheckLiboDetectors;

        private FlowLayoutPanel flowLayoutPanel1;

        private Panel inletPanel;

        private Panel detectorPanel;

        private CheckedListBox m_CheckLiboInlets;

        private Panel columnPanel;

        private Label laListOfColumns;

        private CheckedListBox m_CheckLiboColumns;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components, such as the error provider, are released only when
            // disposing is true.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the flow panel holds the inlet, column and detector panels in that
        /// order, and the inlet list's Validating event is wired to the CancelEventArgs overload of
        /// OnCheckLiboInlets.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources =
                new ComponentResourceManager(typeof(FluidicSetupPage));
            this.laInlets = new Label();
            this.separatorLine1 = new SeparatorLine();
            this.m_ErrorProvider = new ErrorProvider(this.components);
            this.laDetectors = new Label();
            this.m_CheckLiboDetectors = new CheckedListBox();
            this.inletPanel = new Panel();
            this.m_CheckLiboInlets = new CheckedListBox();
            this.detectorPanel = new Panel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.columnPanel = new Panel();
            this.laListOfColumns = new Label();
            this.m_CheckLiboColumns = new CheckedListBox();
            ((ISupportInitialize)this.m_ErrorProvider).BeginInit();
            this.inletPanel.SuspendLayout();
            this.detectorPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.columnPanel.SuspendLayout();
            this.SuspendLayout();

            // laInlets
            resources.ApplyResources(this.laInlets, "laInlets");
            this.laInlets.Name = "laInlets";

            // separatorLine1
            this.separatorLine1.BackColor = Color.Transparent;
            this.separatorLine1.ForeColor = SystemColors.Desktop;
            this.separatorLine1.LineColor = Color.LightGray;
            resources.ApplyResources(this.separatorLine1, "separatorLine1");
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.TabStop = false;

            // m_ErrorProvider
            this.m_ErrorProvider.ContainerControl = this;

            // laDetectors
            resources.ApplyResources(this.laDetectors, "laDetectors");
            this.laDetectors.Name = "laDetectors";

            // m_CheckLiboDetectors
            this.m_CheckLiboDetectors.CheckOnClick = true;
            this.m_CheckLiboDetectors.FormattingEnabled = true;
            resources.ApplyResources(this.m_CheckLiboDetectors,
                "m_CheckLiboDetectors");
            this.m_CheckLiboDetectors.Name = "m_CheckLiboDetectors";
            this.m_CheckLiboDetectors.ItemCheck +=
                new ItemCheckEventHandler(this.OnCheckLiboDetectors);

            // inletPanel
            this.inletPanel.Controls.Add(this.laInlets);
            this.inletPanel.Controls.Add(this.m_CheckLiboInlets);
            resources.ApplyResources(this.inletPanel, "inletPanel");
            this.inletPanel.Name = "inletPanel";

            // m_CheckLiboInlets
            this.m_CheckLiboInlets.CheckOnClick = true;
            this.m_CheckLiboInlets.FormattingEnabled = true;
            resources.ApplyResources(this.m_CheckLiboInlets,
                "m_CheckLiboInlets");
            this.m_CheckLiboInlets.Name = "m_CheckLiboInlets";
            this.m_CheckLiboInlets.ItemCheck +=
                new ItemCheckEventHandler(this.OnCheckLiboInlets);
            this.m_CheckLiboInlets.Validating +=
                new CancelEventHandler(this.OnCheckLiboInlets);
            this.m_CheckLiboInlets.Validated +=
                new EventHandler(this.OnCheckLiboInletsValidated);

            // detectorPanel
            this.detectorPanel.Controls.Add(this.laDetectors);
            this.detectorPanel.Controls.Add(this.m_CheckLiboDetectors);
            resources.ApplyResources(this.detectorPanel, "detectorPanel");
            this.detectorPanel.Name = "detectorPanel";

            // flowLayoutPanel1
            this.flowLayoutPanel1.Controls.Add(this.inletPanel);
            this.flowLayoutPanel1.Controls.Add(this.columnPanel);
            this.flowLayoutPanel1.Controls.Add(this.detectorPanel);
            resources.ApplyResources(this.flowLayoutPanel1,
                "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";

            // columnPanel
            this.columnPanel.Controls.Add(this.laListOfColumns);
            this.columnPanel.Controls.Add(this.m_CheckLiboColumns);
            resources.ApplyResources(this.columnPanel, "columnPanel");
            this.columnPanel.Name = "columnPanel";

            // laListOfColumns
            resources.ApplyResources(this.laListOfColumns, "laListOfColumns");
            this.laListOfColumns.Name = "laListOfColumns";

            // m_CheckLiboColumns
            this.m_CheckLiboColumns.CheckOnClick = true;
            this.m_CheckLiboColumns.FormattingEnabled = true;
            resources.ApplyResources(this.m_CheckLiboColumns,
                "m_CheckLiboColumns");
            this.m_CheckLiboColumns.Name = "m_CheckLiboColumns";
            this.m_CheckLiboColumns.ItemCheck +=
                new ItemCheckEventHandler(this.OnCheckLiboColumns);
            this.m_CheckLiboColumns.Validating +=
                new CancelEventHandler(this.OnCheckLiboColumnsValidating);
            this.m_CheckLiboColumns.Validated +=
                new EventHandler(this.OnCheckLiboColumnsValidated);

            // FluidicSetupPage
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.separatorLine1);
            this.Name = "FluidicSetupPage";
            ((ISupportInitialize)this.m_ErrorProvider).EndInit();
            this.inletPanel.ResumeLayout(false);
            this.inletPanel.PerformLayout();
            this.detectorPanel.ResumeLayout(false);
            this.detectorPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.columnPanel.ResumeLayout(false);
            this.columnPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
