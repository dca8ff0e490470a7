using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.ICS1000_2000.EditorPlugIn;
using Xunit;

namespace IcsEditorTests
{
    public class IcsEditorTests
    {
        // The editor as the Host's `editor ICS-2100` / `editor ICS-1100` starts it, on the symbols the part ships.
        static EditorSession Open(string driverId, EditMode mode)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", driverId + ".symbols");
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(file));
            var session = new EditorSession(new PlugIn(), driverId, table.Child("ICS"), table, mode);
            session.Start();
            return session;
        }

        static Page PageNamed(EditorSession session, string key) => session.Pages.First(p => p.Key == key).Value;

        static T Named<T>(Page page, string name) where T : Control => (T)page.Control.Controls.Find(name, true).Single();

        static ISymbolBoundControl Field(Page page, string path) =>
            EditorSession.BoundControls(page.Control).First(c => c.SymbolPath == path && !(c is Label));

        static string[] Steps(EditorSession session, SeparationMethodStage stage) =>
            session.Method.Stages.GetStage(stage)?.TimeSteps.SelectMany(t => t.SymbolSteps).Select(s => s.ToString()).ToArray() ?? new string[0];

        // --- one test per job ---

        [Fact]
        public void Auxiliary_ModeAndCurrentAreSetupSteps()
        {
            EditorSession session = Open("ICS-1100", EditMode.SingleMethod);
            Page page = PageNamed(session, "Wizard: Auxiliary");
            session.Enter(page);
            Assert.True(Named<RadioButton>(page, "m_RadioButtonModeOff").Checked);
            Named<RadioButton>(page, "m_RadioButtonModeOn").PerformClick();
            Field(page, "AuxPowerSupply.Current").EnterText("120");
            Assert.Equal(new[] { "ICS.AuxPowerSupply.Mode = On", "ICS.AuxPowerSupply.Current = 120" }, Steps(session, SeparationMethodStage.Setup));
            Named<RadioButton>(page, "m_RadioButtonModeOff").PerformClick();
            Assert.Equal(new[] { "ICS.AuxPowerSupply.Mode = Off" }, Steps(session, SeparationMethodStage.Setup));
        }

        [Fact]
        public void Ecd_TemperaturesRateChannelsAndAutozeroReachTheMethod()
        {
            EditorSession session = Open("ICS-2100", EditMode.Wizard);
            Page page = PageNamed(session, "Wizard: ECD");
            Assert.IsType<ECD_1Page>(page.Control);
            session.Enter(page);
            Field(page, "CellTemperature.Nominal").EnterText("40");
            Field(page, "ColumnTemperature.Nominal").EnterText("45");
            Field(page, "Data_Collection_Rate").EnterText("10.0");
            Named<CheckBox>(page, "m_Channel_ECD_1").Checked = true;
            session.Enter(session.Pages[0].Value);
            session.Finish();
            Assert.Equal(new[] { "ICS.ECD_1.AcqOn" }, Steps(session, SeparationMethodStage.TimeTable));
            Assert.Equal(new[] { "ICS.Autozero" }, Steps(session, SeparationMethodStage.Prepare));
            string[] initial = Steps(session, EditMethod.InitialStage);
            Assert.Contains("ICS.CellTemperature.Nominal = 40.0", initial);
            Assert.Contains("ICS.ColumnTemperature.Nominal = 45.0", initial);
            Assert.Contains("ICS.Data_Collection_Rate = 10.0", initial);
        }

        [Fact]
        public void EcdWithoutColumn_HasNoColumnTemperature()
        {
            EditorSession session = Open("ICS-1100", EditMode.MethodTemplate);
            Page page = PageNamed(session, "Wizard: ECD");
            Assert.IsType<ECD_1noColumnPage>(page.Control);
            Assert.DoesNotContain(EditorSession.BoundControls(page.Control), c => c.SymbolPath == "ColumnTemperature.Nominal");
            session.Enter(page);
            Named<ComboBox>(page, "autozero").SelectedIndex = 1;
            Named<CheckBox>(page, "m_Channel_ECD_Total").Checked = true;
            session.Finish();
            Assert.Equal(new[] { "ICS.ECD_Total.AcqOn" }, Steps(session, SeparationMethodStage.TimeTable));
            Assert.Empty(Steps(session, SeparationMethodStage.Prepare));
        }

        [Fact]
        public void EluentGenerator_PagesAndDescriptionAreRegistered()
        {
            EditorSession session = Open("ICS-2100", EditMode.Wizard);
            IEluentGeneratorDescription generator = ((IEditorPlugIn)session.PlugIn).System.PumpSubsystem.EluentGenerators.Single();
            Assert.Equal("ICS.EluentGenerator.Concentration", generator.Gradient.Property.Path);
            Assert.Equal("ICS.EluentGenerator.Curve", generator.Gradient.Curve.Property.Path);
            Assert.Equal(new[] { "Wizard: EluentGenerator Concentration", "Wizard: EluentGenerator Concentration Gradient",
                "Editor view ECDRinseDesalter: EluentGenerator Concentration", "Editor view ECDRinseDesalter: EluentGenerator Concentration Gradient" },
                session.Pages.Where(p => p.Key.Contains("EluentGenerator")).Select(p => p.Key));
            // The first generator's concentration page also shows its curve.
            Assert.Contains(EditorSession.BoundControls(PageNamed(session, "Wizard: EluentGenerator Concentration").Control), c => c.SymbolPath == "Curve");
        }

        // --- rules and error paths ---

        [Fact]
        public void Ecd_MethodMode_ReadsAndRemovesTheAutozeroStep()
        {
            EditorSession session = Open("ICS-2100", EditMode.Method);
            Page page = PageNamed(session, "Wizard: ECD");
            session.Enter(page);
            Assert.Equal("No", Named<ComboBox>(page, "autozero").Text);
            Named<ComboBox>(page, "autozero").SelectedIndex = 0;
            session.Enter(session.Pages[0].Value);
            Assert.Equal(new[] { "ICS.Autozero" }, Steps(session, SeparationMethodStage.Prepare));
            session.Enter(page);
            Assert.Equal("Yes", Named<ComboBox>(page, "autozero").Text);
            Named<ComboBox>(page, "autozero").SelectedIndex = 1;
            session.Enter(session.Pages[0].Value);
            Assert.Empty(Steps(session, SeparationMethodStage.Prepare));
        }

        [Theory]
        [InlineData("ICS-2100", EditMode.Method)]
        [InlineData("ICS-1100", EditMode.SingleMethod)]
        public void Ecd_EditedMethod_LeavingThePageWritesTheChannels(string driverId, EditMode mode)
        {
            EditorSession session = Open(driverId, mode);
            Page page = PageNamed(session, "Wizard: ECD");
            session.Enter(page);
            Named<CheckBox>(page, "m_Channel_ECD_Total").Checked = true;
            session.Enter(session.Pages[0].Value);
            Assert.Equal(new[] { "ICS.ECD_Total.AcqOn" }, Steps(session, SeparationMethodStage.TimeTable));
        }

        [Fact]
        public void Ecd_DeselectedDetector_HidesThePageAndWritesNothing()
        {
            EditorSession session = Open("ICS-2100", EditMode.Wizard);
            Page page = PageNamed(session, "Wizard: ECD");
            session.Enter(page);
            Named<CheckBox>(page, "m_Channel_ECD_1").Checked = true;
            ((IEditorPlugIn)session.PlugIn).System.DataAcquisition.Detectors.Single().Selected = false;
            Assert.False(page.Visible);
            Assert.False(Named<CheckBox>(page, "m_Channel_ECD_1").Enabled);
            session.Enter(session.Pages[0].Value);
            session.Finish();
            Assert.Empty(Steps(session, SeparationMethodStage.TimeTable));
            Assert.Empty(Steps(session, SeparationMethodStage.Prepare));
        }

        [Fact]
        public void Auxiliary_WizardFinishWritesTheShownMode()
        {
            EditorSession session = Open("ICS-2100", EditMode.Wizard);
            session.Finish();
            Assert.Equal(new[] { "ICS.AuxPowerSupply.Mode = On", "ICS.AuxPowerSupply.Current = 50" }, Steps(session, SeparationMethodStage.Setup));
            Field(PageNamed(session, "Wizard: Auxiliary"), "AuxPowerSupply.Current").EnterText("250");
            Assert.Contains("not allowed", Field(PageNamed(session, "Wizard: Auxiliary"), "AuxPowerSupply.Current").Describe());
        }
    }
}
