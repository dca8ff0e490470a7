using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn;
using Xunit;

namespace SystemEditorTests
{
    /// <summary>
    /// Each test drives the plug-in's real WinForms pages and reads back both the method steps and
    /// the editor's text description.
    /// </summary>
    public class SystemEditorTests
    {
        /// <summary>
        /// Page keys as the session lists them; Enter and the Pages lookups throw when a key is not
        /// among them.
        /// </summary>
        const string DA = "Editor view Devices: Data Acquisition", IS = "Editor view Devices: Injector Selection", IO = "Editor view Devices: Injection Options";

        /// <summary>
        /// Re-reads the symbols file copied next to the test assembly on every call, so a test can
        /// filter or extend its own copy of the lines.
        /// </summary>
        static string[] SymbolLines() =>
            File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "Mivotor.ChromatographySystem.symbols"));

        // The editor as the Host's `editor Mivotor.ChromatographySystem` starts it: the plug-in edits the whole symbol
        // table; its pages are shown in a window (the run-time box follows its value only there).
        static EditorSession Open(EditMode mode, IEnumerable<string> lines = null, Action<EditorSession> before = null)
        {
            // A null list means the shipped symbols file; the caller's lines replace it entirely.
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Parse(lines ?? SymbolLines(), "test"));
            var session = new EditorSession(new PlugIn(), "Mivotor.ChromatographySystem", table, table, mode);
            // Runs before Start, so plug-in data set here is already there when the pages are
            // built.
            before?.Invoke(session);
            session.Start();
            // The pages go into a shown window because a WinForms control reports Visible as false
            // while its parent is hidden; the Visible asserts depend on this.
            var window = new Form();
            // Distinct, because a page may be listed under more than one key.
            foreach (Page page in session.Pages.Select(p => p.Value).Distinct())
                window.Controls.Add(page.Control);
            window.Show();
            return session;
        }

        static Page Enter(EditorSession session, string key)
        {
            Page page = session.Pages.First(p => p.Key == key).Value;
            session.Enter(page, PageEventContext.Method);
            return page;
        }

        /// <summary>
        /// Searches all descendants; Single throws on no match or on two controls of the same name.
        /// </summary>
        static T Find<T>(Page page, string name) where T : Control => (T)page.Control.Controls.Find(name, true).Single();

        /// <summary>
        /// Each step is rendered as "minutes step", e.g. "-1.5 DC.RelayOut_1.0v Duration=90.0". A
        /// missing stage gives an empty array rather than null.
        /// </summary>
        static string[] Steps(EditorSession session, SeparationMethodStage stage) =>
            session.Method.Stages.GetStage(stage)?.TimeSteps.SelectMany(t => t.SymbolSteps.Select(s => t.Time.Minutes + " " + s)).ToArray() ?? new string[0];

        static IList<string> Validate(EditorSession session) => session.Validate(PageEventContext.Verify);

        /// <summary>Validates while answering each message box with the named button; returns the failures and the boxes' texts.</summary>
        static IList<string> ValidateAnswering(EditorSession session, string button, List<string> boxes)
        {
            bool done = false;
            var answerer = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    // Finds the box through a non-public form type name and reads its text through
                    // a non-public field by reflection; both must exist or this throws.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (box == null) { Thread.Sleep(20); continue; }
                    // The click and the read go through Invoke so they run on the thread that owns
                    // the box.
                    box.Invoke((Action)(() =>
                    {
                        boxes.Add((string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
                        // Strips mnemonic ampersands, so "&OK" matches "OK".
                        Descendants(box).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
                    }));
                    // Gives the clicked box time to close, so the same box is not answered twice
                    // while it is still visible.
                    Thread.Sleep(100);
                }
            }) { IsBackground = true };
            answerer.Start();
            // The finally stops the polling thread even when Validate throws.
            try { return Validate(session); }
            finally { Volatile.Write(ref done, true); }
        }

        /// <summary>The focus leaves the box: it is validated (the binding takes its text).</summary>
        static void Leave(TextBox box)
        {
            // Calls OnValidating directly because a test cannot move the focus. The reflection
            // wrapper is unwrapped so callers see the page's own exception, e.g.
            // PageValidationException.
            try { typeof(Control).GetMethod("OnValidating", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { new System.ComponentModel.CancelEventArgs() }); }
            catch (System.Reflection.TargetInvocationException ex) { throw ex.InnerException; }
        }

        /// <summary>
        /// Depth first, each control before its children.
        /// </summary>
        static IEnumerable<Control> Descendants(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>
        /// The prefixes must match the file's column padding exactly, e.g. "command     "; a single
        /// space would drop nothing.
        /// </summary>
        static IEnumerable<string> Without(params string[] prefixes) => SymbolLines().Where(l => !prefixes.Any(l.StartsWith));

        // --- one test per job ---

        [Fact]
        public void DataAcquisition_DetectorsChannelsAndRunTime()
        {
            EditorSession session = Open(EditMode.Edit);
            Page page = Enter(session, DA);
            var detectors = Find<CheckedListBox>(page, "m_DetectorListBox");
            Assert.True(Find<GroupBox>(page, "m_GroupBoxDetectors").Visible);
            Assert.Equal(new[] { "UV_VIS" }, detectors.CheckedItems.Cast<string>());
            // Ticks the second detector in the list; the description picks it up at once, without
            // leaving the page.
            detectors.SetItemChecked(1, true);
            Assert.Contains("Detector CD_1 (selected)", session.Describe());

            Find<Button>(page, "m_ButtonEnable").PerformClick();
            Assert.Contains("Data acquisition channels: Pump_Pressure (on), Column_Temp (on), CD_1_Cell_Temp (on)", session.Describe());
            Find<Button>(page, "m_ButtonDisable").PerformClick();
            // After Disable, no channel in the description carries "(on)".
            Assert.Contains("Data acquisition channels: Pump_Pressure, Column_Temp, CD_1_Cell_Temp\r\n".TrimEnd(), session.Describe());

            // A new method in Edit mode starts with 20 min; the box edits it, the range label shows the limits.
            var runTime = Find<TextBox>(page, "m_TextBoxRuntime");
            Assert.Equal("20.000", runTime.Text);
            Assert.Equal("[0.000..9999.000 min]", Find<Label>(page, "m_LabelRuntimeRange").Text);
            runTime.Text = "12.5";
            // Without the leave, the text is never bound and the description would still read
            // 20.000.
            Leave(runTime);
            Assert.Empty(Validate(session));
            Assert.Contains("Run time 12.500 min", session.Describe());
            runTime.Text = "abc";
            // A non-number is refused on leave and is also reported again by Validate, with the
            // page title in front.
            Assert.Equal("'abc' is not a number.", Assert.Throws<PageValidationException>(() => Leave(runTime)).Message);
            Assert.Contains("Data Acquisition: 'abc' is not a number.", Validate(session));
        }

        [Fact]
        public void InjectorSelection_ShownForTwoInjectors_WarnsAndWritesTheSelection()
        {
            EditorSession session = Open(EditMode.Editor);
            Page page = session.Pages.First(p => p.Key == IS).Value;
            // With the default injector selection the page is hidden; choosing the second injector
            // shows it.
            Assert.False(page.Visible);
            var injectors = (IInjectorDeviceCollectionExtensions)session.PlugIn.System.InjectorSubsystem.InjectorDevices;
            injectors.SelectedInjectorIndex = 1;
            Assert.True(page.Visible);

            Enter(session, IS);
            var list = Find<ListBox>(page, "m_ListBoxInjectors");
            Assert.Equal(new[] { "Sampler", "Sampler_2" }, list.Items.Cast<string>());
            Assert.Equal(1, list.SelectedIndex);
            list.SelectedIndex = 0;
            var boxes = new List<string>();
            // Cancel on the warning fails validation with an empty message after the page title;
            // OK lets it pass. Each call sees one box, so two texts are collected.
            Assert.Equal(new[] { "Injector Selection: " }, ValidateAnswering(session, "Cancel", boxes));
            Assert.Empty(ValidateAnswering(session, "OK", boxes));
            Assert.Equal(2, boxes.Count);
            Assert.Contains("Injector Sampler will not be prepared", boxes[0]);

            Enter(session, DA);
            // The selection reaches the injector collection only once the page is left.
            Assert.Equal(0, injectors.SelectedInjectorIndex);
            Assert.Contains("Injector devices: Sampler (selected), Sampler_2", session.Describe());
        }

        [Fact]
        public void InjectionOptions_AutoThenManualInject_WrittenOnLeave()
        {
            EditorSession session = Open(EditMode.Edit);
            Page page = Enter(session, IO);
            Assert.Equal(new[] { "MSValve", "RelayOut_1" }, Find<ComboBox>(page, "m_ComboBoxOutDevices").Items.Cast<string>());
            Find<TextBox>(page, "m_TextBoxPreInjectionTime").Text = "1.5";
            Find<ComboBox>(page, "m_ComboBoxOutDevices").SelectedIndex = 1;
            Find<TextBox>(page, "m_TextBoxInjectDurationTime").Text = "12";
            Enter(session, DA);
            // 1.5 min before injection gives a step at -1.5 with Duration=90.0 (1.5 × 60 s). Both
            // valves get the 12 s inject duration.
            Assert.Equal(new[] { "-1.5 DC.RelayOut_1.0v Duration=90.0" }, Steps(session, SeparationMethodStage.MethodEndEquilibration));
            // The order asserted here is valve 2 then valve 1, the reverse of the start-sample
            // stage.
            Assert.Equal(new[] { "0 DC.InjectValve_2.State = LoadPosition", "0 DC.InjectValve_1.State = LoadPosition" }, Steps(session, SeparationMethodStage.MethodInit2Detector));
            Assert.Equal(new[] { "0 DC.InjectValve_1.InjectPosition Duration=12.0", "0 DC.InjectValve_2.InjectPosition Duration=12.0" }, Steps(session, SeparationMethodStage.MethodStartSample));

            page = Enter(session, IO);
            Assert.Equal("1.500", Find<TextBox>(page, "m_TextBoxPreInjectionTime").Text);
            // Manual inject disables the output device and removes the end-equilibration stage
            // entirely; the message becomes the first start-sample step.
            Find<RadioButton>(page, "m_RadioButtonManual").Checked = true;
            Assert.False(Find<ComboBox>(page, "m_ComboBoxOutDevices").Enabled);
            Find<TextBox>(page, "m_TextBoxMessage").Text = "Inject now";
            Enter(session, DA);
            Assert.Null(session.Method.Stages.GetStage(SeparationMethodStage.MethodEndEquilibration));
            Assert.Equal("0 Message Text=Inject now", Steps(session, SeparationMethodStage.MethodStartSample)[0]);

            page = Enter(session, IO);
            Assert.True(Find<RadioButton>(page, "m_RadioButtonManual").Checked);
            Assert.Equal("Inject now", Find<TextBox>(page, "m_TextBoxMessage").Text);
        }

        [Fact]
        public void InjectionOptions_PreInjectionTimeReadBackInACommaDecimalCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as decimal separator. The culture is per thread, so it is
            // restored in finally for later tests on this thread.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                EditorSession session = Open(EditMode.Edit);
                Page page = Enter(session, IO);
                Find<TextBox>(page, "m_TextBoxPreInjectionTime").Text = "1,5";
                Enter(session, DA);
                // "1,5" is read as 1.5 min, i.e. 90 s; with no device chosen, the first one,
                // MSValve, is used.
                Assert.EndsWith(" DC.MSValve.Close Duration=90.0", Steps(session, SeparationMethodStage.MethodEndEquilibration).Single());
                page = Enter(session, IO);
                Assert.Equal("1,500", Find<TextBox>(page, "m_TextBoxPreInjectionTime").Text);
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        // --- rules and error paths ---

        [Fact]
        public void WizardFinish_WritesTheDefaultsOnce()
        {
            EditorSession session = Open(EditMode.New);
            session.Finish();
            // The defaults are 2.3 min before injection (138 s = 2.3 × 60) and a 30 s inject
            // duration on both valves.
            Assert.Equal(new[] { "-2.3 DC.MSValve.Close Duration=138.0" }, Steps(session, SeparationMethodStage.MethodEndEquilibration));
            Assert.Equal(new[] { "0 DC.InjectValve_1.InjectPosition Duration=30.0", "0 DC.InjectValve_2.InjectPosition Duration=30.0" }, Steps(session, SeparationMethodStage.MethodStartSample));
        }

        /// <summary>
        /// Each message comes back prefixed with "Injection Options: ". The pre-injection range is
        /// 0.01..999 min.
        /// </summary>
        [Theory]
        [InlineData("m_TextBoxPreInjectionTime", "", "Please specify a valid (non empty) value.")]
        [InlineData("m_TextBoxPreInjectionTime", "x1", "The value is not a valid number according to the regional settings of your operating system.")]
        [InlineData("m_TextBoxPreInjectionTime", "0.001", "The value must be greater than or equal to 0.01 min.")]
        [InlineData("m_TextBoxPreInjectionTime", "1000", "The value must be lower than or equal to 999 min.")]
        // Two inject valves: the duration range is the overlap of theirs ([0..600] and [1..300] s).
        [InlineData("m_TextBoxInjectDurationTime", "0.5", "The value must be greater than or equal to 1 s.")]
        [InlineData("m_TextBoxInjectDurationTime", "301", "The value must be lower than or equal to 300 s.")]
        public void InjectionTimes_AreChecked(string box, string text, string message)
        {
            EditorSession session = Open(EditMode.Edit);
            Page page = Enter(session, IO);
            Find<TextBox>(page, box).Text = text;
            Assert.Equal(new[] { "Injection Options: " + message }, Validate(session));
        }

        [Fact]
        public void InjectionOptions_HiddenWithAnAutosamplerOfItsList_OrWithoutInjectValves()
        {
            // The prefix keeps the file's padding. Giving Sampler_2 the AS-AP model hides the
            // page, as does removing both inject valves' InjectPosition lines.
            var lines = SymbolLines().Select(l => l.StartsWith("string      Sampler_2.ModelNo") ? "string Sampler_2.ModelNo value=AS-AP readonly" : l);
            Assert.False(Open(EditMode.Edit, lines).Pages.First(p => p.Key == IO).Value.Visible);
            Assert.False(Open(EditMode.Edit, Without("command     DC.InjectValve_1.InjectPosition", "numericparameter DC.InjectValve_1.InjectPosition",
                "command     DC.InjectValve_2.InjectPosition", "numericparameter DC.InjectValve_2.InjectPosition")).Pages.First(p => p.Key == IO).Value.Visible);
        }

        [Fact]
        public void InjectorSelection_WithOneInjector_ShowsOnlyInTheEditorWhileItIsNotSelected()
        {
            // Dropping every Sampler_2 line leaves a single injector; index -1 means none is
            // selected.
            var lines = Without("device      Sampler_2", "string      Sampler_2", "command     Sampler_2").ToList();
            foreach (EditMode mode in new[] { EditMode.Editor, EditMode.Edit })
            {
                EditorSession session = Open(mode, lines);
                var injectors = (IInjectorDeviceCollectionExtensions)session.PlugIn.System.InjectorSubsystem.InjectorDevices;
                injectors.SelectedInjectorIndex = -1;
                // With nothing selected, the page shows in Editor mode only; a selected injector
                // hides it in every mode.
                Assert.Equal(mode == EditMode.Editor, session.Pages.First(p => p.Key == IS).Value.Visible);
                injectors.SelectedInjectorIndex = 0;
                Assert.False(session.Pages.First(p => p.Key == IS).Value.Visible);
            }
        }

        [Fact]
        public void DataAcquisition_DetectorChoiceOnlyInEditMode_AndDataCollectionRateColumnOnlyWithTheSymbol()
        {
            EditorSession session = Open(EditMode.Method);
            // In Method mode the detector group is hidden.
            Assert.False(Find<GroupBox>(Enter(session, DA), "m_GroupBoxDetectors").Visible);
            // The grid lists channels in a different order from the description.
            Assert.Equal(new[] { "CD_1_Cell_Temp", "Column_Temp", "Pump_Pressure" }, Find<Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.ChannelGridControl>(
                session.Pages.First(p => p.Key == DA).Value, "m_ChannelGrid").ChannelsEditors.Select(e => e.Name));
        }

        [Fact]
        public void RunTime_FromTheUrg9000_AndZeroWithOnlyAnAseDevice()
        {
            // A URG-9000's AnalysisDuration of 35 min becomes the run time.
            var urg = SymbolLines().Concat(new[] { "device URG", "string URG.ModelNo value=URG-9000 readonly", "numeric URG.AnalysisDuration range=0..999 value=35 unit=min" });
            Assert.Equal("35.000", Find<TextBox>(Enter(Open(EditMode.Edit, urg), DA), "m_TextBoxRuntime").Text);

            // A minimal table with only System and an ASE device: the page is hidden, yet its
            // run-time box still reads 0.000.
            var ase = new[] { "instrument X @DriverID=Mivotor.ChromatographySystem", "device System", "numeric System.Retention range=0..9999 digits=3 unit=min value=0",
                "device ASE", "string ASE.ModelNo value=ASE readonly" };
            EditorSession session = Open(EditMode.Edit, ase);
            Assert.False(session.Pages.First(p => p.Key == DA).Value.Visible);
            Assert.Equal("0.000", Find<TextBox>(Enter(session, DA), "m_TextBoxRuntime").Text);
        }

        [Fact]
        public void RunTimeLabel_TellsOfATandemInVirtualMode()
        {
            // The tandem context has to be set before Start, hence the before callback.
            EditorSession session = Open(EditMode.Edit, null, s => s.PlugIn.PlugInData.Set(s.PlugIn.PlugInData.KnownKeys.TandemContext, new Tandem()));
            Assert.StartsWith("Estimated run time: Unknown", Find<Label>(Enter(session, DA), "m_labelMethodRuntimeDescription").Text);
        }

        /// <summary>
        /// Stub tandem context: virtual state, no pumps, no solvent name errors.
        /// </summary>
        class Tandem : ITandemContext
        {
            public TandemState State => TandemState.Virtual;
            public IDevice AnalyticalPump => null;
            public IDevice ReconditioningPump => null;
            public IEnumerable<SolventNameConsistencyError> CheckSolventNameConsistency() => Enumerable.Empty<SolventNameConsistencyError>();
        }
    }
}
