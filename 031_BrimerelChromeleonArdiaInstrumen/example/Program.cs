namespace ArdiaConnectorExample
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector;
    using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;
    using Mivotor.Chromeleon.Discovery.Client;
    using Mivotor.Chromeleon.Instruments.Client;
    using Mivotor.Common.Utilities;

    /// <summary>
    /// Runs the instrument access connector against the simulated data system.
    /// Usage: ArdiaConnectorExample [symbols-file] [--give-up]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var appender = new log4net.Appender.ConsoleAppender { Layout = new log4net.Layout.PatternLayout("  [log %level] %message%newline"), Threshold = log4net.Core.Level.Warn };
            appender.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(appender);
            string bin = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            string symbols = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Path.Combine(bin, "symbols", "LC1.symbols");

            Console.WriteLine("connect:");
            var access = new ChromeleonAccess(bin);
            Console.WriteLine("  ChromeleonAccess: " + (access.ChromeleonImplementation == null ? "no implementation (the data system's services were not found)" : "implementation created"));
            var system = new SimulatedDataSystem(symbols);
            try
            {
                Activator.CreateInstance(typeof(ChromeleonAccess).Assembly.GetType("Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations.ChromeleonAccessImplementation"), true);
                Console.WriteLine("  access implementation created");
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"  access implementation: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }

            Console.WriteLine("local instruments (the access implementation's list stays behind the licence check):");
            foreach (var i in DiscoveryAccess.Instance.Instruments)
                Console.WriteLine($"  {i.Name} {i.ApplicationUri} local={UriHelper.IsHostLocal(i.ApplicationUri)}");
            var lc1 = SimulatedDataSystem.Wrap(system.LC1);
            var instrument = system.LC1;

            Console.WriteLine("connection:");
            lc1.InstrumentLogChanged += (s, e) => Console.WriteLine("  InstrumentLogChanged: " + string.Join(" | ", e.InstrumentLogItems.Select(l => $"{l.Device}: {l.Message} ({l.ItemType})")));
            lc1.Connect();
            Console.WriteLine($"  after Connect: connecting={lc1.Connecting} connected={lc1.Connected}");
            lc1.EnsureInstrumentIsConnected();
            Console.WriteLine($"  after EnsureInstrumentIsConnected: connected={lc1.Connected} status={lc1.Status}");
            instrument.BreakConnection();
            Console.WriteLine($"  connection broken: failed={lc1.ConnectionFailed}");
            var watch = Stopwatch.StartNew();
            lc1.EnsureInstrumentIsConnected();
            Console.WriteLine($"  EnsureInstrumentIsConnected: connected={lc1.Connected} after {watch.Elapsed.TotalSeconds:F1} s, {instrument.ConnectAttempts} connection attempts");
            if (args.Contains("--give-up"))
            {
                instrument.Deliverable = ConnectionDemands.Symbols;
                lc1.Disconnect();
                watch.Restart();
                lc1.EnsureInstrumentIsConnected();
                Console.WriteLine($"  connection that never completes: given up after {watch.Elapsed.TotalSeconds:F0} s, disconnected={lc1.Disconnected}, {instrument.ConnectAttempts} attempts");
                instrument.Deliverable = ConnectionDemands.All;
                lc1.EnsureInstrumentIsConnected();
                lc1.InstrumentLogChanged += (s, e) => { };
            }

            Console.WriteLine("instrument log:");
            instrument.Log("Pump started", "Pump");
            instrument.Log("Lamp ignited", "UV", LogItemType.Information);
            instrument.Log("Pressure above 400 bar", "Pump", LogItemType.Warning);

            Console.WriteLine("symbols:");
            Console.WriteLine($"  SequenceStatus={lc1.SequenceStatus} SequenceName={lc1.SequenceName ?? "(none)"} HomeDirectory={lc1.GetHomeDirectoryPath()}");
            foreach (var (path, unit) in new[] { ("Pump.Pressure", null), ("Pump.Pressure", "Psi"), ("Pump.Pressure", "Kelvin"), ("UV.Wavelength", ""), ("Pump.Nothing", null) })
                Console.WriteLine($"  TryGetOnlineSymbolValue({path}, {unit ?? "null"}): " + (lc1.SymbolTable.TryGetOnlineSymbolValue(path, unit, out string v) ? v : "false"));
            var wavelength = lc1.SymbolTable.FindSymbol("UV.Wavelength");
            Console.WriteLine($"  FindSymbol(UV.Wavelength): Value={wavelength.Value} OnlineValue={wavelength.OnlineValue}; FindSymbol(UV.Nothing)={lc1.SymbolTable.FindSymbol("UV.Nothing")?.Path ?? "null"}");
            wavelength.OnlineValueChanged += (s, e) => Console.WriteLine($"  OnlineValueChanged: {e.Symbol.Path} = {e.OnlineValue}");
            lc1.SymbolTable.PropertyChanged += (s, e) => Console.WriteLine($"  SymbolTable.PropertyChanged: {e.PropertyName}");
            lc1.AddSymbolValueWatcher(new Watcher("Pump.Flow", "UV.Wavelength"));
            instrument.SetOnlineValue("UV.Wavelength", "280");
            instrument.SetOnlineValue("Pump.Flow", "1.25");
            Console.WriteLine($"  ResolveSymbolPath($(Detector).Lamp.Hours) = {lc1.ResolveSymbolPath("$(Detector).Lamp.Hours", new Dictionary<string, string> { ["Detector"] = "UV" })}; "
                + $"ResolveSymbolPath($(Detector).Lamp.Hours, no macros) = {lc1.ResolveSymbolPath("$(Detector).Lamp.Hours", new Dictionary<string, string>()) ?? "null"}");

            Console.WriteLine("devices:");
            Console.WriteLine("  all: " + string.Join(", ", lc1.GetAllDevices().Select(d => d.Path)));
            Console.WriteLine("  root modules: " + string.Join(", ", lc1.GetAllRootModules().Select(d => d.Name)));
            var lamp = lc1.FindDevice("//Device[@Name='Lamp']");
            Console.WriteLine($"  FindDevice(//Device[@Name='Lamp']) = {lamp.Path}, parent {lamp.Parent.Name}, root {lamp.GetRootDevice().Name}; FindDevice(' ') = {lc1.FindDevice(" ")?.Path ?? "null"}");
            var uv = lc1.FindDevice("//Device[@Name='UV']");
            Console.WriteLine($"  UV: Vendor={uv.GetAttribute("Vendor")} Model={uv.GetAttribute("Model")} HasChildren={uv.HasChildren} children=[{string.Join(", ", uv.Children.Select(c => c.Name))}] Wavelength={uv.Child("Wavelength").OnlineValue}");
            Console.WriteLine($"  UV.GetSubDevice(Lamp)={uv.GetSubDevice("Lamp").Path} UV.GetSubDevice(Nothing)={uv.GetSubDevice("Nothing").Path} Lamp.FindDevice(Device[@Name='UV'])={lamp.FindDevice("Device[@Name='UV']")?.Path ?? "null"} Lamp.FindDevice(Device[@Name='Pump'])={lamp.FindDevice("Device[@Name='Pump']")?.Path ?? "null"}");
            Console.WriteLine($"  Lamp.TryGetOnlineSymbolValue(UV.Lamp.Hours) = " + (lamp.TryGetOnlineSymbolValue("UV.Lamp.Hours", out string hours) ? hours : "false"));

            Console.WriteLine("sequences and injections:");
            var queued = lc1.GetQueuedSequences();
            instrument.Enqueue(new Uri("cmdata://local/Deleted%20sequence"));
            Console.WriteLine("  queued: " + string.Join(", ", queued.Select(q => $"{q.Name} <{q.Url}>")) + $"; with a deleted sequence queued too: {lc1.GetQueuedSequences().Count} found");
            foreach (var injection in lc1.GetAllInjections(system.Stability.Url))
                Console.WriteLine($"  {injection.Name}: position {injection.Position}, {injection.Volume} µl, {injection.Type}, {injection.Status}, method {injection.InstrumentMethodName} ({injection.MethodRunTime} min), start {injection.StartTime?.ToString("u") ?? "-"}, end {injection.EndTime?.ToString("u") ?? "-"}");
            Console.WriteLine($"  injections of an unknown sequence: {lc1.GetAllInjections(new Uri("cmdata://local/Nothing")).Count}; default channel: {lc1.GetDefaultChannel(system.Stability.Url)}");
            foreach (var info in lc1.GetAllInjections(system.Stability.Url).First().GetSignalInfo())
                Console.WriteLine($"  signal {info.Name}: default={info.IsDefault} diagnostics={info.IsDiagnostics} x {info.XAxisMin}..{info.XAxisMax} {info.XAxisUnit}, y {info.YAxisMin}..{info.YAxisMax} {info.YAxisUnit}");

            Console.WriteLine("live monitoring:");
            Console.WriteLine("  with no sequence running: " + lc1.GetInstrumentMonitor().GetType().Name);
            instrument.SetOnlineValue("System.Injection.Sequence", system.Stability.Name);
            var monitor = lc1.GetInstrumentMonitor();
            monitor.NewDataPoints += (s, e) => Console.WriteLine($"  NewDataPoints {e.Channel}: {e.DataPoints.Count} points, {e.DataPoints.First().X:F2}..{e.DataPoints.Last().X:F2} min");
            monitor.SequenceStatusChanged += (s, e) => Console.WriteLine($"  SequenceStatusChanged: {e.SequenceName} -> {e.NewStatus}");
            lc1.OnInjectionStarted += (s, e) => Console.WriteLine($"  OnInjectionStarted {e.InjectionUrl} at {e.StartTime:u}");
            lc1.OnInjectionEnded += (s, e) => Console.WriteLine($"  OnInjectionEnded {e.InjectionUrl} at {e.EndTime:u}");
            var signal = (Signal)instrument.Signals.Single(x => x.Name == "UV_VIS_1");
            double t = 0;
            using (new Timer(_ => { signal.Append(t, 10 * Math.Sin(t)); t += 0.01; }, null, 0, 100))
            {
                instrument.StartInjection(system.Blank.Url);
                instrument.SetOnlineValue("System.Injection.Status", "Running");
                Thread.Sleep(2600);
                instrument.SetOnlineValue("System.Injection.Status", "Finished");
                Thread.Sleep(1200);
                instrument.EndInjection(system.Blank.Url);
                Console.WriteLine($"  Status={lc1.Status}");
                instrument.StartInjection(system.Standard.Url);
                Thread.Sleep(1100);
                instrument.EndInjection(new Uri("cmdata://local/Nothing"));
            }

            monitor.Dispose();
            lc1.Disconnect();
            Console.WriteLine($"disconnected={lc1.Disconnected}");
            access.Dispose();
            return 0;
        }

        /// <summary>Prints the watched symbols each time the instrument publishes its values.</summary>
        private class Watcher : ICmSymbolValueWatcher
        {
            private readonly string[] m_Paths;

            public Watcher(params string[] paths) => m_Paths = paths;

            public void UpdateValues(Func<string, string> valueRetriever) =>
                Console.WriteLine("  watcher: " + string.Join(", ", m_Paths.Select(p => p + "=" + valueRetriever(p))));
        }
    }
}
