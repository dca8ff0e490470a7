using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Xunit;

namespace ComponentsTests
{
    // Rules the jobs rest on.
    [Collection("editor")]
    public class RuleTests
    {
        [Fact]
        public void PumpGrid_NewRowTimeOutOfOrder_IsRefusedAndBlocksOtherCells()
        {
            using (var editor = new Editor(EditMode.SeparationMethod).Page(1))
            {
                string grid = editor.Ui("3,1 2");
                Assert.Contains("grid error: The value entered is above the valid maximum", grid);
                Assert.Contains("the grid keeps the current cell", editor.Ui("2,2 0.5"));
                Assert.DoesNotContain("Pump.Flow = 0.500", editor.Method);
            }
        }

        [Fact]
        public void PumpGrid_InsertAndDeleteRowsButtons_FollowTheSelection()
        {
            using (var editor = new Editor(EditMode.SeparationMethod).Page(1))
            {
                editor.Ui("7,1 12");
                editor.Ui("7,3 40");
                editor.Ui("select 7");
                Assert.True(editor.Find<Button>("DeleteRows").Enabled);
                editor.Click("DeleteRows");
                Assert.DoesNotContain("Pump.%B = 40.0", editor.Method);
            }
        }

        [Fact]
        public void GcRamp_TargetAboveRange_IsAnError_AndModeListFollowsTheDescription()
        {
            using (var editor = new Editor().Page(2))
            {
                ComboBox mode = editor.Find<ComboBox>("m_SelectedGradientComboBox");
                Assert.Equal(new[] { "Not Controlled", "Use Current Settings", "Const. Temp.", "Ramped Temp." }, mode.Items.Cast<object>().Select(o => o.ToString()));
                mode.SelectedIndex = 3;
                Editor.Idle();
                Assert.Contains("grid error:", editor.Ui("2,3 500"));
            }
        }

        [Fact]
        public void GcRamp_RampedStepsWithTheTemperatureControlOff_WarnBesideTheModeList()
        {
            using (var editor = new Editor(EditMode.NEW_METHODSETUP_EDITMODE).Page(2).Mode("Ramped Temp."))
            {
                editor.Ui("2,3 60");
                editor.Ui("3,2 x");
                editor.Ui("3,2 10");
                editor.Ui("3,3 150");
                IPropertyStep tempCtrl = editor.Session.Method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps).OfType<IPropertyStep>().Single(s => s.Symbol.Name == "TempCtrl");
                ((INumericSymbolValue)tempCtrl.SymbolValue).Value = 0;
                editor.Page(3).Page(2);
                var warnings = (ErrorProvider)typeof(GcRampComponent).GetField("m_WarningProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(((GcOvenPage)editor.Session.CurrentPage.Control).RampComponent);
                Assert.Equal("Stage Initial: the instrument's TempCtrl property is not set to '1'. Please make sure this is the intended behaviour.",
                    warnings.GetError(editor.Find<ComboBox>("m_SelectedGradientComboBox")));
            }
        }

        [Fact]
        public void GcRamp_ContextMenu_InsertsAndRemovesOnlyAtRampRows()
        {
            using (var editor = new Editor().Page(2).Mode("Ramped Temp."))
            {
                editor.Ui("2,3 60");
                editor.Ui("3,2 x");
                editor.Ui("3,2 10");
                editor.Ui("3,3 150");
                editor.Ui("select 3");   // a ramp row is selected, so the menu offers Insert and Remove
                Control grid = editor.Find<Control>("m_Grid");
                foreach (int clicked in new[] { 0, 1, 2, 5 })   // header, StopRun row, first row, PostRun row
                    FromContextMenu(grid, "OnInsertNewRow", clicked);
                foreach (int clicked in new[] { 0, 1, 2, 4, 5 })   // the same and the new-row line
                    FromContextMenu(grid, "OnRemoveRow", clicked);
                string shown = editor.Show();
                Assert.True(shown.Contains("| 1 | 20.000 | StopRun |") && shown.Contains("| 2 | 0.000 | 0.0 | 60.0 |") && shown.Contains("| 3 | 9.000 | 10.0 | 150.0 |")
                    && shown.Contains("| 4 |  | New Row |") && shown.Contains("| 5 | 20.000 | PostRun |"), shown);
                FromContextMenu(grid, "OnInsertNewRow", 3);
                Assert.Contains("| 4 | 9.000 | 10.0 | 150.0 |", editor.Show());
                FromContextMenu(grid, "OnRemoveRow", 4);
                Assert.DoesNotContain("GC.Temperature.Nominal = 150.0", editor.Method);
            }
        }

        /// <summary>Right-click on grid row `row`, then the menu item that `handler` serves.</summary>
        static void FromContextMenu(Control grid, string handler, int row)
        {
            grid.GetType().GetField("m_ContextMenuRowIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, row);
            grid.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { null, System.EventArgs.Empty });
        }

        [Fact]
        public void GcRamp_UseCurrentSettings_WritesNoNominalStep()
        {
            using (var editor = new Editor().Page(2))
            {
                ComboBox mode = editor.Find<ComboBox>("m_SelectedGradientComboBox");
                mode.SelectedIndex = 1;
                Editor.Idle();
                Assert.DoesNotContain("GC.Temperature.Nominal", editor.Method);
                Assert.False(editor.Find<TextBox>("m_TextBoxNominalValue").Visible);
            }
        }
    }
}
