using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.OvenG1316.EditorPlugIn;
using Xunit;

namespace OvenEditorTests
{
    public class OvenEditorTests
    {
        // The editor as the Host's `editor G1316` starts it, on the symbols file the part ships.
        static EditorSession Open(EditMode mode)
        {
            // The symbols file is read from a "symbols" folder beside the test assembly, so it
            // must be copied to the output directory.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "G1316.symbols");
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(file));
            var session = new EditorSession(new PlugIn(), "G1316", table.Child("ColumnOven"), table, mode);
            session.Start();
            // The first page is entered before any test runs, because page entry writes the
            // TempCtrl link (see PageEntry_RewritesTempCtrl).
            session.Enter(session.Pages[0].Value);
            return session;
        }

        /// <summary>
        /// Range labels are bound to the same symbol path, so labels are skipped. First throws if
        /// no other control is bound to the path.
        /// </summary>
        static ISymbolBoundControl Field(EditorSession session, string path) =>
            EditorSession.BoundControls(session.Pages[0].Value.Control).First(c => c.SymbolPath == path && !(c is Label));

        static bool Enabled(EditorSession session, string path) => ((Control)Field(session, path)).Enabled;

        /// <summary>
        /// Returns null when the stage has no first time step or no step for the path. Tests use
        /// null to mean "not written to the method".
        /// </summary>
        static string Step(EditorSession session, SeparationMethodStage stage, string path) =>
            session.Method.Stages.GetFirstTimeStepOfStage(stage, false)?.SymbolSteps.OfType<IPropertyStep>()
                .Where(s => s.Symbol.Path == "ColumnOven." + path).Select(s => s.SymbolValue.BindingValue).FirstOrDefault();

        static string Initial(EditorSession session, string path) => Step(session, EditMethod.InitialStage, path);

        /// <summary>
        /// Nominal is left out of both lists, because a zone's nominal field stays enabled when
        /// that zone is Off.
        /// </summary>
        static readonly string[] RightFields = { "RightTemperatureDelta", "RightTemperature.LowerLimit", "RightTemperature.UpperLimit" };
        static readonly string[] LeftFields = { "LeftTemperatureDelta", "LeftTemperature.LowerLimit", "LeftTemperature.UpperLimit" };

        // --- one test per job ---

        [Fact]
        public void OnePage_ShowsInWizardAndEditorView()
        {
            EditorSession session = Open(EditMode.Method);
            Assert.Equal(new[] { "Wizard: Options", "Editor view Center: Options" }, session.Pages.Select(p => p.Key));
            Assert.Same(session.Pages[0].Value, session.Pages[1].Value);
            Assert.Equal(HelpTopicId.ColumnCompartment_Options, session.Pages[0].Value.TopicId);
            Assert.Contains("Ready-for-inject devices: ColumnOven", session.Describe());
            Assert.Empty(session.Warnings);
            Control page = session.Pages[0].Value.Control;
            Assert.Equal("Mode:", page.Controls.Find("m_LabelMode", true).Single().Text);
            Assert.Equal("[4.0..80.0 °C]", page.Controls.Find("propertyRangeLabel1", true).Single().Text);
        }

        [Fact]
        public void EditedTemperaturesLimitsAndDeltas_ReachTheMethod()
        {
            EditorSession session = Open(EditMode.Method);
            Field(session, "LeftTemperature.Nominal").EnterText("42.5");
            Field(session, "RightTemperature.Nominal").EnterText("37");
            Field(session, "LeftTemperature.UpperLimit").EnterText("70");
            Field(session, "RightTemperatureDelta").EnterText("1.5 °C");
            Assert.Equal("42.5", Initial(session, "LeftTemperature.Nominal"));
            // The method holds the formatted value: "37" is stored as "37.0".
            Assert.Equal("37.0", Initial(session, "RightTemperature.Nominal"));
            Assert.Equal("70.0", Initial(session, "LeftTemperature.UpperLimit"));
            // The unit text "°C" is accepted and dropped.
            Assert.Equal("1.5", Initial(session, "RightTemperatureDelta"));
            Assert.Equal("Independent", Initial(session, "Mode"));
        }

        [Fact]
        public void ModeCombined_TurnsTheRightZoneOff()
        {
            EditorSession session = Open(EditMode.Method);
            Field(session, "Mode").EnterText("Combined");
            Assert.False(Enabled(session, "RightTemperature.Nominal"));
            Assert.All(RightFields, f => Assert.False(Enabled(session, f)));
            Assert.All(RightFields.Concat(new[] { "RightTemperature.Nominal" }), f => Assert.Null(Initial(session, f)));
            Assert.All(LeftFields, f => Assert.True(Enabled(session, f)));

            Field(session, "Mode").EnterText("Independent");
            Assert.All(RightFields, f => Assert.True(Enabled(session, f)));
            // On switching back, the right delta is written again with its default of 0.8 rather
            // than being left empty.
            Assert.Equal("0.8", Initial(session, "RightTemperatureDelta"));
        }

        [Fact]
        public void NominalOff_TurnsOnlyThatZonesFieldsOff()
        {
            EditorSession session = Open(EditMode.Method);
            Field(session, "RightTemperature.Nominal").EnterText("Off");
            Assert.All(RightFields, f => Assert.False(Enabled(session, f)));
            Assert.True(Enabled(session, "RightTemperature.Nominal"));
            Assert.Equal("Off", Initial(session, "RightTemperature.Nominal"));

            // Lower-case "off" is accepted like "Off".
            Field(session, "LeftTemperature.Nominal").EnterText("off");
            Assert.All(LeftFields, f => Assert.False(Enabled(session, f)));
            Assert.True(Enabled(session, "LeftTemperature.Nominal"));
            // An Off nominal removes the zone's delta step from the method, not just its control.
            Assert.Null(Initial(session, "LeftTemperatureDelta"));
        }

        [Fact]
        public void MethodMode_LinksTempCtrlAfterColumnEquilibration()
        {
            EditorSession session = Open(EditMode.Method);
            Assert.Equal("On", Step(session, SeparationMethodStage.AfterColumnEquilibration, "TempCtrl"));
            // The stage holds exactly one symbol step, the TempCtrl link and nothing else.
            Assert.Equal(1, session.Method.Stages.GetStage(SeparationMethodStage.AfterColumnEquilibration).TimeSteps[0].SymbolSteps.Count);
        }

        // --- rules and error paths ---

        [Fact]
        public void OutsideMethodMode_ThereIsNoTempCtrlLink()
        {
            EditorSession session = Open(EditMode.Device);
            Assert.Null(session.Method.Stages.GetStage(SeparationMethodStage.AfterColumnEquilibration));
        }

        [Fact]
        public void ValueOutOfRange_IsRefusedAndTheOldValueKept()
        {
            EditorSession session = Open(EditMode.Method);
            ISymbolBoundControl delta = Field(session, "LeftTemperatureDelta");
            delta.EnterText("9");
            Assert.Contains("not allowed", delta.Describe());
            Assert.Equal("0.8", Initial(session, "LeftTemperatureDelta"));
            Field(session, "LeftTemperature.Nominal").EnterText("warm");
            // Text that does not parse is refused like an out-of-range value, and the old 30.0 is
            // kept.
            Assert.Equal("30.0", Initial(session, "LeftTemperature.Nominal"));
            Assert.True(Enabled(session, "LeftTemperatureDelta"));
        }

        [Fact]
        public void PageEntry_RewritesTempCtrl()
        {
            EditorSession session = Open(EditMode.Method);
            IPropertyStep link = session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.AfterColumnEquilibration, false)
                .SymbolSteps.OfType<IPropertyStep>().Single();
            link.SymbolValue.BindingValue = "Off";
            // Pages[1] is the same page object as Pages[0], so this re-enters the page and
            // rewrites the link back to "On".
            session.Enter(session.Pages[1].Value);
            Assert.Equal("On", Step(session, SeparationMethodStage.AfterColumnEquilibration, "TempCtrl"));
        }
    }
}
