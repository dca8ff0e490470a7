/*
 * Shows a dialog that lists hardware reported by a driver through IConfigSendReceive and lets the
 * user pick one device by double-clicking its row. When the dialog is shown, a BackgroundWorker
 * sends a BrowseForHardware request with state "begin". A 2-second timer then sends "poll"
 * requests, starting one only when no worker is busy and the previous result has been merged.
 * Replies are deduplicated by address and appended to a BindingList that the grid displays. F5 and
 * closing both send a state "end" request on a second worker, and F5 also clears the list so
 * browsing begins again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using Mivotor.Chromeleon.DDK;

namespace Mivotor.CoronaVeo.Config
{
    public partial class BrowseForHardware : Form
    {
        /// <summary>
        /// Sends the begin and poll requests and parses the reply off the UI thread; its completion
        /// handler performs the merge.
        /// </summary>
        private BackgroundWorker m_BrowseWorker;
        /// <summary>
        /// Sends the "end" request; a tick won't start a browse while this worker is busy, and F5
        /// won't start it a second time.
        /// </summary>
        private BackgroundWorker m_ShutdownWorker;
        private readonly IConfigSendReceive m_SendReceive;
        /// <summary>
        /// Rows shown in the grid; it is changed only by the merge and the F5 handler, and Contains
        /// matches on Address alone through Hardware.Equals.
        /// </summary>
        private readonly BindingList<Hardware> m_HardwareList; 
        /// <summary>
        /// Set only by a double-click on a row; it stays null when the dialog is cancelled, so the
        /// Selected* properties return empty strings.
        /// </summary>
        private Hardware m_SelectedHardware;
        /// <summary>
        /// True until a "begin" request is issued (tick path) or finishes (OnShown path); F5 sets
        /// it to true again so the next tick sends "begin".
        /// </summary>
        private bool m_BrowseBegin = true;
        /// <summary>
        /// Cleared by the worker when each browse starts and set again after the merge, so the
        /// timer can't start another browse while results are pending.
        /// </summary>
        private bool m_HardwareMerged = true;
        private readonly HelpManager m_helpManager;

        protected BrowseForHardware()
        {
            this.InitializeComponent();
        }

        public BrowseForHardware(IConfigSendReceive actSendReceive, HelpManager helpManager)
            : this()
        {
            // Default result, so any close other than a row double-click reports Cancel.
            DialogResult = DialogResult.Cancel;

            m_SendReceive = actSendReceive;

            m_HardwareList = new BindingList<Hardware>();
            InitializeWorkers();
            // Replaces the designer's BindingSource with the list; the columns still bind through
            // DataPropertyName Address, SerialNumber and DetectorType.
            daGrVi_ConnectedHardware.DataSource = m_HardwareList;

            m_helpManager = helpManager;
        }

        private void InitializeWorkers()
        {
            m_BrowseWorker = new BackgroundWorker();
            m_ShutdownWorker = new BackgroundWorker();

            // The timer is created in InitializeComponent but gets its handler here; it is started
            // only in OnShown.
            m_PollHardwareList.Tick += BrowseHardwareTimer_Tick;

            m_BrowseWorker.WorkerSupportsCancellation = true;
            m_BrowseWorker.DoWork += GetConnectedHardware;
            m_BrowseWorker.RunWorkerCompleted += GetConnectedHardwareCompleted;

            m_ShutdownWorker.DoWork += StopBrowsing;
            m_ShutdownWorker.RunWorkerCompleted += StopBrowsingCompleted;
        }

        private void StopBrowsingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Trace.WriteLine("Stop browsing command terminated with errors: " + e.Error.Message);
                return;
            }

            Trace.WriteLine("Stop browsing command sent to driver");
        }

        private void StopBrowsing(object sender, DoWorkEventArgs e)
        {
            // Runs on the shutdown worker; the reply is ignored, and an exception reaches
            // StopBrowsingCompleted as e.Error, which only traces it.
            Trace.WriteLine("Browse for hardware - State: END");

            var systemCommandDoc = new XmlDocument();

            // The element is never appended to the document; OuterXml still serializes it, giving
            // a request like <BrowseForHardware state="end" />.
            var rootNode = systemCommandDoc.CreateNode(XmlNodeType.Element, "BrowseForHardware", "");

            var attributeNode = systemCommandDoc.CreateAttribute("state");

            attributeNode.Value = "end";

            rootNode.Attributes.Append(attributeNode);

            string hardwareBrowseReturn;

            m_SendReceive.SendReceive(rootNode.OuterXml, out hardwareBrowseReturn);
        }

        // Run in background thread - Don't Touch the Graphical user interface
        private void GetConnectedHardware(object sender, DoWorkEventArgs e)
        {
            Trace.WriteLine("Get the connected hardware called");

            // Runs on the worker thread; clearing the flag here keeps the timer from starting
            // another browse until MergeHardwareListToGrid sets it again.
            m_HardwareMerged = false;

            string hardwareBrowseReturn;
            var hardwareList = new List<Hardware>();
            var worker = sender as BackgroundWorker;

            var browseState = (BrowseState)e.Argument;
            var systemCommandDoc = new XmlDocument();

            var rootNode = systemCommandDoc.CreateNode(XmlNodeType.Element, "BrowseForHardware", "");

            var attributeNode = systemCommandDoc.CreateAttribute("state");

            // The lowercased enum name, so BrowseState.Poll is sent as state="poll".
            attributeNode.Value = browseState.ToString().ToLower();

            rootNode.Attributes.Append(attributeNode);

            m_SendReceive.SendReceive(rootNode.OuterXml, out hardwareBrowseReturn);

            // The same document is reused to parse the reply, which is expected to have a
            // HardwareList root with Hardware children; malformed XML throws and reaches the
            // completed handler as e.Error.
            systemCommandDoc.LoadXml(hardwareBrowseReturn);

            var nodeList = systemCommandDoc.SelectNodes("HardwareList/Hardware");

            foreach (XmlNode node in nodeList)
            {
                var addressNode = node.SelectSingleNode("Address");
                var serialNumberNode = node.SelectSingleNode("SerialNumber");
                var detectorTypeNode = node.SelectSingleNode("DetectorType");
                // If a Hardware element lacks Address, SerialNumber or DetectorType,
                // SelectSingleNode returns null, InnerText throws, and the run ends as an error.
                var hardware = new Hardware(addressNode.InnerText, serialNumberNode.InnerText, detectorTypeNode.InnerText);

                // Two entries with the same Address collapse to the first, even if their serial
                // numbers differ.
                if (!hardwareList.Contains(hardware))
                {
                    hardwareList.Add(hardware);
                }
            }

            // The result is set before the cancellation check, and the request above is never
            // interrupted; cancellation only decides whether the completed handler drops the
            // parsed list.
            e.Result = hardwareList;

            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }

            // Covers the run started from OnShown, which doesn't clear the flag itself; a run
            // started by a tick has already cleared it.
            if (browseState == BrowseState.Begin)
            {
                m_BrowseBegin = false;
            }
        }

        private void GetConnectedHardwareCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failure in sending, parsing or reading elements stops polling; F5 does not restart
            // the timer.
            if (e.Error != null)
            {
                m_PollHardwareList.Stop();
                Trace.WriteLine("Exception while getting the connected hardware - Thread terminated: " + e.Error.Message);
                return;
            }

            // Returning before reading e.Result is required, because Result throws on a cancelled
            // run; m_HardwareMerged stays false afterwards.
            if (e.Cancelled)
            {
                Trace.WriteLine("Thread for getting the connected hardware was canceled");
                return;
            }

            Trace.WriteLine("Merge connected hardware to the grid");
            var hardwareCollection = e.Result as List<Hardware>;
            MergeHardwareListToGrid(hardwareCollection);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            Trace.WriteLine("Browse for hardware - State: BEGIN");
            // The first "begin" starts at once instead of after the first 2000 ms tick;
            // m_BrowseBegin stays true until that run finishes, so F5 is ignored until then.
            m_BrowseWorker.RunWorkerAsync(BrowseState.Begin);
            m_PollHardwareList.Start();
        }

        private void MergeHardwareListToGrid(List<Hardware> hardwareCollection)
        {
            foreach (var hardware in hardwareCollection)
            {
                // Only new addresses are appended, so existing rows keep their place; a device
                // that stops being reported stays listed until F5 clears the list.
                if (!m_HardwareList.Contains(hardware))
                {
                    m_HardwareList.Add(hardware);
                }
            }

            m_HardwareMerged = true;
            Trace.WriteLine("Hardware merged");
        }

        private void BrowseHardwareTimer_Tick(object sender, EventArgs e)
        {
            // Example: if a browse takes 3 s, the tick at 2 s finds the worker busy and does
            // nothing, and the tick at 4 s starts the next poll.
            if (!m_BrowseWorker.IsBusy && !m_ShutdownWorker.IsBusy && m_HardwareMerged)
            {
                BrowseState browseState;

                if (m_BrowseBegin)
                {
                    Trace.WriteLine("Browse for hardware - State: BEGIN");
                    browseState = BrowseState.Begin;
                    m_BrowseBegin = false;
                }
                else
                {
                    Trace.WriteLine("Browse for hardware - State: POLL");
                    browseState = BrowseState.Poll;
                }

                m_BrowseWorker.RunWorkerAsync(browseState);
            }
        }

        private void BrowseForHardware_KeyDown(object sender, KeyEventArgs e)
        {
            // Ignored until a "begin" has run, and while an "end" request is still in flight.
            if (e.KeyCode == Keys.F5 && !m_BrowseBegin && !m_ShutdownWorker.IsBusy)
            {
                m_ShutdownWorker.RunWorkerAsync();

                Trace.WriteLine("F5 pressed - so refresh the list");
                m_HardwareList.Clear();

                // Makes the next allowed tick send a fresh "begin" into the now empty list.
                m_BrowseBegin = true;
            }
        }

        private void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report -1 for the row or column and are filtered out here.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                Trace.WriteLine("Hardware selected");
                // The row index maps straight into m_HardwareList because the grid is bound to
                // that list.
                m_SelectedHardware = m_HardwareList[e.RowIndex];
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            Trace.WriteLine("Closing the 'Browse For Hardware' dialog - Shutting down");
            // Stopping the timer first keeps a tick from starting a new browse during shutdown.
            m_PollHardwareList.Stop();

            if (m_BrowseWorker.IsBusy)
            {
                // This only requests cancellation; the send/receive already under way still
                // completes, and its list is then discarded.
                m_BrowseWorker.CancelAsync();
            }
            // An end request is sent, or is already running, on every close, whether the dialog
            // ended in OK or Cancel.
            if (!m_ShutdownWorker.IsBusy)
            {
                m_ShutdownWorker.RunWorkerAsync();
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Like the two properties below, returns an empty string when no row was chosen.
        /// </summary>
        public string SelectedAddress
        {
            get
            {
                if (m_SelectedHardware != null)
                {
                    return m_SelectedHardware.Address;
                }
                return string.Empty;
            }
        }

        public string SelectedSerialNumber
        {
            get
            {
                if (m_SelectedHardware != null)
                {
                    return m_SelectedHardware.SerialNumber;
                }
                return string.Empty;
            }
        }

        public string SelectedDetectorType
        {
            get
            {
                if (m_SelectedHardware != null)
                {
                    return m_SelectedHardware.DetectorType;
                }
                return string.Empty;
            }
        }

        private void BrowseForHardware_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Without a HelpManager, a help request does nothing.
            if (m_helpManager != null)
            {
                m_helpManager.CallHelpSystem(Handle, HelpTopics.ConfigurationHelpTopicId);
            }
        }
    }
}
