// Stand-in for the data layer's raw data (Mivotor.Chromeleon.RawData, Mivotor.Chromeleon.Data):
// signals read from data points, 3D spectral fields written spectrum by spectrum, spectra
// libraries, audit trails of injections.
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.RawData;

namespace Mivotor.Chromeleon.RawData
{
    public class DataPoint
    {
        public DataPoint() { }

        public DataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class DataPointList : List<DataPoint> { }

    public class SignalCreationMetadata
    {
        public string SignalUnit { get; set; }
        public string ChannelName { get; set; }
        public string ChromatogramLabel { get; set; }
        public string DetectorDevice { get; set; }
        public string TimeUnit { get; set; }
        public string User { get; set; }
        public bool SignalIsContinuous { get; set; }
        public double LegacyDetectorRangeMax { get; set; }
        public double LegacyFactor { get; set; }
        public bool SignalIsEvaluated { get; set; }
        public string SignalQuantity { get; set; }
        public string DriverId { get; set; }
    }

    /// <summary>Hands a signal its points; a continuous signal's times must not go back.</summary>
    public class NativeSignalReader
    {
        public NativeSignalReader(DataPointList points, SignalCreationMetadata metadata)
        {
            if (points == null || metadata == null)
                throw new ArgumentNullException(points == null ? "points" : "metadata");
            if (metadata.SignalIsContinuous)
                for (int i = 1; i < points.Count; i++)
                    if (points[i].X < points[i - 1].X)
                        throw new ArgumentException("Signal times go back at point " + i + ".");
            Points = points;
            Metadata = metadata;
        }

        public DataPointList Points { get; }
        public SignalCreationMetadata Metadata { get; }
    }

    public class Axis
    {
        public string Unit { get; set; }
        public string Quantity { get; set; }
    }

    public class SpectralFieldMetadata
    {
        public string Name { get; set; }
        public Axis ScanAxis { get; set; }
        public Axis SignalAxis { get; set; }
        public Axis TimeAxis { get; set; }
        public string DetectorDevice { get; set; }
        public string DriverId { get; set; }
        public bool IsFinished { get; set; }
        public bool IsTimeContinuous { get; set; }
        public string DetectorSerialNumber { get; set; }
    }

    public class SpectrumMetadata
    {
        public SpectrumMetadata(double time)
        {
            Time = time;
        }

        public double Time { get; }
        public Axis ScanAxis { get; set; }
        public Axis SignalAxis { get; set; }
    }

    public class Spectrum
    {
        public Spectrum(DataPointList points, SpectrumMetadata metadata)
        {
            Points = points;
            Metadata = metadata;
        }

        public DataPointList Points { get; }
        public SpectrumMetadata Metadata { get; }
    }

    /// <summary>Collects the spectra of one spectral field; a time-continuous field takes them in time order.</summary>
    public class SpectralFieldWriter
    {
        readonly List<Spectrum> m_Spectra = new List<Spectrum>();

        public SpectralFieldWriter(SpectralFieldMetadata metadata, Version version, object options)
        {
            Metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
            Version = version;
        }

        public SpectralFieldMetadata Metadata { get; }
        public Version Version { get; }
        public bool IsClosed { get; private set; }
        public IReadOnlyList<Spectrum> Spectra => m_Spectra;

        public void AppendSpectrum(DataPointList points, SpectrumMetadata metadata)
        {
            if (IsClosed)
                throw new InvalidOperationException("The spectral field writer is closed.");
            if (points == null || points.Count == 0)
                throw new ArgumentException("A spectrum needs at least one point.");
            if (Metadata.IsTimeContinuous && m_Spectra.Count > 0 && metadata.Time < m_Spectra[m_Spectra.Count - 1].Metadata.Time)
                throw new ArgumentException("Spectrum at " + metadata.Time + " min comes before the previous one.");
            m_Spectra.Add(new Spectrum(points, metadata));
        }

        public void Close()
        {
            IsClosed = true;
        }
    }
}

namespace Mivotor.Chromeleon.Data
{
    public interface ISignal : IDataItem
    {
        SignalCreationMetadata Metadata { get; }
        DataPointList Points { get; }
    }

    /// <summary>A signal of an injection, named after its channel.</summary>
    public class Signal : DataItem, ISignal
    {
        public Signal(NativeSignalReader reader, IInjection owner) : base(reader.Metadata.ChannelName)
        {
            Metadata = reader.Metadata;
            Points = reader.Points;
            if (owner != null)
            {
                owner.Signals.Add(this);
                SetParent((IParentItem)owner);
            }
        }

        public SignalCreationMetadata Metadata { get; }
        public DataPointList Points { get; }
    }

    public class SpectralField : DataItem
    {
        public SpectralField(SpectralFieldWriter writer, IInjection owner) : base(writer.Metadata.Name)
        {
            Metadata = writer.Metadata;
            Writer = writer;
            if (owner != null)
            {
                owner.SpectralFields.Add(this);
                SetParent((IParentItem)owner);
            }
        }

        public SpectralFieldMetadata Metadata { get; }
        SpectralFieldWriter Writer { get; }
        public IReadOnlyList<Spectrum> Spectra => Writer.Spectra;
    }

    public class SpectrumCreationData
    {
        public string TimeUnit { get; set; }
        public string SignalAxisUnit { get; set; }
        public string Comment { get; set; }
        public double RetentionTime { get; set; }
        public string SignalAxisQuantity { get; set; }
        public string DetectorDevice { get; set; }
        public string ScanAxisUnit { get; set; }
        public string ScanAxisQuantity { get; set; }
    }

    public interface ILibrarySpectrum
    {
        string Name { get; set; }
        SpectrumCreationData CreationData { get; }
        DataPointList Points { get; }
    }

    public class LibrarySpectrum : ILibrarySpectrum
    {
        public LibrarySpectrum(SpectrumCreationData creationData, DataPointList points, string name)
        {
            CreationData = creationData;
            Points = points;
            Name = name;
        }

        public string Name { get; set; }
        public SpectrumCreationData CreationData { get; }
        public DataPointList Points { get; }
        public DateTime? AcquisitionDate { get; set; }
        public DateTime? ExtractDate { get; set; }
        public string ExtractUser { get; set; }
    }

    /// <summary>The spectra of a library by name (names are unique, case-insensitive).</summary>
    public class LibrarySpectrumCollection : IEnumerable<ILibrarySpectrum>
    {
        readonly List<ILibrarySpectrum> m_Items = new List<ILibrarySpectrum>();

        public int Count => m_Items.Count;

        public bool TryGetValue(string name, out ILibrarySpectrum spectrum)
        {
            spectrum = m_Items.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            return spectrum != null;
        }

        public void Add(ILibrarySpectrum spectrum)
        {
            ILibrarySpectrum existing;
            if (TryGetValue(spectrum.Name, out existing))
                throw new ArgumentException("The library holds a spectrum named '" + spectrum.Name + "' already.");
            m_Items.Add(spectrum);
        }

        public IEnumerator<ILibrarySpectrum> GetEnumerator() => m_Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SpectraLibrary : DataItem
    {
        public SpectraLibrary(string name) : base(name) { }

        public LibrarySpectrumCollection Spectra { get; } = new LibrarySpectrumCollection();
    }

    public partial class AuditTrailMessage
    {
        public string Message { get; set; }
        public DateTime Time { get; set; }
        public string Device { get; set; }
    }

    public interface IAuditTrail
    {
        void AddMessage(AuditTrailMessage message);
        IList<AuditTrailMessage> Messages { get; }
    }

    /// <summary>The audit trail of an injection; the injection keeps every trail made for it.</summary>
    public class AuditTrail : IAuditTrail
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IInjection, List<AuditTrail>> Trails =
            new System.Runtime.CompilerServices.ConditionalWeakTable<IInjection, List<AuditTrail>>();

        public AuditTrail(IInjection injection)
        {
            Injection = injection;
            Trails.GetOrCreateValue(injection).Add(this);
        }

        public IInjection Injection { get; }
        public IList<AuditTrailMessage> Messages { get; } = new List<AuditTrailMessage>();

        public void AddMessage(AuditTrailMessage message) => Messages.Add(message);

        /// <summary>The audit trails made for an injection.</summary>
        public static IList<AuditTrail> Of(IInjection injection) => Trails.GetOrCreateValue(injection);
    }
}
