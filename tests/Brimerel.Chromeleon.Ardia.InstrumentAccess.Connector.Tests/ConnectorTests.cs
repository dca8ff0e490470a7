using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using ArdiaConnectorExample;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;
using Mivotor.Chromeleon.Instruments.Client;
using Xunit;

public class ConnectorTests
{
    private static readonly string Symbols = FindSymbols(Path.GetDirectoryName(new Uri(typeof(ConnectorTests).Assembly.CodeBase).LocalPath));

    private static string FindSymbols(string folder)
    {
        string file = Path.Combine(folder, "031_BrimerelChromeleonArdiaInstrumen", "example", "LC1.symbols");
        return File.Exists(file) ? file : FindSymbols(Path.GetDirectoryName(folder));
    }

    private static (SimulatedDataSystem System, ICmInstrument Lc1) Connected()
    {
        var system = new SimulatedDataSystem(Symbols);
        system.LC1.ConnectDelay = 10;
        var lc1 = SimulatedDataSystem.Wrap(system.LC1);
        lc1.Connect();
        lc1.EnsureInstrumentIsConnected();
        return (system, lc1);
    }

    [Fact]
    public void ConnectingIsRefusedByTheLicenceCheck()
    {
        Assert.Null(new ChromeleonAccess(Path.GetTempPath()).ChromeleonImplementation);
        var type = typeof(ChromeleonAccess).Assembly.GetType("Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations.ChromeleonAccessImplementation");
        var e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type, true));
        Assert.IsType<LicenseException>(e.InnerException);
    }

    [Fact]
    public void AssembliesInTheBinFolderStillLoadWhenAnotherAccessIsDisposed()
    {
        string name = "ResolverProbe" + Guid.NewGuid().ToString("N"), dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), name)).FullName;
        var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
        builder.DefineDynamicModule(name, name + ".dll");
        builder.Save(name + ".dll");
        typeof(ChromeleonAccess).GetProperty(nameof(ChromeleonAccess.ChromeleonBinPath)).SetValue(null, dir);
        new ChromeleonAccess(dir).Dispose();
        using (new ChromeleonAccess(dir))
        {
            new ChromeleonAccess(dir).Dispose();
            Assert.Equal(name, Assembly.Load(name).GetName().Name);
        }
        typeof(ChromeleonAccess).GetProperty(nameof(ChromeleonAccess.ChromeleonBinPath)).SetValue(null, null);
    }

    [Fact]
    public void ConnectionIsRestoredAfterItBreaks()
    {
        var (system, lc1) = Connected();
        Assert.True(lc1.Connected);
        system.LC1.BreakConnection();
        Assert.True(lc1.ConnectionFailed);
        lc1.EnsureInstrumentIsConnected();
        Assert.True(lc1.Connected);
        Assert.Equal(2, system.LC1.ConnectAttempts);
        lc1.Disconnect();
        Assert.True(lc1.Disconnected);
        lc1.EnsureInstrumentIsConnected();
        var started = new List<Uri>();
        lc1.OnInjectionStarted += (s, e) => started.Add(e.InjectionUrl);
        var watched = new List<string>();
        lc1.AddSymbolValueWatcher(new Watcher(r => watched.Add(r("UV.Wavelength"))));
        system.LC1.StartInjection(system.Blank.Url);
        system.LC1.SetOnlineValue("UV.Wavelength", "280");
        Assert.Equal((system.Blank.Url, "280"), (started.Single(), watched.Single()));
        Assert.IsType<ArgumentNullException>(Assert.Throws<TargetInvocationException>(() => SimulatedDataSystem.Wrap(null)).InnerException);
    }

    [Fact]
    public void SymbolValuesAreReadConvertedAndFollowed()
    {
        var (system, lc1) = Connected();
        Assert.Equal(("Idle", null, "/data/cm/LC1"), (lc1.SequenceStatus, lc1.SequenceName, lc1.GetHomeDirectoryPath()));
        Assert.True(lc1.SymbolTable.TryGetOnlineSymbolValue("Pump.Pressure", "Psi", out string psi));
        Assert.Equal("1747.7", psi);
        Assert.True(lc1.SymbolTable.TryGetOnlineSymbolValue("Pump.Pressure", "Kelvin", out string unconverted));
        Assert.Equal("120.5", unconverted);
        Assert.False(lc1.SymbolTable.TryGetOnlineSymbolValue("Pump.Nothing", null, out string missing));
        Assert.Null(missing);

        var changes = new List<string>();
        var symbol = lc1.SymbolTable.FindSymbol("UV.Wavelength");
        EventHandler<OnlineValueChangedEventArgs> handler = (s, e) => changes.Add(e.OnlineValue);
        symbol.OnlineValueChanged += handler;
        var watched = new List<string>();
        lc1.AddSymbolValueWatcher(new Watcher(r => watched.Add(r("Pump.Flow"))));
        system.LC1.SetOnlineValue("UV.Wavelength", "280");
        symbol.OnlineValueChanged -= handler;
        system.LC1.SetOnlineValue("UV.Wavelength", "300");
        Assert.Equal(new[] { "280" }, changes);
        Assert.Equal(new[] { "1.000", "1.000" }, watched);
        Assert.Equal("UV.Lamp.Hours", lc1.ResolveSymbolPath("$(D).Lamp.Hours", new Dictionary<string, string> { ["D"] = "UV" }));
        Assert.Null(lc1.ResolveSymbolPath("$(D).Lamp.Hours", new Dictionary<string, string>()));
    }

    [Fact]
    public void DevicesAreFoundByXPathAndPath()
    {
        var (_, lc1) = Connected();
        Assert.Equal(new[] { "Pump", "UV", "MS" }, lc1.GetAllRootModules().Select(d => d.Name));
        Assert.Null(lc1.FindDevice(" "));
        var lamp = lc1.FindDevice("//Device[@Name='Lamp']");
        Assert.Equal(("UV.Lamp", "UV"), (lamp.Path, lamp.GetRootDevice().Name));
        Assert.Equal("UV", lamp.FindDevice("Device[@Name='UV']").Path);
        Assert.Null(lamp.FindDevice("Device[@Name='Pump']"));
        var uv = lc1.FindDevice("//Device[@Name='UV']");
        Assert.Equal("UV", uv.GetSubDevice("Nothing.Lamp").Path);
        Assert.Equal("Example", uv.GetAttribute("Vendor"));
        Assert.True(lamp.TryGetOnlineSymbolValue("UV.Lamp.Hours", out string hours));
        Assert.Equal("1234", hours);
    }

    [Fact]
    public void QueuedSequencesAndInjectionsComeFromTheItemCache()
    {
        var (system, lc1) = Connected();
        system.LC1.Enqueue(new Uri("cmdata://local/Deleted"));
        Assert.Equal(new[] { system.Stability.Name, system.Calibration.Name }, lc1.GetQueuedSequences().Select(s => s.Name));
        var injections = lc1.GetAllInjections(system.Stability.Url);
        Assert.Equal(3, injections.Count);
        var blank = injections[0];
        Assert.Equal(("RA1", 5.0, "Blank", "TotalSuccess", 12.5), (blank.Position, blank.Volume.Value, blank.Type, blank.Status, blank.MethodRunTime.Value));
        Assert.Equal(TimeSpan.FromMinutes(13), blank.EndTime - blank.StartTime);
        Assert.Null(injections[2].StartTime);
        Assert.Empty(lc1.GetAllInjections(new Uri("cmdata://local/Nothing")));
        var signals = blank.GetSignalInfo();
        Assert.Equal(new[] { "TIC", "UV_VIS_1", "Pressure" }, signals.Select(s => s.Name));
        Assert.Equal((true, -5.0, 3000.0), (signals[1].IsDefault, signals[1].YAxisMin, signals[1].YAxisMax));
        Assert.True(signals[2].IsDiagnostics);
    }

    [Fact]
    public void MonitoringDeliversNewPointsWhileAnInjectionRuns()
    {
        var (system, lc1) = Connected();
        lc1.GetInstrumentMonitor().Dispose(); // no sequence runs yet
        system.LC1.SetOnlineValue("System.Injection.Sequence", system.Stability.Name);
        var monitor = lc1.GetInstrumentMonitor();
        var points = new List<double>();
        var statuses = new List<string>();
        monitor.NewDataPoints += (s, e) => { lock (points) points.AddRange(e.DataPoints.Select(p => p.X)); };
        monitor.SequenceStatusChanged += (s, e) => statuses.Add(e.NewStatus);
        DateTimeOffset? started = null, ended = null;
        lc1.OnInjectionStarted += (s, e) => started = e.StartTime;
        lc1.OnInjectionEnded += (s, e) => ended = e.EndTime;
        var signal = (Signal)system.LC1.Signals.Single();
        signal.Append(0.1, 1);
        signal.Append(0.1, 2);
        system.LC1.StartInjection(system.Blank.Url);
        Thread.Sleep(1700);
        signal.Append(0.05, 3);
        signal.Append(0.2, 4);
        Thread.Sleep(2000);
        system.LC1.EndInjection(system.Standard.Url);
        monitor.Dispose();
        Assert.Equal(new[] { 0.1, 0.2 }, points);
        Assert.Equal(new[] { "Idle" }, statuses);
        Assert.Equal(new DateTimeOffset(2026, 12, 1, 9, 0, 0, TimeSpan.Zero), started);
        Assert.True(ended > DateTimeOffset.UtcNow.AddMinutes(-1), "no end message in the audit trail: the current time");
    }

    [Fact]
    public void InstrumentLogChangesCarryOnlyNewEntries()
    {
        var (system, lc1) = Connected();
        system.LC1.Log("before anyone listened");
        var batches = new List<string[]>();
        lc1.InstrumentLogChanged += (s, e) => batches.Add(e.InstrumentLogItems.Select(i => i.Message).ToArray());
        system.LC1.Log("Pump started", "Pump");
        system.LC1.Log("Lamp ignited", "UV");
        Assert.Equal(new[] { "Pump started", "before anyone listened" }, batches[0]);
        Assert.Equal(new[] { "Lamp ignited" }, batches[1]);
    }

    private class Watcher : ICmSymbolValueWatcher
    {
        private readonly Action<Func<string, string>> m_Update;

        public Watcher(Action<Func<string, string>> update) => m_Update = update;

        public void UpdateValues(Func<string, string> valueRetriever) => m_Update(valueRetriever);
    }
}
