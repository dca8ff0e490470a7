// Stand-in for the data system's driver helper UnitConversion (CmHelpers): finds a physical unit by
// its Latin-letter name and converts values between units of the same quantity. Written from the
// callers (part 038: psi <-> the configured pressure unit, ml/min <-> the configured flow unit;
// part 014: GC pressures, flows, temperatures, rates, times, detector signals; UnitConversionEx;
// part 003: bar/psi/MPa pressures and their differences, ml/min and µl/min flows).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CmHelpers
{
    public class UnitConversion
    {
        public enum PhysUnitEnum
        {
            Unknown,
            PSI,
            Bar,
            MPa,
            ml_min,
            ul_min,
            None,
            Bar_abs,
            kPa,
            hPa,
            PSI_per_min,
            Bar_per_min,
            kPa_per_min,
            ml,
            ml_min_per_min,
            Celsius,
            Fahrenheit,
            Kelvin,
            Celsius_per_min,
            Fahrenheit_per_min,
            Minutes,
            Seconds,
            usec,
            Volt,
            mV,
            uV,
            Ampere,
            uA,
            nA,
            fA,
            Percent,
            Hz,
            Meter
        }

        enum Quantity { None, Pressure, Flow, Volume, FlowRate, PressureRate, Temperature, TemperatureRate, Time, Voltage, Current, Ratio, Frequency, Length }

        sealed class Unit
        {
            public Unit(Quantity q, double factor, string latin, string name, double offset = 0) { Q = q; Factor = factor; Latin = latin; Name = name; Offset = offset; }
            public readonly Quantity Q;
            // Value in the quantity's base unit = value * Factor + Offset.
            public readonly double Factor, Offset;
            public readonly string Latin, Name;
        }

        static readonly Dictionary<PhysUnitEnum, Unit> Units = new Dictionary<PhysUnitEnum, Unit>
        {
            { PhysUnitEnum.None, new Unit(Quantity.None, 1.0, "", "") },
            { PhysUnitEnum.PSI, new Unit(Quantity.Pressure, 6894.757293168, "psi", "psi") },
            { PhysUnitEnum.Bar, new Unit(Quantity.Pressure, 1e5, "bar", "bar") },
            { PhysUnitEnum.Bar_abs, new Unit(Quantity.Pressure, 1e5, "bar abs", "bar abs") },
            { PhysUnitEnum.MPa, new Unit(Quantity.Pressure, 1e6, "MPa", "MPa") },
            { PhysUnitEnum.kPa, new Unit(Quantity.Pressure, 1e3, "kPa", "kPa") },
            { PhysUnitEnum.hPa, new Unit(Quantity.Pressure, 1e2, "hPa", "hPa") },
            { PhysUnitEnum.PSI_per_min, new Unit(Quantity.PressureRate, 6894.757293168, "psi/min", "psi/min") },
            { PhysUnitEnum.Bar_per_min, new Unit(Quantity.PressureRate, 1e5, "bar/min", "bar/min") },
            { PhysUnitEnum.kPa_per_min, new Unit(Quantity.PressureRate, 1e3, "kPa/min", "kPa/min") },
            { PhysUnitEnum.ml_min, new Unit(Quantity.Flow, 1.0, "ml/min", "ml/min") },
            { PhysUnitEnum.ul_min, new Unit(Quantity.Flow, 0.001, "ul/min", "\u00b5l/min") },
            { PhysUnitEnum.ml_min_per_min, new Unit(Quantity.FlowRate, 1.0, "ml/min/min", "ml/min\u00b2") },
            { PhysUnitEnum.ml, new Unit(Quantity.Volume, 1.0, "ml", "ml") },
            { PhysUnitEnum.Celsius, new Unit(Quantity.Temperature, 1.0, "C", "\u00b0C") },
            { PhysUnitEnum.Fahrenheit, new Unit(Quantity.Temperature, 5.0 / 9.0, "F", "\u00b0F", -32.0 * 5.0 / 9.0) },
            { PhysUnitEnum.Kelvin, new Unit(Quantity.Temperature, 1.0, "K", "K", -273.15) },
            { PhysUnitEnum.Celsius_per_min, new Unit(Quantity.TemperatureRate, 1.0, "C/min", "\u00b0C/min") },
            { PhysUnitEnum.Fahrenheit_per_min, new Unit(Quantity.TemperatureRate, 5.0 / 9.0, "F/min", "\u00b0F/min") },
            { PhysUnitEnum.Minutes, new Unit(Quantity.Time, 60.0, "min", "min") },
            { PhysUnitEnum.Seconds, new Unit(Quantity.Time, 1.0, "s", "s") },
            { PhysUnitEnum.usec, new Unit(Quantity.Time, 1e-6, "us", "\u00b5s") },
            { PhysUnitEnum.Volt, new Unit(Quantity.Voltage, 1.0, "V", "V") },
            { PhysUnitEnum.mV, new Unit(Quantity.Voltage, 1e-3, "mV", "mV") },
            { PhysUnitEnum.uV, new Unit(Quantity.Voltage, 1e-6, "uV", "\u00b5V") },
            { PhysUnitEnum.Ampere, new Unit(Quantity.Current, 1.0, "A", "A") },
            { PhysUnitEnum.uA, new Unit(Quantity.Current, 1e-6, "uA", "\u00b5A") },
            { PhysUnitEnum.nA, new Unit(Quantity.Current, 1e-9, "nA", "nA") },
            { PhysUnitEnum.fA, new Unit(Quantity.Current, 1e-15, "fA", "fA") },
            { PhysUnitEnum.Percent, new Unit(Quantity.Ratio, 1.0, "%", "%") },
            { PhysUnitEnum.Hz, new Unit(Quantity.Frequency, 1.0, "Hz", "Hz") },
            { PhysUnitEnum.Meter, new Unit(Quantity.Length, 1.0, "m", "m") },
        };

        /// <summary>The unit named by text such as "bar", "psi", "MPa", "ml/min", "µl/min", "C"; Unknown for any other.</summary>
        public PhysUnitEnum PhysUnitFindLatin(string name)
        {
            if (name == null)
                return PhysUnitEnum.Unknown;
            name = name.Trim();
            foreach (KeyValuePair<PhysUnitEnum, Unit> u in Units)
                if (string.Equals(u.Value.Latin, name, StringComparison.OrdinalIgnoreCase) || string.Equals(u.Value.Name, name, StringComparison.OrdinalIgnoreCase))
                    return u.Key;
            return PhysUnitEnum.Unknown;
        }

        /// <summary>The value in unit 'from' expressed in unit 'to'; both must measure the same quantity.</summary>
        public double PhysUnitConvert(PhysUnitEnum from, PhysUnitEnum to, double value)
        {
            if (from == to)
                return value;
            Unit f, t;
            if (!Units.TryGetValue(from, out f) || !Units.TryGetValue(to, out t) || f.Q != t.Q)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Cannot convert {0} to {1}.", from, to));
            return (value * f.Factor + f.Offset - t.Offset) / t.Factor;
        }

        /// <summary>A difference of values (no zero offset) in unit 'from' expressed in unit 'to'.</summary>
        public double PhysUnitConvertDiff(PhysUnitEnum from, PhysUnitEnum to, double difference)
        {
            return PhysUnitConvert(from, to, difference) - PhysUnitConvert(from, to, 0.0);
        }

        /// <summary>Whether a value in 'from' can be expressed in 'to'.</summary>
        public bool PhysUnitIsConvertible(PhysUnitEnum from, PhysUnitEnum to)
        {
            Unit f, t;
            return from == to || (Units.TryGetValue(from, out f) && Units.TryGetValue(to, out t) && f.Q == t.Q);
        }

        /// <summary>The unit's Latin-letter text (as a symbol's unit), empty for an unknown unit.</summary>
        public string PhysUnitLatin(PhysUnitEnum unit)
        {
            Unit u;
            return Units.TryGetValue(unit, out u) ? u.Latin : string.Empty;
        }

        /// <summary>The unit's display text (with °, µ), empty for an unknown unit.</summary>
        public string PhysUnitName(PhysUnitEnum unit)
        {
            Unit u;
            return Units.TryGetValue(unit, out u) ? u.Name : string.Empty;
        }
    }

    /// <summary>The unit conversions as static calls.</summary>
    public static class UnitConversionEx
    {
        static readonly UnitConversion Conversion = new UnitConversion();

        public static double PhysUnitConvert(UnitConversion.PhysUnitEnum from, UnitConversion.PhysUnitEnum to, double value) => Conversion.PhysUnitConvert(from, to, value);
        public static bool PhysUnitIsConvertible(UnitConversion.PhysUnitEnum from, UnitConversion.PhysUnitEnum to) => Conversion.PhysUnitIsConvertible(from, to);
        public static string PhysUnitLatin(UnitConversion.PhysUnitEnum unit) => Conversion.PhysUnitLatin(unit);
        public static string PhysUnitName(UnitConversion.PhysUnitEnum unit) => Conversion.PhysUnitName(unit);
        public static UnitConversion.PhysUnitEnum PhysUnitFindLatin(string name) => Conversion.PhysUnitFindLatin(name);
    }
}
