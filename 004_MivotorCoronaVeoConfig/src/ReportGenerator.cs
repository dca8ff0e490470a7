/*
 * Turns a driver configuration XML node into a tab-indented, multi-line text report.
 * BuildConfigurationReport appends four sections to one StringBuilder in fixed order: general,
 * detector, signals and relays. Each helper reads its own paths under Driver and fills localized
 * format strings from the resources. Indentation shows depth: two tabs for section lines, three
 * for items and four for signal details. Required nodes are used without null checks, so a missing
 * one throws NullReferenceException out of BuildConfigurationReport.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Xml;

namespace Mivotor.CoronaVeo.Config
{
    internal class ReportGenerator
    {
        private readonly XmlNode m_ConfigurationNode;

        public ReportGenerator(XmlNode configurationNode)
        {
            m_ConfigurationNode = configurationNode;
        }

        public string BuildConfigurationReport()
        {
            Trace.WriteLine("Generating a configuration report string");

            var stringBuilder = new StringBuilder();

            GenerateGeneralSection(stringBuilder);

            GenerateDetectorSection(stringBuilder);

            GenerateSignalsSection(stringBuilder);

            GenerateRelaysSection(stringBuilder);
            
            return stringBuilder.ToString();
        }

        private void GenerateGeneralSection(StringBuilder configReport)
        {
            var deviceTypeNode = m_ConfigurationNode.SelectSingleNode(@"Driver/Detector/Name");
            configReport.AppendLine("\t\t" + string.Format(Properties.Resources.ReportDeviceName, deviceTypeNode.InnerText));

            var usbAddressNode = m_ConfigurationNode.SelectSingleNode(@"Driver/General/Connection/Address");
            var serialNumberNode = m_ConfigurationNode.SelectSingleNode(@"Driver/General/Connection/SerialNumber");
            var virtualModeStateNode = m_ConfigurationNode.SelectSingleNode(@"Driver/General/VirtualMode/State");
            // The state is compared in lowercase; the USB address and serial number line is
            // written for every state except "read".
            if (virtualModeStateNode.InnerText.ToLower() != "read")
            {
                configReport.AppendLine("\t\t" + string.Format( Properties.Resources.ReportUsbAddress, usbAddressNode.InnerText, serialNumberNode.InnerText));
            }

            // "off" ends the section before FileName is read, so an off configuration needs no
            // FileName node.
            if (virtualModeStateNode.InnerText.ToLower() == "off")
            {
                configReport.AppendLine("\t\t" + Properties.Resources.ReportVirtualModeOff);
                return;
            }

            var virtualModeFileNode = m_ConfigurationNode.SelectSingleNode(@"Driver/General/VirtualMode/FileName");

            if (virtualModeStateNode.InnerText.ToLower() == "read")
            {
                configReport.AppendLine("\t\t" + string.Format(Properties.Resources.ReportVirtualModeRead, virtualModeFileNode.InnerText));
                return;
            }

            // Any state other than off or read falls through to here; "Write", for example, gives
            // the USB line followed by the write line.
            configReport.AppendLine("\t\t" + string.Format(Properties.Resources.ReportVirtualModeWrite, virtualModeFileNode.InnerText));
        }

        private void GenerateDetectorSection(StringBuilder configReport)
        {
            var detectorTypeNode = m_ConfigurationNode.SelectSingleNode(@"Driver/Detector/Type");
            // Format is called with no arguments, so the heading text is used as it stands.
            configReport.AppendLine("\t\t" + string.Format(Properties.Resources.ReportUsedDetector));

            // Matched case-sensitively; the two known type codes are replaced by their localized
            // names, and any other text, "coronaveors" included, is printed verbatim.
            if (detectorTypeNode.InnerText == "CoronaVeoRS")
            {
                configReport.AppendLine("\t\t\t" + string.Format(Properties.Resources.ReportType, Properties.Resources.CoronaVeoRS));
                return;
            }

            if (detectorTypeNode.InnerText == "CoronaVeoSD")
            {
                configReport.AppendLine("\t\t\t" + string.Format(Properties.Resources.ReportType, Properties.Resources.CoronaVeoSD));
                return;
            }

            configReport.AppendLine("\t\t\t" + string.Format(Properties.Resources.ReportType, detectorTypeNode.InnerText));
        }


        private void GenerateSignalsSection(StringBuilder configReport)
        {
            configReport.AppendLine("\t\t" + Properties.Resources.ReportUsedSignals);

            var signalNodeList = m_ConfigurationNode.SelectNodes(@"Driver/Signals/Signal");

            foreach (XmlNode signalNode in signalNodeList)
            {
                var nameNode = signalNode.SelectSingleNode("Name");

                // Boolean.Parse accepts "true" or "false" in any case and throws FormatException
                // on anything else, such as "1" or an empty element, which aborts the whole
                // report.
                if (Boolean.Parse(signalNode.SelectSingleNode("Enabled").InnerText))
                {
                    // The hidden attribute is checked only for enabled signals; hidden="TRUE" also
                    // hides because the value is lowercased, and a missing attribute means the
                    // signal is shown.
                    var idAttribute = signalNode.Attributes.GetNamedItem("hidden") as XmlAttribute;
                    if (idAttribute != null && idAttribute.Value.ToLower() == "true")
                    {
                        Trace.WriteLine("Signal: " + nameNode.InnerText + " is marked hidden - so skipped");
                        continue;
                    }

                    configReport.AppendLine("\t\t\t" + nameNode.InnerText);

                    var typeNode = signalNode.SelectSingleNode("Type");
                    // Type, Unit and Factor are printed as raw text, one tab deeper than the
                    // signal name.
                    configReport.AppendLine("\t\t\t\t" + string.Format(Properties.Resources.ReportType,typeNode.InnerText));
             
                    var unitNode = signalNode.SelectSingleNode("Unit");
                    configReport.AppendLine("\t\t\t\t" + string.Format(Properties.Resources.ReportUnit, unitNode.InnerText));

                    var factorNode = signalNode.SelectSingleNode("Factor");
                    configReport.AppendLine("\t\t\t\t" + string.Format(Properties.Resources.ReportFactor, factorNode.InnerText));
                }
                else
                {
                    Trace.WriteLine("Signal: " + nameNode.InnerText + " is disabled - so skipped");
                }
            }
        }

        private void GenerateRelaysSection(StringBuilder configReport)
        {
            // Relays are filtered on enabled and hidden the same way as signals, but each
            // contributes only its name.
            configReport.AppendLine("\t\t" + Properties.Resources.ReportUsedRelays);

            var relayNodeList = m_ConfigurationNode.SelectNodes(@"Driver/Relays/Relay");

            foreach (XmlNode relayNode in relayNodeList)
            {
                var nameNode = relayNode.SelectSingleNode("Name");

                if (Boolean.Parse(relayNode.SelectSingleNode("Enabled").InnerText))
                {
                    var idAttribute = relayNode.Attributes.GetNamedItem("hidden") as XmlAttribute;
                    if (idAttribute != null && idAttribute.Value.ToLower() == "true")
                    {
                        Trace.WriteLine("Relay: " + nameNode.InnerText + " is marked hidden - so skipped");
                        continue;
                    }

                    configReport.AppendLine("\t\t\t" + nameNode.InnerText);
                }
                else
                {
                    Trace.WriteLine("Relay: " + nameNode.InnerText + " is disabled - so skipped");
                }
            }
        }
    }
}
