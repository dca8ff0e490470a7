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
using Mivotor.DDK.V2.TCC100.EditorPlugIn;
using Xunit;

namespace Tcc100EditorTests
{
    public class Tcc100EditorTests
    {
        // The editor as the Host's `editor TCC-100` starts it, on the symbols file the part ships (or a variant of it).
        static EditorSession Open(Func<string, bool> keepLine = null)
        {
            // The symbols file is read from the test output folder, so it has to be copied there
            // with the build.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "TCC-100.symbols");
            // A null filter keeps every line. Tests drop lines here to take the valve or the
            // column ids out of the device.
            var lines = File.ReadAllLines(file).Where(keepLine ?? (l => true));
            var factory = new SymbolFactory();
            var table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Parse(lines, "TCC-100.symbols"));
            // The TCC child is the edited device; the whole table is passed too.
            var session = new EditorSession(new PlugIn(), "TCC-100", table.Child("TCC"), table, EditMode.Method);
            // This is set before Start, so the method wraps symbols with the same factory that
            // built the table.
            session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            session.Start();
            return session;
        }

        static Page Show(EditorSession session, string key)
        {
            // The key is the page title, and First throws if no page has it. Wizard pages are
            // entered in wizard context, all others in method context.
            Page page = session.Pages.First(p => p.Key == key).Value;
            session.Enter(page, key.StartsWith("Wizard") ? PageEventContext.Wizard : PageEventContext.Method);
            return page;
        }

        static ISymbolBoundControl Field(Page page, string path) =>
            EditorSession.BoundControls(page.Control).First(c => c.SymbolPath == path && !(c is Label));

        /// <summary>
        /// Single throws unless the name is unique in the page's whole control tree.
        /// </summary>
        static T Find<T>(Page page, string name) where T : Control => (T)page.Control.Controls.Find(name, true).Single();

        /// <summary>
        /// The path is given without the "TCC." prefix. Only the first time step of the initial
        /// stage is searched, and the result is null when it has no step for the path.
        /// </summary>
        static string Initial(EditorSession session, string path) =>
            session.Method.Stages.GetFirstTimeStepOfStage(EditMethod.InitialStage, false)?.SymbolSteps.OfType<IPropertyStep>()
                .Where(s => s.Symbol.Path == "TCC." + path).Select(s => s.SymbolValue.BindingValue).FirstOrDefault();

        static string Timed(EditorSession session) =>
            string.Join(", ", session.Method.Stages.GetStage(SeparationMethodStage.TimeTable)?.TimeSteps
                .SelectMany(t => t.SymbolSteps.OfType<IPropertyStep>().Select(s => t.Time + "=" + s.SymbolValue.BindingValue)) ?? new string[0]);

        // --- one test per job ---

        [Fact]
        public void GeneralPage_KeepsNominalWithinLimitsAndEnablesByTempCtrl()
        {
            EditorSession session = Open();
            // All wizard pages come first, then the method view pages, each in the same order.
            Assert.Equal(new[] { "Wizard: General Info", "Wizard: Parameters", "Editor view Method: General Info", "Editor view Method: Parameters", "Editor view Method: Valve Switching" },
                session.Pages.Select(p => p.Key));
            Page page = Show(session, "Wizard: General Info");
            // The upper limit is set first, so the nominal 70 is checked against the new 60. The
            // lower limit 5 is the one the symbols file gives.
            Field(page, "Temperature.UpperLimit").EnterText("60");
            Field(page, "Temperature.Nominal").EnterText("70");
            Assert.Contains("outside the limits 5 .. 60", Field(page, "Temperature.Nominal").Describe());
            // Errors from Validate are prefixed with the page title.
            Assert.Contains("General Info: The value 70 is outside the limits 5 .. 60.", session.Validate(PageEventContext.PressedOk));
            Field(page, "Temperature.Nominal").EnterText("55");
            Field(page, "ReadyTempDelta").EnterText("2");
            Field(page, "EquilibrationTime").EnterText("3");
            Assert.Empty(session.Validate(PageEventContext.PressedOk));
            // Values are written with one decimal, so "55" comes back as "55.0".
            Assert.Equal(new[] { "55.0", "60.0", "2.0", "3.0" }, new[] { "Temperature.Nominal", "Temperature.UpperLimit", "ReadyTempDelta", "EquilibrationTime" }.Select(p => Initial(session, p)));

            // "0" is stored as Off and disables the nominal and ready-delta controls. "1" enables
            // them again.
            Field(page, "TempCtrl").EnterText("0");
            Assert.False(Find<Control>(page, "m_TextBoxNominal").Enabled);
            Assert.False(Find<Control>(page, "m_LabelReadyTempDelta").Enabled);
            Assert.Equal("Off", Initial(session, "TempCtrl"));
            Field(page, "TempCtrl").EnterText("1");
            Assert.True(Find<Control>(page, "m_TextBoxEquilibrationTime").Enabled);
        }

        [Fact]
        public void ColumnPage_PumpNameOutsideTheWhitelistFailsValidation()
        {
            EditorSession session = Open();
            Page page = Show(session, "Wizard: Parameters");
            var pressure = Find<ComboBox>(page, "m_ComboBoxSystemPressure");
            Assert.Equal(new object[] { "PumpLeft", "PumpRight" }, pressure.Items.Cast<object>());
            Assert.Equal("PumpLeft", pressure.Text);

            pressure.Text = "PumpX";
            // Setting Text alone writes nothing. Raising Validated does what leaving the box does,
            // and the method keeps "PumpX" even though it is not in the list.
            typeof(Control).GetMethod("OnValidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(pressure, new object[] { EventArgs.Empty });
            Assert.Equal("PumpX", Initial(session, "ColumnA.SystemPressure"));
            // The method keeps a name that is not in the list; only validation reports it.
            Assert.Equal(new[] { "Parameters: Wrong identifier for system pressure. Column will not work with TCC." }, session.Validate(PageEventContext.PressedOk));

            pressure.SelectedItem = "PumpRight";
            // WinForms raises SelectionChangeCommitted only for a user's choice, not when
            // SelectedItem is set in code, so it is raised here by hand.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(pressure, new object[] { EventArgs.Empty });
            Assert.Empty(session.Validate(PageEventContext.PressedOk));
            Assert.Equal("PumpRight", Initial(session, "ColumnA.SystemPressure"));
        }

        [Fact]
        public void ValveSwitchingPage_AddInsertRemoveSortWithButtonsFollowingTheTable()
        {
            // Through `Host.exe editor TCC-100` as a user drives it: the table edits its cells in the editor's window.
            string output = Host("editor TCC-100",
                "page 5", "grid show", "click m_ButtonAdd", "grid 2,1 = 2.5", "grid 2,2 = Pos2",
                "click m_ButtonAdd", "grid 3,1 = 1.5", "grid 3,2 = Pos6", "grid 3,1 = abc", "click m_ButtonSort", "grid 3,1 = 1.5",
                "click m_ButtonSort", "grid select 2", "click m_ButtonInsert", "grid select 3", "click m_ButtonRemove", "grid show");
            // Before any row is added, Insert and Remove are disabled.
            Assert.Contains("| 1 | Initial | Pos1 |" + Environment.NewLine + "  buttons: m_ButtonSort m_ButtonInsert (disabled) m_ButtonRemove (disabled) m_ButtonAdd", output);
            // A cell that is not a number disables every button until it is corrected, so the Sort
            // click that follows is ignored.
            Assert.Contains("  grid error: 'abc' is not a number." + Environment.NewLine + "  buttons: m_ButtonSort (disabled) m_ButtonInsert (disabled) m_ButtonRemove (disabled) m_ButtonAdd (disabled)", output);
            Assert.Contains("m_ButtonSort is disabled: click ignored", output);
            // Sort orders the rows by time, so 1.5 ends up before 2.5.
            Assert.Contains("| 2 | 1.500 | Pos6 |" + Environment.NewLine + "  | 3 | 2.500 | Pos2 |" + Environment.NewLine + "  buttons: m_ButtonSort m_ButtonInsert m_ButtonRemove m_ButtonAdd", output);
            // Insert puts a 0.500 row with no position above the selected row 2, and the later
            // rows move down.
            Assert.Contains("| 2 | 0.500 |  |" + Environment.NewLine + "  | 3 | 1.500 | Pos6 |" + Environment.NewLine + "  | 4 | 2.500 | Pos2 |", output);
            // Removing row 3 (1.500, Pos6) leaves one timed step. The inserted row has no position
            // and adds none.
            Assert.Contains("  Stage TimeTable" + Environment.NewLine + "    2.500 min  TCC.MsvPosition = Pos2" + Environment.NewLine + "Ready-for-inject", output);
            Assert.DoesNotContain("Page not valid", output);
        }

        /// <summary>
        /// The Host reads input lines separated by "\n". The appended "quit" ends the session, so
        /// Run can return the output.
        /// </summary>
        static string Host(string arguments, params string[] input) =>
            TestSupport.HostProcess.Run(arguments, w => w.Write(string.Join("\n", input) + "\nquit\n"));

        // --- rules and error paths ---

        [Fact]
        public void WithoutValveOrColumns_OnlyTheGeneralPageIsAdded()
        {
            // Dropping every line that names the valve position or a system pressure removes both
            // the valve and the column ids.
            EditorSession session = Open(l => !l.Contains("TCC.MsvPosition") && !l.Contains("SystemPressure"));
            Assert.Equal(new[] { "Wizard: General Info", "Editor view Method: General Info" }, session.Pages.Select(p => p.Key));
            Assert.Contains("Ready-for-inject devices: TCC", session.Describe());
        }

        [Fact]
        public void ColumnsWithoutValve_GetTheColumnPageButNoValveTable()
        {
            EditorSession session = Open(l => !l.Contains("TCC.MsvPosition"));
            Assert.Equal(new[] { "Wizard: General Info", "Wizard: Parameters", "Editor view Method: General Info", "Editor view Method: Parameters" }, session.Pages.Select(p => p.Key));
        }

        [Fact]
        public void ActiveColumn_ShowsThatColumnsPressureBoxAndNotUsedDisablesThem()
        {
            EditorSession session = Open();
            Page page = Show(session, "Wizard: Parameters");
            // The PropertyStepComboBox is the ActiveColumn field; the other combo boxes are the
            // pressure boxes.
            var boxes = page.Control.Controls.Find("m_PanelColumnId", true).Single().Controls.OfType<ComboBox>().Where(c => !(c is PropertyStepComboBox)).ToList();
            Assert.Equal(3, boxes.Count);   // ColumnA's (the designer's), ColumnB's, the disabled fallback
            Field(page, "ActiveColumn").EnterText("ColumnB");
            // Only the active column's box is visible.
            Assert.Equal(new[] { false, true, false }, boxes.Select(b => b.Visible));
            Assert.Equal("PumpRight", boxes[1].Text);
            // With NotUsed the fallback box is shown, and the label and all the boxes are
            // disabled.
            Field(page, "ActiveColumn").EnterText("NotUsed");
            Assert.True(boxes[2].Visible);
            Assert.False(Find<Label>(page, "m_LabelSystemPressure").Enabled);
            Assert.All(boxes, b => Assert.False(b.Enabled));
        }

        [Fact]
        public void ValveWithoutColumnIds_ActiveColumnCanBeChanged()
        {
            EditorSession session = Open(l => !l.Contains("SystemPressure"));
            Page page = Show(session, "Wizard: Parameters");
            // The column panel is disabled here; the value changes as a loaded method changes it.
            Field(page, "ActiveColumn").EnterText("ColumnB");
            Assert.Equal("ColumnB", Initial(session, "ActiveColumn"));
        }

        [Fact]
        public void InactiveColumn_IsNotCheckedAgainstTheWhitelist()
        {
            EditorSession session = Open();
            Page page = Show(session, "Wizard: Parameters");
            var pressure = Find<ComboBox>(page, "m_ComboBoxSystemPressure");
            pressure.Text = "PumpX";
            typeof(Control).GetMethod("OnValidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(pressure, new object[] { EventArgs.Empty });
            // PumpX stays on ColumnA, which is no longer the active column. Joining the list lets
            // a failure print every error.
            Field(page, "ActiveColumn").EnterText("ColumnB");
            Assert.Equal("", string.Join("; ", session.Validate(PageEventContext.PressedOk)));
        }

        [Fact]
        public void LowerLimitAboveUpperLimit_IsAnError()
        {
            EditorSession session = Open();
            Page page = Show(session, "Wizard: General Info");
            Field(page, "Temperature.LowerLimit").EnterText("80");
            Field(page, "Temperature.UpperLimit").EnterText("40");
            // The lower limit is reported before the upper one, with both values as typed.
            Assert.Equal(new[] { "General Info: The lower limit 80 is above the upper limit 40." }, session.Validate(PageEventContext.PressedOk));
        }
    }
}
