using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimerel.Chromeleon.Instruments.AutoConfiguration;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.RTK_Communication;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.WCF;
using log4net;
using Mivotor.Chromeleon.Instruments.Server.Bridge;
using RealTimeKernelStandIn;
using Xunit;

/// <summary>The worker, the dispatcher and the stand-in kernel over the loopback pipe; one at a time.</summary>
public class ServiceTests
{
    /// <summary>
    /// Binding port 0 picks a free loopback port. It is released at once and handed to the kernel
    /// and the worker through the environment.
    /// </summary>
    static ServiceTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Environment.SetEnvironmentVariable("CM_INSTRUMENT_SERVER_PORT", ((IPEndPoint)probe.LocalEndpoint).Port.ToString());
        probe.Stop();
        string dir = Path.GetDirectoryName(typeof(TestPlugIn).Assembly.Location);
        string dll = Path.GetFileName(typeof(TestPlugIn).Assembly.Location);
        string file = Path.Combine(dir, "test-enumeration.xml");
        // Two plug-in items, one marked DeveloperOnly, plus a DriverItem whose XML reappears
        // inside the AddDriver configuration. The environment is process-wide, so these tests run
        // one at a time.
        File.WriteAllText(file, $@"<Installed>
  <AutoConfigurationItem><DriverPath>{dir}</DriverPath><Name>{dll}</Name><Class>TestPlugIn</Class></AutoConfigurationItem>
  <AutoConfigurationItem DeveloperOnly=""true""><DriverPath>{dir}</DriverPath><Name>{dll}</Name><Class>TestPlugIn</Class></AutoConfigurationItem>
  <DriverItem><DriverID>Test.Pump</DriverID><Name>TestPump.dll</Name></DriverItem>
</Installed>");
        Environment.SetEnvironmentVariable("CM_DDK_ENUMERATION", file);
    }

    static readonly ILog Log = LogManager.GetLogger("tests");

    /// <summary>
    /// Polls every 50 ms. It returns false once ms have passed without the condition holding.
    /// </summary>
    static bool WaitFor(Func<bool> condition, int ms = 15000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(ms);
        while (!condition()) { if (DateTime.UtcNow > end) return false; Thread.Sleep(50); }
        return true;
    }

    static RealTimeKernel RunWorker(bool icmBusy, int failFirstAdd, Func<RealTimeKernel, bool> done, params NewHardwareEventArgs[] devices)
    {
        // The kernel starts with one instance, M1 with id SYS-A in HPLC1. FailNextAddWith sets the
        // error returned for the first AddDriver.
        var kernel = new RealTimeKernel(new[] { "HPLC1|Test.Pump|M1|SYS-A" }, TextWriter.Null) { FailNextAddWith = failFirstAdd, IcmBusy = icmBusy };
        var stopKernel = new CancellationTokenSource();
        Task kernelTask = Task.Run(() => kernel.Run(stopKernel.Token));
        lock (TestPlugIn.Devices) { TestPlugIn.Devices.Clear(); TestPlugIn.Devices.AddRange(devices); }
        try
        {
            using (var worker = new HardwareMonitoringServiceWorker())
            {
                worker.StartUp(false);
                Assert.True(WaitFor(() => done(kernel)));
                worker.Stop();
            }
        }
        finally
        {
            // Runs even when the wait fails. Wait(3000) bounds how long teardown can hang on the
            // kernel.
            stopKernel.Cancel();
            kernelTask.Wait(3000);
        }
        return kernel;
    }

    static List<InstrumentServerMessage> Received(RealTimeKernel kernel, string type)
    {
        // The kernel appends from its own thread; an empty type selects every message.
        lock (kernel.Received) return kernel.Received.Where(m => type == "" || m.Type == type).ToList();
    }

    [Fact]
    public void WorkerAddsReportedHardwareThroughTheKernel()
    {
        // Three instances are the preset one plus two adds, because the already configured M1 is
        // skipped. The wait also requires exclusive access to be released after the last add.
        var kernel = RunWorker(false, 0, k => k.DriverInstances.Count == 3 && Received(k, "").Last().Type == "ReleaseExclusiveAccess",
            new NewHardwareEventArgs("Test.Pump", "M1", "SYS-A", true, "Pump M1"),
            new NewHardwareEventArgs("Test.Pump", "M2", "SYS-A", true, "Pump M2"),
            new NewHardwareEventArgs("Test.Pump", "M3", "SYS-B", true, "Pump M3"));
        var adds = Received(kernel, "AddDriver");
        Assert.Equal(2, adds.Count);
        // M2 shares SYS-A with HPLC1 and goes there. M3 gets an empty instrument, which the kernel
        // names Instrument1.
        Assert.Equal("HPLC1", adds[0].Instrument);
        Assert.Equal("0", adds[0].ParameterValue("ReconfigurationID"));
        // The plug-in's configuration gains the enumeration's DriverItem and the configured and
        // timebase attributes.
        Assert.Equal("<Configuration><DriverItem><DriverID>Test.Pump</DriverID><Name>TestPump.dll</Name></DriverItem><Driver ModuleID=\"M2\" AutoconfigID=\"SYS-A\" configured=\"1\" timebase=\"0\" /></Configuration>",
            adds[0].ParameterValue("Configuration"));
        Assert.Equal("", adds[1].Instrument);
        Assert.Equal("Instrument1", kernel.DriverInstances[2].Instrument);
        Assert.NotEmpty(Received(kernel, "RequestExclusiveAccess"));
    }

    [Fact]
    public void RefusedAddDriverWithErrorOneIsTriedAgain()
    {
        // Error 1 on the first AddDriver makes the worker send it again, and the second one adds
        // M2.
        var kernel = RunWorker(false, 1, k => k.DriverInstances.Count == 2 && Received(k, "").Last().Type == "ReleaseExclusiveAccess", new NewHardwareEventArgs("Test.Pump", "M2", "SYS-A", true, "Pump M2"));
        Assert.Equal(2, Received(kernel, "AddDriver").Count);
        Assert.Equal("M2", kernel.DriverInstances[1].ModuleID);
    }

    [Fact]
    public void WhileTheConfigurationProgramHoldsAccessNothingIsAddedAndStopStillEnds()
    {
        // While access is held elsewhere, exclusive access is requested exactly once, nothing is
        // added, and Stop still returns.
        var kernel = RunWorker(true, 0, k => Received(k, "RequestExclusiveAccess").Count == 1, new NewHardwareEventArgs("Test.Pump", "M2", "SYS-A", true, "Pump M2"));
        Assert.Empty(Received(kernel, "AddDriver"));
        Assert.Single(kernel.DriverInstances);
    }

    [Fact]
    public void DispatcherCollectsDriverInstancesAndSurvivesBadMessages()
    {
        using (var dispatcher = new HardwareMonitoringDispatcher(new PluginRepository(Log), Log))
        {
            var lists = new List<IList<DriverInstanceInfo>>();
            dispatcher.UpdatedConfiguredDevices += (s, e) => lists.Add(e.ConfiguredDevices);
            Assert.True(dispatcher.CreatePipe());
            var kernelSide = new InstrumentServerPipe("HardwareMonitoring", true);
            kernelSide.Connect();
            var next = new InstrumentServerMessage("NextDriverInstanceInfo");
            next.SetParameter("DriverID", "Det"); next.SetParameter("ModuleID", "D1");
            next.SetParameter("AutoconfigIDs", "A\nB"); next.SetParameter("InstrumentNames", "HPLC1\nHPLC2"); next.SetParameter("FullyInitialized", "1");
            var last = new InstrumentServerMessage("LastDriverInstanceInfo");
            last.SetParameter("DriverID", "Pump"); last.SetParameter("ModuleID", "P1");
            last.SetParameter("AutoconfigIDs", ""); last.SetParameter("InstrumentNames", "GC1"); last.SetParameter("FullyInitialized", "0");
            // An unknown message type is ignored, and the connection survives it.
            kernelSide.Send(new InstrumentServerMessage("Bogus"));
            kernelSide.Send(next);
            kernelSide.Send(last);
            kernelSide.Send(new InstrumentServerMessage("NoDriverInstanceInfo"));
            // Nothing is handled unless DispatchMessages is called, hence the call inside the
            // poll. A Last message completes one list; NoDriverInstanceInfo gives an empty one.
            Assert.True(WaitFor(() => { dispatcher.DispatchMessages(); return lists.Count == 2; }, 5000));
            Assert.True(dispatcher.IsRTKConnected);
            // Newline-separated names and ids become arrays. An empty id list becomes one empty
            // string, and FullyInitialized "0" means not initialized.
            Assert.Equal(new[] { "HPLC1", "HPLC2" }, lists[0][0].InstrumentNames);
            Assert.Equal(new[] { "A", "B" }, lists[0][0].AutoconfigIDs);
            Assert.Equal(new[] { "" }, lists[0][1].AutoconfigIDs);
            Assert.False(lists[0][1].IsInitialized);
            Assert.Empty(lists[1]);

            kernelSide.Close();
            // After the kernel side closes, the dispatcher reports the disconnect and accepts a
            // new connection on the same pipe name.
            Assert.True(WaitFor(() => { dispatcher.DispatchMessages(); return !dispatcher.IsRTKConnected; }, 5000));
            kernelSide = new InstrumentServerPipe("HardwareMonitoring", true);
            kernelSide.Connect();
            dispatcher.RequestExclusiveAccess();
            InstrumentServerMessage sent = null;
            Assert.True(WaitFor(() => { dispatcher.DispatchMessages(); return (sent = kernelSide.Receive()) != null; }, 5000));
            Assert.Equal("RequestExclusiveAccess", sent.Type);
            kernelSide.Close();
        }
    }

    class Tray : IWcfHardwareMonitoringEvents
    {
        public List<string> Notices = new List<string>();
        public bool FailNext;
        public void OnDriverInstanceConfigured(string title, string message, ToolTipIcon icon, NotifyIconClickAction action)
        {
            // Fails once to act as a broken callback channel.
            if (FailNext) { FailNext = false; throw new CommunicationFailure(); }
            Notices.Add($"{icon} {message} {action}");
        }
    }

    class CommunicationFailure : Exception { }

    [Fact]
    public void TrayNoticesWaitForASubscriberAndAFailedOneIsDropped()
    {
        var service = new WcfHardwareMonitoring(Log);
        service.NewdriverInstanceConfigured("New", "one", ToolTipIcon.Info, NotifyIconClickAction.LaunchConfiguration);
        service.NewdriverInstanceConfigured("New", "two", ToolTipIcon.Error, NotifyIconClickAction.Close);
        var tray = new Tray { FailNext = true };
        // The private subscriber is set by reflection because no client subscribes here.
        var subscriber = typeof(WcfHardwareMonitoring).GetField("_subscriber", BindingFlags.NonPublic | BindingFlags.Instance);
        subscriber.SetValue(service, tray);
        service.CheckMessageToBeSend();
        // The failing subscriber consumed "one", which is lost.
        Assert.Empty(tray.Notices);
        service.CheckMessageToBeSend();
        Assert.Empty(tray.Notices); // the failed subscriber is dropped: "two" waits for the next subscription
        subscriber.SetValue(service, tray);
        service.CheckMessageToBeSend();
        Assert.Equal(new[] { "Error two Close" }, tray.Notices);

        using (var client = new WcfHardwareMonitoringClient())
        {
            var seen = new List<string>();
            client.DriverConfiguredEvent += (s, e) => seen.Add(e.Title + ": " + e.Message);
            client.Connect();
            Assert.False(client.IsConnected); // the duplex named-pipe client channel is missing under Mono
            // Calling the callback directly raises DriverConfiguredEvent with title and message
            // even without a connection.
            client.OnDriverInstanceConfigured("New", "three", ToolTipIcon.Info, NotifyIconClickAction.Close);
            Assert.Equal(new[] { "New: three" }, seen);
        }
    }
}
