using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.ICS4500.EditorPlugIn;
using Xunit;

namespace IcSystemEditorTests
{
    public class IcSystemEditorTests
    {
        static string[] SymbolLines() =>
            File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "Integrion.symbols"));

        // The editor as the Host's `editor Integrion` starts it, on the symbols the part ships (or a variant).
        static EditorSession Open(EditMode mode, Func<string, bool> keep = null)
        {
            // The keep filter drops whole symbol lines, so a device can be taken out of the table.
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Parse(SymbolLines().Where(keep ?? (l => true)), "test"));
            // The editor is opened on the Pump_1 child.
            var session = new EditorSession(new PlugIn(), "Integrion", table.Child("Pump_1"), table, mode);
            session.Start();
            return session;
        }

        static Page PageNamed(EditorSession session, string key) => session.Pages.First(p => p.Key == key).Value;

        /// <summary>
        /// The same control names recur in each power supply component, so the search goes through
        /// the named component first.
        /// </summary>
        static T Named<T>(Page page, string component, string name) where T : Control =>
            (T)page.Control.Controls.Find(component, true).Single().Controls.Find(name, true).Single();

        // Types a value into a plain control and leaves it, as the user does (the controller commits on Validating).
        static void Type(Control control, string text)
        {
            control.Text = text;
            // Setting Text alone commits nothing; calling the protected OnValidating raises
            // Validating as leaving the control would.
            typeof(Control).GetMethod("OnValidating", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(control, new object[] { new System.ComponentModel.CancelEventArgs() });
        }

        [Fact]
        public void PowerSupply_SetPointOutOfRange_IsHeldAtTheSymbolsLimit()
        {
            EditorSession session = Open(EditMode.Page);
            Page page = PageNamed(session, "Wizard: Aux Power Supply");
            session.Enter(page);
            Named<RadioButton>(page, "powerSupplyComponent1", "radioOn").Checked = true;
            var box = Named<NumericUpDown>(page, "powerSupplyComponent1", "parameterBox");
            // 500 exceeds the 200 maximum, and the step is written as 200.0.
            Type(box, "500");
            Assert.Equal(200m, box.Maximum);
            session.Enter(session.Pages[0].Value);
            Assert.Contains("AuxPS_1.CurrentSet = 200.0", Steps(session, SeparationMethodStage.InstrumentSetup));
        }

        static CheckBox Gradient(EditorSession session) =>
            (CheckBox)PageNamed(session, "Wizard: EGC_1 Eluent Generator").Control.Controls.Find("m_CheckBoxGradient", true).Single();

        static string[] Steps(EditorSession session, SeparationMethodStage stage) =>
            session.Method.Stages.GetStage(stage)?.TimeSteps.SelectMany(t => t.SymbolSteps).Select(s => s.ToString()).ToArray() ?? new string[0];

        // --- one test per job ---

        [Fact]
        public void EditorTree_IsBuiltFromTheSymbolTableQueries()
        {
            EditorSession session = Open(EditMode.Wizard);
            // Pump, temperatures, power supplies (bound to the supplies' parent), suppressors, generator, CRTC.
            Assert.Equal(new[] { "Pump_1", "Pump_1", "IC1", "SRS_1", "SRS_1", "SRS_2", "EGC_1", "EGC_1", "CRTC_1" },
                session.Pages.Where(p => p.Key.StartsWith("Wizard")).Select(p => p.Value.Component.Symbol.Name));
            // SRS_9 gets no page.
            Assert.Empty(session.Pages.Where(p => p.Value.Component.Symbol.Name == "SRS_9"));
            // SRS_1 runs in current mode (PowerMode 0): its options page binds VoltageSet; SRS_2 has no PowerMode: CurrentSet.
            Assert.Contains(EditorSession.BoundControls(session.Pages[7].Value.Control), c => c.SymbolPath == "VoltageSet");
            Assert.Contains(EditorSession.BoundControls(session.Pages[8].Value.Control), c => c.SymbolPath == "CurrentSet");
            Assert.Contains("Data acquisition channels: Pump_1.Pump_1_Pressure", session.Describe());
        }

        [Fact]
        public void PowerSupplies_ModeAndSetPointBecomeInstrumentSetupSteps()
        {
            EditorSession session = Open(EditMode.Page);
            Page page = PageNamed(session, "Wizard: Aux Power Supply");
            session.Enter(page);
            Assert.True(Named<RadioButton>(page, "powerSupplyComponent1", "radioOff").Checked);
            Named<RadioButton>(page, "powerSupplyComponent1", "radioOn").Checked = true;
            Type(Named<NumericUpDown>(page, "powerSupplyComponent1", "parameterBox"), "80");
            Named<RadioButton>(page, "powerSupplyComponent2", "radioOn").Checked = true;
            session.Enter(session.Pages[0].Value);
            // AuxPS_2's voltage is written untouched at its value, with two decimals against one
            // for the current.
            Assert.Equal(new[] { "AuxPS_1.Mode = On", "AuxPS_1.CurrentSet = 80.0", "AuxPS_2.Mode = On", "AuxPS_2.VoltageSet = 12.00" },
                Steps(session, SeparationMethodStage.InstrumentSetup));
            Assert.Equal("[0.0..200.0 mA]", Named<Label>(page, "powerSupplyComponent1", "range").Text);

            session.Enter(page);
            Assert.True(Named<RadioButton>(page, "powerSupplyComponent1", "radioOn").Checked);
            Named<RadioButton>(page, "powerSupplyComponent1", "radioOff").Checked = true;
            session.Enter(session.Pages[0].Value);
            // Switching AuxPS_1 Off drops its current step but leaves AuxPS_2's steps as they
            // were.
            Assert.Equal(new[] { "AuxPS_1.Mode = Off", "AuxPS_2.Mode = On", "AuxPS_2.VoltageSet = 12.00" }, Steps(session, SeparationMethodStage.InstrumentSetup));
        }

        [Fact]
        public void EluentGenerator_DescriptionIsRegisteredAndTheGradientWritten()
        {
            EditorSession session = Open(EditMode.Wizard);
            IEluentGeneratorDescription generator = ((IEditorPlugIn)session.PlugIn).System.PumpSubsystem.EluentGenerators.Single();
            Assert.Equal("EGC_1", generator.DeviceSymbol.Path);
            Assert.Equal("EGC_1.Concentration", generator.Gradient.Property.Path);
            Assert.Equal("EGC_1.Curve", generator.Gradient.Curve.Property.Path);

            Page gradient = PageNamed(session, "Wizard: EGC_1 Concentration Gradient");
            // The gradient page stays hidden until the generator page's gradient box is checked.
            Assert.False(gradient.Visible);
            Gradient(session).Checked = true;
            Assert.True(gradient.Visible);
            ISymbolBoundControl table = EditorSession.BoundControls(gradient.Control).Single(c => c.SymbolPath == "Concentration");
            // "time=value" pairs separated by ";" give one Concentration step each.
            table.EnterText("0=10; 5=50; 12=10");
            // Take(3) because other timetable steps may follow the gradient.
            Assert.Equal(new[] { "EGC_1.Concentration = 10.00", "EGC_1.Concentration = 50.00", "EGC_1.Concentration = 10.00" },
                Steps(session, SeparationMethodStage.TimeTable).Take(3));
        }

        // --- rules and error paths ---

        [Fact]
        public void WizardMode_FinishWritesEachSuppliesModeFromTheSymbol()
        {
            EditorSession session = Open(EditMode.Wizard);
            session.Finish();
            // AuxPS_2 is Off here yet its voltage is still written, unlike a supply switched Off
            // on the page.
            Assert.Equal(new[] { "AuxPS_1.Mode = On", "AuxPS_1.CurrentSet = 50.0", "AuxPS_2.Mode = Off", "AuxPS_2.VoltageSet = 12.00" },
                Steps(session, SeparationMethodStage.InstrumentSetup));
        }

        [Fact]
        public void MissingSecondSupply_ShowsOptionNotInstalled()
        {
            EditorSession session = Open(EditMode.Wizard, l => !l.Contains("AuxPS_2"));
            Page page = PageNamed(session, "Wizard: Aux Power Supply");
            var second = (PowerSupplyComponent)page.Control.Controls.Find("powerSupplyComponent2", true).Single();
            // With every AuxPS_2 line removed, the second component shows this caption and hides
            // its controls.
            Assert.Equal("Option not installed", second.ComponentName);
            Assert.False(Named<RadioButton>(page, "powerSupplyComponent2", "radioOn").Visible);
            session.Finish();
            // Only AuxPS_1 is written.
            Assert.Equal(new[] { "AuxPS_1.Mode = On", "AuxPS_1.CurrentSet = 50.0" }, Steps(session, SeparationMethodStage.InstrumentSetup));
        }

        [Fact]
        public void NoPowerSuppliesOrGenerators_NoSuchPages()
        {
            EditorSession session = Open(EditMode.Wizard, l => !l.Contains("AuxPS_") && !l.Contains("EGC_1") && !l.Contains("CRTC_1"));
            Assert.DoesNotContain(session.Pages, p => p.Key.Contains("Aux Power Supply") || p.Key.Contains("EGC_1") || p.Value.Component.Symbol.Name == "CRTC_1");
            Assert.Empty(((IEditorPlugIn)session.PlugIn).System.PumpSubsystem.EluentGenerators);
        }

        [Fact]
        public void Gradient_OutOfRangeOrFallingTimes_KeepTheOldSteps()
        {
            EditorSession session = Open(EditMode.Wizard);
            Gradient(session).Checked = true;
            ISymbolBoundControl table = EditorSession.BoundControls(PageNamed(session, "Wizard: EGC_1 Concentration Gradient").Control).Single(c => c.SymbolPath == "Concentration");
            table.EnterText("0=10; 5=20");
            // Each refused entry leaves the last accepted table, 0=10; 5=20, in place.
            table.EnterText("0=10; 5=500");
            Assert.Contains("must lie in", table.Describe());
            table.EnterText("0=10; 5=20; 3=30");
            // 3 after 5 fails, as times must rise.
            Assert.Contains("must rise", table.Describe());
            Assert.Equal(new[] { "EGC_1.Concentration = 10.00", "EGC_1.Concentration = 20.00" }, Steps(session, SeparationMethodStage.TimeTable).Where(s => s.StartsWith("EGC_1")));
            Gradient(session).Checked = false;
            // Unchecking the gradient removes all EGC_1 timetable steps.
            Assert.DoesNotContain(Steps(session, SeparationMethodStage.TimeTable), s => s.StartsWith("EGC_1"));
        }
    }
}
