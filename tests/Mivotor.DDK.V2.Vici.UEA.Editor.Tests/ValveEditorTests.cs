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
using Mivotor.DDK.V2.Chromeleon.Driver.Vici.UEA.Editor;
using Xunit;

namespace ValveEditorTests
{
    public class ValveEditorTests
    {
        // The editor as the Host's `editor ViciUea [file]` starts it, on a symbols file the part ships.
        static EditorSession Open(string file)
        {
            var factory = new SymbolFactory();
            var table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", file)));
            // The editor is bound to the Valve device.
            var session = new EditorSession(new PlugIn(), "ViciUea", table.Child("Valve"), table, EditMode.Method);
            session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            session.Start();
            session.Enter(session.Pages[0].Value);
            return session;
        }

        /// <summary>
        /// Single makes a control name found twice a failure.
        /// </summary>
        static T Find<T>(EditorSession session, string name) where T : Control => (T)session.Pages[0].Value.Control.Controls.Find(name, true).Single();

        /// <summary>A user's click on a check box: it toggles, then its Click handler runs.</summary>
        static void Click(CheckBox box) =>
            typeof(CheckBox).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });

        static string Toggles(EditorSession session) =>
            string.Join(", ", session.Method.Stages.Where(s => s.TimeSteps.Any(t => t.SymbolSteps.Any(x => x.Symbol.Name == "Toggle"))).Select(s => s.Stage));

        static string Host(string arguments, params string[] input) =>
            TestSupport.HostProcess.Run(arguments, w => w.Write(string.Join("\n", input) + "\nquit\n"));

        // --- one test per job ---

        [Fact]
        public void ValveTimeProgram_AddInsertDeleteRowsWritePositionSteps()
        {
            // Position12 is rejected and Position7 kept. With row 3 selected, Add puts a 2.000 min
            // row ahead of it, and deleting row 2 removes the 1.000 min row.
            string output = Host("editor ViciUea",
                "grid show", "click mValveTimeGridAddButton", "grid 2,1 = 1.0", "grid 2,2 = Position4",
                "click mValveTimeGridAddButton", "grid 3,1 = 3.0", "grid 3,2 = Position12", "grid 3,2 = Position7",
                "grid select 3", "click mValveTimeGridAddButton", "grid 3,2 = Position2", "grid select 2", "click mValveTimeGridDeleteButton", "grid show");
            Assert.Contains("|  | Time [min] | Position |" + Environment.NewLine + "  | 1 | Initial |  |" + Environment.NewLine + "  buttons:", output);
            Assert.Contains("grid error: 'Position12' is not a number.", output);
            Assert.Contains("| 2 | 1.000 | Position4 |" + Environment.NewLine + "  | 3 | 2.000 | Position2 |" + Environment.NewLine + "  | 4 | 3.000 | Position7 |", output);
            Assert.Contains("| 2 | 2.000 | Position2 |" + Environment.NewLine + "  | 3 | 3.000 | Position7 |" + Environment.NewLine + "  buttons:", output);
            Assert.Contains("  Stage TimeTable" + Environment.NewLine + "    2.000 min  Valve.Position = Position2" + Environment.NewLine + "    3.000 min  Valve.Position = Position7", output);
        }

        [Fact]
        public void MultiPositionMode_DirectionAndRotationComboBoxesWriteSteps()
        {
            EditorSession session = Open("ViciUea.symbols");
            Page page = session.Pages[0].Value;
            // There is one settings page, shown as wizard page and as editor view.
            Assert.Equal(new[] { "Wizard: Vici UEA Settings", "Editor view Default: Vici UEA Settings" }, session.Pages.Select(p => p.Key));
            Assert.Equal(HelpTopicId.Vici_ValveUeaPageControl, page.TopicId);
            var direction = EditorSession.BoundControls(page.Control).Single(c => c.SymbolPath == "Direction");
            var rotation = EditorSession.BoundControls(page.Control).Single(c => c.SymbolPath == "Rotation");
            Assert.Equal(new object[] { "Shortest", "Clockwise", "CounterClockwise" }, ((ComboBox)direction).Items.Cast<object>());
            direction.EnterText("CounterClockwise");
            rotation.EnterText("Continuous");
            Assert.Contains("Valve.Direction = CounterClockwise", session.Describe());
            Assert.Contains("Valve.Rotation = Continuous", session.Describe());
            // An unknown rotation is an error on the control, and the method keeps the last valid
            // value.
            rotation.EnterText("Sideways");
            Assert.Contains("error", rotation.Describe());
            Assert.Contains("Valve.Rotation = Continuous", session.Describe());
        }

        [Fact]
        public void TwoPositionMode_CheckBoxesAddAndRemoveToggleStepsAtFourStages()
        {
            EditorSession session = Open("ViciUea-2pos.symbols");
            Click(Find<CheckBox>(session, "mToggleAtInstrumentSetupCheckbox"));
            Click(Find<CheckBox>(session, "mToggleAtInjectionCheckbox"));
            Click(Find<CheckBox>(session, "mToggleAtRunCheckbox"));
            Click(Find<CheckBox>(session, "mToggleAtPostRunCheckbox"));
            // The order follows the method's stages, not the clicks: StartOfRun comes last
            // although its box was clicked third.
            Assert.Equal("PreAcquisitionParameters, Injection, PostAcquisition, StartOfRun", Toggles(session));
            // A second click removes only that stage's toggle.
            Click(Find<CheckBox>(session, "mToggleAtInjectionCheckbox"));
            Click(Find<CheckBox>(session, "mToggleAtPostRunCheckbox"));
            Assert.Equal("PreAcquisitionParameters, StartOfRun", Toggles(session));
        }

        [Fact]
        public void Mode_DecidesWhichGroupShows()
        {
            EditorSession twoPositions = Open("ViciUea-2pos.symbols");
            // The two-position file shows only the two-position group.
            Assert.False(Find<GroupBox>(twoPositions, "mMultipositionModeSettingsGroupbox").Visible);
            Assert.True(Find<GroupBox>(twoPositions, "mTwoPositionsModeSettingsGroupBox").Visible);
            EditorSession multi = Open("ViciUea.symbols");
            Assert.True(Find<GroupBox>(multi, "mMultipositionModeSettingsGroupbox").Visible);
            Assert.False(Find<GroupBox>(multi, "mTwoPositionsModeSettingsGroupBox").Visible);
        }

        // --- rules ---

        [Fact]
        public void Toggle_GoesAheadOfTheStepsAlreadyAtThatTime()
        {
            EditorSession session = Open("ViciUea-2pos.symbols");
            IStage stage = session.Method.Stages.GetStage(SeparationMethodStage.Injection, true);
            ITimeStep timeStep = stage.TimeSteps.GetOrCreateTimeStep(stage.Time);
            // A Position step is placed at the stage's start time before the toggle exists.
            timeStep.SymbolSteps.Add(session.Method.CreateStep(session.PlugIn.Symbol.Child("Position"), session.Pages[0].Value.Component));
            Click(Find<CheckBox>(session, "mToggleAtInjectionCheckbox"));
            // The toggle is inserted ahead of the step already at that time.
            Assert.Equal(new[] { "Toggle", "Position" }, timeStep.SymbolSteps.Select(s => s.Symbol.Name));
        }

        [Fact]
        public void CheckBoxes_AreReadFromTheMethodWhenThePageShows()
        {
            EditorSession session = Open("ViciUea-2pos.symbols");
            IStage stage = session.Method.Stages.GetStage(SeparationMethodStage.PostAcquisition, true);
            stage.TimeSteps.GetOrCreateTimeStep(stage.Time).SymbolSteps.Add(session.Method.CreateStep(session.PlugIn.Symbol.Child("Toggle"), session.Pages[0].Value.Component));
            Control page = session.Pages[0].Value.Control;
            // Hiding and showing the page rereads the check boxes from the method.
            page.Visible = false;
            page.Visible = true;
            Assert.True(Find<CheckBox>(session, "mToggleAtPostRunCheckbox").Checked);
            Assert.False(Find<CheckBox>(session, "mToggleAtRunCheckbox").Checked);
            // Unchecking removes the toggle added directly, leaving none in any stage.
            Click(Find<CheckBox>(session, "mToggleAtPostRunCheckbox"));
            Assert.Equal("", Toggles(session));
        }
    }
}
