using TestSupport;
using Xunit;

namespace Brimerel.TriPlus300HS.Configuration.Tests
{
    /// <summary>The dialog as its users start it: `mono bin/Host.exe config Brimerel.TriPlus300HS file`, steps on standard input.</summary>
    public class HostTests
    {
        internal const string Sample = "<Configuration><DeviceName>HS1</DeviceName><IpAddress>127.0.0.1</IpAddress><SHSSerialNumber>-</SHSSerialNumber>" +
            "<SHSFirmwareVersion>-</SHSFirmwareVersion><SamplerType>0</SamplerType><TrayCapacity>0</TrayCapacity><Barcode>false</Barcode>" +
            "<ReadyIn>0</ReadyIn><StartOut>0</StartOut><PressureUnit>0</PressureUnit><LeakTest>1</LeakTest><MissingVialTest>0</MissingVialTest>" +
            "<WrongVialSizeTest>2</WrongVialSizeTest><CarrierGasControl>0</CarrierGasControl><EnableDebugMode>false</EnableDebugMode>" +
            "<DemoModeActive>false</DemoModeActive></Configuration>";

        static string Host(string input, string options = "") => HostProcess.Config("Brimerel.TriPlus300HS", Sample, input, options);

        [Fact]
        public void RetrieveFillsTheDialogFromTheSampler()
        {
            string output = Host("tab m_OptionsPage\nshow\ntab m_CommunicationPage\nclick m_RetrieveConfigurationButton\ntab m_OptionsPage\nshow\nquit\n");
            // Before Retrieve, the options page shows no tray capacity control.
            Assert.DoesNotContain("m_TrayCapacityComboBox", output.Substring(0, output.IndexOf("click")));
            Assert.Contains("send: <SendReceiveRequest Id=\"RequestConfiguration\">", output);
            Assert.Contains("GetConfiguration was successful.", output);
            // Only the output of the last "show" reflects the retrieved configuration.
            string after = output.Substring(output.LastIndexOf("> show"));
            Assert.Contains("m_SHSFirmwareVersionTextBox: \"2001.8.6\" read-only", after);
            Assert.Contains("m_TrayCapacityComboBox: \"120\" of (60|120) disabled", after);
            Assert.Contains("Dialog cancelled", output);
        }

        [Fact]
        public void OkSendsTheEditedConfigurationAndPrintsItsReport()
        {
            // --debug prints the XML that is sent. Abort is written as 2 for LeakTest and as 1 for
            // MissingVialTest.
            string output = Host("tab m_OptionsPage\nm_LeakTestComboBox = Abort\nm_MissingVialComboBox = Abort\nclick m_OkButton\n", "--debug");
            Assert.Contains("send: <SendReceiveRequest Id=\"SendConfiguration\">", output);
            Assert.Contains("&lt;LeakTest&gt;2&lt;/LeakTest&gt;&lt;MissingVialTest&gt;1&lt;", output);
            Assert.Contains("Dialog accepted.", output);
            Assert.Contains("<SHSSerialNumber>HS300-20417</SHSSerialNumber>", output);
            Assert.Contains("<EnableDebugMode>true</EnableDebugMode>", output);
            Assert.Contains("\tLeak test error action: Abort\n\tMissing vial action: Abort\n", output);
            Assert.Contains("ConnectInfo: 127.0.0.1", output);
        }

        [Fact]
        public void AFailedSendShowsBothMessagesAndStillCloses()
        {
            // The send fails, yet OK still closes the dialog as accepted and the report keeps the
            // old values.
            string output = Host("m_IPAddressTextBox = 127.0.0.2\nclick m_OkButton\n");
            Assert.Contains("message box \"TriPlus300HS Configuration\": No TriPlus 300 HS answers at 127.0.0.2.", output);
            Assert.Contains("message box \"TriPlus300HS Configuration\": SendConfiguration failed.", output);
            Assert.Contains("Dialog accepted.", output);
            Assert.Contains("\tFirmware version: -\n", output);
        }

        [Fact]
        public void InvalidInputWarnsAndTheDialogStaysOpen()
        {
            // Each invalid value warns twice and blocks both Retrieve and OK, so nothing is sent.
            string output = Host("m_IPAddressTextBox = 127.0.0\nfocus m_DeviceNameMaskedTextBox\nclick m_OkButton\nm_IPAddressTextBox = 127.0.0.1\n" +
                "m_DeviceNameMaskedTextBox = HS-1\nclick m_RetrieveConfigurationButton\nclick m_OkButton\nshow\n");
            Assert.Equal(2, Count(output, "IP address is not valid."));
            Assert.Equal(2, Count(output, "Device name may contain only letters"));
            Assert.DoesNotContain("send:", output);
            Assert.Contains("m_DeviceNameMaskedTextBox: \"HS-1\"", output);
            Assert.Contains("Dialog cancelled", output);
        }

        [Fact]
        public void DemoModeFreesTheCarrierGasAndSkipsTheAddress()
        {
            // Demo mode disables the address field and reports success without any sampler.
            // ConnectInfo is then empty.
            string output = Host("m_IPAddressTextBox = 127.0.0.2\nm_CheckBoxDemoMode = true\nshow\ntab m_OptionsPage\n" +
                "m_CarrierGasControlComboBox = Headspace\nclick m_OkButton\n");
            Assert.Contains("m_IPAddressTextBox: \"127.0.0.2\" disabled", output);
            Assert.Contains("SendReceiveResult\">True<", output);
            Assert.Contains("\tSimulationModeActivate: True\n", output);
            Assert.Contains("\tCarrier Gas Control: Headspace\n", output);
            Assert.Contains("ConnectInfo: \n", output);
        }

        [Fact]
        public void HelpOpensTheTopicOfTheShownPage()
        {
            // F1 is pressed on the communication page and buHelp on the options page, giving one
            // topic each.
            string output = Host("F1\ntab m_OptionsPage\nclick buHelp\nquit\n");
            Assert.Contains("help: topic TriPlus300HS_ConfigurationCommunicationDialog", output);
            Assert.Contains("help: topic TriPlus300HS_ConfigurationOptionsDialog", output);
        }

        static int Count(string text, string part)
        {
            int count = 0;
            // Searching again from i + 1 also counts overlapping occurrences.
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
                count++;
            return count;
        }
    }
}
