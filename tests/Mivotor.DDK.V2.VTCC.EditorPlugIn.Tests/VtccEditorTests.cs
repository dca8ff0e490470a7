using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.VTCC.EditorPlugIn;
using Xunit;

namespace VtccEditorTests
{
    public class VtccEditorTests
    {
        /// <summary>
        /// Every session in this class edits or transfers into this symbols file.
        /// </summary>
        const string Target = "Brimerel.Vanquish.TCC.symbols";

        /// <summary>
        /// Symbol files are resolved against the test's base directory, so they must be copied
        /// beside the test assembly under "symbols".
        /// </summary>
        static string File(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", name);

        /// <summary>
        /// The edit is applied to every line before parsing. Null keeps the file as shipped.
        /// </summary>
        static ISymbolTable Table(SymbolFactory factory, string name, Func<string, string> edit = null) =>
            (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Parse(System.IO.File.ReadAllLines(File(name)).Select(edit ?? (l => l)), name));

        // The editor as the Host's `editor Brimerel.Vanquish.TCC` starts it.
        static EditorSession Open(Func<string, string> edit = null)
        {
            var factory = new SymbolFactory();
            ISymbolTable table = Table(factory, Target, edit);
            // The editor is bound to the ColumnComp device and also gets the whole table.
            var session = new EditorSession(new PlugIn(), "Brimerel.Vanquish.TCC", table.Child("ColumnComp"), table, EditMode.Method);
            // This is set before Start, so the pages the session builds wrap symbols through the
            // factory that created the table.
            session.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            session.Start();
            return session;
        }

        // The transfer wizard as the Host's `transfer <source> Brimerel.Vanquish.TCC <source file> <target file>` runs it.
        static TransferSession Transfer(string sourceId, string sourceFile, Func<string, string> editSource = null, Func<string, string> editTarget = null)
        {
            // The source gets its own factory. Only the target's factory goes to WrapSymbol,
            // because only target steps are written.
            ISymbolTable source = Table(new SymbolFactory(), sourceFile, editSource);
            var factory = new SymbolFactory();
            ISymbolTable target = Table(factory, Target, editTarget);
            // The source device is the first device child of the source table, so the device order
            // in the file decides it.
            var session = new TransferSession(new PlugIn(), sourceId, source.Children.OfType<IDevice>().First(), source,
                "Brimerel.Vanquish.TCC", (IDevice)target.Child("ColumnComp"), target);
            session.Target.Method.ChromeleonTypes.WrapSymbol = factory.GetSymbol;
            return session;
        }

        static Page Enter(EditorSession session, string key)
        {
            // Pages are keyed by title. First throws when no page has that key.
            Page page = session.Pages.First(p => p.Key == key).Value;
            // The key's prefix picks the context: wizard pages are entered as wizard, all others
            // as method.
            session.Enter(page, key.StartsWith("Wizard") ? PageEventContext.Wizard : PageEventContext.Method);
            return page;
        }

        static ISymbolBoundControl Field(Page page, string path) =>
            EditorSession.BoundControls(page.Control).First(c => c.SymbolPath == path && !(c is Label));

        static string Initial(EditorSession session, string path) =>
            session.Method.Stages.GetFirstTimeStepOfStage(EditMethod.InitialStage, false)?.SymbolSteps.OfType<IPropertyStep>()
                .Where(s => s.Symbol.Path == "ColumnComp." + path).Select(s => s.SymbolValue.BindingValue).FirstOrDefault();

        static string Startup(EditorSession session) =>
            string.Join(", ", session.Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.DriverQuarantinedStartup, false).SymbolSteps
                .OfType<IPropertyStep>().Select(s => s.Symbol.Path.Substring("ColumnComp.".Length) + "=" + s.SymbolValue.BindingValue));

        /// <summary>
        /// The search includes nested controls. First throws when nothing matches, so a renamed
        /// control fails the test here.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).First();

        // --- one test per job ---

        [Fact]
        public void GeneralPage_OneTemperatureControlPerThermostattedPart()
        {
            EditorSession session = Open();
            // Three wizard pages come first, then the same three as editor views, in this order.
            Assert.Equal(new[] { "Wizard: General", "Wizard: Column & Switching valve", "Wizard: Multi switching valve",
                "Editor view VeryFirst: General", "Editor view VeryFirst: Column & Switching valve", "Editor view VeryFirst: Multi switching valve" },
                session.Pages.Select(p => p.Key));
            Page page = Enter(session, "Wizard: General");
            Assert.True(Find<RadioButton>(page.Control, "m_rabuEasy").Checked);
            Assert.Equal(new[] { "ColumnChamber", "PostColumnCooler", "PreheaterLeft", "PreheaterRight" },
                new[] { "m_tcontrolCC", "m_tcontrolPCC", "m_tcontrolPrehA", "m_tcontrolPrehB" }.Select(n => Find<TemperatureControl>(page.Control, n).ModuleName));

            // Easy mode: a switched-on pre-heater follows the chamber temperature.
            Field(page, "PreheaterLeft.TempCtrl").EnterText("1");
            // In easy mode the switched-on left pre-heater takes the chamber's 55, so both initial
            // values read 55.0.
            Field(page, "ColumnChamber.Temperature.Nominal").EnterText("55");
            Assert.Equal("55.0", Initial(session, "PreheaterLeft.Temperature.Nominal"));
            Assert.Equal("55.0", Initial(session, "ColumnChamber.Temperature.Nominal"));

            // Advanced mode uncouples the pre-heater: its 70 stays although the chamber is set to
            // 40 afterwards.
            Find<RadioButton>(page.Control, "m_rabuAdvanced").Checked = true;
            Assert.True(((Control)Field(page, "ColumnChamber.EquilibrationTime")).Visible);
            Field(page, "ColumnChamber.Mode").EnterText("StillAir");
            // Still air disables the fan speed field.
            Assert.False(((Control)Field(page, "ColumnChamber.FanSpeed")).Enabled);
            Field(page, "PreheaterLeft.Temperature.Nominal").EnterText("70");
            Field(page, "ColumnChamber.Temperature.Nominal").EnterText("40");
            Assert.Equal("70.0", Initial(session, "PreheaterLeft.Temperature.Nominal"));
            Assert.Equal("StillAir", Initial(session, "ColumnChamber.Mode"));
        }

        [Fact]
        public void ColumnPage_ListsEachColumnsData()
        {
            EditorSession session = Open();
            Page page = Enter(session, "Wizard: Column & Switching valve");
            var view = page.Control.Controls.OfType<ColumnPropertyView>().Single();
            Assert.Equal(new[] { "ColumnLeft", "ColumnRight" }, view.Columns.Cast<ColumnHeader>().Skip(1).Take(2).Select(c => c.Text));
            Assert.Equal(new[] { "Serial No", "Length [mm]", "Diameter [mm]" }, view.Items.Cast<ListViewItem>().Take(3).Select(i => i.Text));
        }

        [Fact]
        public void TimeProgramPage_ValvePositionsAsATimeTable()
        {
            // Through `Host.exe editor Brimerel.Vanquish.TCC` as a user drives it: one column per valve.
            string output = Host("editor Brimerel.Vanquish.TCC",
                "page 6", "grid show", "click m_ButtonAdd", "grid 2,1 = 2.0", "grid 2,2 = 6_1", "grid 2,3 = 1_6", "grid 2,3 = 6_1", "grid select 2", "click m_ButtonInsert", "grid 2,3 = 6_1", "grid show");
            // The grid starts with only the Initial row and one column per valve.
            Assert.Contains("|  | Time [min] | Valve | Valve |" + Environment.NewLine + "  | 1 | Initial |  |  |" + Environment.NewLine + "  buttons:", output);
            Assert.Contains("grid error: '1_6' is not a number.", output);   // 1_6 is no position of the valves
            // The inserted row lands at 1.000 min, ahead of the selected 2.000 row. Its third
            // column writes the lower valve.
            Assert.Contains("| 2 | 1.000 |  | 6_1 |" + Environment.NewLine + "  | 3 | 2.000 | 6_1 | 6_1 |", output);
            Assert.Contains("    1.000 min  ColumnComp.LowerValve.CurrentPosition = 6_1", output);
            Assert.Contains("    2.000 min  ColumnComp.UpperValve.CurrentPosition = 6_1", output);
        }

        [Fact]
        public void Transfer_CapabilitiesTargetsTranslationPageAndActions()
        {
            TransferSession transfer = Transfer("TCC-3000", "TCC-3000.symbols");
            // A TCC-3000 source is translated, not predefined.
            Assert.Equal(TranslationCapability.Translate, transfer.QueryCapability());
            IList<QueryTargetDeviceEventArgs> targets = transfer.QueryTargetDevices();
            Assert.Equal(new[] { "TCC -> ColumnComp", "TCC.Column1A -> ColumnComp.ColumnLeft", "TCC.Column2B -> ColumnComp.ColumnRight" },
                targets.Select(t => t.SourceDevice.Path + " -> " + t.DefaultTargetDevicePath));
            // All three devices match only partially, and the left column carries a warning.
            Assert.All(targets, t => Assert.Equal(ModuleMatchLevel.Partial, t.MatchLevel));
            Assert.Contains("cannot be opened", targets[1].IncompatibilityWarning);

            // The translate page: the user switches the right pre-heater on and swaps the valves.
            Control page = transfer.CreateDevicePage();
            Assert.True(page.Visible);
            Find<RadioButton>(page, "m_radRightPhChamberTemp").Checked = true;
            Find<ComboBox>(page, "m_ComboLeftValveTarget").SelectedItem = "LowerValve";
            // Picking the lower valve for the left side moves the right side to the upper valve,
            // so both valves stay assigned.
            Assert.Equal("UpperValve", Find<ComboBox>(page, "m_ComboRightValveTarget").SelectedItem);
            // Next returns null here. The four stored actions and the flow-rate warning follow
            // from it.
            Assert.Null(transfer.Next());
            Assert.Equal(new[] { "AddTemperatureModeAction", "SetChamberTemperatureAction", "SetChamberTemperatureAction", "SetTemperatureAction" },
                transfer.StoredActions.Select(a => a.GetType().Name));
            Assert.Equal(new[] { "Warning: PCC set flow rate to 0.0018 ml/min" }, transfer.Messages.Select(m => m.Key + ": " + m.Value));

            // Collect runs before Translate, as in every transfer test here.
            transfer.Collect();
            IList<string> translated = transfer.Translate();
            Assert.Contains("TCC.ValveLeft = 6_1  -> ColumnComp.LowerValve.CurrentPosition = 6_1", translated);
            Assert.Contains("TCC.ValveRight = 1_2  -> ColumnComp.UpperValve.CurrentPosition = 1_2", translated);
            Assert.Contains("TCC.Temperature.Nominal = 40.0  -> ColumnComp.ColumnChamber.Temperature.Nominal = 40.0", translated);
            Assert.Contains("TCC.Standby = Off  -> not transferred", translated);
            Assert.Contains("TCC.Column2B.FormatChipCard = Extended  -> ColumnComp.ColumnRight.FormatTag = Extended", translated);
            // Every stored action must report done.
            Assert.All(transfer.Execute(), line => Assert.EndsWith(": done", line));
            // The actions write the startup stage: chamber in forced air with fan 5, both
            // pre-heaters on at the chamber's 40.0, and the cooler on at 55.0.
            Assert.Equal("ColumnChamber.Mode=ForcedAir, ColumnChamber.FanSpeed=5, PreheaterLeft.TempCtrl=On, PreheaterLeft.Temperature.Nominal=40.0, "
                + "PreheaterRight.TempCtrl=On, PreheaterRight.Temperature.Nominal=40.0, PostColumnCooler.TempCtrl=On, PostColumnCooler.Temperature.Nominal=55.0",
                Startup(transfer.Target));
        }

        // --- rules and error paths ---

        [Fact]
        public void TranslationCapabilities_DependOnTheSourceDriver()
        {
            // The order matches the ids: the own driver and the three TCC models translate, both
            // ACC models are predefined, and TCC-100 gets none.
            Assert.Equal("Translate Translate Translate Translate Predefined Predefined None",
                string.Join(" ", new[] { "Brimerel.Vanquish.TCC", "TCC-3000", "TCC-3100", "TCC-3200", "ACC-3000", "ACC-3000T", "TCC-100" }
                    .Select(id => Transfer(id, "TCC-3000.symbols").QueryCapability())));
        }

        [Fact]
        public void ChamberTemperatureAboveTheTargetsRange_IsAnError()
        {
            // The source range is widened to 5..150, so the 130 stays valid in the source and only
            // the target's check can reject it.
            TransferSession transfer = Transfer("TCC-3000", "TCC-3000.symbols", l => l.StartsWith("numeric     TCC.Temperature.Nominal") ? l.Replace("value=40", "value=130").Replace("5..110", "5..150") : l);
            // The steps run in wizard order, and the range message appears after Next.
            transfer.QueryTargetDevices();
            transfer.CreateDevicePage();
            transfer.Next();
            Assert.Contains(transfer.Messages, m => m.Key == Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.Error && m.Value == "is out of allowed range (0-150°C)");
        }

        [Fact]
        public void SourceWithoutValveSteps_HasNoValveChoiceAndTheValvesKeepTheirPositions()
        {
            // Every valve line is blanked, so the source holds no valve steps.
            TransferSession transfer = Transfer("TCC-3000", "TCC-3000.symbols", l => l.Contains("TCC.Valve") ? "" : l);
            transfer.QueryTargetDevices();
            Control page = transfer.CreateDevicePage();
            Assert.False(Find<Panel>(page, "m_PanelValves").Visible);
            transfer.Next();
            transfer.Collect();
            Assert.DoesNotContain(transfer.Translate(), l => l.Contains("CurrentPosition"));
        }

        [Fact]
        public void TargetWithoutValves_KeepsTheNoValvesWarningAfterNext()
        {
            // Blanking lines with "Valve." or "Valve " leaves a target without valves.
            TransferSession transfer = Transfer("TCC-3000", "TCC-3000.symbols", null, l => l.Contains("Valve.") || l.Contains("Valve ") ? "" : l);
            transfer.QueryTargetDevices();
            Control page = transfer.CreateDevicePage();
            Assert.True(page.Visible);   // the pre-heater choice is shown
            Find<RadioButton>(page, "m_radRightPhChamberTemp").Checked = true;
            // Next succeeds, and the no-valves warning is still in Messages afterwards.
            Assert.Null(transfer.Next());
            Assert.Contains("Warning: Column & Switching Valve not found.", transfer.Messages.Select(m => m.Key + ": " + m.Value));
        }

        [Fact]
        public void AccSourceWithoutAnEquilibrationDevice_StillMapsItsOvenModule()
        {
            // The TCC lines and the equilibration time are removed, so only the ACC devices remain
            // in the source.
            TransferSession transfer = Transfer("ACC-3000", "TCC-ACC-modules.symbols", l => l.Contains(" TCC") || l.Contains("EquilibrationTime") ? "" : l);
            Assert.Contains("ACC.Oven -> ColumnComp.ChamberUnit", transfer.QueryTargetDevices().Select(t => t.SourceDevice.Path + " -> " + t.DefaultTargetDevicePath));
        }

        [Fact]
        public void ColumnTemperatureOutsideAColumnsLimits_ShowsTheWarning()
        {
            EditorSession session = Open();
            Page page = Enter(session, "Editor view VeryFirst: General");
            var warning = Find<Label>(page.Control, "m_LabelColumnTempWarning");
            Field(page, "ColumnChamber.Temperature.Nominal").EnterText("65");   // ColumnLeft stands 60 °C at most
            Assert.True(warning.Visible);
            Field(page, "ColumnChamber.Temperature.Nominal").EnterText("50");
            Assert.False(warning.Visible);
        }

        [Fact]
        public void PreheaterAccessKey_WithOnlyARightPreheaterThatIsOff_ReturnsWithoutFocusing()
        {
            // Without the left pre-heater, only the right one exists, and it starts switched off.
            EditorSession session = Open(l => l.Contains("PreheaterLeft") ? "" : l);
            Page page = Enter(session, "Wizard: General");
            var chamber = Find<TemperatureControl>(page.Control, "m_tcontrolCC");
            // The key handler is private, so it is reached through reflection.
            var handler = page.Control.GetType().GetMethod("TempControlPreviewKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // Alt+P while the chamber has the focus: the pre-heater's temperature field, which is off.
            var keyPress = System.Threading.Tasks.Task.Run(() => handler.Invoke(page.Control, new object[] { chamber, new PreviewKeyDownEventArgs(Keys.Alt | Keys.P) }));
            // The handler runs on a task with a 10 s limit, so a handler that never returns fails
            // the test instead of hanging it.
            Assert.True(keyPress.Wait(10000), "the access key did not return");
            // The pre-heater is off, so none of its fields gets the focus.
            Assert.Equal(TemperatureControl.InputFields.None, Find<TemperatureControl>(page.Control, "m_tcontrolPrehB").FocusedField);
        }

        [Fact]
        public void TandemConfiguration_GetsOnlyTheGeneralPage()
        {
            var factory = new SymbolFactory();
            ISymbolTable table = Table(factory, Target);
            var session = new EditorSession(new PlugIn(), "Brimerel.Vanquish.TCC", table.Child("ColumnComp"), table, EditMode.Method);
            var data = (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData.CommonPlugInDataStore)
                ((Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IEditorPlugInExtensions)session.PlugIn).PlugInData;
            // The tandem key is set before Start, because Start builds the pages.
            data.Set(data.KnownKeys.TandemContext, new object());
            session.Start();
            // With the tandem context only the General pages remain.
            Assert.Equal(new[] { "Wizard: General", "Editor view VeryFirst: General" }, session.Pages.Select(p => p.Key));
        }

        static string Host(string arguments, params string[] input) =>
            TestSupport.HostProcess.Run(arguments, w => w.Write(string.Join("\n", input) + "\nquit\n"));
    }
}
