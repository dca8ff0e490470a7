// Stand-in for enumerations of the data layer (Mivotor.Chromeleon.Data) and of the instrument
// server interfaces (Mivotor.InstrumentServerInterfaces) that injection columns hold.
namespace Mivotor.Chromeleon.Data
{
    public enum SampleType
    {
        UnknownSample = 0,
        Blank = 1,
        CalibrationLevel = 2,
        QualityControlLevel = 3,
        Matrix = 4,
        Spiked = 5
    }
}

namespace Mivotor.InstrumentServerInterfaces
{
    /// <summary>Status of an injection.</summary>
    public enum StatusValues
    {
        Unknown = 0,
        Single = 1,
        Running = 2,
        Interrupted = 3,
        TotalSuccess = 4,
        Failed = 5
    }
}
