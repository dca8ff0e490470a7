using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TestSupport;
using Xunit;

namespace Brimerel.Vanquish.Sampler.Config.Tests
{
    /// <summary>
    /// The configuration as its users start it: `mono bin/Host.exe config Brimerel.Vanquish.Autosampler file
    /// --instruments=HPLC1,HPLC2 --ports=...`, steps on standard input; the driver's answers come from its stand-in.
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// Read afresh from the repository's stub file on every access, so an edit by one test
        /// never reaches another.
        /// </summary>
        internal static string Sample => File.ReadAllText(Path.Combine(HostProcess.Repo, "stubs", "Devices", "VanquishSampler", "Configuration.xml"));

        /// <summary>A dual sampler set up before: at VAS-0815, two racks for the charger.</summary>
        internal static string Configured(string xml) => xml.Replace("\"Default Config\">true", "\"Default Config\">false").Replace(">VH-A10-A<", ">VH-A10-H<")
            .Replace("\"Address\"><", "\"Address\">VAS-0815<").Replace("\"CarouselRacksForCharger\">1", "\"CarouselRacksForCharger\">2");

        /// <summary>Runs the Host with the firmware files Sampler_2.10.fw, Sampler_2.20.fw and Charger_1.3.fw.</summary>
        static string Host(string input, Func<string, string> edit = null, string options = "", params string[] environment) =>
            HostProcess.Config("Brimerel.Vanquish.Autosampler", edit == null ? Sample : edit(Sample), input,
                "--instruments=HPLC1,HPLC2 \"--ports=DualPump\\StrokeSyncLeft,DualPump\\StrokeSyncRight\" " + options,
                new[] { "Sampler_2.10.fw", "Sampler_2.20.fw", "Charger_1.3.fw" }, new[] { "VANQUISH_FIRMWARE_FOLDER", null }.Concat(environment).ToArray());

        [Fact]
        public void TheWizardTakesTheMakeUpOfTheSamplerAtTheUsbAddress()
        {
            // Focus moves off the address box before Next; the GetConfig query asserted below
            // follows that step.
            string output = Host("usbAddressTextBox = VAS-0815\nfocus chBoCharger\ninstrumentComboCtrl2 = HPLC2\ncoBo_StrokeSyncPumpList1 = StrokeSyncLeft (DualPump)\nclick buNext\n");
            Assert.Contains("dialog \"Vanquish Sampler Connection\"", Host("show\n"));
            Assert.Contains("send: <GetConfig><USBAdress>VAS-0815</USBAdress></GetConfig>", output);
            Assert.Contains("<Parameter name=\"Default Config\">false</Parameter>", output);
            Assert.Contains(">VH-A10-H</Parameter><Communication><Parameter name=\"Address\">VAS-0815</Parameter>", output);
            // Mask 3 is HPLC1 (1) plus HPLC2 (2), from the order of the --instruments list.
            Assert.Contains("<Parameter name=\"Instruments\">3</Parameter><Parameter name=\"TemperatureControl\">True</Parameter><Parameter name=\"BarcodeSupport\">True</Parameter>", output);
            Assert.Contains("<Parameter name=\"Pump Stroke Sync Port\">DualPump\\StrokeSyncLeft</Parameter>", output);
            Assert.Contains("<Parameter name=\"CarouselRacksForCharger\">2</Parameter>", output);
            Assert.Contains("InstrumentInfo(InstrumentID2): VH-A10-H - VAS Right", output);
            Assert.Contains("AttachedTo: 3", output);
        }

        [Fact]
        public void AVirtualSamplerTakesTheFeaturesOfItsModel()
        {
            // In virtual mode nothing is sent to the device. Temperature control and barcode
            // support come from the VP-A15k-A model, and its single unit gets no Left/Right
            // suffix.
            string output = Host("chBoVirtualMode = true\ncoBo_DeviceType = VP-A15k-A\nclick buNext\n", null, "--attached=3");
            Assert.DoesNotContain("send:", output);
            Assert.Contains("\"Demo Mode\">True<", output);
            Assert.Contains("\"TemperatureControl\">False<", output);
            Assert.Contains("\"BarcodeSupport\">True<", output);
            Assert.Contains("ConnectInfo: Virtual Mode On", output);
            Assert.Contains("InstrumentInfo(InstrumentID2): VP-A15k-A\n", output);
        }

        [Fact]
        public void AnUnknownAddressChangesNothingAndTheChargerNeedsAPort()
        {
            // The first Next has an empty COM port and must be refused with focus kept; the
            // second, with COM3, goes through. The unknown address leaves the model at VH-A10-A.
            string output = Host("usbAddressTextBox = VAS-9999\nchBoCharger = true\ncomPortComboBox = \nclick buNext\ncomPortComboBox = COM3\nclick buNext\n");
            Assert.Contains("<Error>True</Error><Message>No sampler answers at USB address VAS-9999.</Message>", output);
            Assert.Contains("message box \"Invalid Configuration\": A valid COM port is required for the Charger", output);
            Assert.Contains("error: The focus stays on comPortComboBox.", output);
            Assert.Contains(">VH-A10-A</Parameter>", output);
            Assert.Contains("ConnectInfo: VAS-9999/COM3", output);
        }

        [Fact]
        public void TheDialogEditsEveryPageAndWritesItBackOnOk()
        {
            // The Debug tab exists only with --debug; the help test shows it is missing otherwise.
            string output = Host("tab taPa_Options\ncB_TemperatureControl = true\nchBo_LeftHPGSync = true\ntab taPa_Links\n" +
                "coBo_StrokeSyncPumpList2 = StrokeSyncRight (DualPump)\ntab taPa_Relays\nshow\ndaGrVi_Relays[0,Enabled] = true\ndaGrVi_Relays[0,Name] = InjectOut\n" +
                "tab taPa_Inputs\ndaGrVi_Inputs[1,Enabled] = true\ntab taPa_Debug\nshow\ndebugLogCheckBox = true\nserviceNameTextBox = Service_2\nclick buOK\n", Configured, "--debug");
            Assert.Contains("send: <GetConfig><USBAdress>VAS-0815</USBAdress></GetConfig>", output);
            Assert.Contains("daGrVi_Relays[2]: Relay_Service | False", output); // hidden rows in debug mode
            Assert.Contains("\"Debug Log\">True<", output);
            Assert.Contains("<Device name=\"Service\"><Parameter name=\"Device Name\">Service_2</Parameter>", output);
            Assert.Contains("\"HPG Sync\">True<", output);
            Assert.Contains("<Relay name=\"sampler_relay_1\"><Parameter name=\"Name\">InjectOut</Parameter><Parameter name=\"Enabled\">True</Parameter>", output);
            // This report is separated with \n and tabs, unlike the CRLF report of the TriPlus
            // configuration.
            Assert.Contains("\t\tUsed for Response Relays:\n\t\t\tResponse Relay 1: InjectOut\n\t\tUsed for Response Inputs:\n\t\t\tResponse Input 2: Input_2\n", output);
            Assert.Contains("\t\tRight connected to Pump: DualPump\\StrokeSyncRight\n", output);
            Assert.Contains("\t\tTemperature control - Enabled\n", output);
        }

        [Fact]
        public void ADialogWithoutATemperatureControlEntryOpensAndWritesNone()
        {
            // With the TemperatureControl entry removed entirely, the box opens unchecked and OK
            // writes no entry back, rather than writing False.
            string output = Host("tab taPa_Options\nshow\nclick buOK\n", xml => Configured(xml).Replace("<Parameter name=\"TemperatureControl\">False</Parameter>", ""));
            Assert.Contains("cB_TemperatureControl: [ ]", output);
            Assert.Contains("Dialog accepted.", output);
            Assert.DoesNotContain("\"TemperatureControl\">", output);
        }

        [Fact]
        public void AFractionalSiiDelayIsReadAsStoredUnderACommaCulture()
        {
            // Under a comma-decimal culture, 12.5 must be read and written as stored. The lazy
            // Singleline regex flips only the first Enabled after the Charger device opens, which
            // turns the charger on.
            string output = Host("click buOK\n", xml => Regex.Replace(Configured(xml).Replace("\"SIIDelay\">10<", "\"SIIDelay\">12.5<"),
                "(<Device name=\"Charger\">.*?<Parameter name=\"Enabled\">)False", "$1True", RegexOptions.Singleline), "", "LANG", "de_DE.UTF-8");
            Assert.Contains("Dialog accepted.", output);
            Assert.Contains("<Parameter name=\"SIIDelay\">12.5</Parameter>", output);
        }

        [Fact]
        public void DeviceNamesMustBeValidAndUnique()
        {
            // Validation runs when focus leaves the box. A leading digit is invalid, "Sampler" is
            // the other unit's name, and only "Sampler_R" is accepted and saved.
            string output = Host("tab taPa_Options\nteBo_Sampler2 = 2Right\nfocus teBo_MainModule\nteBo_Sampler2 = Sampler\nfocus teBo_MainModule\n" +
                "teBo_Sampler2 = Sampler_R\nfocus teBo_MainModule\nclick buOK\n", Configured);
            Assert.Contains("error: The focus stays on teBo_Sampler2: The device name is invalid.", output);
            Assert.Contains("error: The focus stays on teBo_Sampler2: This device name is already used for the other sampler module", output);
            Assert.Contains("<Parameter name=\"Device Name\">Sampler_R</Parameter>", output);
        }

        [Fact]
        public void RelayRowsAreCheckedAgainstEveryNameAndTheInjectResponse()
        {
            // Without --debug the hidden Relay_Service row is absent. A relay name is checked
            // against the device names and against the other relays. Enabling relay 1 for
            // inject-response without a device configured flags that row.
            string output = Host("tab taPa_Relays\nshow\ndaGrVi_Relays[0,Enabled] = true\ndaGrVi_Relays[0,Name] = Sampler\ndaGrVi_Relays[0,Name] = InjectOut\n" +
                "daGrVi_Relays[1,Name] = InjectOut\ndaGrVi_Relays[1,Enabled] = true\ncbDualInjectResponseMode = Relay 1\nfocus daGrVi_Relays\nshow\n", Configured);
            Assert.DoesNotContain("Relay_Service", output);
            Assert.Contains("error: The grid keeps the edit: This device name is already used for the other sampler module", output);
            Assert.Contains("error: The grid keeps the edit: The device name is already used for the relay", output);
            Assert.Contains("daGrVi_Relays[0]: InjectOut | True error: The relay is set to inject-response but no device configured", output);
        }

        [Fact]
        public void FirmwareGoesOnlyToTheConfiguredSampler()
        {
            // VAS-4711 is not the configured address, so that download is refused. The wait lets
            // the second download's reply arrive before the input ends.
            string output = Host("usbAddressTextBox = VAS-4711\nfocus chBoCharger\nclick downloadButton\nusbAddressTextBox = VAS-0815\nfocus chBoCharger\n" +
                "firmwareComboBox = Sampler_2.20.fw\nclick downloadButton\nwait 2000\n", Configured);
            Assert.Contains("reply: <SendReceiveResponse><GetFirmwareList><Error>False</Error><File>Sampler_2.10.fw</File><File>Sampler_2.20.fw</File></GetFirmwareList>", output);
            Assert.Contains("message box \"Sampler firmware\": Firmware can only be downloaded to the configured device.", output);
            Assert.Contains("reply: <SendReceiveResponse><DownloadFirmware><Error>False</Error><Version>2.20</Version></DownloadFirmware></SendReceiveResponse>", output);
        }

        [Fact]
        public void HelpFollowsTheTabAndTheDebugPageNeedsDebugMode()
        {
            // Each tab has its own help topic. Without --debug, selecting the Debug tab is an
            // error.
            string output = Host("F1\ntab taPa_Options\nF1\ntab taPa_Links\nF1\ntab taPa_Relays\nF1\ntab taPa_Inputs\nF1\ntab taPa_Debug\n", Configured);
            foreach (string topic in new[] { "General", "Options", "Links", "Relays", "Inputs" })
                Assert.Contains("help: topic VanquishSamplerConfig" + topic, output);
            Assert.Contains("error: The dialog has no control taPa_Debug.", output);
            // With the unconfigured sample, F1 opens the wizard's topic instead.
            Assert.Contains("help: topic Vanquish_Devices_Autosampler_AddConfigureSamplerHard", Host("F1\n"));
        }

        [Fact]
        public void UnitsNotOnTheAttachedInstrumentsMoveToTheLowestOne()
        {
            // Sampler1 was on instrument 1, which is not in mask 6, so it moves to the lowest
            // attached bit, 2. AttachedTo shrinks to 2.
            string output = Host("click buOK\n", Configured, "--attached=6");
            Assert.Contains("<Device name=\"Sampler1\"><Parameter name=\"Device Name\">Sampler</Parameter><Parameter name=\"Instruments\">2</Parameter>", output);
            Assert.Contains("InstrumentInfo(InstrumentID1): VH-A10-H\n", output);
            Assert.Contains("InstrumentInfo(InstrumentID2): VH-A10-H - DVAS connected (VAS Left and VAS Right)\n", output);
            Assert.Contains("AttachedTo: 2", output);
        }
    }
}
