using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimerel.GCMS.Chromeleon.Driver.Example;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;
using Xunit;

namespace Brimerel.GCMS.Chromeleon.Driver.Tests
{
    /// <summary>Each job of part 032, through its example driver started as the Host starts it.</summary>
    public class JobTests
    {
        /// <summary>
        /// A new symbol table per test, since xUnit creates an instance per test.
        /// </summary>
        readonly Ddk ddk = new Ddk();

        public JobTests()
        {
            ExampleDriver driver = new ExampleDriver();
            driver.Init(ddk);
            // Connecting makes the instrument answer; compare the fresh, unconnected Ddk below.
            driver.Connect();
        }

        T Find<T>(string path) where T : Symbol => (T)ddk.Find(path);

        /// <summary>
        /// Name/value pairs; an odd count throws IndexOutOfRangeException, and a repeated name
        /// keeps the last value.
        /// </summary>
        static Dictionary<string, object> Args(params object[] nameValue)
        {
            var args = new Dictionary<string, object>();
            for (int i = 0; i < nameValue.Length; i += 2)
                args[(string)nameValue[i]] = nameValue[i + 1];
            return args;
        }

        int Program(params ProgramStep[] steps)
        {
            RunContext context = new RunContext { IsSample = true };
            foreach (ProgramStep step in steps)
                context.ProgramSteps.Add(step);
            // Run only after a preflight with no errors; the returned count is the number of
            // preflight errors.
            int errors = ddk.Preflight(context);
            if (errors == 0)
                ddk.Run(context, seconds => true);
            return errors;
        }

        bool Audited(string text) => ddk.AuditTrail.Any(l => l.Contains(text));

        [Fact]
        public void HostDriverCommandStartsTheExample()
        {
            StringWriter output = new StringWriter();
            int code = Host.DriverCommand.Execute(new[] { "Brimerel.GCMS.Example" },
                new StringReader("GCMS.Vacuum = On\nGCMS.StartRun Duration=2 Label=t1\nget GCMS.LastRun\nquit\n"), output);
            Assert.Equal(0, code);
            Assert.Contains("MS_TIC (channel of GCMS)", output.ToString());
            Assert.Contains("GCMS.LastRun = t1: 2 min, 100 scans", output.ToString());
        }

        [Fact]
        public void SymbolsComeFromTheAttributes()
        {
            DoubleProperty oven = Find<DoubleProperty>("GCMS.OvenTemperature");
            TypeDouble ovenType = (TypeDouble)oven.Type;
            // Compared as one array so a failure shows every field at once.
            Assert.Equal(new object[] { 30.0, 350.0, 1, "°C", AuditLevel.Message, true },
                new object[] { ovenType.Minimum, ovenType.Maximum, ovenType.Precision, ovenType.Unit, oven.AuditLevel, oven.Writeable });
            Assert.Equal("Set temperature of the column oven", oven.HelpText);
            Assert.Equal(1, Find<IntProperty>("GCMS.InjectionMode").Type.Parse("Splitless"));
            Assert.Equal(new[] { 1, 2, 5, 10, 20 }, ((TypeInt)Find<IntProperty>("GCMS.ScanRate").Type).LegalValues);
            Assert.Equal(1, Find<IntProperty>("GCMS.Vacuum").Type.Parse("On"));
            Assert.False(Find<IntProperty>("GCMS.Ready").Writeable);
            Assert.True(Find<DoubleProperty>("GCMS.Flow").RampSyntax);
            Assert.Equal("GCMS-EX1", Find<StringProperty>("GCMS.ModelNo").Value);
            Assert.Equal("Example GC-MS: oven, carrier flow, injector and mass spectrometer", Find<Device>("GCMS").HelpText);
        }

        [Fact]
        public void CommandsGetTheirParameters()
        {
            Command start = Find<Command>("GCMS.StartRun");
            Assert.Equal(new[] { "duration", "scans", "label" }, start.Parameters.Select(p => p.Name));
            Assert.Equal(new[] { true, false, false }, start.Parameters.Select(p => p.Required));
            Assert.Equal(new[] { 0.1, 120 }, new[] { ((TypeDouble)start.Parameters[0].Type).Minimum, ((TypeDouble)start.Parameters[0].Type).Maximum });
            Assert.NotNull(ddk.Find("GCMS.LoadTune"));
            Assert.Null(ddk.Find("GCMS.Tune"));
            // duration is required, so a call with only scans is refused.
            Assert.Throws<ArgumentException>(() => ddk.RunCommand(start, RunContext.Manual(), Args("scans", 5)));
        }

        [Fact]
        public void CommandsRunInPreflightAndRunWithTypedValues()
        {
            Command start = Find<Command>("GCMS.StartRun");
            // With vacuum off the instrument is not ready and preflight reports one error.
            Assert.Equal(1, Program(new CommandStep(0, start, Args("duration", 1.0))));
            Assert.True(Audited("not ready"));
            // Switching vacuum on makes Ready 1, so the same program then passes.
            ddk.SetManual(Find<Property>("GCMS.Vacuum"), 1);
            Assert.Equal(0, Program(new CommandStep(0, start, Args("duration", 1.5, "label", "s1"))));
            // scans was not given and comes out as 100.
            Assert.StartsWith("s1: 1.5 min, 100 scans", Find<StringProperty>("GCMS.LastRun").Value);
            Command tune = Find<Command>("GCMS.LoadTune");
            Assert.Equal(1, Program(new CommandStep(0, tune, Args("File", "a.txt"))));
            Assert.Null(Find<StringProperty>("GCMS.TuneFile").Value);
        }

        [Fact]
        public void BeforeTheInstrumentAnswers_ReadyIsUnknownAndStartRunIsRefused()
        {
            Ddk fresh = new Ddk();
            new ExampleDriver().Init(fresh);
            RunContext context = new RunContext { IsSample = true };
            context.ProgramSteps.Add(new CommandStep(0, (Command)fresh.Find("GCMS.StartRun"), Args("duration", 1.0)));
            Assert.Equal(1, fresh.Preflight(context));
            Assert.Contains(fresh.AuditTrail, l => l.Contains("not ready"));
        }

        [Fact]
        public void PropertyWritesAndRampsReachTheSendMethods()
        {
            Assert.True(ddk.SetManual(Find<Property>("GCMS.Vacuum"), 1));
            Assert.Equal(1, Find<IntProperty>("GCMS.Ready").Value);
            Assert.True(ddk.SetManual(Find<Property>("GCMS.Comment"), "note"));
            Assert.Equal("note", Find<StringProperty>("GCMS.Comment").Value);
            // 7 is not among the legal scan rates 1, 2, 5, 10, 20, so the write fails and the
            // value stays 10.
            Assert.False(ddk.SetManual(Find<Property>("GCMS.ScanRate"), 7));
            Assert.Equal(10, Find<IntProperty>("GCMS.ScanRate").Value);
            Property flow = Find<Property>("GCMS.Flow");
            // The ramp to 9 fails preflight; the ramp from 2 to 3 passes and leaves the flow at
            // its start value 2.0.
            Assert.Equal(1, Program(new RampStep(0, flow, 1.0, 9.0, 1)));
            Assert.Equal(0, Program(new RampStep(0, flow, 2.0, 3.0, 1)));
            Assert.True(Audited("Flow ramp 2 -> 3 ml/min over 1 min"));
            Assert.Equal(2.0, Find<DoubleProperty>("GCMS.Flow").Value);
        }

        [Fact]
        public void ValuesAreUpdatedAndRangesChanged()
        {
            ddk.SetManual(Find<Property>("GCMS.OvenTemperature"), 300.0);
            // Lowering the limit to 250 pulls 300 down to 250 and narrows the range to 30..250.
            ddk.RunCommand(Find<Command>("GCMS.SetColumnLimit"), RunContext.Manual(), Args("MaxTemperature", 250));
            Assert.Equal(250.0, Find<DoubleProperty>("GCMS.OvenTemperature").Value);
            Assert.False(ddk.SetManual(Find<Property>("GCMS.OvenTemperature"), 260.0));
            Assert.True(Audited("260 is out of range 30..250"));
        }

        [Fact]
        public void ChannelFollowsAcquisitionAndBroadcasts()
        {
            Channel tic = Find<Channel>("MS_TIC");
            Assert.Equal("GCMS", tic.Owner.Name);
            Assert.Equal("<GcMs Channel=\"MS_TIC\"/>", Find<Device>("GCMS").Attributes[(int)AttributeCategory.Xml3rdPartyData]);
            ddk.RunCommand((Command)tic.AcquisitionOnCommand, RunContext.Manual());
            Assert.Equal(60, tic.Data.Length);
            ddk.RunCommand((Command)tic.AcquisitionOffCommand, RunContext.Manual());
            Assert.True(Audited("baseline monitor ended"));
            Assert.False(tic.Acquiring);
            // Inside a program acquisition-off does not stop the run; it goes on until its data is
            // finished.
            Assert.Equal(0, Program(new CommandStep(0, tic.AcquisitionOnCommand), new CommandStep(0, tic.AcquisitionOffCommand)));
            Assert.True(Audited("the run goes on until its data is finished"));
            ddk.RunCommand((Command)tic.AcquisitionOnCommand, RunContext.Manual());
            // A STOP broadcast also ends acquisition.
            ddk.SendBroadcast(Broadcast.STOP);
            Assert.False(tic.Acquiring);
        }
    }
}
