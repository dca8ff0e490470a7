using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn;
using Xunit;

namespace CyvoraEditorTests
{
    /// <summary>
    /// Runs the GC plug-in on the shipped symbols file, with the GC device as the edited component.
    /// </summary>
    public class CyvoraEditorTests
    {
        static readonly string SymbolsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "Peltetec 3800.symbols");

        // The editor as the Host's `editor "Peltetec 3800"` starts it, on the symbols file the part ships
        // (lines naming `dropped` are left out, e.g. a valve).
        static EditorSession Open(EditMode mode = EditMode.Method, string dropped = null)
        {
            // Contains, not StartsWith: every line holding the text anywhere is dropped. A
            // trailing space, as in ".Cryo ", keeps lines such as ".CryoTimeout".
            IEnumerable<string> lines = File.ReadAllLines(SymbolsFile).Where(l => dropped == null || !l.Contains(dropped));
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Parse(lines, "test"));
            var session = new EditorSession(new CyvoraPlugIn(), "Peltetec 3800", table.Child("GC"), table, mode);
            session.Start();
            return session;
        }

        static Page Wizard(EditorSession session, Func<Page, bool> which) =>
            session.Pages.Where(p => p.Key.StartsWith("Wizard")).Select(p => p.Value).First(which);

        /// <summary>
        /// With no device given, the first wizard page of type T is taken.
        /// </summary>
        static Page PageOf<T>(EditorSession session, string device = null) =>
            Wizard(session, p => p.Control is T && (device == null || p.Component.Symbol?.Name == device));

        static AdvancedPropertyControl Field(Page page, string path) =>
            EditorSession.BoundControls(page.Control).OfType<AdvancedPropertyControl>().First(c => c.SymbolPath == path);

        static T Find<T>(Page page, string name) where T : Control => (T)page.Control.Controls.Find(name, true).Single();

        // Types into a plain text box and leaves it, as a user does.
        // Returns false when the page refuses the text (the focus stays in the box).
        static bool Type(string name, Page page, string text)
        {
            var box = Find<TextBox>(page, name);
            box.Text = text;
            var validating = new System.ComponentModel.CancelEventArgs();
            typeof(Control).GetMethod("OnValidating", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { validating });
            if (!validating.Cancel)
                typeof(Control).GetMethod("OnValidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
            return !validating.Cancel;
        }

        /// <summary>
        /// Only symbol paths are kept, so callers can check which steps exist but not their values.
        /// </summary>
        static List<string> Steps(EditorSession session, SeparationMethodStage stage) =>
            session.Method.Stages.GetStage(stage)?.TimeSteps.SelectMany(t => t.SymbolSteps.Select(s => s.Symbol.Path)).ToList() ?? new List<string>();

        /// <summary>
        /// Null when the initial stage has no step for the path, e.g. for a disabled field.
        /// </summary>
        static string Initial(EditorSession session, string path) =>
            session.Method.Stages.GetStage(EditMethod.InitialStage).TimeSteps.SelectMany(t => t.SymbolSteps).OfType<IPropertyStep>()
                .Where(s => s.Symbol.Path == path).Select(s => s.SymbolValue.BindingValue).FirstOrDefault();

        // --- one test per job ---

        [Fact]
        public void OvenPage_TemperatureRampWithModes_AndCryo()
        {
            EditorSession session = Open();
            Page oven = Wizard(session, p => p.Control is GCGeneralPage);
            session.Enter(oven);
            ComboBox modes = Find<ComboBox>(oven, "m_SelectedGradientComboBox");
            Assert.Equal(new[] { "Use Current Settings", "Constant Temperature", "Ramped Temperature Setting" }, modes.Items.Cast<object>().Select(i => i.ToString()));
            Assert.False(Field(oven, "GC.CryoTimeout").Enabled);
            ((ISymbolBoundControl)Field(oven, "GC.Cryo")).EnterText("On");
            Assert.True(Field(oven, "GC.CryoTimeout").Enabled);
            Assert.Equal("20", Initial(session, "GC.CryoTimeout"));
            Assert.Equal(new[] { "GC" }, session.PlugIn.System.InjectorSubsystem.ReadyForInjectDevices.Select(d => d.Path));
        }

        [Fact]
        public void OvenAndInletPages_WithoutACryoSwitch_StillOpen()
        {
            EditorSession session = Open(dropped: ".Cryo "); // the oven's and the middle inlet's switch
            Page oven = Wizard(session, p => p.Control is GCGeneralPage);
            session.Enter(oven);
            ((ISymbolBoundControl)Field(oven, "GC.CryoThreshold")).EnterText("30");
            Assert.Equal("30", Initial(session, "GC.CryoThreshold"));
            // Must open even though the middle inlet has lost its Cryo switch.
            session.Enter(PageOf<MasterInletPage>(session, "MiddleInlet"));
        }

        [Fact]
        public void FluidicSetup_ShowsOnlyThePagesOfUsedDevices()
        {
            EditorSession session = Open();
            Page fluidic = Wizard(session, p => p.Control is FluidicSetupPage);
            session.Enter(fluidic);
            var inlets = Find<CheckedListBox>(fluidic, "m_CheckLiboInlets");
            Assert.Equal(new[] { "FrontInlet", "MiddleInlet" }, inlets.Items.Cast<object>().Select(inlets.GetItemText));
            // Unticks MiddleInlet, the second item in the list.
            inlets.SetItemChecked(1, false);
            // The pages follow the ticks when the user leaves the fluidic setup.
            session.Enter(Wizard(session, p => p.Control is GCGeneralPage));
            Assert.False(PageOf<MasterInletPage>(session, "MiddleInlet").Visible);
            Assert.True(PageOf<MasterInletPage>(session, "FrontInlet").Visible);
            session.Enter(fluidic);
            inlets.SetItemChecked(1, true);
            session.Enter(Wizard(session, p => p.Control is GCGeneralPage));
            Assert.True(PageOf<MasterInletPage>(session, "MiddleInlet").Visible);
        }

        [Fact]
        public void SamplerPages_FollowTheInjectorSelection()
        {
            EditorSession session = Open();
            Page s8400 = PageOf<SamplerPage>(session, "Sampler8400"), s8410 = PageOf<SamplerPage>(session, "Sampler8410");
            session.Enter(s8400);
            Assert.True(Field(s8400, "GC.Sampler8400.WashCycles").Enabled);
            ((InjectorDeviceCollection)session.PlugIn.System.InjectorSubsystem.InjectorDevices).SelectedInjectorIndex = 1;
            session.Enter(s8410);
            Assert.True(Field(s8410, "GC.Sampler8410.CleanBetweenInjections").Enabled);
            session.Enter(s8400);
            Assert.False(Field(s8400, "GC.Sampler8400.WashCycles").Enabled);
            Assert.Null(Initial(session, "GC.Sampler8400.WashCycles"));
            Assert.Equal("Yes", Initial(session, "GC.Sampler8410.CleanBetweenInjections"));
        }

        [Fact]
        public void InletPage_SplitRatioOnlyInSplitMode()
        {
            EditorSession session = Open();
            Page front = PageOf<MasterInletPage>(session, "FrontInlet");
            session.Enter(front);
            Assert.True(Field(front, "GC.FrontInlet.SplitRatio").Enabled);
            ((ISymbolBoundControl)Field(front, "GC.FrontInlet.Mode")).EnterText("Splitless");
            Assert.False(Field(front, "GC.FrontInlet.SplitRatio").Enabled);
            Assert.Null(Initial(session, "GC.FrontInlet.SplitRatio"));
            Assert.Equal("Splitless", Initial(session, "GC.FrontInlet.Mode"));
        }

        [Fact]
        public void InletGradientPage_OnlyForTheUniversalInletWithTemperatureControl()
        {
            EditorSession session = Open();
            List<Page> gradients = session.Pages.Where(p => p.Key.StartsWith("Wizard") && p.Value.Control is InletGradientPage).Select(p => p.Value).ToList();
            Assert.Single(gradients);
            Assert.Equal("MiddleInlet", gradients[0].Component.Symbol.Name);
            session.Enter(gradients[0]);
            Assert.Equal(new[] { "Use Current Settings", "Constant Flow", "Ramped Flow" },
                Find<ComboBox>(gradients[0], "m_SelectedGradientComboBox").Items.Cast<object>().Select(i => i.ToString()));
            Assert.Equal(HelpTopicId.PID_inlet_f, gradients[0].TopicId);
        }

        [Fact]
        public void DetectorPage_ActiveDetectorGetsAutozeroAndAcquisitionSteps()
        {
            EditorSession session = Open();
            Page fid = PageOf<DetectorPage>(session); // the FID's page comes first
            session.Enter(fid);
            Find<CheckBox>(fid, "checkBoDetectorActive").Checked = true;
            Type("teboAcqOn", fid, "0.5");
            Type("teboAcqOff", fid, "12");
            List<string> timeTable = Steps(session, SeparationMethodStage.TimeTable);
            Assert.Contains("GC.FID.Autozero", timeTable);
            Assert.Contains("GC.FID.AcqOn", timeTable);
            Assert.Contains("GC.FID.AcqOff", timeTable);
            // An off time past the page's limit is refused when the page is left.
            Assert.False(Type("teboAcqOff", fid, "5000"));
            Assert.Contains("GC.FID.AcqOff", Steps(session, SeparationMethodStage.TimeTable));
            // Unticking the detector removes its Autozero step.
            Find<CheckBox>(fid, "checkBoDetectorActive").Checked = false;
            Assert.DoesNotContain("GC.FID.Autozero", Steps(session, SeparationMethodStage.TimeTable));
        }

        [Fact]
        public void DetectorPage_OfAChannelWithoutAType_CanBeUsed()
        {
            // The trailing space drops only the Type line; the other TCD lines stay.
            EditorSession session = Open(dropped: "GC.TCD.Type ");
            Page tcd = session.Pages.Where(p => p.Key.StartsWith("Wizard") && p.Value.Control is DetectorPage).ElementAt(1).Value; // the TCD's page comes second
            session.Enter(tcd);
            Find<CheckBox>(tcd, "checkBoDetectorActive").Checked = true;
            Assert.Contains("GC.TCD.Autozero", Steps(session, SeparationMethodStage.TimeTable));
        }

        [Fact]
        public void DetectorTimedEvents_ColumnsOfTheDetectorsSymbols()
        {
            EditorSession session = Open();
            List<Page> events = session.Pages.Where(p => p.Key.StartsWith("Wizard") && p.Value.Control is DetectorTimedEventsPage).Select(p => p.Value).ToList();
            Assert.Equal(2, events.Count);
            Assert.Equal(HelpTopicId.MIMPageKey_DetectorPage, events[0].TopicId);
            var grid = events[0].Control.Controls.Find("m_Grid", true).Single();
            Assert.NotNull(grid);
        }

        [Fact]
        public void ColumnsPage_ListsEveryColumnMode()
        {
            EditorSession session = Open();
            Page columns = Wizard(session, p => p.Control is ColumnsPage);
            Assert.Equal(new[] { "GC.Column1.Mode", "GC.Column2.Mode" }, EditorSession.BoundControls(columns.Control).Select(c => c.SymbolPath));
            ((ISymbolBoundControl)Field(columns, "GC.Column2.Mode")).EnterText("ConstantFlow");
            Assert.Equal("ConstantFlow", Initial(session, "GC.Column2.Mode"));
            Assert.Equal(HelpTopicId.MIMPageKey_ColumnsPage, columns.TopicId);
        }

        [Fact]
        public void ValvePages_GroupedWhenMoreThanThreeValves()
        {
            // With four valves the timed-event pages are grouped under these four keys; with three
            // left, a single "Relays" page remains.
            EditorSession four = Open();
            Assert.Equal(new[] { "Wizard: Switching", "Wizard: Split", "Wizard: Sampling", "Wizard: Others" },
                four.Pages.Where(p => p.Key.StartsWith("Wizard") && p.Value.Control is TimedEventsPage).Select(p => p.Key));
            // Contains drops every Valve4 line.
            EditorSession three = Open(dropped: "GC.Valve4");
            Assert.Equal(new[] { "Wizard: Relays" },
                three.Pages.Where(p => p.Key.StartsWith("Wizard") && p.Value.Control is TimedEventsPage).Select(p => p.Key));
        }

        [Fact]
        public void HeatersPage_TemperatureFollowsItsControl()
        {
            EditorSession session = Open();
            Page heaters = Wizard(session, p => p.Control is HeatersPage);
            session.Enter(heaters);
            // The nominal temperature stays disabled until TempCtrl is On.
            Assert.False(Field(heaters, "GC.Aux1.Temperature.Nominal").Enabled);
            ((ISymbolBoundControl)Field(heaters, "GC.Aux1.TempCtrl")).EnterText("On");
            ((ISymbolBoundControl)Field(heaters, "GC.Aux1.Temperature.Nominal")).EnterText("220");
            Assert.Equal("220", Initial(session, "GC.Aux1.Temperature.Nominal"));
            Assert.Equal(HelpTopicId.MIMPageKey_HeatersPage, heaters.TopicId);
        }

        [Fact]
        public void EveryPage_HasAHelpTopic()
        {
            EditorSession session = Open();
            // The fluidic setup is left out here because its topic is checked on its own below.
            Assert.All(session.Pages.Where(p => !(p.Value.Control is FluidicSetupPage)), p => Assert.NotEqual(HelpTopicId.None, p.Value.TopicId));
            Assert.Equal(HelpTopicId.HardwareSetupPageGuidePeltetec_3800BooleanInputWorkflowsForHardwareSetup, Wizard(session, p => p.Control is FluidicSetupPage).TopicId);
        }

        [Fact]
        public void UnusedDetector_LosesItsTimeTableSteps()
        {
            EditorSession session = Open();
            Page fid = PageOf<DetectorPage>(session); // the FID's page comes first
            session.Enter(fid);
            Find<CheckBox>(fid, "checkBoDetectorActive").Checked = true;
            Assert.Contains("GC.FID.Autozero", Steps(session, SeparationMethodStage.TimeTable));
            Page fluidic = Wizard(session, p => p.Control is FluidicSetupPage);
            session.Enter(fluidic);
            var detectors = Find<CheckedListBox>(fluidic, "m_CheckLiboDetectors");
            // FID is looked up by its display text rather than a fixed index.
            detectors.SetItemChecked(detectors.Items.Cast<object>().Select(detectors.GetItemText).ToList().IndexOf("FID"), false);
            // Untick changes take effect only when the fluidic setup page is left.
            session.Enter(Wizard(session, p => p.Control is GCGeneralPage));
            Assert.DoesNotContain("GC.FID.Autozero", Steps(session, SeparationMethodStage.TimeTable));
        }

        // --- rules ---

        [Fact]
        public void OutOfRangeEntry_KeepsTheOldValueAndShowsTheError()
        {
            EditorSession session = Open();
            Page front = PageOf<MasterInletPage>(session, "FrontInlet");
            ((ISymbolBoundControl)Field(front, "GC.FrontInlet.Temperature.Nominal")).EnterText("999");
            Assert.Contains("not allowed", ((ISymbolBoundControl)Field(front, "GC.FrontInlet.Temperature.Nominal")).Describe());
            Assert.Equal("250", Initial(session, "GC.FrontInlet.Temperature.Nominal"));
        }

        [Fact]
        public void InletTypes_DecideTheInletPages()
        {
            EditorSession session = Open();
            Assert.Equal(new[] { "FrontInlet", "MiddleInlet" },
                session.Pages.Where(p => p.Key.StartsWith("Wizard") && p.Value.Control is MasterInletPage).Select(p => p.Value.Component.Symbol.Name));
            // An inlet of an unknown type number gets no page.
            string[] lines = File.ReadAllLines(SymbolsFile).Select(l => l.StartsWith("string      GC.MiddleInlet.Type ") ? "string GC.MiddleInlet.Type value=4711 readonly" : l).ToArray();
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Parse(lines, "test"));
            var other = new EditorSession(new CyvoraPlugIn(), "Peltetec 3800", table.Child("GC"), table, EditMode.Method);
            other.Start();
            Assert.Equal(new[] { "FrontInlet" },
                other.Pages.Where(p => p.Key.StartsWith("Wizard") && p.Value.Control is MasterInletPage).Select(p => p.Value.Component.Symbol.Name));
        }
    }
}
