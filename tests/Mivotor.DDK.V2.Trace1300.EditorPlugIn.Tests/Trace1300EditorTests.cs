using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brimerel.GCMS.Data.PhysicalQuantity;
using Brimerel.GCMS.GC;
using Brimerel.GCMS.Hermes;
using Brimerel.GCMS.Hermes.Controls;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Trace1300.EditorPlugIn;
using Xunit;

namespace Trace1300EditorTests
{
    public class Trace1300EditorTests
    {
        // The editor as the Host's `editor TRACE1300Series` starts it, on the symbols file the part ships.
        static EditorSession Open(string file = null)
        {
            // Without an argument, the shipped symbols file is used.
            file = file ?? ShippedSymbols;
            var factory = new SymbolFactory();
            var table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Load(file));
            var session = new EditorSession(new Trace1300PlugIn(), "TRACE1300Series", table.Child("GC"), table, EditMode.Method);
            session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            session.Start();
            return session;
        }

        static readonly string ShippedSymbols = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "TRACE1300Series.symbols");

        /// <summary>
        /// This returns the first wizard page whose control is a T. A symbol name such as
        /// "FrontInlet" narrows it to the page for that device, and First throws if none matches.
        /// </summary>
        static Page Wizard<T>(EditorSession session, string symbol = null) =>
            session.Pages.Where(p => p.Key.StartsWith("Wizard")).Select(p => p.Value)
                .First(p => p.Control is T && (symbol == null || p.Component.Symbol?.Name == symbol));

        /// <summary>
        /// Unlike the TCC helper, this does not skip labels; the first control bound to the path is
        /// returned.
        /// </summary>
        static ISymbolBoundControl Field(Page page, string path) => EditorSession.BoundControls(page.Control).First(c => c.SymbolPath == path);

        static void Enter(Page page, string path, string text) => Field(page, path).EnterText(text);

        static bool Enabled(Page page, string path) => ((Control)Field(page, path)).Enabled;

        /// <summary>
        /// The path is full, with the "GC." prefix. Every time step of the initial stage is
        /// searched, not only the first.
        /// </summary>
        static string Initial(EditorSession session, string path) =>
            session.Method.Stages.GetStage(EditMethod.InitialStage).TimeSteps.SelectMany(t => t.SymbolSteps).OfType<IPropertyStep>()
                .Where(s => s.Symbol.Path == path).Select(s => s.SymbolValue.BindingValue).FirstOrDefault();

        /// <summary>
        /// First, not Single: a name that occurs more than once returns its first control.
        /// </summary>
        static T Find<T>(Page page, string name) where T : Control => (T)page.Control.Controls.Find(name, true).First();

        // Ticks the used devices in the fluidic setup and leaves it, as the wizard does.
        static void Use(EditorSession session, string list, params string[] names)
        {
            Page fluidic = Wizard<FluidicSetupPage>(session);
            session.Enter(fluidic);
            // Items not named here are unticked, so each call sets the whole list.
            var box = Find<CheckedListBox>(fluidic, list);
            for (int i = 0; i < box.Items.Count; i++)
                box.SetItemChecked(i, names.Contains(box.GetItemText(box.Items[i])));
            // Entering the general page leaves the fluidic page; pages for unticked devices are
            // hidden only after that.
            session.Enter(Wizard<GCGeneralPage>(session));
        }

        // --- one test per job ---

        [Fact]
        public void OvenPage_GeneralSettingsAndRamp()
        {
            EditorSession session = Open();
            Page oven = Wizard<GCGeneralPage>(session);
            Enter(oven, "GC.EquilibrationTime", "1.5");
            // This symbol is written with two decimals.
            Assert.Equal("1.50", Initial(session, "GC.EquilibrationTime"));
            Assert.NotNull(Find<ComboBox>(oven, "m_SelectedGradientComboBox"));
        }

        [Fact]
        public void FluidicSetup_UnusedInletPagesAreHidden()
        {
            EditorSession session = Open();
            Use(session, "m_CheckLiboInlets", "FrontInlet");
            Assert.True(Wizard<MasterInletPage>(session, "FrontInlet").Visible);
            Assert.False(Wizard<MasterInletPage>(session, "BackInlet").Visible);
        }

        [Fact]
        public void InletPage_SplitModesSwitchTheirFlows()
        {
            EditorSession session = Open();
            Use(session, "m_CheckLiboInlets", "FrontInlet");
            Page inlet = Wizard<MasterInletPage>(session, "FrontInlet");
            session.Enter(inlet);
            Assert.True(Enabled(inlet, "GC.FrontInlet.SplitFlowCtrl"));
            // In the default split mode, SplitlessTime stays disabled until Splitless is chosen.
            Assert.False(Enabled(inlet, "GC.FrontInlet.SplitlessTime"));
            Enter(inlet, "GC.FrontInlet.SplitMode", "Splitless");
            Assert.True(Enabled(inlet, "GC.FrontInlet.SplitlessTime"));
            Enter(inlet, "GC.FrontInlet.SplitFlowCtrl", "On");
            Enter(inlet, "GC.FrontInlet.SplitFlow.Nominal", "50");
            Assert.Equal("50.0", Initial(session, "GC.FrontInlet.SplitFlow.Nominal"));
            // A flow out of range is refused; the method keeps the last valid one.
            Enter(inlet, "GC.FrontInlet.SplitFlow.Nominal", "5000");
            Assert.Contains("not allowed", Field(inlet, "GC.FrontInlet.SplitFlow.Nominal").Describe());
            Assert.Equal("50.0", Initial(session, "GC.FrontInlet.SplitFlow.Nominal"));
        }

        [Fact]
        public void PageDefaults_ComeFromTheEditorDescription()
        {
            EditorSession session = Open();
            Use(session, "m_CheckLiboInlets", "FrontInlet");
            Page inlet = Wizard<MasterInletPage>(session, "FrontInlet");
            session.Enter(inlet);
            var defaults = new IMEPageDefaults();
            ((ISupportIMEPageDefaults)inlet.Control).ApplyDefaults(defaults);
            Assert.Contains("GC.FrontInlet.Temperature.Nominal = 250", defaults.Applied);
            Assert.Equal("250", Initial(session, "GC.FrontInlet.Temperature.Nominal"));
            // The split flow was never entered here; 50.0 comes from the defaults.
            Assert.Equal("50.0", Initial(session, "GC.FrontInlet.SplitFlow.Nominal"));
        }

        [Fact]
        public void DetectorPage_FlowsAndFlame()
        {
            EditorSession session = Open();
            Use(session, "m_CheckLiboDetectors", "FID");
            Page fid = Wizard<DetectorPage>(session);
            session.Enter(fid);
            // The air flow stays disabled until AirFlowCtrl is On.
            Assert.False(Enabled(fid, "GC.FID.AirFlow.Nominal"));
            Enter(fid, "GC.FID.AirFlowCtrl", "On");
            Enter(fid, "GC.FID.AirFlow.Nominal", "350");
            Assert.Equal("350.0", Initial(session, "GC.FID.AirFlow.Nominal"));
        }

        [Fact]
        public void HeatersPage_TemperatureFollowsItsControl()
        {
            EditorSession session = Open();
            Page heaters = Wizard<HeatersPage>(session);
            Assert.False(Enabled(heaters, "GC.TransferLine.Temperature.Nominal"));
            Enter(heaters, "GC.TransferLine.TempCtrl", "On");
            Enter(heaters, "GC.TransferLine.Temperature.Nominal", "280");
            // The number of decimals depends on the symbol: none here, two for the column length.
            Assert.Equal("280", Initial(session, "GC.TransferLine.Temperature.Nominal"));
        }

        [Fact]
        public void ColumnConfiguration_GeometryReachesTheMethod()
        {
            EditorSession session = Open();
            Page columns = Wizard<ColumnConfigurationPage>(session);
            session.Enter(columns);
            Enter(columns, "GC.FrontColumn.Length", "30");
            Assert.Equal("30.00", Initial(session, "GC.FrontColumn.Length"));
        }
    
        [Fact]
        public void ColumnConfiguration_AColumnWithoutGeometryGetsNoBox_AndTheOthersKeepTheirs()
        {
            // A second column that names none of Description, Length, NominalID or FilmThickness.
            string symbols = Path.GetTempFileName();
            File.WriteAllLines(symbols, File.ReadAllLines(ShippedSymbols).Concat(new[] {
                "device      GC.BackColumn", "numeric     GC.BackColumn.ColumnType          values=1:Back digits=0 value=1 readonly" }));
            EditorSession session = Open(symbols);
            // Nothing after Open reads the file.
            File.Delete(symbols);
            Page columns = Wizard<ColumnConfigurationPage>(session);
            session.Enter(columns);
            // Only the front column has a validate box.
            Assert.Single(columns.Control.Controls.Find("chkValidateColumn", true));
            Enter(columns, "GC.FrontColumn.Length", "30");
            Assert.Equal("30.00", Initial(session, "GC.FrontColumn.Length"));
        }

        [Fact]
        public void RetentionTimeAlignment_NewFlowFromMeasuredAlkanes()
        {
            using (var tool = new RetentionTimeAlignmentTool())
            {
                // The tool runs without a session, on its own default geometry and times.
                double before = tool.CalculatedFlow;
                // Later peaks than the defaults (3, 5, 9 min): the column needs more flow.
                Assert.True(Type(tool, "textBoxMeasuredRetentionTimeNC8", "3.3"));
                Assert.True(Type(tool, "textBoxMeasuredRetentionTimeNC9", "5.5"));
                Assert.True(Type(tool, "textBoxMeasuredRetentionTimeNC10", "9.9"));
                Assert.True(tool.CalculatedFlow > before, tool.CalculatedFlow + " <= " + before);
                // A time out of range is refused.
                Assert.False(Type(tool, "textBoxMeasuredRetentionTimeNC9", "-2"));
            }
        }

        [Fact]
        public void RetentionTimeAlignment_ColumnGeometryIsTakenInTheUnitsShown()
        {
            using (var tool = new RetentionTimeAlignmentTool())
            {
                double before = tool.CalculatedFlow;
                // 0.025 mm is the number the default 0.25 mm is kept as internally (in cm).
                Assert.True(Type(tool, "textBoxColumnDiameter", "0.025"));
                Assert.NotEqual(before, tool.CalculatedFlow);
                // Leaving a box unchanged keeps its value.
                Assert.True(Type(tool, "textBoxColumnLength", "30.000"));
                Assert.Equal("30.000", tool.Controls.Find("textBoxColumnLength", true).Single().Text);
            }
        }

        [Fact]
        public void TimedEventPages_AuxCarrierRelaysGsvAndDetector()
        {
            EditorSession session = Open();
            // Each timed-events page has its own help topic.
            Assert.Equal(HelpTopicId.HID_TimedEventsInlet_Trace1300_UI, Wizard<InletTimedEventsPage>(session).TopicId);
            Assert.Equal(HelpTopicId.UserHelpPlugInMethodEditPageTimedEvents, Wizard<TimedEventsPage>(session).TopicId);
            Assert.Equal(HelpTopics.Trace1300_EditorPlugIn_GsvValvePage_Topic, Wizard<GsvValvePage>(session).TopicId);
            Assert.Equal(HelpTopics.T_1300DetectorTimedEvents, Wizard<DetectorTimedEventsPage>(session).TopicId);
            // Relay initial states are method steps of the relay page.
            Page relays = Wizard<TimedEventsPage>(session);
            Enter(relays, "GC.Relay1.InitialState", "On");
            Assert.Equal("On", Initial(session, "GC.Relay1.InitialState"));
            // The back inlet gets the PTV topic and the front one the GC topic, so each inlet page
            // follows its own inlet kind.
            Assert.Equal(HelpTopicId.SharedComponents_InletPage_PTV, Wizard<MasterInletPage>(session, "BackInlet").TopicId);
            Assert.Equal(HelpTopicId.SharedComponents_InletPage_GC, Wizard<MasterInletPage>(session, "FrontInlet").TopicId);
        }

        // Types into a text box of a form and leaves it; false when the form keeps the focus there (refused).
        static bool Type(Form form, string name, string text)
        {
            var box = (TextBox)form.Controls.Find(name, true).Single();
            box.Text = text;
            var validating = new System.ComponentModel.CancelEventArgs();
            // Validating is raised first, and Validated only when nothing cancelled it, as when
            // focus leaves the box.
            typeof(Control).GetMethod("OnValidating", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { validating });
            if (!validating.Cancel)
                typeof(Control).GetMethod("OnValidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
            return !validating.Cancel;
        }
    }
}
