using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using Brimerel.Chromeleon.Instruments.AutoConfiguration;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Exceptions;
using log4net;
using Xunit;

/// <summary>A plug-in the tests load by name; it reports the devices in Devices once started.</summary>
public class TestPlugIn : IAutoConfigurationPlugIn
{
    /// <summary>
    /// Shared with ServiceTests, which fills it under the same lock before the worker starts the
    /// plug-in.
    /// </summary>
    public static readonly List<NewHardwareEventArgs> Devices = new List<NewHardwareEventArgs>();
    public event EventHandler<NewHardwareEventArgs> OnNewHardwareConnected;
    public event EventHandler<HardwareMonitorStatusEventArgs> OnMonitorStatusUpdate;
    public string DriverID => "Test.Pump";
    public HardwareMonitorStatus Status { get; private set; }
    public IList<DriverInstanceInfo> Configured;
    /// <summary>
    /// When set, Stop changes Status but never raises the status event.
    /// </summary>
    public bool StopsLate;
    /// <summary>
    /// When set, these devices are reported instead of the shared list, so a test does not depend
    /// on it.
    /// </summary>
    public List<NewHardwareEventArgs> Own;

    public void Start()
    {
        Status = HardwareMonitorStatus.Running;
        // Running is reported before any device.
        OnMonitorStatusUpdate?.Invoke(this, new HardwareMonitorStatusEventArgs(Status));
        NewHardwareEventArgs[] devices;
        if (Own != null) devices = Own.ToArray();
        else lock (Devices) devices = Devices.ToArray();
        foreach (var d in devices) OnNewHardwareConnected?.Invoke(this, d);
    }

    public void Stop()
    {
        Status = HardwareMonitorStatus.Stopped;
        if (!StopsLate) OnMonitorStatusUpdate?.Invoke(this, new HardwareMonitorStatusEventArgs(Status));
    }

    public void UpdateListOfConfiguredDevices(IList<DriverInstanceInfo> configuredDevices) => Configured = configuredDevices;

    public DriverConfiguration SendFullConfiguration(string moduleID, string autoconfigurationID) =>
        new DriverConfiguration("Pump_" + moduleID, $"<Configuration><Driver ModuleID=\"{moduleID}\" AutoconfigID=\"{autoconfigurationID}\"/></Configuration>");
}

public class PlugInTests
{
    static readonly ILog Log = LogManager.GetLogger("tests");

    static XmlNode Item(string inner)
    {
        var doc = new XmlDocument();
        doc.LoadXml("<AutoConfigurationItem>" + inner + "</AutoConfigurationItem>");
        return doc.DocumentElement;
    }

    static string Dir => Path.GetDirectoryName(typeof(TestPlugIn).Assembly.Location);
    static string Dll => Path.GetFileName(typeof(TestPlugIn).Assembly.Location);

    [Fact]
    public void CreatorLoadsThePlugInNamedByTheEnumerationNode()
    {
        // The proxy exposes the plug-in's DriverID and wraps the plug-in instance itself.
        var proxy = new PluginCreator(Log).CreateInstance(Item($"<DriverPath>{Dir}</DriverPath><Name>{Dll}</Name><ItemClass>TestPlugIn</ItemClass>"));
        Assert.Equal("Test.Pump", proxy.DriverID);
        Assert.IsType<TestPlugIn>(((PluginProxy)proxy).Plugin);
    }

    [Fact]
    public void CreatorYieldsNullForAWrongClassAMissingFileOrNode()
    {
        var creator = new PluginCreator(Log);
        // Class names match case-sensitively: "TestPlugin" finds nothing.
        Assert.Null(creator.CreateInstance(Item($"<DriverPath>{Dir}</DriverPath><Name>{Dll}</Name><Class>TestPlugin</Class>")));
        // A class that does not implement the plug-in interface also yields null.
        Assert.Null(creator.CreateInstance(Item($"<DriverPath>{Dir}</DriverPath><Name>{Dll}</Name><Class>PlugInTests</Class>")));
        Assert.Null(creator.CreateInstance(Item($"<DriverPath>{Dir}</DriverPath><Name>Missing.dll</Name><Class>TestPlugIn</Class>")));
        // Without DriverPath there is nothing to load.
        Assert.Null(creator.CreateInstance(Item($"<Name>{Dll}</Name><Class>TestPlugIn</Class>")));
    }

    [Fact]
    public void RepositoryStartsStopsAndRelaysThroughTheProxy()
    {
        var plugin = new TestPlugIn { Own = new List<NewHardwareEventArgs> { new NewHardwareEventArgs("Test.Pump", "M1", "A", true, "Pump M1") } };
        var proxy = new PluginProxy(plugin);
        var repository = new PluginRepository(Log);
        object sender = null;
        repository.OnNewHardwareConnected += (s, e) => sender = s;
        repository.Add(proxy);
        // Adding the same proxy twice keeps a single entry.
        repository.Add(proxy);
        Assert.Single(repository.Plugins);
        Assert.True(repository.StartAsync(CancellationToken.None).Wait(5000));
        // Events are relayed with the proxy, not the plug-in, as sender.
        Assert.Same(proxy, sender);
        Assert.Equal(HardwareMonitorStatus.Running, proxy.NotifiedStatus);
        var devices = new List<DriverInstanceInfo>();
        repository.UpdateListOfConfiguredDevices(devices);
        Assert.Same(devices, plugin.Configured);
        Assert.True(repository.StopAsync(CancellationToken.None).Wait(5000));
        Assert.Equal(HardwareMonitorStatus.Stopped, proxy.NotifiedStatus);
    }

    [Fact]
    public void StopWaitsForTheReportedStatusUntilCancelled()
    {
        var repository = new PluginRepository(Log);
        repository.Add(new PluginProxy(new TestPlugIn { StopsLate = true, Own = new List<NewHardwareEventArgs>() }));
        repository.StartAsync(CancellationToken.None).Wait(5000);
        var cts = new CancellationTokenSource();
        var stop = repository.StopAsync(cts.Token);
        // Stop stays pending while the plug-in never reports Stopped. Only cancellation ends it.
        Assert.False(stop.Wait(300));
        cts.Cancel();
        Assert.True(stop.Wait(5000));
    }

    [Fact]
    public void ErrorTextsJoinInnerMessages()
    {
        var ex = new HardwareMonitoringException("outer", new InvalidOperationException("middle\r\nline", new Exception("inner")));
        Assert.Equal("outer\r\nmiddle\r\nline\r\ninner", ex.AllMessages);
        Assert.Equal("outer<<>>middle<<>>line<<>>inner", HardwareMonitoringException.AllErrorMessagesInOneLine(ex));
        // A period and newline follow the outer message; the blank line before the details is
        // collapsed before comparing.
        Assert.Equal("outer.\nmiddle\r\nline\r\ninner", ex.MessageAndDetails.Replace("\r\n\r\n", "\r\n"));
        // A lone exception gets no period and no details.
        Assert.Equal("alone", HardwareMonitoringException.MessageWithDetails(new Exception("alone")));
        Assert.Throws<ArgumentNullException>(() => HardwareMonitoringException.AllErrorMessages(null));
    }
}
