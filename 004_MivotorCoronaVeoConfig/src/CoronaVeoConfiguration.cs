using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Mivotor.Chromeleon.DDK;

namespace Mivotor.CoronaVeo.Config
{
    /// <summary>
    /// The plug-in entry, which the part does not hold: keeps the configuration XML, returns the
    /// ReportGenerator's report; its dialog runs the browse for hardware (the choice goes into
    /// Driver/General/Connection and Driver/Detector/Type) and then shows the signals, one
    /// PropertyRepository each, in a property grid (the values go back into the XML on OK).
    /// </summary>
    [DriverID("Mivotor.CoronaVeo")]
    public class CoronaVeoConfiguration : IConfigurationPlugin
    {
        /// <summary>
        /// Configuration must be set before the report or the dialog is used, since both read this
        /// document.
        /// </summary>
        private readonly XmlDocument m_Document = new XmlDocument();

        public string Configuration
        {
            get { return m_Document.OuterXml; }
            // LoadXml replaces the whole document. Malformed XML throws XmlException and leaves no
            // usable document.
            set { m_Document.LoadXml(value); }
        }

        public string ConfigurationReport => new ReportGenerator(m_Document.DocumentElement).BuildConfigurationReport();

        public bool ShowConfigurationDialog(IConfigDriverExchange configDriverExchange)
        {
            var helpManager = new HelpManager();
            using (var browse = new BrowseForHardware(configDriverExchange as IConfigSendReceive, helpManager))
            {
                // Cancelling the browse returns false with the document unchanged.
                if (browse.ShowDialog(configDriverExchange.ParentWindow) != DialogResult.OK)
                    return false;
                // These three nodes must already exist in the configuration XML. SelectSingleNode
                // returns null for a missing one, and the assignment throws.
                m_Document.SelectSingleNode("Configuration/Driver/General/Connection/Address").InnerText = browse.SelectedAddress;
                m_Document.SelectSingleNode("Configuration/Driver/General/Connection/SerialNumber").InnerText = browse.SelectedSerialNumber;
                m_Document.SelectSingleNode("Configuration/Driver/Detector/Type").InnerText = browse.SelectedDetectorType;
            }

            // Signal repositories are built only after the browse choice is written, one per
            // Signal node in document order. An XML without signals gives an empty list.
            var signals = m_Document.SelectNodes("Configuration/Driver/Signals/Signal").Cast<XmlNode>().Select(Signal).ToList();
            using (var form = new Form { Name = "SignalsDialog", Text = Properties.Resources.ReportUsedSignals, ClientSize = new System.Drawing.Size(460, 320), StartPosition = FormStartPosition.CenterParent })
            {
                var list = new ListBox { Name = "signalList", Dock = DockStyle.Left, Width = 140, FormattingEnabled = true, DataSource = signals };
                list.Format += (s, e) => e.Value = ((PropertyRepository)e.ListItem).FindProperty("Name").Value;
                var grid = new PropertyGrid { Name = "signalGrid", Dock = DockStyle.Fill, ToolbarVisible = false };
                list.SelectedIndexChanged += (s, e) => grid.SelectedObject = list.SelectedItem;
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
                var cancel = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
                var ok = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                // WinForms docks the controls in reverse collection order. The Fill grid is added
                // first so it takes only the space left by the left list and the bottom buttons.
                form.Controls.AddRange(new Control[] { grid, list, buttons });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // The first signal is shown before any selection change. With no signals the grid
                // stays empty.
                grid.SelectedObject = signals.FirstOrDefault();
                // Cancel here returns false, but the address, serial number and detector type
                // already written above stay in the document.
                if (form.ShowDialog(configDriverExchange.ParentWindow) != DialogResult.OK)
                    return false;
            }
            // Only editable properties are written back, so Type never changes. Invariant culture
            // keeps Factor in the form Signal parses, e.g. 0.5 is written as "0.5" and not "0,5".
            // A bool is written as "True" or "False", which bool.Parse accepts.
            foreach (var property in signals.SelectMany(s => s.Properties).Where(p => !p.ReadOnly))
                ((XmlNode)property.UserData).InnerText = Convert.ToString(property.Value, CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>A signal's properties; each keeps its XML node in UserData.</summary>
        private static PropertyRepository Signal(XmlNode signal)
        {
            var repository = new PropertyRepository();
            // Every Signal node needs Name, Type, Unit, Factor and Enabled children. A missing one
            // makes the indexer return null and this throws. Each property keeps its node as
            // UserData so the dialog can write the value back.
            repository.Properties.Add(new PropertyData("Name", typeof(string), Properties.Resources.SignalColumnName, signal["Name"].InnerText, false, signal["Name"], null));
            repository.Properties.Add(new PropertyData("Type", typeof(string), Properties.Resources.SignalColumnType, signal["Type"].InnerText, true, signal["Type"], null));
            repository.Properties.Add(new PropertyData("Unit", typeof(string), Properties.Resources.SignalColumnUnit, signal["Unit"].InnerText, false, signal["Unit"], null));
            repository.Properties.Add(new PropertyData("Factor", typeof(double), Properties.Resources.SignalColumnFactor,
                double.Parse(signal["Factor"].InnerText, CultureInfo.InvariantCulture), false, signal["Factor"], null));
            repository.Properties.Add(new PropertyData("Enabled", typeof(bool), null, bool.Parse(signal["Enabled"].InnerText), false, signal["Enabled"], null));
            return repository;
        }
    }
}
