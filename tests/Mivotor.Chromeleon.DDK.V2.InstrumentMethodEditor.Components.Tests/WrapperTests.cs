using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Xunit;

namespace ComponentsTests
{
    // Issue 9: the public wrappers, each on a page of the example plug-in as a device plug-in uses them.
    [Collection("editor")]
    public class WrapperTests
    {
        [Fact]
        public void TimeGridControl_AddInsertRemoveSort_WriteTimeTableSteps()
        {
            // Rows are 1-based, and cells are addressed as "row,column".
            using (var editor = new Editor().Page(6))
            {
                // Row 1 is the method's initial time (the options page's steps are there), row 2 the split ratio at 0.000.
                editor.Click("Add");
                // The first Add appends row 3, whose time shows as 1.000 in the asserts below.
                editor.Ui("3,2 On");
                editor.Click("Add");
                // Row 4 gets time 0.5, so Sort has to move it ahead of the 1.000 row.
                editor.Ui("4,1 0.5");
                editor.Ui("4,3 20");
                editor.Click("Sort");
                string grid = editor.Show();
                Assert.True(grid.IndexOf("| 0.500 |") < grid.IndexOf("| 1.000 |"), grid);
                Assert.Contains("1.000 GC.Valve = On", editor.Steps(SeparationMethodStage.TimeTable));
                Assert.Contains("0.500 GC.SplitRatio = 20", editor.Steps(SeparationMethodStage.TimeTable));

                // After the sort the 0.500 row sits at row 3, so row 4 is the 1.000 valve row.
                // Removing it is what drops the valve step.
                editor.Ui("select 4");
                Assert.True(editor.Find<Button>("Remove").Enabled);
                editor.Click("Remove");
                Assert.DoesNotContain("1.000 GC.Valve = On", editor.Steps(SeparationMethodStage.TimeTable));
            }
        }

        [Fact]
        public void ChannelGridControl_ActivationAcquisitionAndPropertyReachThePlugIn()
        {
            using (var editor = new Editor().Page(7))
            {
                editor.Ui("2,1 true");
                // Grid row 2 maps to channel index 1, because grid rows are 1-based and the
                // plug-in's channel list is 0-based.
                Assert.True(editor.Session.PlugIn.System.DataAcquisition.Detectors[0].Channels[1].CreateChannelEditor(null).Activated);
                editor.Ui("1,3 0.2");
                Assert.Equal("Peak width of FID: 0.20", editor.Find<Label>("LastChange").Text);
                editor.Ui("1,4 1.5");
                Assert.Contains("1.500 GC.FID.AcqOn", editor.Steps(SeparationMethodStage.TimeTable));
            }
        }

        [Fact]
        public void GcTimedEventsPage_InitializedWithItsPage_AddsTimedSteps()
        {
            using (var editor = new Editor().Page(8))
            {
                editor.Click("m_ButtonAdd");
                editor.Ui("3,2 On");
                Assert.Contains("1.000 GC.Valve = On", editor.Steps(SeparationMethodStage.TimeTable));
            }
        }

        [Fact]
        public void TimeGridControl_InputErrorDisablesAddAndIsReported()
        {
            using (var editor = new Editor().Page(6))
            {
                editor.Click("Add");
                // A value of 900 in column 3 is refused. The error disables Add and comes back
                // from the Ok check under "Time table:".
                string grid = editor.Ui("2,3 900");
                Assert.Contains("grid error:", grid);
                Assert.False(editor.Find<Button>("Add").Enabled);
                Assert.Contains(editor.Session.Validate(PageEventContext.PressedOk), f => f.StartsWith("Time table:"));
            }
        }
    }
}
