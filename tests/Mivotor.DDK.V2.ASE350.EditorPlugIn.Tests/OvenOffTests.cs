using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.ASE350.EditorPlugIn;
using Xunit;

namespace ExtractorEditorTests
{
    public class OvenOffTests
    {
        [Fact]
        public void OvenOff_WritesTheOvenTemperaturesOffValue()
        {
            // The editor as the Host's `editor Mivotor.ASE350` starts it, on the symbols file the part ships.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "Mivotor.ASE350.symbols");
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(file));
            var session = new EditorSession(new PlugIn(), "Mivotor.ASE350", table.Child("ASE"), table, EditMode.Method);
            session.Start();
            Page page = session.Pages[1].Value;
            session.Enter(page);
            // A Label can be bound to the same symbol path, so labels are excluded to reach the
            // input control.
            EditorSession.BoundControls(page.Control).First(c => c.SymbolPath == "OvenTemperature" && !(c is Label)).EnterText("150");
            // The steps are read again on each call, so each assertion sees the method as it is
            // after the latest edit.
            Func<string[]> initial = () => session.Method.Stages.GetFirstTimeStepOfStage(EditMethod.InitialStage, false).SymbolSteps.Select(s => s.ToString()).ToArray();
            Assert.Contains("ASE.OvenTemperature = 150", initial());
            ((RadioButton)page.Control.Controls.Find("m_RadioButtonOff", true).Single()).Checked = true;
            Assert.Contains("ASE.OvenTemperature = Off", initial());
        }
    }
}
