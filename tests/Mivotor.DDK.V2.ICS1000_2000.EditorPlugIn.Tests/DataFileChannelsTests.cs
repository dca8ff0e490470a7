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
    public class DataFileChannelsTests
    {
        [Fact]
        public void DetectorRegistersItsDataFileChannels_AndTheirBoxesWriteAcqOn()
        {
            // The editor as the Host's `editor ICS-2100 --mode=Wizard` starts it, on the symbols the part ships.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", "ICS-2100.symbols");
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(file));
            var session = new EditorSession(new PlugIn(), "ICS-2100", table.Child("ICS"), table, EditMode.Wizard);
            session.Start();
            // Picked by key, so a change to the page title breaks the lookup.
            Page page = session.Pages.First(p => p.Key == "Wizard: ECD").Value;
            session.Enter(page);
            ((CheckBox)page.Control.Controls.Find("m_Channel_ECD_Total", true).Single()).Checked = true;
            // Moving to another page commits the ECD page's choices before Finish.
            session.Enter(session.Pages[0].Value);
            session.Finish();
            // ECD_1 is listed although only ECD_Total was checked, so the detector registers every
            // channel whichever boxes are checked.
            Assert.Contains("Detector ICS (selected): channels ECD_1, ECD_Total", session.Describe());
            // Only the checked channel gets an AcqOn step.
            Assert.Equal(new[] { "ICS.ECD_Total.AcqOn" }, session.Method.Stages.GetStage(SeparationMethodStage.TimeTable).TimeSteps.SelectMany(t => t.SymbolSteps).Select(s => s.ToString()));
        }
    }
}
