using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace DetectorEditorTests
{
    /// <summary>The editor as the Host's `editor Brimerel.Sybelor.Detector_15x` starts it, on the symbols files the part ships.</summary>
    sealed class Editor : IDisposable
    {
        /// <summary>
        /// Pages are hosted in a shown window so the grid can move to and edit its cells.
        /// </summary>
        readonly Form m_Window = new Form { Size = new System.Drawing.Size(900, 500) };

        public Editor(string id, EditMode mode = EditMode.Method, Func<string, string> edit = null)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", id + ".symbols");
            var factory = new SymbolFactory();
            // edit may rewrite each line of the symbols file before parsing. Null keeps the lines
            // as they are.
            var table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Parse(File.ReadAllLines(file).Select(edit ?? (l => l)), id));
            Session = new EditorSession(new PlugIn(), id, table.Child("UV"), table, mode);
            // Wrapping is set before Start, so symbols wrapped during start use the same factory.
            Session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            Session.Start();
            m_Window.Show();
        }

        public EditorSession Session { get; }

        public Editor Page(int n)
        {
            // n is 1-based.
            Page page = Session.Pages[n - 1].Value;
            // Only one page is hosted at a time.
            m_Window.Controls.Clear();
            m_Window.Controls.Add(page.Control);
            Session.Enter(page);
            // Pending UI updates run before the caller asserts.
            Idle();
            return this;
        }

        public static void Idle()
        {
            Application.DoEvents();
            // RaiseIdle is non-public. No message loop runs in a test, so Application.Idle is
            // raised by hand for handlers that wait for it.
            typeof(Application).GetMethod("RaiseIdle", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Invoke(null, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        public GridControlBase ChannelGrid => Grid(1);

        GridControlBase Grid(int page) => (GridControlBase)Session.Pages[page - 1].Value.Control.Controls.Find("m_Grid", true).Single();

        /// <summary>
        /// Columns run from 0 to ColCount inclusive, and row 0 holds the header texts.
        /// </summary>
        public List<string> Headers => Enumerable.Range(0, ChannelGrid.ColCount + 1).Select(c => ChannelGrid[0, c].Text).ToList();

        /// <summary>Types text into the channel table's cell of a channel row (1-based) and column (header text).</summary>
        public void Cell(int row, string header, string text) =>
            // The channel column (activation check box) has no caption: "" names it.
            Cell(1, row, header == "" ? 1 : Headers.FindIndex(h => h.StartsWith(header)), text);

        public void Cell(int page, int row, int col, string text)
        {
            GridControlBase grid = Grid(page);
            // A refused move or edit fails the test rather than typing into the wrong cell.
            Assert.True(grid.CurrentCell.MoveTo(row, col));
            Assert.True(grid.CurrentCell.BeginEdit());
            GridCellRendererBase renderer = grid.CurrentCell.Renderer;
            // Check-box cells take a value rather than text, and are marked modified so EndEdit
            // stores it.
            if (renderer is GridCheckBoxCellRenderer)
            {
                renderer.ControlValue = text;
                grid.CurrentCell.IsModified = true;
            }
            else
                renderer.ControlText = text;
            grid.CurrentCell.EndEdit();
            Idle();
        }

        /// <summary>
        /// Headers are matched by prefix because each carries a unit line, e.g. "Wavelength\n[nm]".
        /// </summary>
        public string Text(int row, string header) => ChannelGrid[row, Headers.FindIndex(h => h.StartsWith(header))].Text;

        public ISymbolBoundControl Field(int page, string path) =>
            EditorSession.BoundControls(Session.Pages[page - 1].Value.Control).First(c => c.SymbolPath == path && !(c is Label));

        public IList<string> Validate(PageEventContext context = PageEventContext.PressedOk) => Session.Validate(context);

        public IEnumerable<string> Steps(SeparationMethodStage stage) =>
            Session.Method.Stages.GetStage(stage, false)?.TimeSteps.SelectMany(t => t.SymbolSteps.Select(s => t.Time.Minutes + " " + s.Symbol.Path
                + (s is IPropertyStep p ? "=" + p.SymbolValue.BindingValue : ""))) ?? Enumerable.Empty<string>();

        public void Dispose() => m_Window.Dispose();
    }

    public class DetectorEditorTests
    {
        const string Uv152 = "Brimerel.Sybelor.Detector_152", Uv156 = "Brimerel.Sybelor.Detector_156";

        static void FillChannel(Editor editor, int row, string wavelength)
        {
            editor.Cell(row, "Wavelength", wavelength);
            editor.Cell(row, "Range", "0.5");
            editor.Cell(row, "Data Collection Rate", "10");
        }

        // --- one test per job ---

        [Fact]
        public void ChannelPage_EditsWavelengthRangeRate_ModeLampSaver_AndTheDetectorsResponse()
        {
            using (var editor = new Editor(Uv152).Page(1))
            {
                Assert.Equal(new[] { "Wizard: Channels", "Wizard: Time Table", "Editor view Detector: Channels", "Editor view Detector: Time Table" }, editor.Session.Pages.Select(p => p.Key));
                Assert.Equal(new[] { "Wavelength\n[nm]", "Range\n[AU]", "Data Collection Rate\n[Hz]" }, editor.Headers.Skip(2).Take(3));
                Assert.Equal(2, editor.ChannelGrid.RowCount);
                Assert.True(((Control)editor.Field(1, "Response")).Visible);
                FillChannel(editor, 1, "230");
                editor.Field(1, "LampSaver").EnterText("On");
                // The table writes a channel's values at the method's initial time.
                Assert.Contains("-Infinity UV.UV_VIS_1.Wavelength=230", editor.Steps(SeparationMethodStage.Initial));
                Assert.Contains("-Infinity UV.LampSaver=On", editor.Steps(SeparationMethodStage.Initial));
                Assert.Contains("Data acquisition channels: UV.Lamp_Energy", editor.Session.Describe());
                Assert.Contains("Detector UV (selected): channels UV_VIS_1 (on), UV_VIS_2", editor.Session.Describe());
            }
        }

        [Fact]
        public void Validation_OnOk_AsksForTheValuesOfActiveChannelsOnly()
        {
            using (var editor = new Editor(Uv152).Page(1))
            {
                Assert.Equal(new[] { "Channels: Please enter a value for Wavelength." }, editor.Validate());
                // Verify reports no missing values. Only PressedOk asks for them.
                Assert.Empty(editor.Validate(PageEventContext.Verify));
                FillChannel(editor, 1, "254");
                Assert.Empty(editor.Validate());
            }
        }

        [Fact]
        public void Validation_AddsOneAutozeroAtTheInitialEventMethod()
        {
            using (var editor = new Editor(Uv152).Page(1))
            {
                editor.Validate(PageEventContext.Verify);
                // Validating twice still leaves one Autozero.
                editor.Validate(PageEventContext.Verify);
                Assert.Equal(new[] { "0 UV.Autozero" }, editor.Steps(SeparationMethodStage.InitialEventMethod));
            }
        }

        [Fact]
        public void ActivatingTheSecondChannel_SetsDualMode_ADeactivatedChannelLosesItsTimeTableSteps()
        {
            using (var editor = new Editor(Uv152).Page(1))
            {
                FillChannel(editor, 1, "254");
                // "" names the activation check box, so "true" turns channel 2 on.
                editor.Cell(2, "", "true");
                FillChannel(editor, 2, "280");
                Assert.Empty(editor.Validate());
                // Describe quotes the value in single quotes. The split takes the text between the
                // first pair.
                Assert.Equal("Dual", editor.Field(1, "Mode").Describe().Split('\'')[1]);
                editor.Page(2);
                ((Button)editor.Session.Pages[1].Value.Control.Controls.Find("m_ButtonAdd", true).Single()).PerformClick();
                // On the time table, column 1 is the time and column 3 the wavelength of the added
                // row.
                editor.Cell(2, 1, 1, "2.0");
                editor.Cell(2, 1, 3, "300");
                Assert.Equal(new[] { "2 UV.UV_VIS_1.Wavelength=300" }, editor.Steps(SeparationMethodStage.TimeTable));
                editor.Page(1);
                editor.Cell(1, "", "false");
                Assert.Empty(editor.Validate());
                Assert.Empty(editor.Steps(SeparationMethodStage.TimeTable));
                // In Method mode, deactivating a channel does not move Mode back from Dual.
                Assert.Equal("Dual", editor.Field(1, "Mode").Describe().Split('\'')[1]);
            }
        }

        [Fact]
        public void TimeTablePage_FollowsTheTablesVisibility()
        {
            using (var editor = new Editor(Uv152).Page(1))
            {
                Page timeTable = editor.Session.Pages[1].Value;
                Assert.True(timeTable.Visible);
                editor.Cell(1, "", "false");
                Assert.False(timeTable.Visible);
                editor.Cell(2, "", "true");
                Assert.True(timeTable.Visible);
            }
        }

        // --- rules and error paths ---

        [Fact]
        public void WithoutDetectorResponse_ResponseIsAChannelColumn()
        {
            using (var editor = new Editor(Uv156).Page(1))
            {
                Assert.Contains("Response\n[s]", editor.Headers);
                Assert.False(((Control)editor.Session.Pages[0].Value.Control.Controls.Find("teboResponse", true).Single()).Visible);
            }
        }

        [Fact]
        public void ChannelsBelowRegularAuditLevel_AreNotRegistered()
        {
            // Dropping audit=Regular from UV_VIS_2 leaves it below Regular, so it is not
            // registered.
            using (var editor = new Editor(Uv152, edit: l => l.Replace("channel     UV.UV_VIS_2                  audit=Regular", "channel     UV.UV_VIS_2")).Page(1))
            {
                Assert.Equal(1, editor.ChannelGrid.RowCount);
                Assert.Contains("channels UV_VIS_1 (on)" + Environment.NewLine, editor.Session.Describe());
            }
        }

        [Fact]
        public void InSingleReportMode_ModeFollowsTheActiveChannelsWithoutAToggle()
        {
            using (var editor = new Editor(Uv152, EditMode.SingleReport).Page(1))
            {
                editor.Field(1, "Mode").EnterText("Dual");
                editor.Validate(PageEventContext.Verify);
                // In SingleReport mode, validation resets Mode to match the one active channel.
                Assert.Equal("Single", editor.Field(1, "Mode").Describe().Split('\'')[1]);
            }
        }

        [Fact]
        public void InMethodMode_AHandPickedModeStaysWithoutAToggle()
        {
            using (var editor = new Editor(Uv152).Page(1))
            {
                editor.Field(1, "Mode").EnterText("Dual");
                editor.Validate(PageEventContext.Verify);
                Assert.Equal("Dual", editor.Field(1, "Mode").Describe().Split('\'')[1]);
            }
        }
    }
}
