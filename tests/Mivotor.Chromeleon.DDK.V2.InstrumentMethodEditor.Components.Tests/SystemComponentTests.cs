using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using TestSupport;
using Xunit;

namespace ComponentsTests
{
    // The system-wide components of part 028 on the example's Options, Method and pump pages, as `Host.exe editor ComponentsExample` starts them.
    [Collection("editor")]
    public class SystemComponentTests
    {
        [Fact]
        public void PumpSelector_PickedPumpBecomesTheStep_SyncOnlyForAKnownPumpWithSolvents()
        {
            using (var editor = new Editor().Page(9))
            {
                // Pump2 leaves the sync box unchecked and disabled. The pump named Pump checks it.
                // An unknown name selects no pump and disables it again.
                Assert.Contains("SyncWithPump 'In step with the pump' unchecked", editor.Ui("type PumpName Pump2"));
                Assert.False(editor.Find<CheckBox>("SyncWithPump").Enabled);
                Assert.Contains("Initial GC.PumpName = Pump2", editor.Steps(SeparationMethodStage.Initial));
                editor.Ui("type PumpName Pump");
                Assert.True(editor.Find<CheckBox>("SyncWithPump").Checked);
                Assert.Contains("SelectedPump 'Selected pump: none'", editor.Ui("type PumpName Pump9"));
                Assert.False(editor.Find<CheckBox>("SyncWithPump").Enabled);
            }
        }

        [Fact]
        public void CustomFilterStep_FilteredGasIsNotOffered_TypedItIsRefused()
        {
            using (var editor = new Editor().Page(9))
            {
                // Nitrogen is filtered out of the list. Typing it anyway is refused, and
                // verification reports it under Options.
                Assert.Equal(new[] { "Helium", "Hydrogen" }, editor.Find<ComboBox>("CarrierGas").Items.Cast<string>());
                editor.Ui("type CarrierGas Hydrogen");
                Assert.Contains("0.000 GC.CarrierGas = Hydrogen", editor.Steps(SeparationMethodStage.InitDataSourceV1));
                Assert.Contains("ui: refused: Nitrogen is too slow a carrier gas", editor.Ui("type CarrierGas Nitrogen"));
                Assert.Contains(editor.Session.Validate(PageEventContext.Verify), f => f.StartsWith("Options: Nitrogen"));
            }
        }

        [Fact]
        public void SharedDevice_WizardFinish_TakesAndGivesBackOnlyTheSharedDevice()
        {
            using (var editor = new Editor().Page(9))
            {
                // At finish only the shared Sampler gets acquire and release steps. Valves, used
                // by this instrument only, gets none.
                Assert.Contains("Devices: Sampler (shared), Valves (this instrument only)", editor.Show());
                editor.Session.Finish();
                Assert.Contains("0.000 Sampler.AcquireExclusiveAccess", editor.Steps(SeparationMethodStage.InitDataSourceV1));
                Assert.Contains("0.000 Sampler.ReleaseExclusiveAccess", editor.Steps(SeparationMethodStage.PostAnalyzeV1));
                Assert.DoesNotContain("Valves.", editor.Method);
            }
        }

        [Fact]
        public void SymbolValueErrorProvider_ShowsTheRefusedValuesError_ClearsItOnAValidOne()
        {
            using (var editor = new Editor().Page(9))
            {
                // The allowed range is 0 to 700 kPa. A valid value clears the error and becomes
                // the step.
                Assert.Contains("Pressure '900'  error: 900.0 is not allowed; allowed: [0.0..700.0 kPa].", editor.Ui("type Pressure 900"));
                Assert.DoesNotContain("error:", editor.Ui("type Pressure 300"));
                Assert.Contains("Initial GC.Pressure = 300.0", editor.Steps(SeparationMethodStage.Initial));
            }
        }

        [Fact]
        public void CommandStepParameterForm_EditsTheInjectStep_ClosesWithItsButton()
        {
            using (var editor = new Editor().Page(3))
            {
                var injectors = (IInjectorDeviceCollectionExtensions)editor.Session.PlugIn.System.InjectorSubsystem.InjectorDevices;
                injectors.SelectedInjectorIndex = -1;
                injectors.SelectedInjectorIndex = 0;
                editor.Click("InjectForm");
                editor.Ui("1,2 2.5");
                Assert.Contains("0.000 GC.Inject Volume=2.5", editor.Steps(SeparationMethodStage.Inject));
                editor.Click("m_butClose");
                // Closing the form removes its close button from the page.
                Assert.Empty(editor.Session.CurrentPage.Control.Controls.Find("m_butClose", true));
            }
        }

        [Fact]
        public void PumpSystemSolution_TandemPagesAreTitledAndOrdered_DifferentSolventNamesFailValidation()
        {
            // The tandem symbols hide page 1 and add two titled pages. Once %B_Equate is Methanol,
            // the second validation lists both solvent names as inconsistent on Reconditioning.
            string output = HostProcess.Run("editor ComponentsExample \"" + HostProcess.Bin("symbols/ComponentsExample-tandem.symbols") + "\"",
                w => w.Write("page 1\npage 10\npage 11\nvalidate\nset %B_Equate = Methanol\nvalidate\nquit\n"));
            Assert.Contains("Page 1: Wizard: Pump gradient (hidden)", output);
            Assert.Contains("Page 10: Wizard: Analytical", output);
            Assert.Contains("Page 11: Wizard: Reconditioning", output);
            Assert.Contains("  All pages valid.", output);
            Assert.Contains("Page not valid: Reconditioning: Inconsistent solvents detected", output);
            Assert.Contains("%B, Acetonitrile, Methanol", output);
        }
    }
}
