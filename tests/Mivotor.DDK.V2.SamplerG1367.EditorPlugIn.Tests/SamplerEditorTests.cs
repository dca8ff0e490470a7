using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.SamplerG1367.EditorPlugIn;
using Xunit;

namespace SamplerEditorTests
{
    public class SamplerEditorTests
    {
        // The editor as the Host's `editor G1367` starts it, on the symbols file the part ships.
        static EditorSession Open(EditMode mode)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "G1367.symbols");
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(file));
            var session = new EditorSession(new PlugIn(), "G1367", table.Child("Sampler"), table, mode);
            session.Start();
            session.Enter(session.Pages[0].Value);
            return session;
        }

        static ISymbolBoundControl Field(EditorSession session, string path) =>
            EditorSession.BoundControls(session.Pages[0].Value.Control).First(c => c.SymbolPath == path && !(c is Label));

        static bool Enabled(EditorSession session, string path) => ((Control)Field(session, path)).Enabled;

        static string Initial(EditorSession session, string path) =>
            session.Method.Stages.GetFirstTimeStepOfStage(EditMethod.InitialStage, false)?.SymbolSteps.OfType<IPropertyStep>()
                .Where(s => s.Symbol.Path == "Sampler." + path).Select(s => s.SymbolValue.BindingValue).FirstOrDefault();

        static int Injects(EditorSession session) =>
            session.Method.Stages.GetFirstTimeStepOfStage((SeparationMethodStage)0, false)?.SymbolSteps.Count(s => s.Symbol.Path == "Sampler.Inject") ?? 0;

        static void SelectInjector(EditorSession session, int index) =>
            ((IInjectorDeviceCollectionExtensions)session.PlugIn.System.InjectorSubsystem.InjectorDevices).SelectedInjectorIndex = index;

        // --- one test per job ---

        [Fact]
        public void OptionsPage_ShowsInWizardAndEditorView_AndRegistersTheInjector()
        {
            EditorSession session = Open(EditMode.Method);
            Assert.Equal(new[] { "Wizard: Options", "Editor view 768: Options" }, session.Pages.Select(p => p.Key));
            Assert.Equal(14900100, (int)session.Pages[0].Value.TopicId);
            Assert.Contains("Ready-for-inject devices: Sampler", session.Describe());
            Assert.Contains("Injector devices: Sampler (selected)", session.Describe());
            Assert.Empty(session.Warnings);
            Assert.Equal("[4..1000 µl/min]", session.Pages[0].Value.Control.Controls.Find("m_RangeLabelDrawSpeed", true).Single().Text);
        }

        [Fact]
        public void EditedSamplerParameters_ReachTheMethod()
        {
            EditorSession session = Open(EditMode.Method);
            Field(session, "SampleHeight").EnterText("1.5");
            Field(session, "DrawSpeed").EnterText("300");
            Field(session, "WashVial").EnterText("12");
            Field(session, "WashRepeat").EnterText("3");
            Field(session, "DelayVolumeReduction").EnterText("1");
            Assert.Equal("1.5", Initial(session, "SampleHeight"));
            Assert.Equal("300", Initial(session, "DrawSpeed"));
            Assert.Equal("12", Initial(session, "WashVial"));
            Assert.Equal("3", Initial(session, "WashRepeat"));
            Assert.Equal("On", Initial(session, "DelayVolumeReduction"));
            Assert.Equal("5.0", Initial(session, "FlushFactor"));
        }

        [Fact]
        public void TempCtrl_EnablesTheTemperatureFields()
        {
            EditorSession session = Open(EditMode.Method);
            Assert.False(Enabled(session, "Temperature.Nominal"));
            Assert.Null(Initial(session, "Temperature.Nominal"));
            Field(session, "TempCtrl").EnterText("1");
            Assert.True(Enabled(session, "Temperature.Nominal"));
            Assert.True(session.Pages[0].Value.Control.Controls.Find("m_LabelTemperature", true).Single().Enabled);
            Field(session, "Temperature.Nominal").EnterText("8");
            Assert.Equal("8.0", Initial(session, "Temperature.Nominal"));
            Field(session, "TempCtrl").EnterText("0");
            Assert.False(Enabled(session, "Temperature.Nominal"));
            Assert.Null(Initial(session, "Temperature.Nominal"));
            Assert.True(Enabled(session, "TempCtrl"));
        }

        [Fact]
        public void PageAndComponent_FollowTheInjectorSelection()
        {
            EditorSession session = Open(EditMode.Device);
            SelectInjector(session, -1);
            Assert.False(session.Pages[0].Value.Visible);
            Assert.False(session.Pages[0].Value.DeviceModel.Component.Enabled);
            Assert.Null(Initial(session, "SampleHeight"));
            SelectInjector(session, 0);
            Assert.True(session.Pages[0].Value.Visible);
            Assert.Equal("0.0", Initial(session, "SampleHeight"));
        }

        [Fact]
        public void WizardFinish_AddsTheInjectCommandStep()
        {
            EditorSession session = Open(EditMode.Method);
            session.Finish();
            Assert.Equal(1, Injects(session));
            Assert.Equal("Sampler.Inject", session.Method.Stages.GetStage((SeparationMethodStage)0).TimeSteps[0].SymbolSteps.Last().Symbol.Path);
        }

        // --- rules and error paths ---

        [Fact]
        public void InEditModeZero_TheSelectionAlsoHidesAndDisablesTheSampler()
        {
            EditorSession session = Open((EditMode)0);
            SelectInjector(session, -1);
            Assert.False(session.Pages[0].Value.Visible);
            Assert.False(session.Pages[0].Value.DeviceModel.Component.Enabled);
            session.Finish();
            Assert.Equal(0, Injects(session));
        }

        [Fact]
        public void WizardFinish_OfAnInactiveComponent_AddsNoInject()
        {
            EditorSession session = Open(EditMode.Device);
            SelectInjector(session, -1);
            session.Finish();
            Assert.Equal(0, Injects(session));
        }

        [Fact]
        public void ValueOutOfRange_IsRefusedAndTheOldValueKept()
        {
            EditorSession session = Open(EditMode.Method);
            ISymbolBoundControl speed = Field(session, "DispSpeed");
            speed.EnterText("5000");
            Assert.Contains("not allowed", speed.Describe());
            Assert.Equal("200", Initial(session, "DispSpeed"));
        }
    }
}
