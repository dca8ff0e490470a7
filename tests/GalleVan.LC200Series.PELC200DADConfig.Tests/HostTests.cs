using System;
using System.IO;
using TestSupport;
using Xunit;

namespace GalleVan.LC200Series.PELC200DADConfig.Tests
{
    /// <summary>The dialog as its users start it: `mono bin/Host.exe config Mivotor.GalleVan.LC200.DAD file`, steps on standard input.</summary>
    public class HostTests
    {
        /// <summary>Runs the Host on the sample configuration (edited by <paramref name="edit"/>) with demo files Demo, Gradient, Run1.</summary>
        static string Host(string input, string options = "", Func<string, string> edit = null)
        {
            // The edit is applied to the sample text before it is handed to the Host.
            string sample = File.ReadAllText(Path.Combine(HostProcess.Repo, "stubs", "Devices", "LC200DAD", "Configuration.xml"));
            // The files are created as Demo, Run1, Gradient but listed sorted; notes.txt is not
            // listed.
            return HostProcess.Config("Mivotor.GalleVan.LC200.DAD", edit == null ? sample : edit(sample), input, options,
                new[] { "Demo.dad", "Run1.dad", "Gradient.dad", "notes.txt" }, "LC200DAD_DEMO_FOLDER", null);
        }

        [Fact]
        public void TheConfigurationFillsTheControls()
        {
            // --debug shows the debug controls. Without okButton, the end of input cancels the
            // dialog.
            string output = Host("show\nquit\n", "--debug");
            Assert.Contains("textBoxDeviceName: \"DAD\"", output);
            Assert.Contains("textBoxCOMPort: \"COM1\"", output);
            Assert.Contains("radioButtonOff: (x) Off", output);
            Assert.Contains("checkBoxDebugFL: [ ] Write debug log", output);
            Assert.Contains("textBoxDebugFileName: \"C:\\Temp\\LC200DAD.log\"", output);
            Assert.Contains("Dialog cancelled", output);
        }

        [Fact]
        public void TheDemoFilesComeFromTheDriverAndAnUnlistedConfiguredFileIsAdded()
        {
            // "Old" is not among the driver's files, so it is appended to the list; the box is
            // disabled while demo mode is off.
            string output = Host("show\n", "", c => c.Replace(">Demo<", ">Old<"));
            Assert.Contains("send: GetDemoFiles\nreply: Demo;Gradient;Run1;\n", output);
            Assert.Contains("comboBoxDemoFiles: \"Old\" of (Demo|Gradient|Run1|Old) disabled", output);
        }

        [Fact]
        public void TheSignalsPageEditsBothChannels()
        {
            // Grid rows are 0-based here, while messages and the XML count from 1.
            string output = Host("tab signalPage\ndataGridViewSignals[1,ColumnUse] = true\ndataGridViewSignals[1,ColumnName] = UV_VIS_3\n" +
                "dataGridViewSignals[1,ColumnFactor] = 2.5\ndataGridViewSignals[0,ColumnUnit] = AU\nshow\nclick okButton\n");
            Assert.Contains("dataGridViewSignals[0]: 1 | True | UV_VIS_1 | AU | 1 | 0", output);
            Assert.Contains("dataGridViewSignals[1]: 2 | True | UV_VIS_3 | mAU | 2.5 | 0", output);
            Assert.Contains("<Channel name=\"SingleChannel2\"><Parameter name=\"Used\">True</Parameter><Parameter name=\"Device Name\">UV_VIS_3</Parameter>" +
                "<Parameter name=\"Unit\">mAU</Parameter><Parameter name=\"Factor\">2.5</Parameter>", output);
            // Any edit turns Default Config to false.
            Assert.Contains("<Parameter name=\"Default Config\">false</Parameter>", output);
        }

        [Fact]
        public void OkChecksEachRuleInTurnAndKeepsTheDialogOpen()
        {
            // Each okButton click stops at the first broken rule: writing to "Demo", then the COM
            // port, then the name. "com3" is accepted and stored as typed.
            string output = Host("radioButtonWrite = true\nclick okButton\ncomboBoxDemoFiles = Run2\ntextBoxCOMPort = USB1\nclick okButton\n" +
                "textBoxCOMPort = com3\ntextBoxDeviceName = 1DAD\nclick okButton\ntextBoxDeviceName = DAD_2\nclick okButton\n");
            Assert.Contains("> click okButton\nmessage box \"LC200 DAD Configuration\": The default demo file \"Demo\" cannot be written.", output);
            Assert.Contains("message box \"LC200 DAD Configuration\": The COM port must be COM followed by a number", output);
            Assert.Contains("message box \"LC200 DAD Configuration\": The name \"1DAD\" is not valid", output);
            Assert.Contains("Dialog accepted.", output);
            Assert.Contains("<Parameter name=\"Demo Mode\">2</Parameter><Parameter name=\"Demo Filename\">Run2</Parameter>", output);
            Assert.Contains("<Parameter name=\"Port\">com3</Parameter>", output);
        }

        [Fact]
        public void ReadModeNeedsAFileTheDriverListsIgnoringCase()
        {
            // In read mode "Old" is not listed and is refused. "run1" matches ignoring case and is
            // stored with the driver's spelling "Run1".
            string output = Host("click okButton\ncomboBoxDemoFiles = run1\nclick okButton\n", "",
                c => c.Replace(">Demo<", ">Old<").Replace("\"Demo Mode\">0", "\"Demo Mode\">1"));
            Assert.Contains("message box \"LC200 DAD Configuration\": The demo file \"Old\" does not exist.", output);
            Assert.Contains("<Parameter name=\"Demo Filename\">Run1</Parameter>", output);
            Assert.Contains("\tDemo mode: on\n\tDemo file: Run1\n\tChannel 1:", output);
        }

        [Fact]
        public void GridRulesNumbersLengthAndDistinctNames()
        {
            // "abc" is refused as soon as it is entered. "uv_vis_1" clashes with row 1 ignoring
            // case, and the hyphen makes "UV-2" invalid.
            string output = Host("tab signalPage\ndataGridViewSignals[1,ColumnFactor] = abc\ndataGridViewSignals[1,ColumnFactor] = 3\n" +
                "dataGridViewSignals[1,ColumnName] = uv_vis_1\nclick okButton\ndataGridViewSignals[1,ColumnName] = UV-2\nclick okButton\n" +
                "dataGridViewSignals[1,ColumnName] = UV_VIS_2\nclick okButton\n");
            Assert.Contains("message box \"LC200 DAD Configuration\": Row 2: \"abc\" is not a valid value for Factor.", output);
            Assert.Contains("message box \"LC200 DAD Configuration\": The channel names must differ from each other.", output);
            Assert.Contains("message box \"LC200 DAD Configuration\": The name \"UV-2\" is not valid", output);
            Assert.Contains("Dialog accepted.", output);
        }

        [Fact]
        public void DebugControlsOnlyInDebugMode()
        {
            // Without --debug the debug controls are hidden, so setting one is an error.
            string output = Host("checkBoxDebugFL = true\n");
            Assert.Contains("error: checkBoxDebugFL is not shown.", output);
            output = Host("checkBoxDebugFL = true\ntextBoxDebugFileName = /tmp/dad.log\nclick okButton\n", "--debug");
            Assert.Contains("<Parameter name=\"Debug Mode\">True</Parameter><Parameter name=\"Debug File\">/tmp/dad.log</Parameter>", output);
        }

        [Fact]
        public void HelpFollowsTheSelectedPage()
        {
            // F1 opens the general page's topic; the button, pressed after switching tabs, opens
            // the signal page's.
            string output = Host("F1\ntab signalPage\nclick buttonHelp\n");
            Assert.Contains("help: topic SHELPID_GENERAL_PAGE", output);
            Assert.Contains("help: topic SHELPID_SIGNAL_PAGE", output);
        }

        [Fact]
        public void TheReportListsUsedChannelsAndThePortOutsideReadMode()
        {
            // With demo mode off, the file shows as not used and the port is listed; channel 2 is
            // unused in the sample.
            string output = Host("textBoxDeviceName = DAD_1\nclick okButton\n");
            Assert.Contains("Report:\n\tDevice name: DAD_1\n\tDemo mode: off\n\tDemo file: not used\n\tCOM port: COM1\n\tChannel 1:\n\t\tDevice name: UV_VIS_1\n" +
                "\t\tUnit: mAU\n\t\tFactor: 1\n\t\tOffset: 0\n\tChannel 2:\n\t\tnot used\n", output);
        }
    }
}
