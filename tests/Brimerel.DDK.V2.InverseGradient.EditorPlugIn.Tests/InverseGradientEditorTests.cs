using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brimerel.DDK.V2.InverseGradient.EditorPlugIn;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace InverseGradientEditorTests
{
    public class InverseGradientEditorTests
    {
        /// <summary>
        /// Must match the symbols file name and the session id; Open reads "&lt;Id&gt;.symbols"
        /// from the "symbols" folder next to the test assembly.
        /// </summary>
        const string Id = "Brimerel.SystemSolution.InverseGradient";

        // The editor as the Host's `editor Brimerel.SystemSolution.InverseGradient` starts it; the page is shown in a window.
        static EditorSession Open(EditMode mode)
        {
            var lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", Id + ".symbols"));
            var factory = new SymbolFactory();
            var table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Parse(lines, "test"));
            var session = new EditorSession(new PlugIn(), Id, table.Child("InverseGradient"), table, mode);
            // Assigned before Start, so any symbol the method wraps while starting goes through
            // the factory that built the table.
            session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            session.Start();
            // The page is put in a shown window before Enter, so its controls exist as a live tree
            // when the session enters the page.
            var window = new Form { Size = new Size(700, 700) };
            window.Controls.Add(Page(session).Control);
            window.Show();
            session.Enter(Page(session));
            return session;
        }

        static Page Page(EditorSession session) => session.Pages[0].Value;
        /// <summary>
        /// Searches the whole page recursively; Single throws if the name is missing or occurs more
        /// than once.
        /// </summary>
        static T Find<T>(EditorSession session, string name) where T : Control => (T)Page(session).Control.Controls.Find(name, true).Single();
        /// <summary>
        /// Scoped to one grid control, because both grids carry controls of the same names
        /// (buttons, m_PumpGrid).
        /// </summary>
        static T In<T>(EditorSession session, string grid, string name) where T : Control => (T)Find<Control>(session, grid).Controls.Find(name, true).Single();
        /// <summary>
        /// All lists parents before their children, so this is the outermost grid under the named
        /// control.
        /// </summary>
        static GridControlBase Grid(EditorSession session, string grid) => All(Find<Control>(session, grid)).OfType<GridControlBase>().First();
        /// <summary>
        /// Pre-order walk of every descendant; the parent itself is not included.
        /// </summary>
        static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        static IInverseGradient Model(EditorSession session) => session.PlugIn.PlugInData.TryGetObject<IInverseGradient>(session.PlugIn.PlugInData.KnownKeys.InverseGradient);

        /// <summary>Types into a cell of the grid and leaves it, as the user would.</summary>
        static void Type(GridControlBase grid, int row, int col, string text)
        {
            // Idling first lets the grid refill after earlier edits, so MoveTo does not land on a
            // stale row.
            Idle();
            Assert.True(grid.CurrentCell.MoveTo(row, col));
            Assert.True(grid.CurrentCell.BeginEdit());
            // Text goes through the cell renderer and EndEdit commits it, the same path as typing.
            grid.CurrentCell.Renderer.ControlText = text;
            grid.CurrentCell.EndEdit();
            Idle();
        }

        /// <summary>Lets the grids refill as on the window's idle time (Mono's DoEvents raises no Idle).</summary>
        static void Idle()
        {
            Application.DoEvents();
            // RaiseIdle is looked up by reflection; if the runtime has no such method, GetMethod
            // returns null and Invoke throws.
            typeof(Application).GetMethod("RaiseIdle", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new object[] { EventArgs.Empty });
            // A second DoEvents handles the messages the idle handlers posted.
            Application.DoEvents();
        }

        /// <summary>
        /// One entry per symbol step, prefixed with its time, e.g. "0 PumpA.%B = 10.0"; the order
        /// is that of GetAllTimeSteps.
        /// </summary>
        static string[] Steps(EditorSession session) =>
            session.Method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps.Select(s => t.Time.Minutes + " " + s)).ToArray();

        /// <summary>A gradient of two rows (0 min: 10 %B, 5 min: 60 %B) in the equilibration stage the button adds.</summary>
        static GridControlBase TwoRows(EditorSession session)
        {
            // Rows 2 and 3 exist only once the stage is added; column 1 takes the time and column
            // 3 the %B.
            In<Button>(session, "m_AnalyticalGradientGrid", "m_ButtonAddRemoveEqStage").PerformClick();
            Idle();
            GridControlBase grid = Grid(session, "m_AnalyticalGradientGrid");
            Type(grid, 2, 1, "0");
            Type(grid, 2, 3, "10");
            Type(grid, 3, 1, "5");
            Type(grid, 3, 3, "60");
            return grid;
        }

        static IList<PointF> Points(EditorSession session, string plot, string property)
        {
            // m_PlotModel is private and read by name; renaming the field breaks these tests.
            var model = (GradientPlot)typeof(SelectableGradientPlot).GetField("m_PlotModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<SelectableGradientPlot>(session, plot));
            return model.GetPoints((INumericProperty)session.Method.SymbolTable.Child(property));
        }

        // --- one test per job ---

        [Fact]
        public void TwoPlots_FollowTheTables_AndTheSelectionFollowsTabAndPlot()
        {
            EditorSession session = Open(EditMode.Modify);
            var analytical = Find<SelectableGradientPlot>(session, "m_AnalyticalPlot");
            var inverse = Find<SelectableGradientPlot>(session, "m_InverseGradientPlot");
            Assert.Equal("Analytical Gradient (PumpA)", analytical.Caption);
            Assert.Equal("Inverse Gradient (PumpB)", inverse.Caption);
            TwoRows(session);
            Assert.Equal(new[] { new PointF(0, 10), new PointF(5, 60) }, Points(session, "m_AnalyticalPlot", "PumpA.%B"));
            // The inverse share is 100 minus the analytical one: 10 gives 90 and 60 gives 40.
            Assert.Equal(new[] { new PointF(0, 90), new PointF(5, 40) }, Points(session, "m_InverseGradientPlot", "PumpB.%B"));

            // At start the analytical plot is selected; choosing tab 1 moves the selection to the
            // inverse plot.
            Assert.True(analytical.IsSelected && !inverse.IsSelected);
            Find<TabControl>(session, "m_GradientGrids").SelectedIndex = 1;
            Assert.True(inverse.IsSelected && !analytical.IsSelected);
            // A mouse down on a plot selects it and switches the tab back to its grid (index 0).
            typeof(SelectableGradientPlot).GetMethod("RaiseComponentMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(analytical, null);
            Assert.True(analytical.IsSelected);
            Assert.Equal(0, Find<TabControl>(session, "m_GradientGrids").SelectedIndex);
        }

        [Fact]
        public void AnalyticalGradient_RowsAndEquilibrationStage_InverseComputedReadOnly()
        {
            EditorSession session = Open(EditMode.Modify);
            GridControlBase grid = TwoRows(session);
            // Every time step carries both pumps, e.g. 5 min: PumpA 60 %B, PumpB 100 − 60 = 40 %B.
            Assert.Equal(new[] { "0 PumpA.%B = 10.0", "0 PumpB.%B = 90.0", "5 PumpA.%B = 60.0", "5 PumpB.%B = 40.0" }, Steps(session));

            // Insert a row above the second one, give it a time and a share; then delete it again.
            grid.CurrentCell.MoveTo(3, 1);
            // The whole row must be selected for the insert button to be enabled; the new row
            // takes index 3, above the former second row.
            grid.Selections.Clear();
            grid.Selections.Add(GridRangeInfo.Rows(3, 3));
            var insert = In<Button>(session, "m_AnalyticalGradientGrid", "m_ButtonInsertRow");
            Assert.True(insert.Enabled);
            insert.PerformClick();
            Idle();
            Type(grid, 3, 1, "2");
            Type(grid, 3, 3, "30");
            // 30 %B typed for PumpA gives 100 − 30 = 70 %B for PumpB.
            Assert.Contains("2 PumpB.%B = 70.0", Steps(session));
            grid.CurrentCell.MoveTo(3, 1);
            grid.Selections.Clear();
            grid.Selections.Add(GridRangeInfo.Rows(3, 3));
            In<Button>(session, "m_AnalyticalGradientGrid", "m_ButtonDeleteRow").PerformClick();
            Idle();
            // Deleting the selected row removes every step at 2 min.
            Assert.DoesNotContain(Steps(session), s => s.StartsWith("2 "));

            // The inverse grid is for display: its controls are disabled.
            Assert.All(Find<Control>(session, "m_InverseGradientGrid").Controls.Cast<Control>(), c => Assert.False(c.Enabled));

            var eqStage = In<Button>(session, "m_AnalyticalGradientGrid", "m_ButtonAddRemoveEqStage");
            Assert.Equal("Remove Eq. Stage", eqStage.Text);
            // The button toggles: removing the stage removes all its steps and the caption returns
            // to "Add Eq. Stage".
            eqStage.PerformClick();
            Assert.Null(session.Method.Stages.GetStage(SeparationMethodStage.Equilibration));
            Assert.Equal("Add Eq. Stage", eqStage.Text);
            Assert.Empty(Steps(session));
        }

        [Fact]
        public void ModifyMode_ModelErrorFailsThePage_AndTheErrorProviderFollowsIt()
        {
            EditorSession session = Open(EditMode.Modify);
            // m_ErrorProvider is private and read by name.
            var provider = (ErrorProvider)typeof(DualGradientGrid).GetField("m_ErrorProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<DualGradientGrid>(session, "m_AnalyticalGradientGrid"));
            var pumpGrid = In<PumpGradientGridControl>(session, "m_AnalyticalGradientGrid", "m_PumpGrid");
            string error = Model(session).Error;
            // An empty method gives an error; the same text is set on the pump grid and reported
            // by Validate with the page caption as prefix.
            Assert.StartsWith("The analytical gradient has 0 time step(s)", error);
            Assert.Equal(error, provider.GetError(pumpGrid));
            Assert.Equal(new[] { "Analytical and Reconditioning Gradient: " + error }, session.Validate(PageEventContext.Verify));

            TwoRows(session);
            Assert.Null(Model(session).Error);
            // A cleared error reads back as an empty string, not null.
            Assert.Equal("", provider.GetError(pumpGrid));
            Assert.Empty(session.Validate(PageEventContext.Verify));
        }

        // --- rules and error paths ---

        [Fact]
        public void OutsideModifyMode_AnErroneousModelDoesNotFailThePage_NewModeNamesTheDeviceType()
        {
            EditorSession session = Open(EditMode.New);
            Assert.NotNull(Model(session).Error);
            // Only Modify mode turns the model error into a page error.
            Assert.Empty(session.Validate(PageEventContext.Verify));
            Assert.Equal("Analytical and Reconditioning Gradient", Page(session).DeviceModel.DeviceType);
            // A second session in Modify mode leaves DeviceType null; only New mode names it.
            Assert.Null(Open(EditMode.Modify).Pages[0].Value.DeviceModel.DeviceType);
            Assert.Equal("A minimum of 2 steps is required. The reconditioning (Inverse) gradient should warm up the column to the starting conditions of the analytical gradient.", Page(session).Description);
        }

        [Fact]
        public void SeparationMethod_GetsTheDefaultGradient_ForTheAnalyticalPumpOnly()
        {
            EditorSession session = Open(EditMode.SeparationMethod);
            // SeparationMethod mode writes a default gradient starting at flow 0.000.
            Assert.Contains("0 PumpA.Flow = 0.000", Steps(session));
            // The inverse pump's steps are the model's (computed), not a default gradient of its own.
            Assert.Equal(Steps(session).Count(s => s.Contains("PumpA.")), Steps(session).Count(s => s.Contains("PumpB.")));
            Assert.Contains("0 PumpB.%B = 100.0", Steps(session));
        }
    }
}
