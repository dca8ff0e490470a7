using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.ASE350.EditorPlugIn;
using Mivotor.DDK.V2.Helpers;
using Xunit;

namespace ExtractorEditorTests
{
    public class ExtractorEditorTests
    {
        /// <summary>
        /// These are indexes into session.Pages.
        /// </summary>
        const int Rinse = 0, Extraction = 1, Setup = 2;

        // The editor as the Host's `editor Mivotor.ASE350` starts it, on the symbols file the part ships.
        static EditorSession Open(EditMode mode)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "Mivotor.ASE350.symbols");
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(file));
            var session = new EditorSession(new PlugIn(), "Mivotor.ASE350", table.Child("ASE"), table, mode);
            session.Start();
            return session;
        }

        static Page Show(EditorSession session, int page)
        {
            // The page is entered the way the host enters it before showing it.
            session.Enter(session.Pages[page].Value);
            return session.Pages[page].Value;
        }

        static T Named<T>(EditorSession session, int page, string name) where T : Control =>
            (T)session.Pages[page].Value.Control.Controls.Find(name, true).Single();

        /// <summary>
        /// A Label bound to the same path is skipped, so EnterText always reaches the input
        /// control.
        /// </summary>
        static ISymbolBoundControl Field(EditorSession session, int page, string path) =>
            EditorSession.BoundControls(session.Pages[page].Value.Control).First(c => c.SymbolPath == path && !(c is Label));

        /// <summary>
        /// This reads only the first time step of the stage. When the stage has none, an empty
        /// array comes back.
        /// </summary>
        static string[] Steps(EditorSession session, SeparationMethodStage stage) =>
            session.Method.Stages.GetFirstTimeStepOfStage(stage, false)?.SymbolSteps.Select(s => s.ToString()).ToArray() ?? new string[0];

        // --- one test per job ---

        [Fact]
        public void Rinse_WritesRinseAfterTheRinseVolumeStepAtWizardFinish()
        {
            EditorSession session = Open(EditMode.New);
            Show(session, Rinse);
            Named<CheckBox>(session, Rinse, "m_CheckBoxRinse").Checked = true;
            Field(session, Rinse, "SystemRinseVolume").EnterText("25");
            // In New mode the rinse steps are written at Finish. The rinse volume step comes
            // before Rinse and its wait.
            session.Finish();
            Assert.Equal(new[] { "ASE.SystemRinseVolume = 25", "ASE.Rinse", "ASE.Wait Condition=ASE.RinseCompleted" },
                Steps(session, SeparationMethodStage.Wash).Take(3));
            Assert.Empty(session.Validate(PageEventContext.PressedOk));
        }

        [Fact]
        public void ExtractionMode_ShowsHidesAndLocksGroups()
        {
            EditorSession session = Open(EditMode.New);
            Show(session, Extraction);
            var flow = Named<PropertyStepNumericUpDown>(session, Extraction, "m_PropertyStepNumericUpDownFlowRate");
            var cycles = Named<PropertyStepNumericUpDown>(session, Extraction, "m_NumericUpDownStaticCycle");
            var ratioA = Named<PropertyStepNumericUpDown>(session, Extraction, "m_NumericUpDownRatioA");
            var startA = Named<PropertyStepNumericUpDown>(session, Extraction, "m_NumericUpDownStartA");
            var fixedVolume = Named<PropertyStepNumericUpDown>(session, Extraction, "m_NumericUpDownFixedVolume");
            var rinseVolume = Named<PropertyStepNumericUpDown>(session, Extraction, "m_NumericUpDownRinseVolume");
            Assert.False(flow.Visible);
            Assert.True(cycles.Enabled);

            // Flow mode shows the flow rate and locks the static cycles at 1.
            Field(session, Extraction, "Mode").EnterText("Flow");
            Assert.True(flow.Visible);
            Assert.False(cycles.Enabled);
            Assert.Equal(1, cycles.Value);

            // Gradient swaps the ratio fields for start fields, and the flow rate stays visible.
            Field(session, Extraction, "Mode").EnterText("Gradient");
            Assert.False(ratioA.Visible);
            Assert.True(startA.Visible);
            Assert.True(flow.Visible);

            // FixedVolume hides the flow rate and locks rinse volume at 0. Standard brings it back
            // to 60.
            Field(session, Extraction, "Mode").EnterText("FixedVolume");
            Assert.True(fixedVolume.Visible);
            Assert.False(flow.Visible);
            Assert.False(rinseVolume.Enabled);
            Assert.Equal(0, rinseVolume.Value);

            Field(session, Extraction, "Mode").EnterText("Standard");
            Assert.True(rinseVolume.Enabled);
            Assert.Equal(60, rinseVolume.Value);
            Assert.True(cycles.Enabled);
        }

        [Fact]
        public void SystemSetup_YesNoBecomePropertyStepsInTheSystemSetupStage()
        {
            EditorSession session = Open(EditMode.New);
            Show(session, Setup);
            Named<RadioButton>(session, Setup, "m_RadioButtonPurgeNo").Checked = true;
            Named<RadioButton>(session, Setup, "m_RadioButtonBypassYes").Checked = true;
            // Radio buttons write their steps at once, with purge before bypass.
            Assert.Equal(new[] { "ASE.PurgeValve = No", "ASE.BypassHeatup = Yes" }, Steps(session, SeparationMethodStage.SystemSetup));
            Named<RadioButton>(session, Setup, "m_RadioButtonPurgeYes").Checked = true;
            Assert.Equal(new[] { "ASE.PurgeValve = Yes", "ASE.BypassHeatup = Yes" }, Steps(session, SeparationMethodStage.SystemSetup));
        }

        // --- rules and error paths ---

        [Fact]
        public void Rinse_AllRinseRatiosZero_FailsOnlyWhileRinseIsOn()
        {
            EditorSession session = Open(EditMode.New);
            Show(session, Rinse);
            Named<CheckBox>(session, Rinse, "m_CheckBoxRinse").Checked = true;
            Field(session, Rinse, "RinseSolventARatio").EnterText("0");
            // A ratio of 0 fails the check only while Rinse is checked.
            Assert.Contains(session.Validate(PageEventContext.Verify), f => f.EndsWith(": The ratio cannot be 0"));
            Named<CheckBox>(session, Rinse, "m_CheckBoxRinse").Checked = false;
            Assert.Empty(session.Validate(PageEventContext.Verify));
        }

        [Fact]
        public void Rinse_EditMode_LeavingThePageWritesOrRemovesTheCommands()
        {
            // In Edit mode the rinse steps are written or removed when the page is left, not at
            // Finish.
            EditorSession session = Open(EditMode.Edit);
            Show(session, Rinse);
            var box = Named<CheckBox>(session, Rinse, "m_CheckBoxRinse");
            box.Checked = true;
            Show(session, Extraction);
            Assert.Contains("ASE.Rinse", Steps(session, SeparationMethodStage.Wash));
            Show(session, Rinse);
            Assert.True(box.Checked);
            box.Checked = false;
            Show(session, Setup);
            // Unchecking removes both Rinse and its wait step.
            Assert.DoesNotContain(Steps(session, SeparationMethodStage.Wash), s => s.StartsWith("ASE.Rinse") || s.StartsWith("ASE.Wait"));
        }

        [Fact]
        public void Rinse_WithoutARinseVolumeStep_WritesNothing()
        {
            EditorSession session = Open(EditMode.New);
            session.Finish();
            // Rinse was never checked, so no rinse volume step exists and Finish writes nothing to
            // Wash.
            Assert.Empty(Steps(session, SeparationMethodStage.Wash));
        }

        [Fact]
        public void Extraction_FlowRateChecksAndGradientRatios()
        {
            EditorSession session = Open(EditMode.New);
            Show(session, Extraction);
            Field(session, Extraction, "Mode").EnterText("Flow");
            Field(session, Extraction, "FlowRate").EnterText("0");
            Assert.Contains(session.Validate(PageEventContext.Verify), f => f.EndsWith(": The flow rate cannot be 0"));
            Field(session, Extraction, "FlowRate").EnterText("2.5");
            Field(session, Extraction, "CellSize").EnterText("5mL");
            // A 5 mL cell allows 0.5–2.0 mL/min, so 2.5 fails. A 34 mL cell accepts it.
            Assert.Contains(session.Validate(PageEventContext.Verify), f => f.EndsWith("(0.5 – 2.0 mL/min)"));
            Field(session, Extraction, "CellSize").EnterText("34mL");
            Assert.Empty(session.Validate(PageEventContext.Verify));

            Field(session, Extraction, "Mode").EnterText("Gradient");
            Field(session, Extraction, "SolventAGradientStart").EnterText("0");
            Assert.Contains(session.Validate(PageEventContext.Verify), f => f.EndsWith(": The start ratio cannot be 0"));
        }

        [Fact]
        public void Extraction_WizardFinishWritesExtractThenWaitInPrepare()
        {
            EditorSession session = Open(EditMode.New);
            session.Finish();
            Assert.Equal(new[] { "ASE.Extract", "ASE.Wait Condition=ASE.ExtractionCompleted" }, Steps(session, SeparationMethodStage.Prepare));
            // The setup defaults are purge Yes and bypass No.
            Assert.Equal(new[] { "ASE.PurgeValve = Yes", "ASE.BypassHeatup = No" }, Steps(session, SeparationMethodStage.SystemSetup));
        }

        [Fact]
        public void SystemSetup_IsHiddenInDeviceMode()
        {
            // Device mode hides the system setup page.
            Assert.False(Open(EditMode.Device).Pages[Setup].Value.Visible);
            Assert.True(Open(EditMode.Edit).Pages[Setup].Value.Visible);
        }

        [Fact]
        public void Helpers_WriteCommandKeepsOneStepAndRemoveTakesAll()
        {
            EditorSession session = Open(EditMode.New);
            IPage page = session.Pages[Rinse].Value;
            CommandsHelper.WriteCommand(session.Method, page, SeparationMethodStage.Wash, "Rinse", -1);
            // Writing Rinse a second time keeps one step instead of adding another.
            CommandsHelper.WriteCommand(session.Method, page, SeparationMethodStage.Wash, "Rinse", 0);
            Assert.Equal(new[] { "ASE.Rinse" }, Steps(session, SeparationMethodStage.Wash));
            // null gives -1.
            Assert.Equal(-1, "ASE.Rinse".GetStepInStageIndex(null));
            // RinseCompleted serves as a wait condition and is refused as a command.
            Assert.Throws<InvalidOperationException>(() => CommandsHelper.WriteCommand(session.Method, page, SeparationMethodStage.Wash, "RinseCompleted", -1));
            // RemoveCommand returns how many steps it removed.
            Assert.Equal(1, CommandsHelper.RemoveCommand(session.Method, page, SeparationMethodStage.Wash, "Rinse", true));
            Assert.Empty(Steps(session, SeparationMethodStage.Wash));
        }
    }
}
