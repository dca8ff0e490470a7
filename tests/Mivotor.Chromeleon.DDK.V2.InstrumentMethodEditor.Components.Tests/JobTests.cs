using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Xunit;

namespace ComponentsTests
{
    // One test per job of part 028, each started as `Host.exe editor ComponentsExample` starts it.
    [Collection("editor")]
    public class JobTests
    {
        [Fact]
        public void PumpGradientTable_DefaultGradient_EditedCellAndNewRowBecomeSteps()
        {
            using (var editor = new Editor(EditMode.SeparationMethod).Page(1))
            {
                Assert.Contains("| 1 | 0.000 | Equilibration |", editor.Show());
                editor.Ui("2,2 0.5");
                Assert.Contains("0.000 Pump.Flow = 0.500", editor.Steps(SeparationMethodStage.Equilibration));
                editor.Ui("7,1 12");
                editor.Ui("7,3 40");
                Assert.Contains("12.000 Pump.%B = 40.0", editor.Steps(SeparationMethodStage.Gradient));
            }
        }

        [Fact]
        public void GcRampEditor_RampedMode_RowsBecomeNominalSteps()
        {
            using (var editor = new Editor().Page(2).Mode("Ramped Temp."))
            {
                editor.Ui("2,3 60");
                editor.Ui("2,4 2");
                editor.Ui("3,2 x");   // typing into the new-row line adds a ramp row (rate, target, hold at their defaults)
                editor.Ui("3,2 10");
                editor.Ui("3,3 150");
                string grid = editor.Show();
                Assert.True(grid.Contains("| 2 | 2.000 | 0.0 | 60.0 | 2.00 |"), grid);
                Assert.True(grid.Contains("| 3 | 11.000 | 10.0 | 150.0 |"), grid);
                Assert.Contains("11.000 min  GC.Temperature.Nominal = 150.0", editor.Method);
            }
        }

        [Fact]
        public void GcRampEditor_MiddleRowPastTheMaximumTime_LeavesNoStepsOfTheRowsAfterIt()
        {
            using (var editor = new Editor().Page(2).Mode("Ramped Temp."))
            {
                editor.Ui("2,3 60");
                editor.Ui("3,2 x");
                editor.Ui("3,2 10");
                editor.Ui("3,3 150");
                editor.Ui("4,2 x");
                editor.Ui("4,2 10");
                editor.Ui("4,3 200");
                Assert.Contains("14.000 min  GC.Temperature.Nominal = 200.0", editor.Method);
                editor.Ui("3,4 995");   // a 9 min ramp and a 995 min hold end past the 999 min maximum
                Assert.DoesNotContain("GC.Temperature.Nominal = 200.0", editor.Method);
            }
        }

        [Fact]
        public void GcOvenPage_ConstantMode_WritesTheNominalTemperature()
        {
            using (var editor = new Editor().Page(2))
            {
                Assert.Equal("Const. Temp.", editor.Find<ComboBox>("m_SelectedGradientComboBox").Text);
                editor.Ui("type m_TextBoxNominalValue 80");
                Assert.Contains("GC.Temperature.Nominal = 80.0", editor.Method);
            }
        }

        [Fact]
        public void CommandStepController_CheckBoxAddsAndRemovesTheCommandStep()
        {
            using (var editor = new Editor().Page(3))
            {
                editor.Find<CheckBox>("Autozero").Checked = true;
                Assert.Contains("0.000 GC.Autozero", editor.Steps(SeparationMethodStage.ID_INIT));
                editor.Find<CheckBox>("Autozero").Checked = false;
                Assert.DoesNotContain("GC.Autozero", editor.Method);
            }
        }

        [Fact]
        public void ExpressionBinding_ValidTextIsTaken_OutOfRangeTextIsRefused()
        {
            using (var editor = new Editor().Page(3))
            {
                Assert.Equal("10", editor.Find<TextBox>("SplitRatio").Text);
                editor.Ui("type SplitRatio 50");
                Assert.Contains("0.000 GC.SplitRatio = 50", editor.Steps(SeparationMethodStage.InitDataSourceV1));
                editor.Ui("type SplitRatio 900");
                Assert.Contains("0.000 GC.SplitRatio = 50", editor.Steps(SeparationMethodStage.InitDataSourceV1));
            }
        }

        [Fact]
        public void MethodRunTime_IsTakenOnValidation_BelowZeroFailsThePage()
        {
            using (var editor = new Editor().Page(3))
            {
                editor.Ui("type RunTime 30");
                Assert.Empty(editor.Session.Validate(PageEventContext.PressedOk));
                Assert.Contains("Run time 30.000 min", editor.Method);
                Assert.Contains("ui: refused: -5.000 is not allowed", editor.Ui("type RunTime -5"));
                Assert.Contains(editor.Session.Validate(PageEventContext.PressedOk), f => f.StartsWith("Method:"));
            }
        }

        [Fact]
        public void RunTimeRanges_AppendedRowsHoldStartAndEnd()
        {
            using (var editor = new Editor().Page(4))
            {
                editor.Ui("1,1 1");
                editor.Ui("1,2 2");
                editor.Click("buttonAppendRow");
                editor.Ui("2,1 5");
                Assert.Contains("| 1 | 1.000 | 2.000 |", editor.Show());
                Assert.Contains("| 2 | 5.000 |", editor.Show());
            }
        }

        [Fact]
        public void PeakDetectionGrid_ChannelValueBecomesStep_OutOfRangeIsAnError()
        {
            using (var editor = new Editor().Page(5))
            {
                editor.Ui("1,2 0.5");
                Assert.Contains("GC.FID.PeakWidth = 0.50", editor.Method);
                string grid = editor.Ui("1,3 25");
                Assert.Contains("grid error: 25.00 min is not allowed", grid);
            }
        }

        [Fact]
        public void InjectCommandHandlerAndEqStageController_FollowSelectionAndButton()
        {
            using (var editor = new Editor(EditMode.SeparationMethod).Page(1))
            {
                var injectors = (IInjectorDeviceCollectionExtensions)editor.Session.PlugIn.System.InjectorSubsystem.InjectorDevices;
                injectors.SelectedInjectorIndex = -1;
                injectors.SelectedInjectorIndex = 0;
                Assert.Contains("0.000 GC.Inject Volume=1.0", editor.Steps(SeparationMethodStage.Inject));
                injectors.SelectedInjectorIndex = -1;
                Assert.Empty(editor.Steps(SeparationMethodStage.Inject));

                editor.Click("EqStage");
                Assert.Null(editor.Session.Method.Stages.GetStage(SeparationMethodStage.Equilibration));
                Assert.Equal("Add Eq. Stage", editor.Find<Button>("EqStage").Text);
                editor.Click("EqStage");
                Assert.NotNull(editor.Session.Method.Stages.GetStage(SeparationMethodStage.Equilibration));
                Assert.Equal("Remove Eq. Stage", editor.Find<Button>("EqStage").Text);
            }
        }

        [Fact]
        public void CommandParameterGrid_EditsTheInjectStepsParameter_RefusesOutOfRange()
        {
            using (var editor = new Editor().Page(3))
            {
                var injectors = (IInjectorDeviceCollectionExtensions)editor.Session.PlugIn.System.InjectorSubsystem.InjectorDevices;
                injectors.SelectedInjectorIndex = -1;
                injectors.SelectedInjectorIndex = 0;
                editor.Click("EditInject");
                Assert.Contains("| Volume | 1.0 |", editor.Show());
                editor.Ui("1,2 2.5");
                Assert.Contains("0.000 GC.Inject Volume=2.5", editor.Steps(SeparationMethodStage.Inject));
                editor.Ui("1,2 50");
                Assert.Contains("0.000 GC.Inject Volume=2.5", editor.Steps(SeparationMethodStage.Inject));
            }
        }
    }
}
