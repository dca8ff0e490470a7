using System;
using System.IO;
using System.Text.RegularExpressions;
using TestSupport;
using Xunit;

namespace Mivotor.CoronaVeo.Config.Tests
{
    /// <summary>The configuration as its users start it: `mono bin/Host.exe config Mivotor.CoronaVeo file`, steps on standard input.</summary>
    public class HostTests
    {
        /// <summary>
        /// The sample Configuration.xml can be edited before the run. detectors is passed as a
        /// CORONAVEO_DETECTORS name/value pair: entries separated by ';', fields by '|'
        /// (address|serial|type).
        /// </summary>
        static string Host(string input, string detectors = null, Func<string, string> edit = null)
        {
            string sample = File.ReadAllText(Path.Combine(HostProcess.Repo, "stubs", "Devices", "CoronaVeo", "Configuration.xml"));
            return HostProcess.Config("Mivotor.CoronaVeo", edit == null ? sample : edit(sample), input, "", null,
                detectors == null ? new string[0] : new[] { "CORONAVEO_DETECTORS", detectors });
        }

        [Fact]
        public void BrowsePollsMergesByAddressAndEndsOnClose()
        {
            string output = Host("wait 5000\nshow\nquit\n");
            Assert.Contains("send: <BrowseForHardware state=\"begin\" />", output);
            // A 5000 ms wait has to produce at least two polls.
            Assert.True(Regex.Matches(output, "send: <BrowseForHardware state=\"poll\" />").Count >= 2);
            string shown = output.Substring(output.IndexOf("> show"));
            // Both default detectors are listed, and the listing ends directly before the quit.
            Assert.Contains("daGrVi_ConnectedHardware[0]: USB0::VEO::2001 | VEO2001 | CoronaVeoRS\n  daGrVi_ConnectedHardware[1]: USB0::VEO::2002 | VEO2002 | CoronaVeoSD\n> quit", shown);
            Assert.Contains("> quit\nsend: <BrowseForHardware state=\"end\" />", output);
            Assert.Contains("Dialog cancelled", output);
        }

        [Fact]
        public void F5EndsTheSearchClearsTheListAndBeginsAgain()
        {
            string output = Host("wait 2500\nkey F5\nshow\nwait 3000\nshow\n");
            string afterF5 = output.Substring(output.IndexOf("> key F5"));
            Assert.Contains("send: <BrowseForHardware state=\"end\" />", afterF5);
            // Between F5 and the next wait the list stays empty.
            Assert.DoesNotContain("daGrVi_ConnectedHardware[0]", afterF5.Substring(0, afterF5.IndexOf("> wait")));
            Assert.Contains("send: <BrowseForHardware state=\"begin\" />", afterF5);
            Assert.Contains("daGrVi_ConnectedHardware[0]: USB0::VEO::2001", afterF5.Substring(afterF5.LastIndexOf("> show")));
        }

        [Fact]
        public void DoubleClickSelectsTheDetectorAndTheSignalsFollowInAPropertyGrid()
        {
            string output = Host("wait 3500\ndoubleclick daGrVi_ConnectedHardware[1,addressDataGridViewTextBoxColumn]\nshow\n" +
                "signalGrid[Type] = Debug\nsignalGrid[Unit] = nA\nsignalGrid[Factor] = 3\nreset signalGrid[Factor]\nsignalList = CAD_Ref\nsignalGrid[Enabled] = true\nclick okButton\n");
            // Type is read-only, so setting it is refused and it keeps the value Measurement.
            Assert.Contains("signalGrid[Type] = Measurement read-only", output);
            Assert.Contains("error: Type is read-only.", output);
            Assert.Contains("<Connection><Address>USB0::VEO::2002</Address><SerialNumber>VEO2002</SerialNumber></Connection>", output);
            Assert.Contains("<Type>CoronaVeoSD</Type>", output);
            // Unit keeps nA, while the reset brings Factor back to 1.
            Assert.Contains("<Name>CAD_1</Name><Type>Measurement</Type><Unit>nA</Unit><Factor>1</Factor>", output);
            Assert.Contains("\t\t\tType: Corona VEO Standard and Double Sensitivity (SD)", output);
            // Selecting CAD_Ref and enabling it puts it in the report with type Reference.
            Assert.Contains("\t\t\tCAD_Ref\n\t\t\t\tType: Reference\n", output);
        }

        [Fact]
        public void HelpOnF1()
        {
            Assert.Contains("help: topic CoronaVeo_Configuration", Host("F1\n"));
        }

        [Fact]
        public void ADetectorReplyWithoutItsFieldsStopsTheSearch()
        {
            // The second entry has only an address. Polling stops after a single poll, and the
            // first entry is kept.
            string output = Host("wait 4500\nshow\n", "USB0::VEO::2001|VEO2001|CoronaVeoRS;USB0::VEO::2009");
            Assert.Single(Regex.Matches(output, "send: <BrowseForHardware state=\"poll\" />"));
            Assert.Contains("daGrVi_ConnectedHardware[0]: USB0::VEO::2001", output);
        }

        [Fact]
        public void TheReportInReadModeNamesTheFileAndLeavesOutTheAddress()
        {
            // Changing State from off to Read switches the report into read mode.
            string output = Host("wait 2500\ndoubleclick daGrVi_ConnectedHardware[0,addressDataGridViewTextBoxColumn]\nclick okButton\n",
                "USB7|VEO7|CoronaVeoXY", c => c.Replace("<State>off</State>", "<State>Read</State>"));
            Assert.Contains("Report:\n\t\tDeviceName: CoronaVeo\n\t\tVEO Mode (Read Only): VeoDemo\n\t\tUsed detector channels\n\t\t\tType: CoronaVeoXY\n" +
                "\t\tUsed input signals\n\t\t\tCAD_1\n", output);
            Assert.Contains("\t\tUsed relay channels\n\t\t\tRelay_1\n", output);
            Assert.DoesNotContain("CAD_Debug\n", output.Substring(output.IndexOf("Report:")));
        }
    }
}
