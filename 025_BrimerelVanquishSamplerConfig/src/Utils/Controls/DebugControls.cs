using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Brimerel.Vanquish.Utils.Controls
{
    /// <summary>
    /// The debug page: the driver's log (Driver Parameter "Debug Log") and the name of the
    /// sampler's service device (Device "Service", checked like every device name).
    /// </summary>
    public class DebugControls : UserControl
    {
        private readonly CheckBox m_Log = new CheckBox { Name = "debugLogCheckBox", Text = "Write driver log", Location = new Point(10, 10), AutoSize = true };
        private readonly TextBox m_ServiceName = new TextBox { Name = "serviceNameTextBox", Location = new Point(150, 40), Width = 200 };
        private ParentConfigPageArguments m_Parent;

        public DebugControls()
        {
            Controls.AddRange(new Control[] { m_Log, new Label { Text = "Service device name:", Location = new Point(10, 43), AutoSize = true }, m_ServiceName });
            Size = new Size(400, 80);
            m_ServiceName.Validating += ServiceName_Validating;
        }

        /// <summary>Whether the page offers a pump view option; the sampler's page does not.</summary>
        public bool IsVisibleCheckBoxPumpView { get; set; }

        /// <summary>
        /// Must be called before FillSettings, FetchSettings or validation, which all use m_Parent
        /// without a null check.
        /// </summary>
        public void AttachToParentControl(ParentConfigPageArguments parentArgs)
        {
            m_Parent = parentArgs;
        }

        public void FillSettings()
        {
            XmlNode log = m_Parent.ConfigParser.GetDriverParameterNode("Debug Log");
            m_Log.Tag = log;
            // A missing "Debug Log" parameter shows as unchecked; a present value other than
            // "True" or "False" makes bool.Parse throw.
            m_Log.Checked = log != null && bool.Parse(log.InnerText);
            XmlNode name = m_Parent.ConfigParser.GetDeviceParameterNode("Service", "Device Name");
            m_ServiceName.Tag = name;
            m_ServiceName.Text = name?.InnerText ?? "";
            // Without a service device node the box stays disabled, and FetchSettings leaves the
            // name alone because Tag is null.
            m_ServiceName.Enabled = name != null;
        }

        /// <summary>Writes the page's values into the configuration.</summary>
        public void FetchSettings()
        {
            if (m_Log.Tag is XmlNode log)
                log.InnerText = m_Log.Checked.ToString();
            if (m_ServiceName.Tag is XmlNode name)
                name.InnerText = m_ServiceName.Text;
        }

        private void ServiceName_Validating(object sender, CancelEventArgs e)
        {
            var node = (XmlNode)m_ServiceName.Tag;
            // An unchanged name is not checked again, so the device's current name is never
            // reported as a duplicate of itself.
            if (node == null || m_ServiceName.Text == node.InnerText)
                return;
            string error = "";
            if (m_Parent.DeviceNameValidationCb != null && !m_Parent.DeviceNameValidationCb(m_ServiceName.Text, out error)
                || m_Parent.DuplicateDeviceNamesCb != null && !m_Parent.DuplicateDeviceNamesCb(m_ServiceName.Text, out error, true))
                e.Cancel = true;
            // Called on success too, so the text the callbacks leave in error replaces any earlier
            // error shown on the box.
            m_Parent.ErrorProvider?.SetError(m_ServiceName, error);
        }
    }
}
