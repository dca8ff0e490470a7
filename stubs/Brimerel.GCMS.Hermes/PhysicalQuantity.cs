// Stand-in for the GC-MS library's physical quantities and GC enums (Brimerel.GCMS.Data.PhysicalQuantity,
// Brimerel.GCMS.GC), written from the TRACE 1300 editor plug-in's calls: values kept in one base unit
// (bar, °C, °C/s, ml/min) and converted on the way in and out.
namespace Brimerel.GCMS.Data.PhysicalQuantity
{
    public struct Pressure
    {
        public const double KpaPerBar = 100.0, PsiPerBar = 14.503773773;
        Pressure(double bar) { Bar = bar; }
        public double Bar { get; }
        public double KPA => Bar * KpaPerBar;
        public double PSI => Bar * PsiPerBar;
        public static Pressure FromBar(double value) => new Pressure(value);
        public static Pressure FromKPA(double value) => new Pressure(value / KpaPerBar);
        public static Pressure FromPSI(double value) => new Pressure(value / PsiPerBar);
        public double In(GC.PressureUnits unit) => unit == GC.PressureUnits.kPa ? KPA : unit == GC.PressureUnits.psi ? PSI : Bar;
        public static Pressure From(double value, GC.PressureUnits unit) => unit == GC.PressureUnits.kPa ? FromKPA(value) : unit == GC.PressureUnits.psi ? FromPSI(value) : FromBar(value);
        public override string ToString() => Bar.ToString("0.###") + " bar";
    }

    public struct Temperature
    {
        Temperature(double celsius) { Celsius = celsius; }
        public double Celsius { get; }
        public double Kelvin => Celsius + 273.15;
        public static Temperature FromCelsius(double value) => new Temperature(value);
        public override string ToString() => Celsius.ToString("0.#") + " °C";
    }

    public struct TemperatureRate
    {
        TemperatureRate(double celsiusPerSecond) { CelsiusPerSecond = celsiusPerSecond; }
        public double CelsiusPerSecond { get; }
        public static TemperatureRate FromCelsiusPerSecond(double value) => new TemperatureRate(value);
    }

    public struct VolumeFlow
    {
        VolumeFlow(double milPerMinute) { MilPerMinute = milPerMinute; }
        public double MilPerMinute { get; }
        public static VolumeFlow FromMilPerMinute(double value) => new VolumeFlow(value);
        public override string ToString() => MilPerMinute.ToString("0.###") + " ml/min";
    }
}

namespace Brimerel.GCMS.GC
{
    public enum PressureUnits { bar, kPa, psi }

    public enum PTVMode { Split, Splitless, CtSplit, CtSplitless, CtSplitlessWithSurge, LargeVolume, OnColumn }

    public enum PTVPostCycleTempMode { SetPointOff, Cooldown, LastSetTemperature }
}
