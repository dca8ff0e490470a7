using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;
using Xunit;

namespace GalleVan.LC200Series.CYNERIA.Tests
{
    public class DriverTests
    {
        /// <summary>
        /// A null position leaves the "Position" key out instead of storing null; Program relies on
        /// this for inject steps.
        /// </summary>
        static Dictionary<string, object> Args(int? position, double volume)
        {
            Dictionary<string, object> args = new Dictionary<string, object> { { "Volume", volume } };
            if (position != null) args["Position"] = position.Value;
            return args;
        }

        [Fact]
        public void ConfigurationQueryListsThePorts()
        {
            // The configuration queries are answered without connecting.
            using (Session s = new Session(connect: false))
            {
                string reply;
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, "ListComPorts#", out reply);
                // The reply is the port names joined with '#', e.g. "COM1#COM3", or "" when there
                // are none.
                Assert.Equal(string.Join("#", System.IO.Ports.SerialPort.GetPortNames()), reply);
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, "ListTrays", out reply);
                // An unknown query yields an empty reply.
                Assert.Equal("", reply);
            }
        }

        [Fact]
        public void ConfigurationSetsSyringeAndLoop()
        {
            // String.Replace changes every occurrence, so this only reaches the syringe and loop
            // sizes while ">250<" and ">100<" appear nowhere else in the default configuration.
            string xml = Session.DefaultConfiguration.Replace(">250<", ">500<").Replace(">100<", ">20<");
            using (Session s = new Session(xml, connect: false))
            {
                Assert.Equal(500, s.Int("Sampler.SyringeVolume"));
                Assert.Equal(20, s.Int("Sampler.LoopVolume"));
                // The Volume maximum follows the loop size (20 here).
                Assert.Equal(20, ((TypeDouble)s["Sampler.Volume"].Type).Maximum);
            }
            // Dropping the LoopSize lines makes init report a changed size and create no devices.
            string noLoop = string.Join("\n", Session.DefaultConfiguration.Split('\n').Where(l => !l.Contains("LoopSize") && !l.Contains(">100<")));
            using (Session s = new Session(noLoop, connect: false))
            {
                Assert.True(s.Audited("[Error] Driver: Syringe or loop size has changed."));
                Assert.Empty(s.Ddk.Devices);
            }
        }

        [Fact]
        public void ConnectWithoutALoopSizeAsksToBeDisconnected()
        {
            string noLoop = string.Join("\n", Session.DefaultConfiguration.Split('\n').Where(l => !l.Contains("LoopSize") && !l.Contains(">100<")));
            using (Session s = new Session(noLoop, connect: false))
            {
                s.Driver.Connect();
                Assert.True(s.Ddk.DisconnectRequested);
            }
        }

        [Fact]
        public void DevicePropertiesAreCheckedAndKept()
        {
            using (Session s = new Session())
            {
                Assert.Equal(1, s.Int("Sampler.Ready"));
                Assert.Equal(1, s.Int("Sampler.Tray"));
                s.Set("Sampler.AirGap", "5");
                s.Set("Sampler.WashVolume", "300");
                s.Set("Sampler.R1_Position", "12");
                s.Set("Sampler.SampleHeight", "40");
                s.Set("Sampler.InjectDelay", "0.5");
                Assert.Equal(new int?[] { 5, 300, 12, 40 }, new[] { "AirGap", "WashVolume", "R1_Position", "SampleHeight" }.Select(n => s.Int("Sampler." + n)));
                Assert.Equal(0.5, s.Double("Sampler.InjectDelay"));
                // Values outside the allowed ranges throw and keep the previous value, which the
                // check that AirGap is still 5 confirms.
                Assert.Throws<ArgumentOutOfRangeException>(() => s.Set("Sampler.AirGap", "0"));
                Assert.Throws<ArgumentOutOfRangeException>(() => s.Set("Sampler.WashVolume", "50"));
                Assert.Equal(5, s.Int("Sampler.AirGap"));
            }
        }

        [Fact]
        public void DemoInjectIsConfirmedAndWashRunsBetweenInjections()
        {
            using (Session s = new Session())
            {
                // With nothing running, AbortError is only audited as a service message.
                s.Ddk.SendBroadcast(Broadcast.AbortError);
                Assert.True(s.Audited("[Service] Sampler: CYNERIA received AbortError"));
                s.Ddk.RunCommand((Command)s.Ddk.Find("Sampler.Wash"), RunContext.Manual());
                Assert.False(s.Audited("[Error]"));
                s.Ddk.RunCommand(s.Inject, RunContext.Manual(), Args(7, 20));
                Assert.True(s.Audited("[Message] Sampler: Injection to {0} is done"));
                Assert.True(s.Audited("Controller: Broadcast INJECTRESPONSE"));
                Assert.Equal(7, s.Int("Sampler.Position"));
                Assert.Equal(20, s.Double("Sampler.Volume"));
            }
        }

        [Fact]
        public void RunningInjectRefusesWashAndDisconnectAndIsAborted()
        {
            using (Session s = new Session())
            {
                // Invoke blocks until the inject ends, so it runs on its own thread; WaitFor lets
                // it reach "Injecting to" before the refusals are tried.
                Thread inject = new Thread(() => s.Inject.Invoke(RunContext.Manual(), Args(3, 10)));
                inject.Start();
                Assert.True(Session.WaitFor(() => s.Audited("Injecting to")));
                s.Ddk.RunCommand((Command)s.Ddk.Find("Sampler.Wash"), RunContext.Manual());
                Assert.True(s.Audited("[Error] Sampler: Needle Level"));
                // Disconnect is refused while the inject runs, and allowed again once it has been
                // aborted.
                Assert.False(s.Ddk.PreflightDisconnect());
                Assert.True(s.Audited("[Error] Sampler: PEAS Identify Timeout"));
                s.Ddk.SendBroadcast(Broadcast.InjectCancelled);
                // The 15 s join covers the 8 s demo inject.
                Assert.True(inject.Join(15000));
                Assert.True(s.Audited("Injection to {0} was aborted"));
                Assert.False(s.Audited("Inject response"));
                Assert.True(s.Ddk.PreflightDisconnect());
            }
        }

        /// <summary>
        /// Each setting is "Name=Value", parsed by the property's type and assigned at time 0. The
        /// inject carries no position and runs at injectAt.
        /// </summary>
        static RunContext Program(Session s, double injectAt, double volume, params string[] settings)
        {
            RunContext context = new RunContext { IsReadyCheck = true, IsSample = true };
            foreach (string setting in settings)
            {
                string[] nv = setting.Split('=');
                Property property = s["Sampler." + nv[0]];
                context.ProgramSteps.Add(new PropertyAssignmentStep(0, property, property.Type.Parse(nv[1])));
            }
            context.ProgramSteps.Add(new CommandStep(injectAt, s.Inject, Args(null, volume)));
            return context;
        }

        [Fact]
        public void PreflightChecksTheLoopPerProgramAndSample()
        {
            using (Session s = new Session())
            {
                // Partial loop: air gap + excess + volume must fit the 100 µl loop.
                RunContext partial = Program(s, 0, 80, "InjectMode=0", "AirGap=10", "ExcessVolume=20");
                // Two errors are expected: the program's own 10 + 20 + 80 = 110 µl over the 100 µl
                // loop, and sample 1. The blank sample 2 raises none.
                partial.Samples.Add(new SamplePreflight(1, SampleType.Unknown, 50, partial));
                partial.Samples.Add(new SamplePreflight(2, SampleType.Blank, 90, partial));
                Assert.Equal(2, s.Ddk.Preflight(partial));
                Assert.True(s.Audited("[Error] Sampler: Loop Limit"));
                Assert.True(s.Audited("[Error] Sampler: Loop Limit for SMPNo 1"));
                Assert.False(s.Audited("SMPNo 2"));

                // 10 + 20 + 60 = 90 µl fits the loop, and sample 1 at 99 passes too.
                RunContext fits = Program(s, 0, 60, "InjectMode=0", "AirGap=10", "ExcessVolume=20");
                fits.Samples.Add(new SamplePreflight(1, SampleType.Unknown, 99, fits));
                Assert.Equal(0, s.Ddk.Preflight(fits));

                // Full loop: the volume must be the loop size.
                Assert.Equal(1, s.Ddk.Preflight(Program(s, 0, 50, "InjectMode=1")));
                Assert.True(s.Audited("[Error] Sampler: Volume does not match destination"));
                Assert.Equal(0, s.Ddk.Preflight(Program(s, 0, 100, "InjectMode=1")));
            }
        }

        [Fact]
        public void PreflightWantsTheInjectAtTimeZero()
        {
            using (Session s = new Session())
            {
                // An inject at 1.5 instead of 0 is one preflight error.
                Assert.Equal(1, s.Ddk.Preflight(Program(s, 1.5, 10)));
                Assert.True(s.Audited("[Abort] Sampler: Injection to {0} will not begin"));
            }
        }
    }
}
