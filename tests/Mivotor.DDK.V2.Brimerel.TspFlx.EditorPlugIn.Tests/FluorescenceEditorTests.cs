using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.Brimerel.TspFlx.EditorPlugIn;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace FluorescenceEditorTests
{
    /// <summary>The editor as the Host's `editor FL2000|FL3000` starts it, on the symbols files the part ships.</summary>
    sealed class Editor : IDisposable
    {
        /// <summary>
        /// A page control reports Visible only while its parent window is shown, so the pages are
        /// hosted in a real form.
        /// </summary>
        readonly Form m_Window = new Form { Size = new System.Drawing.Size(900, 600) };

        /// <summary>
        /// edit maps each line of the shipped symbols file before parsing, so a test can alter the
        /// symbols; null keeps every line as it is.
        /// </summary>
        public Editor(string id, Func<string, string> edit = null)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", id + ".symbols");
            var factory = new SymbolFactory();
            var table = (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Parse(File.ReadAllLines(file).Select(edit ?? (l => l)), id));
            Session = new EditorSession(new PlugIn(), id, table.Child("FLD"), table, EditMode.Method);
            // Symbols that the method wraps come from the same factory that built the table.
            Session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            Session.Start();
            // Shown before any page is added, so the Visible assertions on page controls can hold.
            m_Window.Show();
            // Every editor starts on the channel page.
            Page(1);
        }

        public EditorSession Session { get; }

        /// <summary>
        /// n is 1-based. Clearing first keeps exactly one page control in the window.
        /// </summary>
        public Editor Page(int n)
        {
            m_Window.Controls.Clear();
            m_Window.Controls.Add(Session.Pages[n - 1].Value.Control);
            Session.Enter(Session.Pages[n - 1].Value);
            // Deferred UI updates run before the caller reads any control.
            Idle();
            return this;
        }

        static void Idle()
        {
            Application.DoEvents();
            // Application.Idle handlers are raised by calling the non-public RaiseIdle. If that
            // method is absent, GetMethod returns null and Invoke throws. The second DoEvents
            // handles messages that those handlers post.
            typeof(Application).GetMethod("RaiseIdle", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Invoke(null, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// The first grid found on the page; page is 1-based.
        /// </summary>
        GridControlBase Grid(int page) => All(Session.Pages[page - 1].Value.Control).OfType<GridControlBase>().First();

        /// <summary>
        /// Walks all descendants depth-first, each parent before its children.
        /// </summary>
        static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Row 0 holds the headers, and columns run from 0 to ColCount inclusive. For example,
        /// ColCount 5 gives six texts, the first from the row-header column.
        /// </summary>
        public List<string> Headers(int page = 1) => Enumerable.Range(0, Grid(page).ColCount + 1).Select(c => Grid(page)[0, c].Text).ToList();

        /// <summary>Types text into a grid cell of the shown page and leaves the cell, as the Host's `grid R,C = text` does.</summary>
        public void Cell(int page, int row, int col, string text)
        {
            GridControlBase grid = Grid(page);
            // Asserting MoveTo and BeginEdit makes a cell that refuses the move or the edit fail
            // the test here, rather than the typed text being lost silently.
            Assert.True(grid.CurrentCell.MoveTo(row, col));
            Assert.True(grid.CurrentCell.BeginEdit());
            // Check box cells take the value through ControlValue instead of text. The cell is
            // then marked modified so that EndEdit writes it back.
            if (grid.CurrentCell.Renderer is GridCheckBoxCellRenderer check)
            {
                check.ControlValue = text;
                grid.CurrentCell.IsModified = true;
            }
            else
                grid.CurrentCell.Renderer.ControlText = text;
            grid.CurrentCell.EndEdit();
            Idle();
        }

        /// <summary>
        /// Row columns: 2 excitation, 3 emission, 4 response, 5 autozero. Column 1 is the channel's
        /// check box, which tests set with "true" or "false".
        /// </summary>
        public void Channel(int row, string ex, string em, string response = "1.0", string autozero = "Off")
        {
            Cell(1, row, 2, ex);
            Cell(1, row, 3, em);
            Cell(1, row, 4, response);
            Cell(1, row, 5, autozero);
        }

        /// <summary>
        /// Searches page 1 only. Single throws if the name is missing or appears twice.
        /// </summary>
        public Control Find(string name) => Session.Pages[0].Value.Control.Controls.Find(name, true).Single();

        /// <summary>Picks an item of a plain combo box and leaves it, as the Host's `set` does.</summary>
        public void Pick(string name, string item)
        {
            var box = (ComboBox)Find(name);
            // IndexOf gives -1 for an item not in the list, which clears the selection instead of
            // failing.
            box.SelectedIndex = box.Items.IndexOf(item);
            // OnValidating is protected; invoking it runs the Validating handlers that leaving the
            // box would raise.
            typeof(Control).GetMethod("OnValidating", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { new CancelEventArgs() });
        }

        public ISymbolBoundControl Field(int page, string path) =>
            EditorSession.BoundControls(Session.Pages[page - 1].Value.Control).First(c => c.SymbolPath == path && !(c is Label));

        public IList<string> Validate(PageEventContext context = PageEventContext.Verify) => Session.Validate(context);

        /// <summary>
        /// Each entry reads "minutes path=value", for example "-Infinity
        /// FLD.Emission_1.Response=2.0" in the initial stage. A stage that does not exist yields no
        /// entries.
        /// </summary>
        public IEnumerable<string> Steps(SeparationMethodStage stage) =>
            Session.Method.Stages.GetStage(stage, false)?.TimeSteps.SelectMany(t => t.SymbolSteps.Select(s => t.Time.Minutes + " " + s.Symbol.Path
                + (s is IPropertyStep p ? "=" + p.SymbolValue.BindingValue : ""))) ?? Enumerable.Empty<string>();

        /// <summary>
        /// Disposes the form and the page control it hosts at that moment.
        /// </summary>
        public void Dispose() => m_Window.Dispose();
    }

    public class FluorescenceEditorTests
    {
        // --- one test per job ---

        [Fact]
        public void ChannelPage_EditsTheChannelsAndShowsTheOptionalControlsOfTheDetector()
        {
            using (var fl3000 = new Editor("FL3000"))
            using (var fl2000 = new Editor("FL2000"))
            {
                // Skip(2) passes over the row-header column and the check box column.
                Assert.Equal(new[] { "Excitation\n[nm]", "Emission\n[nm]", "Response\n[s]", "Autozero At Wavelength Change" }, fl3000.Headers().Skip(2).Take(4));
                fl3000.Channel(1, "270", "330", "2.0", "On");
                // Initial-stage steps carry the time -Infinity.
                Assert.Contains("-Infinity FLD.Emission_1.Response=2.0", fl3000.Steps(SeparationMethodStage.Initial));
                Assert.True(fl3000.Find("m_cboxPmtVoltage").Visible);
                // The first, empty item leaves the value unset.
                Assert.Equal(new[] { "", "400", "500", "600", "700" }, ((ComboBox)fl3000.Find("m_cboxPmtVoltage")).Items.Cast<string>());
                Assert.Equal(new[] { "", "2", "4", "8", "16" }, ((ComboBox)fl3000.Find("m_cboxScanStepSize")).Items.Cast<string>());
                Assert.True(fl3000.Find("m_textNumberOfScans").Visible);
                // FL2000 hides the PMT and scan controls but shows the lamp flash rate.
                Assert.False(fl2000.Find("m_cboxPmtVoltage").Visible);
                Assert.False(fl2000.Find("m_cboxScanMode").Visible);
                Assert.False(fl2000.Find("m_textScanStartExWavelength").Visible);
                Assert.True(fl2000.Find("m_cboxLampFlashRate").Visible);
                Assert.Contains("Data acquisition channels: FLD.Lamp_Intensity", fl2000.Session.Describe());
                Assert.Contains("channels Emission_1 (on), Emission_2" + Environment.NewLine, fl3000.Session.Describe());
            }
        }

        [Fact]
        public void ScanMode_EnablesTheExcitationOrEmissionScanFields()
        {
            using (var editor = new Editor("FL3000"))
            {
                Func<string, bool> enabled = name => editor.Find(name).Enabled;
                Assert.True(enabled("m_textScanStartExWavelength") && !enabled("m_textScanStartEmWavelength"));
                editor.Pick("m_cboxScanMode", "Emission");
                Assert.True(!enabled("m_textScanEndExWavelength") && enabled("m_textScanEndEmWavelength"));
                editor.Pick("m_cboxScanMode", "Delta");
                Assert.True(enabled("m_textScanStartExWavelength") && enabled("m_textScanStartEmWavelength"));
            }
        }

        [Fact]
        public void Validation_ExcitationBelowEmission_AndValuesRequiredOnVerify()
        {
            using (var editor = new Editor("FL2000"))
            {
                // An empty channel table yields a recommendation on Verify but no error on
                // PressedOk.
                Assert.Equal(new[] { "Channels: Recommended Value" }, editor.Validate());
                Assert.Empty(editor.Validate(PageEventContext.PressedOk));
                editor.Channel(1, "350", "340");
                Assert.Equal(new[] { "Channels: Excitation wavelength cannot be greater than emission wavelength" }, editor.Validate());
                // Lowering excitation from 350 to 280, below the emission of 340, clears the
                // error.
                editor.Cell(1, 1, 2, "280");
                Assert.Empty(editor.Validate());
            }
        }

        /// <summary>
        /// Each row breaks a single scan rule, and validation must report exactly that one message.
        /// </summary>
        [Theory]
        [InlineData("Excitation", "221", "300", "Excitation start must be even.")]
        [InlineData("Excitation", "220", "296", "Excitation step size must be a multiple of 2.")]
        [InlineData("Excitation", "300", "220", "Excitation end must be larger than excitation start")]
        [InlineData("Excitation", "220", "340", "Excitation start and excitation end must have equal parity.")]
        [InlineData("Emission", "250", "300", "Emission start and emission end must have equal parity.")]
        public void Validation_Fl3000ScanRules(string mode, string start, string end, string message)
        {
            using (var editor = new Editor("FL3000"))
            {
                // A valid channel comes first, so the scan rule is the only failure.
                editor.Channel(1, "250", "340");
                editor.Pick("m_cboxScanMode", mode);
                string which = mode == "Excitation" ? "Ex" : "Em";
                editor.Field(1, "ScanStart" + which + "Wavelength").EnterText(start);
                editor.Field(1, "ScanEnd" + which + "Wavelength").EnterText(end);
                Assert.Equal(new[] { "Channels: " + message }, editor.Validate());
            }
        }

        /// <summary>
        /// ScanAutozero stays while at least one channel is active. Row 2 is activated before row 1
        /// is deactivated, so there is never a moment with no active channel until row 2 is cleared
        /// too.
        /// </summary>
        [Fact]
        public void ScanAutozero_IsInTheMethodWhileAnyChannelIsActive()
        {
            using (var editor = new Editor("FL3000"))
            {
                editor.Channel(1, "280", "340");
                Assert.Empty(editor.Validate());
                Assert.Equal(new[] { "0 FLD.ScanAutozero" }, editor.Steps(SeparationMethodStage.AutozeroRequest));
                // Column 1 is the channel's check box.
                editor.Cell(1, 2, 1, "true");
                editor.Channel(2, "330", "450");
                editor.Cell(1, 1, 1, "false");
                Assert.Empty(editor.Validate());
                Assert.Equal(new[] { "0 FLD.ScanAutozero" }, editor.Steps(SeparationMethodStage.AutozeroRequest));
                editor.Cell(1, 2, 1, "false");
                Assert.Empty(editor.Validate());
                Assert.Empty(editor.Steps(SeparationMethodStage.AutozeroRequest));
            }
        }

        [Fact]
        public void DeactivatedChannel_LosesItsTimeTableSteps()
        {
            using (var editor = new Editor("FL2000"))
            {
                editor.Channel(1, "280", "340");
                editor.Page(2);
                ((Button)editor.Session.Pages[1].Value.Control.Controls.Find("m_ButtonAdd", true).Single()).PerformClick();
                editor.Cell(2, 1, 1, "3.0");
                editor.Cell(2, 1, 3, "300");
                Assert.Contains("3 FLD.Emission_1.ExWavelength=300", editor.Steps(SeparationMethodStage.TimeTable));
                editor.Page(1);
                // Deactivating channel 1 must also remove its time table steps.
                editor.Cell(1, 1, 1, "false");
                Assert.Empty(editor.Validate());
                Assert.Empty(editor.Steps(SeparationMethodStage.TimeTable));
            }
        }

        [Fact]
        public void DetectorSelection_TogglesTheChannelPage()
        {
            using (var editor = new Editor("FL2000"))
            {
                Page page = editor.Session.Pages[0].Value;
                // The plug-in's system has exactly one detector; Single throws otherwise.
                IDetector detector = ((DataAcquisition)editor.Session.PlugIn.System.DataAcquisition).Detectors.Single();
                detector.Selected = false;
                Assert.False(page.Visible);
                // A deselected detector both hides the page and disables its component.
                Assert.False(page.Component.Enabled);
                detector.Selected = true;
                Assert.True(page.Visible && page.Component.Enabled);
            }
        }

        [Fact]
        public void TimeTable_AllowsEightRowsWithExcitationBelowEmission()
        {
            using (var editor = new Editor("FL2000"))
            {
                editor.Page(2);
                var add = (Button)editor.Session.Pages[1].Value.Control.Controls.Find("m_ButtonAdd", true).Single();
                Assert.Equal(new[] { "Excitation\n[nm]", "Emission\n[nm]" }, editor.Headers(2).Skip(3));
                add.PerformClick();
                editor.Cell(2, 1, 1, "1.0");
                editor.Cell(2, 1, 3, "500");
                // Errors on this page are prefixed "Time table".
                Assert.Equal(new[] { "Time table: Excitation wavelength cannot be greater than emission wavelength" }, editor.Validate(PageEventContext.PressedOk));
                editor.Cell(2, 1, 3, "300");
                // Together with the first row, this makes eight rows, which is the allowed
                // maximum.
                for (int row = 2; row <= 8; row++)
                {
                    add.PerformClick();
                    editor.Cell(2, row, 1, row + ".0");
                    editor.Cell(2, row, 3, "290");
                }
                Assert.Empty(editor.Validate(PageEventContext.PressedOk));
                // The ninth row exceeds the limit.
                add.PerformClick();
                editor.Cell(2, 9, 1, "9.0");
                editor.Cell(2, 9, 3, "290");
                Assert.Equal(new[] { "Time table: The detector supports only the number of excitation and emission wavelengths specified by the Maximum Wavelength Changes parameter." }, editor.Validate(PageEventContext.PressedOk));
            }
        }

        // --- rules and error paths ---

        [Fact]
        public void TimeTableRow_IsCheckedWithItsOwnEmission_NotThePagesOne()
        {
            using (var editor = new Editor("FL2000"))
            {
                editor.Page(2);
                ((Button)editor.Session.Pages[1].Value.Control.Controls.Find("m_ButtonAdd", true).Single()).PerformClick();
                editor.Cell(2, 1, 1, "2.0");
                editor.Cell(2, 1, 3, "360");
                // The row's own emission of 460 is above its excitation of 360. No channel is set
                // on page 1.
                editor.Cell(2, 1, 4, "460");
                Assert.Empty(editor.Validate(PageEventContext.PressedOk).Where(f => f.StartsWith("Time table")));
            }
        }

        [Fact]
        public void ChannelsBelowBasicAuditLevel_AreNotOffered()
        {
            // Describe lists the offered channels; none below the basic audit level may appear.
            using (var editor = new Editor("FL3000"))
                Assert.DoesNotContain("Service", editor.Session.Describe());
        }
    }
}
