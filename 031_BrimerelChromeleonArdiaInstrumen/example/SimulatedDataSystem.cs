namespace ArdiaConnectorExample
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector;
    using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;
    using Mivotor.Chromeleon.Common.DataTypes;
    using Mivotor.Chromeleon.Common.Symbols.InMemory;
    using Mivotor.Chromeleon.Data;
    using Mivotor.Chromeleon.Discovery.Client;
    using Mivotor.Chromeleon.Instruments.Client;
    using Mivotor.Chromeleon.RawData;
    using Mivotor.InstrumentServerInterfaces;

    /// <summary>
    /// The data system the connector runs against: the local instrument LC1 (from a symbols file) and a
    /// remote GC2 known to discovery, two sequences with injections in the item cache, LC1's queue.
    /// </summary>
    public class SimulatedDataSystem
    {
        public SimulatedDataSystem(string symbolsFile)
        {
            LC1 = new Instrument("LC1", new Uri("net.tcp://localhost:8080/Instruments/LC1"), SymbolFileLoader.Load(symbolsFile));
            LC1.AddSignal("UV_VIS_1");
            LC1.AddOnlineExtract("TIC");
            GC2 = new Instrument("GC2", new Uri("net.tcp://labserver.example.net:8080/Instruments/GC2"),
                SymbolFileLoader.Parse(new[] { "instrument GC2", "device Oven" }, "GC2"));
            DiscoveryAccess.Instance.Instruments.Clear();
            DiscoveryAccess.Instance.Instruments.Add(LC1);
            DiscoveryAccess.Instance.Instruments.Add(GC2);

            var start = new DateTimeOffset(2026, 12, 1, 9, 0, 0, TimeSpan.Zero);
            Stability = new Sequence("Stability " + Guid.NewGuid().ToString("N").Substring(0, 6)) { PreferredChannel = "UV_VIS_1" };
            Blank = AddInjection(Stability, "Blank", "RA1", 5, SampleType.Blank, StatusValues.TotalSuccess, start, start.AddMinutes(13));
            Standard = AddInjection(Stability, "Standard 1", "RA2", 10, SampleType.CalibrationLevel, StatusValues.Running, start.AddMinutes(15), null);
            AddInjection(Stability, "Sample 1", "RB1", 10, SampleType.UnknownSample, StatusValues.Single, null, null);
            Calibration = new Sequence("Calibration " + Guid.NewGuid().ToString("N").Substring(0, 6)) { PreferredChannel = "TIC" };
            AddInjection(Calibration, "Level 1", "GA1", 1, SampleType.CalibrationLevel, StatusValues.Single, null, null);
            ItemCache.Current.Add(Stability);
            ItemCache.Current.Add(Calibration);
            LC1.Enqueue(Stability.Url);
            LC1.Enqueue(Calibration.Url);
        }

        public Instrument LC1 { get; }
        public Instrument GC2 { get; }
        public Sequence Stability { get; }
        public Sequence Calibration { get; }
        public Injection Blank { get; }
        public Injection Standard { get; }

        static Injection AddInjection(Sequence sequence, string name, string position, double volume, SampleType type, StatusValues status,
            DateTimeOffset? started, DateTimeOffset? ended)
        {
            var injection = new Injection(name, sequence) { InstrumentMethodName = "Gradient", InstrumentMethod = new InstrumentMethod("Gradient", 0, 2.5, 12.5) };
            injection.Position.Value = position;
            injection.InjectVolume.Value = volume;
            injection.Type.Value = (double)type;
            injection.Type.ChromeleonType = Named<SampleType>();
            injection.Status.Value = (double)status;
            injection.Status.ChromeleonType = Named<StatusValues>();
            new Mivotor.Chromeleon.Data.Signal(new NativeSignalReader(new DataPointList(), new SignalCreationMetadata
            {
                ChannelName = "UV_VIS_1", TimeUnit = "min", SignalUnit = "mAU", SignalIsEvaluated = true
            }), injection);
            new Mivotor.Chromeleon.Data.Signal(new NativeSignalReader(new DataPointList(), new SignalCreationMetadata
            {
                ChannelName = "Pressure", TimeUnit = "min", SignalUnit = "bar", SignalIsEvaluated = false
            }), injection);
            if (started.HasValue)
            {
                var trail = new AuditTrail(injection);
                trail.AddMessage(new AuditTrailMessage { Category = AuditTrailMessageCategory.InjectionStarted, Time = started.Value.UtcDateTime, Message = "Inject" });
                if (ended.HasValue)
                    trail.AddMessage(new AuditTrailMessage { Category = AuditTrailMessageCategory.InjectionEnded, Time = ended.Value.UtcDateTime, Message = "End of run" });
            }
            return injection;
        }

        /// <summary>A numeric type whose discrete values carry the enum's names.</summary>
        static TypeNumeric Named<T>()
        {
            var values = new DiscreteValueCollection<double>();
            foreach (T value in Enum.GetValues(typeof(T)))
                values.Add(new DiscreteValue<double>(Convert.ToDouble(value), value.ToString()));
            return new TypeNumeric(null, null, 0, null, values);
        }

        /// <summary>
        /// The connector's wrapper of a client instrument. Its class is internal: the access implementation
        /// creates it for each local instrument once its licence check has passed (which it never does here).
        /// </summary>
        public static ICmInstrument Wrap(IInstrument instrument) =>
            (ICmInstrument)Activator.CreateInstance(typeof(ChromeleonAccess).Assembly.GetType("Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations.CmInstrument"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { instrument }, null);
    }
}
