using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Brimerel.Vanquish.Utils.Controls
{
    /// <summary>
    /// Firmware download to the sampler (or, with prefix "Charger", to its charger) through the
    /// driver: the firmware files the driver offers (&lt;GetFirmwareList prefix=".."/&gt;) and the
    /// download of the chosen one (&lt;DownloadFirmware prefix=".."&gt;&lt;File&gt;..&lt;/File&gt;&lt;/DownloadFirmware&gt;),
    /// answered as &lt;SendReceiveResponse&gt;&lt;request&gt;&lt;Error&gt;False&lt;/Error&gt;...; only to the configured device.
    /// </summary>
    public class DownloadFirmwareCtrl : UserControl
    {
        private readonly GroupBox m_Group = new GroupBox { Text = "Sampler firmware", Dock = DockStyle.Fill };
        private readonly ComboBox m_Files = new ComboBox { Name = "firmwareComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(10, 20), Width = 260 };
        private readonly Button m_Download = new Button { Name = "downloadButton", Text = "Download", Location = new Point(280, 19), Width = 90 };
        private readonly Label m_Status = new Label { Name = "firmwareStatusLabel", Location = new Point(10, 50), AutoSize = true };
        private readonly BackgroundWorker m_Worker = new BackgroundWorker { WorkerSupportsCancellation = true };
        private IFirmwareCtrlCallback m_Callback;
        private string m_Prefix = "";

        public DownloadFirmwareCtrl()
        {
            m_Group.Controls.AddRange(new Control[] { m_Files, m_Download, m_Status });
            Controls.Add(m_Group);
            Size = new Size(390, 75);
            m_Download.Click += Download_Click;
            // Runs on a worker thread and only sends the request; the reply is parsed in
            // Download_Completed on the UI thread, because Answer writes m_Status.
            m_Worker.DoWork += (s, e) =>
            {
                string reply;
                m_Callback.SendReceive((string)e.Argument, out reply);
                e.Result = reply;
            };
            m_Worker.RunWorkerCompleted += Download_Completed;
        }

        public void InitCallback(IFirmwareCtrlCallback callback)
        {
            m_Callback = callback;
        }

        /// <summary>The device the control serves ("" the sampler, "Charger" its charger); its controls carry it in their names.</summary>
        public void SetPrefix(string prefix)
        {
            m_Prefix = prefix;
            // Prepends to the current names, so each call adds the prefix again; "Charger" turns
            // "firmwareComboBox" into "ChargerfirmwareComboBox".
            foreach (Control control in m_Group.Controls)
                control.Name = prefix + control.Name;
        }

        public void UpdateCaptionString(string caption)
        {
            m_Group.Text = caption;
        }

        /// <summary>Asks the driver for its firmware files.</summary>
        public void UpdateFirmwareList()
        {
            m_Files.Items.Clear();
            XmlNode answer = Ask("GetFirmwareList", null);
            if (answer != null)
                foreach (XmlNode file in answer.SelectNodes("File"))
                    m_Files.Items.Add(file.InnerText);
            if (m_Files.Items.Count > 0)
                m_Files.SelectedIndex = 0;
            m_Status.Text = m_Files.Items.Count > 0 ? "" : "No firmware files available.";
        }

        /// <summary>Stops waiting for a download that still runs.</summary>
        public void OnFormClosed()
        {
            // CancelAsync only sets CancellationPending; the SendReceive already running is not
            // interrupted.
            if (m_Worker.IsBusy)
                m_Worker.CancelAsync();
        }

        private string Request(string name, string file)
        {
            var document = new XmlDocument();
            XmlElement request = document.CreateElement(name);
            // The prefix attribute is always sent, empty for the sampler itself.
            request.SetAttribute("prefix", m_Prefix);
            if (file != null)
                request.AppendChild(document.CreateElement("File")).InnerText = file;
            return request.OuterXml;
        }

        /// <summary>The answer element of the request, or null (with the error shown) when the driver refused it.</summary>
        private XmlNode Ask(string name, string file)
        {
            string reply;
            m_Callback.SendReceive(Request(name, file), out reply);
            return Answer(name, reply);
        }

        private XmlNode Answer(string name, string reply)
        {
            var document = new XmlDocument();
            XmlNode answer = null;
            if (!string.IsNullOrEmpty(reply))
            {
                document.LoadXml(reply);
                // The answer is expected under SendReceiveResponse, named like the request; a
                // non-empty reply that is not XML makes LoadXml throw.
                answer = document.SelectSingleNode(ConfigurationParser.STR_SendReceiveResponse + "/" + name);
            }
            XmlNode error = answer?.SelectSingleNode(ConfigurationParser.STR_Error);
            bool failed;
            // No answer, no Error element, an Error that is not a boolean, or Error "True" all
            // count as a refusal.
            if (answer == null || error == null || !bool.TryParse(error.InnerText, out failed) || failed)
            {
                // Shows the driver's Message when the answer has one.
                m_Status.Text = answer?.SelectSingleNode("Message")?.InnerText ?? "The driver does not answer.";
                return null;
            }
            return answer;
        }

        private void Download_Click(object sender, EventArgs e)
        {
            // Checked before the file choice, so the warning also appears when the list is empty.
            if (!m_Callback.CanUpgradeFirmware)
            {
                MessageBox.Show("Firmware can only be downloaded to the configured device. Close the dialog with OK and open it again first.",
                    m_Group.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (m_Files.SelectedItem == null)
                return;
            // The button stays disabled until Download_Completed, so only one download runs;
            // RunWorkerAsync would throw while the worker is busy.
            m_Download.Enabled = false;
            m_Status.Text = "Downloading " + m_Files.SelectedItem + "...";
            m_Callback.UpdateDialogState(VanquishUtilities.DialogState.Busy);
            // The request is built on the UI thread and handed to the worker as its argument.
            m_Worker.RunWorkerAsync(Request("DownloadFirmware", (string)m_Files.SelectedItem));
        }

        private void Download_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // After OnFormClosed cancelled the wait, the result is dropped and neither the button
            // nor the dialog state is touched.
            if (m_Worker.CancellationPending || IsDisposed)
                return;
            m_Download.Enabled = true;
            // An exception thrown by SendReceive arrives as e.Error, and the reply is then not
            // parsed.
            XmlNode answer = e.Error == null ? Answer("DownloadFirmware", (string)e.Result) : null;
            if (answer != null)
                m_Status.Text = "Firmware " + answer.SelectSingleNode("Version")?.InnerText + " downloaded.";
            // The dialog returns to Idle after success and refusal alike.
            m_Callback.UpdateDialogState(VanquishUtilities.DialogState.Idle);
        }
    }
}
