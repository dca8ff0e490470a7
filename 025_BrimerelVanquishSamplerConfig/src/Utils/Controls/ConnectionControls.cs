using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Mivotor.Chromeleon.DDK;

namespace Brimerel.Vanquish.Utils.Controls
{
    /// <summary>
    /// A connection setting (label and entry) kept in one configuration node. A changed entry is
    /// announced through OnDialogStateUpdated when the user leaves it.
    /// </summary>
    public abstract class ConnectionSettingControl : UserControl
    {
        protected readonly Control m_Entry;
        private XmlNode m_Node;
        private string m_Announced;

        protected ConnectionSettingControl(string label, Control entry)
        {
            m_Entry = entry;
            m_Entry.Location = new Point(130, 3);
            m_Entry.Width = 200;
            m_Entry.Leave += (s, e) =>
            {
                if (ConnectInfo != m_Announced)
                {
                    m_Announced = ConnectInfo;
                    OnDialogStateUpdated?.Invoke(VanquishUtilities.DialogState.Idle);
                }
            };
            Controls.Add(new Label { Text = label, Location = new Point(0, 6), AutoSize = true });
            Controls.Add(m_Entry);
            Size = new Size(340, 28);
        }

        public event DialogStateUpdate OnDialogStateUpdated;

        public void Init(XmlNode node, IConfigSendReceive sendReceive, HelpManager helpManager)
        {
            m_Node = node;
            m_Entry.Text = m_Announced = node.InnerText;
        }

        /// <summary>A virtual device needs no connection: the entry is off.</summary>
        public void UpdateVirtualModeStatus(bool virtualMode)
        {
            m_Entry.Enabled = !virtualMode;
        }

        public void SaveSettings()
        {
            m_Node.InnerText = ConnectInfo;
        }

        public string ConnectInfo => m_Entry.Text.Trim();

        public abstract bool HasValidConnectInfo { get; }
    }

    /// <summary>The sampler's USB address.</summary>
    public class USBConfigControl : ConnectionSettingControl
    {
        public USBConfigControl() : base("USB address:", new TextBox { Name = "usbAddressTextBox" })
        {
        }

        public override bool HasValidConnectInfo => ConnectInfo.Length > 0;
    }

    /// <summary>The charger's serial port: one of the computer's ports or a typed name.</summary>
    public class RS232ConfigControl : ConnectionSettingControl
    {
        public RS232ConfigControl() : base("Charger COM port:", new ComboBox { Name = "comPortComboBox" })
        {
            ((ComboBox)m_Entry).Items.AddRange(SerialPort.GetPortNames().Cast<object>().ToArray());
        }

        public override bool HasValidConnectInfo => ConnectInfo.Length > 0;
    }
}
