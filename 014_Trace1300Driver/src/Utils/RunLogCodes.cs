/*
 * Turns the instrument's packed run-log records into readable English lines. FromByteArray cuts a
 * byte array into 13-byte records and fills one RunLogEntry per record. Message looks up each
 * entry's code in a dictionary, falls back to s_Empty for codes not in it, and asks the matching
 * RunLogMapEntry to build the text. The static constructor builds that dictionary once from the
 * fixed s_MapEntries table; after that the table and dictionary are only read.
 * RunLogMapEntry.Description scales the raw integers according to the entry's RunLogType, attaches
 * a unit name from CmHelpers, and labels the record by bit 15 of its code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using CmHelpers;
using static CmHelpers.UnitConversion;

using Trace1300.Driver.Communication;

namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// Keeps track of run log codes as sent back by the instrument.
    /// </summary>
    internal static class RunLogCodes
    {
        /// <summary>
        /// The run log types as defined by the instrument Command Specification.
        /// </summary>
        internal enum RunLogType
        {
            /// <summary>
            /// Description has no switch case for Event, so it falls to the default branch. Its
            /// return statement then prints only the name followed by "changed", with no old or new
            /// value. The table gives this type to flame-out, bead-out and filament status codes,
            /// the oven door, the run abort, the FPD PMT voltage readings and the generic variation
            /// event at 65280.
            /// </summary>
            Event = 0,
            /// <summary>
            /// Raw values of this type are read as hundredths of a degree Celsius and are shown
            /// converted to Fahrenheit. Both actual readings, such as code 535, and setpoints, such
            /// as code 32769, use it. So do the oven ramp values and the PTV phase temperatures.
            /// </summary>
            Temperature = 1,
            /// <summary>
            /// Raw values are hundredths and are printed next to the kPa unit name. Actual
            /// pressures, setpoints, carrier ramp values, surge and post-run pressures, and the PTV
            /// inject, evaporation and transfer pressures all carry this type.
            /// </summary>
            Pressure = 2,
            /// <summary>
            /// Raw values are thousandths and are printed next to the unit name of PhysUnitEnum.ml.
            /// Gas, split, purge and column flows use it, whether they are actual readings or
            /// setpoints, and so do the PTV vent, evaporation and cleaning flows.
            /// </summary>
            Flow = 3,
            /// <summary>
            /// Raw values are hundredths of a minute. This type covers splitless, stop-purge,
            /// surge, initial and ramp times, the ECD pulse delays, the NPD hydrogen delays and the
            /// run time of every timed event.
            /// </summary>
            Time = 4,
            /// <summary>
            /// Raw values are hundredths of a degree Celsius per minute, converted to Fahrenheit
            /// per minute. The table uses it for the 32 oven ramp rates and the PTV cleaning-phase
            /// rate.
            /// </summary>
            TemperatureRate = 5,
            /// <summary>
            /// Raw values are hundredths, shown with the kPa-per-minute unit name. The table uses
            /// it for carrier ramp rates and for the PTV evaporation and transfer rates.
            /// </summary>
            PressureRate = 6,
            /// <summary>
            /// Description renders this type in thousandths, with the unit name of
            /// PhysUnitEnum.ml_min, in the same way as Flow but with a per-minute unit.
            /// </summary>
            FlowRate = 7,
            /// <summary>
            /// Any nonzero raw value prints as "On" and zero prints as "Off". No unit is attached.
            /// The table uses it for every enable switch, such as the temperature, pressure and
            /// flow on/off codes.
            /// </summary>
            OnOff = 8,
            /// <summary>
            /// The raw integer is printed unchanged, with no scaling and no unit. Flow and split
            /// modes, ramp counts, filter and polarity selections, signal offsets, and the
            /// timed-event type, parameter and optional-value slots use it.
            /// </summary>
            Index = 9,
            /// <summary>
            /// Raw values are hundredths, shown with the uA unit name. Only the ECD reference
            /// current entries for the four detector positions carry this type.
            /// </summary>
            CurrentEcd = 10,
            /// <summary>
            /// Raw values are ten-thousandths, shown with the Ampere unit name. The NPD bead
            /// current setpoints for the four detector positions carry it.
            /// </summary>
            CurrentNpd = 11,
            /// <summary>
            /// The raw value is printed unscaled, next to the uV unit name. The FID ignition
            /// threshold entries carry it.
            /// </summary>
            CurrentFid = 12,
            /// <summary>
            /// The raw value is printed unscaled, next to the mV unit name. The FPD ignition
            /// threshold entries carry it.
            /// </summary>
            CurrentFpd = 13,
            /// <summary>
            /// Raw values are tenths, shown with the usec unit name. The ECD negative and positive
            /// pulse width entries carry it.
            /// </summary>
            PulseWidth = 14,
            /// <summary>
            /// Description renders this type exactly as it renders PulseWidth: tenths, with the
            /// usec unit name.
            /// </summary>
            PulseDelay = 15,
            /// <summary>
            /// The raw value is printed unscaled, with the Volt unit name. Description handles it
            /// in one shared branch with PmtVoltage.
            /// </summary>
            PulseAmplitude = 16,
            /// <summary>
            /// Raw values are tenths, with the Volt unit name. The NPD polarization voltage
            /// setpoints carry this type.
            /// </summary>
            PolarizationVoltage = 17,
            /// <summary>
            /// Description shares the PulseAmplitude branch for this type: the raw value with the
            /// Volt unit name. The FPD PMT voltage setpoints carry it.
            /// </summary>
            PmtVoltage = 18,
            /// <summary>
            /// This is the type of s_Empty, so a code missing from the table still prints its old
            /// and new raw integers, just without a unit. Its value, 19, is the highest in the
            /// enum.
            /// </summary>
            Unknown = 19
        }

        /// <summary>
        /// A map of all known run log codes, along with their descriptions,
        /// keyed on the 16 bit code.
        /// </summary>
        private static readonly Dictionary<uint, RunLogMapEntry> s_RunLogMap =
            new Dictionary<uint, RunLogMapEntry>();

        /// <summary>
        /// An empty RunLogMapEntry (for undefined run log codes).
        /// </summary>
        private static readonly RunLogMapEntry s_Empty =
            new RunLogMapEntry("Unknown Run Log Code", 0x0000, RunLogType.Unknown);

        /// <summary>
        /// A complete list of all known run log codes and descriptions.
        /// Readonly - cannot be changed after initialisation.
        /// </summary>
        private static readonly RunLogMapEntry[] s_MapEntries = new RunLogMapEntry[]
        {
            // A.4.1.1 FID #0 (Bottom)
            new RunLogMapEntry("FID Front Actual Temperature", 535, RunLogType.Temperature),
            new RunLogMapEntry("FID Front Gas 1 Actual Flow", 567, RunLogType.Flow),
            new RunLogMapEntry("FID Front Gas 2 Actual Flow", 599, RunLogType.Flow),
            new RunLogMapEntry("FID Front Gas 3 Actual Flow", 631, RunLogType.Flow),
            new RunLogMapEntry("FID Front Flame Out Status", 676, RunLogType.Event),

            // A.4.1.2 FID #1 (Top)
            new RunLogMapEntry("FID Back Actual Temperature", 791, RunLogType.Temperature),
            new RunLogMapEntry("FID Back Gas 1 Actual Flow", 823, RunLogType.Flow),
            new RunLogMapEntry("FID Back Gas 2 Actual Flow", 855, RunLogType.Flow),
            new RunLogMapEntry("FID Back Gas 3 Actual Flow", 887, RunLogType.Flow),
            new RunLogMapEntry("FID Back Flame Out Status", 932, RunLogType.Event),

            // A.4.2.1 ECD #0 (Bottom)
            new RunLogMapEntry("ECD Front Actual Temperature", 1047, RunLogType.Temperature),
            new RunLogMapEntry("ECD Front Gas 1 Actual Flow", 1079, RunLogType.Flow),

            // A.4.2.2 ECD #1 (Top)
            new RunLogMapEntry("ECD Back Actual Temperature", 1303, RunLogType.Temperature),
            new RunLogMapEntry("ECD Back Gas 1 Actual Flow", 1335, RunLogType.Flow),

            // A.4.3.1 NPD #0 (Bottom)
            new RunLogMapEntry("NPD Front Actual Temperature", 1559, RunLogType.Temperature),
            new RunLogMapEntry("NPD Front Gas 1 Actual Flow", 1591, RunLogType.Flow),
            new RunLogMapEntry("NPD Front Gas 2 Actual Flow", 1623, RunLogType.Flow),
            new RunLogMapEntry("NPD Front Gas 3 Actual Flow", 1655, RunLogType.Flow),
            new RunLogMapEntry("NPD Front Bead Out Status", 1687, RunLogType.Event),

            // A.4.3.2 NPD #1 (Top)
            new RunLogMapEntry("NPD Back Actual Temperature", 1815, RunLogType.Temperature),
            new RunLogMapEntry("NPD Back Gas 1 Actual Flow", 1847, RunLogType.Flow),
            new RunLogMapEntry("NPD Back Gas 2 Actual Flow", 1879, RunLogType.Flow),
            new RunLogMapEntry("NPD Back Gas 3 Actual Flow", 1911, RunLogType.Flow),
            new RunLogMapEntry("NPD Back Bead Out Status", 1943, RunLogType.Event),

            // A.4.4.1 TCD #0 (Bottom)
            new RunLogMapEntry("TCD Front Actual Temperature", 2071, RunLogType.Temperature),
            new RunLogMapEntry("TCD Front Gas 1 Actual Flow", 2103, RunLogType.Flow),
            new RunLogMapEntry("TCD Front Filament", 2288, RunLogType.Event),

            // A.4.4.2 TCD #1 (Top)
            new RunLogMapEntry("TCD Back Actual Temperature", 2327, RunLogType.Temperature),
            new RunLogMapEntry("TCD Back Gas 1 Actual Flow", 2359, RunLogType.Flow),
            new RunLogMapEntry("TCD Back Filament", 2544, RunLogType.Event),

            // A.4.5.1 FPD #0 (Bottom)
            new RunLogMapEntry("FPD Front Actual Base Temperature", 2583, RunLogType.Temperature),
            new RunLogMapEntry("FPD Front Actual Cell Temperature", 2615, RunLogType.Temperature),
            new RunLogMapEntry("FPD Front Gas 1 Actual Flow", 2647, RunLogType.Flow),
            new RunLogMapEntry("FPD Front Gas 2 Actual Flow", 2679, RunLogType.Flow),
            new RunLogMapEntry("FPD Front Flame Out Status", 2724, RunLogType.Event),
            new RunLogMapEntry("FPD Front PMT Voltage", 2732, RunLogType.Event),

            // A.4.5.2 FPD #1 (Top)
            new RunLogMapEntry("FPD Back Actual Base Temperature", 2839, RunLogType.Temperature),
            new RunLogMapEntry("FPD Back Actual Cell Temperature", 2871, RunLogType.Temperature),
            new RunLogMapEntry("FPD Back Gas 1 Actual Flow", 2903, RunLogType.Flow),
            new RunLogMapEntry("FPD Back Gas 2 Actual Flow", 2935, RunLogType.Flow),
            new RunLogMapEntry("FPD Back Flame Out Status", 2980, RunLogType.Event),
            new RunLogMapEntry("FPD Back PMT Voltage", 2988, RunLogType.Event),

            // A.4.6.1 PDD #0 (Bottom)
            new RunLogMapEntry("PDD Front Actual Temperature", 3095, RunLogType.Temperature),

            // A.4.6.2 PDD #1 (Top)
            new RunLogMapEntry("PDD Back Actual Temperature", 3351, RunLogType.Temperature),

            // A.4.7.1 GDI #0 (Bottom)
            new RunLogMapEntry("GDI Front Actual Temperature", 3607, RunLogType.Temperature),
            new RunLogMapEntry("GDI Front Gas 1 Actual Flow", 3639, RunLogType.Flow),
            new RunLogMapEntry("GDI Front Gas 2 Actual Flow", 3671, RunLogType.Flow),
            new RunLogMapEntry("GDI Front Gas 3 Actual Flow", 3703, RunLogType.Flow),

            // A.4.7.2 GDI #1 (Top)
            new RunLogMapEntry("GDI Back Actual Temperature", 3863, RunLogType.Temperature),
            new RunLogMapEntry("GDI Back Gas 1 Actual Flow", 3895, RunLogType.Flow),
            new RunLogMapEntry("GDI Back Gas 2 Actual Flow", 3927, RunLogType.Flow),
            new RunLogMapEntry("GDI Back Gas 3 Actual Flow", 3959, RunLogType.Flow),

            // A.4.8.1 SSL #0 (Bottom)
            new RunLogMapEntry("SSL Front Actual Temperature", 8231, RunLogType.Temperature),
            new RunLogMapEntry("SSL Front Actual Pressure", 8279, RunLogType.Pressure),
            new RunLogMapEntry("SSL Front Actual Split Flow", 8327, RunLogType.Flow),
            new RunLogMapEntry("SSL Front Actual Purge Flow", 8359, RunLogType.Flow),
            new RunLogMapEntry("SSL Front Actual Column Flow", 8391, RunLogType.Flow),

            // A.4.8.2 SSL #1 (Top)
            new RunLogMapEntry("SSL Back Actual Temperature", 8487, RunLogType.Temperature),
            new RunLogMapEntry("SSL Back Actual Pressure", 8535, RunLogType.Pressure),
            new RunLogMapEntry("SSL Back Actual Split Flow", 8583, RunLogType.Flow),
            new RunLogMapEntry("SSL Back Actual Purge Flow", 8615, RunLogType.Flow),
            new RunLogMapEntry("SSL Back Actual Column Flow", 8647, RunLogType.Flow),

            // A.4.9.1 PTV #0 (Bottom)
            new RunLogMapEntry("PTV Front Actual Temperature", 8743, RunLogType.Temperature),
            new RunLogMapEntry("PTV Front Actual Pressure", 8791, RunLogType.Pressure),
            new RunLogMapEntry("PTV Front Actual Split Flow", 8839, RunLogType.Flow),
            new RunLogMapEntry("PTV Front Actual Purge Flow", 8871, RunLogType.Flow),
            new RunLogMapEntry("PTV Front Actual Column Flow", 8903, RunLogType.Flow),

            // A.4.9.2 PTV #1 (Top)
            new RunLogMapEntry("PTV Back Actual Temperature", 8999, RunLogType.Temperature),
            new RunLogMapEntry("PTV Back Actual Pressure", 9047, RunLogType.Pressure),
            new RunLogMapEntry("PTV Back Actual Split Flow", 9095, RunLogType.Flow),
            new RunLogMapEntry("PTV Back Actual Purge Flow", 9127, RunLogType.Flow),
            new RunLogMapEntry("PTV Back Actual Column Flow", 9159, RunLogType.Flow),

            // A.4.10 EXT
            new RunLogMapEntry("EXT Heater 1 Actual Temperature", 20503, RunLogType.Temperature),
            new RunLogMapEntry("EXT Heater 2 Actual Temperature", 20535, RunLogType.Temperature),

            // A.4.11 Aux Oven Heater
            new RunLogMapEntry("Aux Oven Heater 1 Actual Temperature", 20759, RunLogType.Temperature),
            new RunLogMapEntry("Aux Oven Heater 2 Actual Temperature", 20791, RunLogType.Temperature),

            // A.4.12 AUX Carrier Device #1
            new RunLogMapEntry("AUX Carrier Device #1- Channel 1 Actual Pressure", 21591, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1- Channel 2 Actual Pressure", 21623, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1- Channel 3 Actual Pressure", 21655, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1- Channel 1 Actual Column Flow", 21703, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #1- Channel 2 Actual Column Flow", 21719, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #1- Channel 3 Actual Column Flow", 21735, RunLogType.Flow),

            // A.4.13 AUX Carrier Device #2
            new RunLogMapEntry("AUX Carrier Device #2- Channel 1 Actual Pressure", 21847, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2- Channel 2 Actual Pressure", 21879, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2- Channel 3 Actual Pressure", 21911, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2- Channel 1 Actual Column Flow", 21959, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #2- Channel 2 Actual Column Flow", 21975, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #2- Channel 3 Actual Column Flow", 21991, RunLogType.Flow),

            // A.4.17 OVEN
            new RunLogMapEntry("OVEN Actual Temperature", 28695, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Door Open", 28912, RunLogType.Event),

            // A.4.18 AUX FID-Right
            new RunLogMapEntry("AUX FID Right Actual Temperature", 41495, RunLogType.Temperature),
            new RunLogMapEntry("AUX FID Right Gas 1 Actual Flow", 41527, RunLogType.Flow),
            new RunLogMapEntry("AUX FID Right Gas 2 Actual Flow", 41559, RunLogType.Flow),
            new RunLogMapEntry("AUX FID Right Gas 3 Actual Flow", 41591, RunLogType.Flow),
            new RunLogMapEntry("AUX FID Right Flame Out Status", 41636, RunLogType.Event),

            // A.4.19 AUX FID-Left
            new RunLogMapEntry("AUX FID Left Actual Temperature", 41751, RunLogType.Temperature),
            new RunLogMapEntry("AUX FID Left Gas 1 Actual Flow", 41783, RunLogType.Flow),
            new RunLogMapEntry("AUX FID Left Gas 2 Actual Flow", 41815, RunLogType.Flow),
            new RunLogMapEntry("AUX FID Left Gas 3 Actual Flow", 41847, RunLogType.Flow),
            new RunLogMapEntry("AUX FID Left Flame Out Status", 41892, RunLogType.Event),

            // A.4.20.1 AUX ECD-Right
            new RunLogMapEntry("AUX ECD Right Actual Temperature", 42007, RunLogType.Temperature),
            new RunLogMapEntry("AUX ECD Right Gas 1 Actual Flow", 42039, RunLogType.Flow),

            // A.4.20.2 AUX ECD-Left
            new RunLogMapEntry("AUX ECD Left Actual Temperature", 42263, RunLogType.Temperature),
            new RunLogMapEntry("AUX ECD Left Gas 1 Actual Flow", 42295, RunLogType.Flow),

            // A.4.21.1 AUX NPD-Right
            new RunLogMapEntry("AUX NPD Right Actual Temperature", 42519, RunLogType.Temperature),
            new RunLogMapEntry("AUX NPD Right Gas 1 Actual Flow", 42551, RunLogType.Flow),
            new RunLogMapEntry("AUX NPD Right Gas 2 Actual Flow", 42583, RunLogType.Flow),
            new RunLogMapEntry("AUX NPD Right Gas 3 Actual Flow", 42615, RunLogType.Flow),
            new RunLogMapEntry("AUX NPD Right Bead Out Status", 42647, RunLogType.Event),

            // A.4.21.2 AUX NPD-Left
            new RunLogMapEntry("AUX NPD Left Actual Temperature", 42775, RunLogType.Temperature),
            new RunLogMapEntry("AUX NPD Left Gas 1 Actual Flow", 42807, RunLogType.Flow),
            new RunLogMapEntry("AUX NPD Left Gas 2 Actual Flow", 42839, RunLogType.Flow),
            new RunLogMapEntry("AUX NPD Left Gas 3 Actual Flow", 42871, RunLogType.Flow),
            new RunLogMapEntry("AUX NPD Left Bead Out Status", 42903, RunLogType.Event),

            // A.4.22.1 AUX TCD-Right
            new RunLogMapEntry("AUX TCD Right Actual Temperature", 43031, RunLogType.Temperature),
            new RunLogMapEntry("AUX TCD Right Gas 1 Actual Flow", 43063, RunLogType.Flow),
            new RunLogMapEntry("AUX TCD Right Filament", 43248, RunLogType.Event),

            // A.4.22.2 AUX TCD-Left
            new RunLogMapEntry("AUX TCD Left Actual Temperature", 43287, RunLogType.Temperature),
            new RunLogMapEntry("AUX TCD Left Gas 1 Actual Flow", 43319, RunLogType.Flow),
            new RunLogMapEntry("AUX TCD Left Filament", 43504, RunLogType.Event),

            // A.4.23.1 AUX FPD-Right
            new RunLogMapEntry("AUX FPD Right Actual Base Temperature", 43543, RunLogType.Temperature),
            new RunLogMapEntry("AUX FPD Right Actual Cell Temperature", 43575, RunLogType.Temperature),
            new RunLogMapEntry("AUX FPD Right Gas 1 Actual Flow", 43607, RunLogType.Flow),
            new RunLogMapEntry("AUX FPD Right Gas 2 Actual Flow", 43639, RunLogType.Flow),
            new RunLogMapEntry("AUX FPD Right Flame Out Status", 43684, RunLogType.Event),
            new RunLogMapEntry("AUX FPD Right PMT Voltage", 43692, RunLogType.Event),

            // A.4.23.2 AUX FPD-Left
            new RunLogMapEntry("AUX FPD Left Actual Base Temperature", 43799, RunLogType.Temperature),
            new RunLogMapEntry("AUX FPD Left Actual Cell Temperature", 43831, RunLogType.Temperature),
            new RunLogMapEntry("AUX FPD Left Gas 1 Actual Flow", 43863, RunLogType.Flow),
            new RunLogMapEntry("AUX FPD Left Gas 2 Actual Flow", 43895, RunLogType.Flow),
            new RunLogMapEntry("AUX FPD Left Flame Out Status", 43940, RunLogType.Event),
            new RunLogMapEntry("AUX FPD Left PMT Voltage", 43948, RunLogType.Event),

            // A.4.24.1 AUX PDD-Right
            new RunLogMapEntry("AUX PDD Right Actual Temperature", 44055, RunLogType.Temperature),

            // A.4.24.2 AUX PDD-Left
            new RunLogMapEntry("AUX PDD Left Actual Temperature", 44311, RunLogType.Temperature),

            // A.4.25.1 AUX GDI-Right
            new RunLogMapEntry("AUX GDI Right Actual Temperature", 44567, RunLogType.Temperature),
            new RunLogMapEntry("AUX GDI Right Gas 1 Actual Flow", 44599, RunLogType.Flow),
            new RunLogMapEntry("AUX GDI Right Gas 2 Actual Flow", 44631, RunLogType.Flow),
            new RunLogMapEntry("AUX GDI Right Gas 3 Actual Flow", 44663, RunLogType.Flow),

            // A.4.25.2 AUX GDI-Left
            new RunLogMapEntry("AUX GDI Left Actual Temperature", 44823, RunLogType.Temperature),
            new RunLogMapEntry("AUX GDI Left Gas 1 Actual Flow", 44855, RunLogType.Flow),
            new RunLogMapEntry("AUX GDI Left Gas 2 Actual Flow", 44887, RunLogType.Flow),
            new RunLogMapEntry("AUX GDI Left Gas 3 Actual Flow", 44919, RunLogType.Flow),

            // A.5.21 MISC
            new RunLogMapEntry("MISC Run Aborted by User", 32752, RunLogType.Event),

            // A.5.1 INJ #0
            new RunLogMapEntry("INJ Front Temperature Setpoint", 32769, RunLogType.Temperature),
            new RunLogMapEntry("INJ Front Temperature On/Off", 32770, RunLogType.OnOff),

            new RunLogMapEntry("INJ Front Pressure Setpoint", 32772, RunLogType.Pressure),
            new RunLogMapEntry("INJ Front Pressure On/Off", 32773, RunLogType.OnOff),

            new RunLogMapEntry("INJ Front Split Flow Setpoint", 32776, RunLogType.Flow),
            new RunLogMapEntry("INJ Front Split Flow On/Off", 32777, RunLogType.OnOff),

            new RunLogMapEntry("INJ Front Purge Flow Setpoint", 32780, RunLogType.Flow),
            new RunLogMapEntry("INJ Front Purge Flow On/Off", 32781, RunLogType.OnOff),

            new RunLogMapEntry("INJ Front Column Flow Setpoint", 32782, RunLogType.Flow),
            new RunLogMapEntry("INJ Front Column Flow On/Off", 32783, RunLogType.OnOff),

            new RunLogMapEntry("INJ Front Flow Mode", 32784, RunLogType.Index),
            new RunLogMapEntry("INJ Front Vacuum Comp. On/Off", 32785, RunLogType.OnOff),

            new RunLogMapEntry("INJ Front Split Mode", 32800, RunLogType.Index),
            new RunLogMapEntry("INJ Front Splitless Time", 32802, RunLogType.Time),
            new RunLogMapEntry("INJ Front Const. Septum Purge On/Off", 32804, RunLogType.OnOff),
            new RunLogMapEntry("INJ Front Stop Purge Time", 32805, RunLogType.Time),

            new RunLogMapEntry("INJ Front Surge Pressure", 32808, RunLogType.Pressure),
            new RunLogMapEntry("INJ Front Surge Time", 32809, RunLogType.Time),

            new RunLogMapEntry("INJ Front Carrier Initial Time", 32812, RunLogType.Time),
            new RunLogMapEntry("INJ Front Carrier Ramps", 32813, RunLogType.Index),
            new RunLogMapEntry("INJ Front Carrier Ramp #0 Rate", 32816, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Front Carrier Ramp #0 Value", 32817, RunLogType.Pressure),
            new RunLogMapEntry("INJ Front Carrier Ramp #0 Time", 32818, RunLogType.Time),

            new RunLogMapEntry("INJ Front Carrier Ramp #1 Rate", 32824, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Front Carrier Ramp #1 Value", 32825, RunLogType.Pressure),
            new RunLogMapEntry("INJ Front Carrier Ramp #1 Time", 32826, RunLogType.Time),

            new RunLogMapEntry("INJ Front Carrier Ramp #2 Rate", 32832, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Front Carrier Ramp #2 Value", 32833, RunLogType.Pressure),
            new RunLogMapEntry("INJ Front Carrier Ramp #2 Time", 32834, RunLogType.Time),

            new RunLogMapEntry("INJ Front Post Run Pressure", 32836, RunLogType.Pressure),

            new RunLogMapEntry("INJ Front PTV Ramped Pressure On/Off", 32848, RunLogType.OnOff),
            new RunLogMapEntry("INJ Front PTV Inject Pressure", 32852, RunLogType.Pressure),
            new RunLogMapEntry("INJ Front PTV Inject Time", 32853, RunLogType.Time),
            new RunLogMapEntry("INJ Front PTV Vent Flow", 32854, RunLogType.Flow),

            new RunLogMapEntry("INJ Front PTV Evaporation Phase On/Off", 32864, RunLogType.OnOff),
            new RunLogMapEntry("INJ Front PTV Evaporation Phase Pressure", 32865, RunLogType.Pressure),
            new RunLogMapEntry("INJ Front PTV Evaporation Phase Rate", 32866, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Front PTV Evaporation Phase Temperature", 32867, RunLogType.Temperature),
            new RunLogMapEntry("INJ Front PTV Evaporation Phase Time", 32868, RunLogType.Time),
            new RunLogMapEntry("INJ Front PTV Evaporation Phase Flow", 32869, RunLogType.Flow),
            new RunLogMapEntry("INJ Front PTV Inject./Evap. Back Flush Enable", 32870, RunLogType.OnOff),

            new RunLogMapEntry("INJ Front PTV Transfer Pressure", 32880, RunLogType.Pressure),
            new RunLogMapEntry("INJ Front PTV Transfer Rate", 32881, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Front PTV Transfer Temperature", 32882, RunLogType.Temperature),
            new RunLogMapEntry("INJ Front PTV Transfer Time", 32883, RunLogType.Time),
            new RunLogMapEntry("INJ Front PTV Transfer Delay", 32884, RunLogType.Time),

            new RunLogMapEntry("INJ Front PTV Cleaning Phase On/Off", 32896, RunLogType.OnOff),
            new RunLogMapEntry("INJ Front PTV Cleaning Phase Temp. Rate", 32897, RunLogType.TemperatureRate),
            new RunLogMapEntry("INJ Front PTV Cleaning Phase Temperature", 32898, RunLogType.Temperature),
            new RunLogMapEntry("INJ Front PTV Cleaning Phase Time", 32899, RunLogType.Time),
            new RunLogMapEntry("INJ Front PTV Cleaning Phase Flow", 32900, RunLogType.Flow),
            new RunLogMapEntry("INJ Front PTV Clean. Phase Back Flush Enable", 32901, RunLogType.OnOff),

            new RunLogMapEntry("INJ Front PTV Post Cycle Temperature Mode", 32912, RunLogType.Index),

            // A.5.2 INJ #1
            new RunLogMapEntry("INJ Back Temperature Setpoint", 33025, RunLogType.Temperature),
            new RunLogMapEntry("INJ Back Temperature On/Off", 33026, RunLogType.OnOff),

            new RunLogMapEntry("INJ Back Pressure Setpoint", 33028, RunLogType.Pressure),
            new RunLogMapEntry("INJ Back Pressure On/Off", 33029, RunLogType.OnOff),

            new RunLogMapEntry("INJ Back Split Flow Setpoint", 33032, RunLogType.Flow),
            new RunLogMapEntry("INJ Back Split Flow On/Off", 33033, RunLogType.OnOff),

            new RunLogMapEntry("INJ Back Purge Flow Setpoint", 33036, RunLogType.Flow),
            new RunLogMapEntry("INJ Back Purge Flow On/Off", 33037, RunLogType.OnOff),

            new RunLogMapEntry("INJ Back Column Flow Setpoint", 33038, RunLogType.Flow),
            new RunLogMapEntry("INJ Back Column Flow On/Off", 33039, RunLogType.OnOff),

            new RunLogMapEntry("INJ Back Flow Mode", 33040, RunLogType.Index),
            new RunLogMapEntry("INJ Back Vacuum Comp. On/Off", 33041, RunLogType.OnOff),

            new RunLogMapEntry("INJ Back Split Mode", 33056, RunLogType.Index),
            new RunLogMapEntry("INJ Back Splitless Time", 33058, RunLogType.Time),
            new RunLogMapEntry("INJ Back Const. Septum Purge On/Off", 33060, RunLogType.OnOff),
            new RunLogMapEntry("INJ Back Stop Purge Time", 33061, RunLogType.Time),

            new RunLogMapEntry("INJ Back Surge Pressure", 33064, RunLogType.Pressure),
            new RunLogMapEntry("INJ Back Surge Time", 33065, RunLogType.Time),

            new RunLogMapEntry("INJ Back Carrier Initial Time", 33068, RunLogType.Time),
            new RunLogMapEntry("INJ Back Carrier Ramps", 33069, RunLogType.Index),
            new RunLogMapEntry("INJ Back Carrier Ramp #0 Rate", 33072, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Back Carrier Ramp #0 Value", 33073, RunLogType.Pressure),
            new RunLogMapEntry("INJ Back Carrier Ramp #0 Time", 33074, RunLogType.Time),

            new RunLogMapEntry("INJ Back Carrier Ramp #1 Rate", 33080, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Back Carrier Ramp #1 Value", 33081, RunLogType.Pressure),
            new RunLogMapEntry("INJ Back Carrier Ramp #1 Time", 33082, RunLogType.Time),

            new RunLogMapEntry("INJ Back Carrier Ramp #2 Rate", 33088, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Back Carrier Ramp #2 Value", 33089, RunLogType.Pressure),
            new RunLogMapEntry("INJ Back Carrier Ramp #2 Time", 33090, RunLogType.Time),

            new RunLogMapEntry("INJ Back Post Run Pressure", 33092, RunLogType.Pressure),

            new RunLogMapEntry("INJ Back PTV Ramped Pressure On/Off", 33104, RunLogType.OnOff),
            new RunLogMapEntry("INJ Back PTV Inject Pressure", 33108, RunLogType.Pressure),
            new RunLogMapEntry("INJ Back PTV Inject Time", 33109, RunLogType.Time),
            new RunLogMapEntry("INJ Back PTV Vent Flow", 33110, RunLogType.Flow),

            new RunLogMapEntry("INJ Back PTV Evaporation Phase On/Off", 33120, RunLogType.OnOff),
            new RunLogMapEntry("INJ Back PTV Evaporation Phase Pressure", 33121, RunLogType.Pressure),
            new RunLogMapEntry("INJ Back PTV Evaporation Phase Rate", 33122, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Back PTV Evaporation Phase Temperature", 33123, RunLogType.Temperature),
            new RunLogMapEntry("INJ Back PTV Evaporation Phase Time", 33124, RunLogType.Time),
            new RunLogMapEntry("INJ Back PTV Evaporation Phase Flow", 33125, RunLogType.Flow),
            new RunLogMapEntry("INJ Back PTV Inject/Evap. Back Flush Enable", 33126, RunLogType.OnOff),

            new RunLogMapEntry("INJ Back PTV Transfer Pressure", 33136, RunLogType.Pressure),
            new RunLogMapEntry("INJ Back PTV Transfer Rate", 33137, RunLogType.PressureRate),
            new RunLogMapEntry("INJ Back PTV Transfer Temperature", 33138, RunLogType.Temperature),
            new RunLogMapEntry("INJ Back PTV Transfer Time", 33139, RunLogType.Time),
            new RunLogMapEntry("INJ Back PTV Transfer Delay", 33140, RunLogType.Time),

            new RunLogMapEntry("INJ Back PTV Cleaning Phase On/Off", 33152, RunLogType.OnOff),
            new RunLogMapEntry("INJ Back PTV Cleaning Phase Temp. Rate", 33153, RunLogType.TemperatureRate),
            new RunLogMapEntry("INJ Back PTV Cleaning Phase Temperature", 33154, RunLogType.Temperature),
            new RunLogMapEntry("INJ Back PTV Cleaning Phase Time", 33155, RunLogType.Time),
            new RunLogMapEntry("INJ Back PTV Cleaning Phase Flow", 33156, RunLogType.Flow),
            new RunLogMapEntry("INJ Back PTV Clean. Phase Back Flush Enable", 33157, RunLogType.OnOff),

            new RunLogMapEntry("INJ Back PTV Post Cycle Temperature Mode", 33168, RunLogType.Index),

            // A.5.3 DET #0
            new RunLogMapEntry("DET Front Temperature Setpoint", 33281, RunLogType.Temperature),
            new RunLogMapEntry("DET Front Temperature On/Off", 33282, RunLogType.OnOff),

            new RunLogMapEntry("DET Front Hydrogen Flow Setpoint", 33296, RunLogType.Flow),
            new RunLogMapEntry("DET Front Hydrogen Flow On/Off", 33297, RunLogType.OnOff),
            new RunLogMapEntry("DET Front Air Flow Setpoint", 33298, RunLogType.Flow),
            new RunLogMapEntry("DET Front Air Flow Flow On/Off", 33299, RunLogType.OnOff),
            new RunLogMapEntry("DET Front MakeUp Flow Setpoint", 33300, RunLogType.Flow),
            new RunLogMapEntry("DET Front MakeUp Flow On/Off", 33301, RunLogType.OnOff),

            new RunLogMapEntry("DET Front Digital Filter Select", 33312, RunLogType.Index),
            new RunLogMapEntry("DET Front Signal Offset", 33314, RunLogType.Index),

            new RunLogMapEntry("DET Front FID Flame On/Off", 33328, RunLogType.OnOff),
            new RunLogMapEntry("DET Front FID Ignition Threshold", 33329, RunLogType.CurrentFid),

            new RunLogMapEntry("DET Front ECD Reference Current", 33344, RunLogType.CurrentEcd),
            new RunLogMapEntry("DET Front ECD Negative Pulse Width", 33345, RunLogType.PulseWidth),
            new RunLogMapEntry("DET Front ECD Positive Pulse Width", 33346, RunLogType.PulseWidth),
            new RunLogMapEntry("DET Front ECD Pulse Delay", 33347, RunLogType.Time),
            new RunLogMapEntry("DET Front ECD Negative Pulse Amplitude", 33348, RunLogType.PulseAmplitude),
            new RunLogMapEntry("DET Front ECD Positive Pulse Amplitude", 33349, RunLogType.PulseAmplitude),

            new RunLogMapEntry("DET Front NPD Bead Current Setpoint", 33360, RunLogType.CurrentNpd),
            new RunLogMapEntry("DET Front NPD Bead Current On/Off", 33361, RunLogType.OnOff),
            new RunLogMapEntry("DET Front NPD Polarization Voltage Setpoint", 33362, RunLogType.PolarizationVoltage),
            new RunLogMapEntry("DET Front NPD Hydrogen Delay Setpoint", 33365, RunLogType.Time),
            new RunLogMapEntry("DET Front NPD Hydrogen Delay On/Off", 33366, RunLogType.OnOff),

            new RunLogMapEntry("DET Front TCD Filament Temperature Setpoint", 33376, RunLogType.Temperature),
            new RunLogMapEntry("DET Front TCD Filament On/Off", 33377, RunLogType.OnOff),
            new RunLogMapEntry("DET Front TCD Polarity Mode", 33378, RunLogType.Index),

            new RunLogMapEntry("DET Front FPD Flame On/Off", 33392, RunLogType.OnOff),
            new RunLogMapEntry("DET Front FPD Ignition Threshold", 33393, RunLogType.CurrentFpd),
            new RunLogMapEntry("DET Front FPD PMT Voltage Setpoint", 33394, RunLogType.PmtVoltage),
            new RunLogMapEntry("DET Front FPD Cell Temperature Setpoint", 33395, RunLogType.Temperature),
            new RunLogMapEntry("DET Front FPD Cell Temperature On/Off", 33396, RunLogType.OnOff),

            new RunLogMapEntry("DET Front PDD Pulse Generator Module On/Off", 33408, RunLogType.OnOff),

            // A.5.4 DET #1
            new RunLogMapEntry("DET Back Temperature Setpoint", 33537, RunLogType.Temperature),
            new RunLogMapEntry("DET Back Temperature On/Off", 33538, RunLogType.OnOff),

            new RunLogMapEntry("DET Back Hydrogen Flow Setpoint", 33552, RunLogType.Flow),
            new RunLogMapEntry("DET Back Hydrogen Flow On/Off", 33553, RunLogType.OnOff),
            new RunLogMapEntry("DET Back Air Flow Setpoint", 33554, RunLogType.Flow),
            new RunLogMapEntry("DET Back Air Flow Flow On/Off", 33555, RunLogType.OnOff),
            new RunLogMapEntry("DET Back MakeUp Flow Setpoint", 33556, RunLogType.Flow),
            new RunLogMapEntry("DET Back MakeUp Flow On/Off", 33557, RunLogType.OnOff),

            new RunLogMapEntry("DET Back Digital Filter Select", 33568, RunLogType.Index),
            new RunLogMapEntry("DET Back Signal Offset", 33570, RunLogType.Index),

            new RunLogMapEntry("DET Back FID Flame On/Off", 33584, RunLogType.OnOff),
            new RunLogMapEntry("DET Back FID Ignition Threshold", 33585, RunLogType.CurrentFid),

            new RunLogMapEntry("DET Back ECD Reference Current", 33600, RunLogType.CurrentEcd),
            new RunLogMapEntry("DET Back ECD Negative Pulse Width", 33601, RunLogType.PulseWidth),
            new RunLogMapEntry("DET Back ECD Positive Pulse Width", 33602, RunLogType.PulseWidth),
            new RunLogMapEntry("DET Back ECD Pulse Delay", 33603, RunLogType.Time),
            new RunLogMapEntry("DET Back ECD Negative Pulse Amplitude", 33604, RunLogType.PulseAmplitude),
            new RunLogMapEntry("DET Back ECD Positive Pulse Amplitude", 33605, RunLogType.PulseAmplitude),

            new RunLogMapEntry("DET Back NPD Bead Current Setpoint", 33616, RunLogType.CurrentNpd),
            new RunLogMapEntry("DET Back NPD Bead Current On/Off", 33617, RunLogType.OnOff),
            new RunLogMapEntry("DET Back NPD Polarization Voltage Setpoint", 33618, RunLogType.PolarizationVoltage),
            new RunLogMapEntry("DET Back NPD Hydrogen Delay Setpoint", 33621, RunLogType.Time),
            new RunLogMapEntry("DET Back NPD Hydrogen Delay On/Off", 33622, RunLogType.OnOff),

            new RunLogMapEntry("DET Back TCD Filament Temperature Setpoint", 33632, RunLogType.Temperature),
            new RunLogMapEntry("DET Back TCD Filament On/Off", 33633, RunLogType.OnOff),
            new RunLogMapEntry("DET Back TCD Polarity Mode", 33634, RunLogType.Index),

            new RunLogMapEntry("DET Back FPD Flame On/Off", 33648, RunLogType.OnOff),
            new RunLogMapEntry("DET Back FPD Ignition Threshold", 33649, RunLogType.CurrentFpd),
            new RunLogMapEntry("DET Back FPD PMT Voltage Setpoint", 33650, RunLogType.PmtVoltage),
            new RunLogMapEntry("DET Back FPD Cell Temperature Setpoint", 33651, RunLogType.Temperature),
            new RunLogMapEntry("DET Back FPD Cell Temperature On/Off", 33652, RunLogType.OnOff),

            new RunLogMapEntry("DET Back PDD Pulse Generator Module On/Off", 33664, RunLogType.OnOff),

            // A.5.5 DET #2
            new RunLogMapEntry("DET AUX Right Temperature Setpoint", 37377, RunLogType.Temperature),
            new RunLogMapEntry("DET AUX Right Temperature On/Off", 37378, RunLogType.OnOff),

            new RunLogMapEntry("DET AUX Right Hydrogen Flow Setpoint", 37392, RunLogType.Flow),
            new RunLogMapEntry("DET AUX Right Hydrogen Flow On/Off", 37393, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Right Air Flow Setpoint", 37394, RunLogType.Flow),
            new RunLogMapEntry("DET AUX Right Air Flow Flow On/Off", 37395, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Right MakeUp Flow Setpoint", 37396, RunLogType.Flow),
            new RunLogMapEntry("DET AUX Right MakeUp Flow On/Off", 37397, RunLogType.OnOff),

            new RunLogMapEntry("DET AUX Right Digital Filter Select", 37408, RunLogType.Index),
            new RunLogMapEntry("DET AUX Right Signal Offset", 37410, RunLogType.Index),

            new RunLogMapEntry("DET AUX Right FID Flame On/Off", 37424, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Right FID Ignition Threshold", 37425, RunLogType.CurrentFid),

            new RunLogMapEntry("DET AUX Right ECD Reference Current", 37440, RunLogType.CurrentEcd),
            new RunLogMapEntry("DET AUX Right ECD Negative Pulse Width", 37441, RunLogType.PulseWidth),
            new RunLogMapEntry("DET AUX Right ECD Positive Pulse Width", 37442, RunLogType.PulseWidth),
            new RunLogMapEntry("DET AUX Right ECD Pulse Delay", 37443, RunLogType.Time),
            new RunLogMapEntry("DET AUX Right ECD Negative Pulse Amplitude", 37444, RunLogType.PulseAmplitude),
            new RunLogMapEntry("DET AUX Right ECD Positive Pulse Amplitude", 37445, RunLogType.PulseAmplitude),

            new RunLogMapEntry("DET AUX Right NPD Bead Current Setpoint", 37456, RunLogType.CurrentNpd),
            new RunLogMapEntry("DET AUX Right NPD Bead Current On/Off", 37457, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Right NPD Polarization Voltage Setpoint", 37458, RunLogType.PolarizationVoltage),
            new RunLogMapEntry("DET AUX Right NPD Hydrogen Delay Setpoint", 37461, RunLogType.Time),
            new RunLogMapEntry("DET AUX Right NPD Hydrogen Delay On/Off", 37462, RunLogType.OnOff),

            new RunLogMapEntry("DET AUX Right TCD Filament Temperature Setpoint", 37472, RunLogType.Temperature),
            new RunLogMapEntry("DET AUX Right TCD Filament On/Off", 37473, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Right TCD Polarity Mode", 37474, RunLogType.Index),

            new RunLogMapEntry("DET AUX Right FPD Flame On/Off", 37488, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Right FPD Ignition Threshold", 37489, RunLogType.CurrentFpd),
            new RunLogMapEntry("DET AUX Right FPD PMT Voltage Setpoint", 37490, RunLogType.PmtVoltage),
            new RunLogMapEntry("DET AUX Right FPD Cell Temperature Setpoint", 37491, RunLogType.Temperature),
            new RunLogMapEntry("DET AUX Right FPD Cell Temperature On/Off", 37492, RunLogType.OnOff),

            new RunLogMapEntry("DET AUX Right PDD Pulse Generator Module On/Off", 37504, RunLogType.OnOff),

            // A.5.6 DET #3
            new RunLogMapEntry("DET AUX Left Temperature Setpoint", 37633, RunLogType.Temperature),
            new RunLogMapEntry("DET AUX Left Temperature On/Off", 37634, RunLogType.OnOff),

            new RunLogMapEntry("DET AUX Left Hydrogen Flow Setpoint", 37648, RunLogType.Flow),
            new RunLogMapEntry("DET AUX Left Hydrogen Flow On/Off", 37649, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Left Air Flow Setpoint", 37650, RunLogType.Flow),
            new RunLogMapEntry("DET AUX Left Air Flow Flow On/Off", 37651, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Left MakeUp Flow Setpoint", 37652, RunLogType.Flow),
            new RunLogMapEntry("DET AUX Left MakeUp Flow On/Off", 37653, RunLogType.OnOff),

            new RunLogMapEntry("DET AUX Left Digital Filter Select", 37664, RunLogType.Index),
            new RunLogMapEntry("DET AUX Left Signal Offset", 37666, RunLogType.Index),

            new RunLogMapEntry("DET AUX Left FID Flame On/Off", 37680, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Left FID Ignition Threshold", 37681, RunLogType.CurrentFid),

            new RunLogMapEntry("DET AUX Left ECD Reference Current", 37696, RunLogType.CurrentEcd),
            new RunLogMapEntry("DET AUX Left ECD Negative Pulse Width", 37697, RunLogType.PulseWidth),
            new RunLogMapEntry("DET AUX Left ECD Positive Pulse Width", 37698, RunLogType.PulseWidth),
            new RunLogMapEntry("DET AUX Left ECD Pulse Delay", 37699, RunLogType.Time),
            new RunLogMapEntry("DET AUX Left ECD Negative Pulse Amplitude", 37700, RunLogType.PulseAmplitude),
            new RunLogMapEntry("DET AUX Left ECD Positive Pulse Amplitude", 37701, RunLogType.PulseAmplitude),

            new RunLogMapEntry("DET AUX Left NPD Bead Current Setpoint", 37712, RunLogType.CurrentNpd),
            new RunLogMapEntry("DET AUX Left NPD Bead Current On/Off", 37713, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Left NPD Polarization Voltage Setpoint", 37714, RunLogType.PolarizationVoltage),
            new RunLogMapEntry("DET AUX Left NPD Hydrogen Delay Setpoint", 37717, RunLogType.Time),
            new RunLogMapEntry("DET AUX Left NPD Hydrogen Delay On/Off", 37718, RunLogType.OnOff),

            new RunLogMapEntry("DET AUX Left TCD Filament Temperature Setpoint", 37728, RunLogType.Temperature),
            new RunLogMapEntry("DET AUX Left TCD Filament On/Off", 37729, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Left TCD Polarity Mode", 37730, RunLogType.Index),

            new RunLogMapEntry("DET AUX Left FPD Flame On/Off", 37744, RunLogType.OnOff),
            new RunLogMapEntry("DET AUX Left FPD Ignition Threshold", 37745, RunLogType.CurrentFpd),
            new RunLogMapEntry("DET AUX Left FPD PMT Voltage Setpoint", 37746, RunLogType.PmtVoltage),
            new RunLogMapEntry("DET AUX Left FPD Cell Temperature Setpoint", 37747, RunLogType.Temperature),
            new RunLogMapEntry("DET AUX Left FPD Cell Temperature On/Off", 37748, RunLogType.OnOff),

            new RunLogMapEntry("DET AUX Left PDD Pulse Generator Module On/Off", 37760, RunLogType.OnOff),

            // A.5.7 OVEN
            new RunLogMapEntry("OVEN Initial Temperature Setpoint", 33793, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Initial Temperature On/Off", 33794, RunLogType.OnOff),
            new RunLogMapEntry("OVEN Initial Time", 33795, RunLogType.Time),

            new RunLogMapEntry("OVEN Postrun Temperature Setpoint", 33808, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Postrun Temperature On/Off", 33809, RunLogType.OnOff),
            new RunLogMapEntry("OVEN Postrun Time", 33810, RunLogType.Time),

            new RunLogMapEntry("OVEN # of Ramps", 33920, RunLogType.Index),

            new RunLogMapEntry("OVEN Ramp #00 Rate", 33921, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #00 Value", 33922, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #00 Time", 33923, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #01 Rate", 33925, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #01 Value", 33926, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #01 Time", 33927, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #02 Rate", 33929, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #02 Value", 33930, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #02 Time", 33931, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #03 Rate", 33933, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #03 Value", 33934, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #03 Time", 33935, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #04 Rate", 33937, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #04 Value", 33938, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #04 Time", 33939, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #05 Rate", 33941, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #05 Value", 33942, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #05 Time", 33943, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #06 Rate", 33945, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #06 Value", 33946, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #06 Time", 33947, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #07 Rate", 33949, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #07 Value", 33950, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #07 Time", 33951, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #08 Rate", 33953, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #08 Value", 33954, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #08 Time", 33955, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #09 Rate", 33957, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #09 Value", 33958, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #09 Time", 33959, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #10 Rate", 33961, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #10 Value", 33962, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #10 Time", 33963, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #11 Rate", 33965, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #11 Value", 33966, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #11 Time", 33967, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #12 Rate", 33969, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #12 Value", 33970, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #12 Time", 33971, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #13 Rate", 33973, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #13 Value", 33974, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #13 Time", 33975, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #14 Rate", 33977, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #14 Value", 33978, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #14 Time", 33979, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #15 Rate", 33981, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #15 Value", 33982, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #15 Time", 33983, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #16 Rate", 33985, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #16 Value", 33986, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #16 Time", 33987, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #17 Rate", 33989, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #17 Value", 33990, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #17 Time", 33991, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #18 Rate", 33993, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #18 Value", 33994, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #18 Time", 33995, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #19 Rate", 33997, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #19 Value", 33998, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #19 Time", 33999, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #20 Rate", 34001, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #20 Value", 34002, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #20 Time", 34003, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #21 Rate", 34005, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #21 Value", 34006, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #21 Time", 34007, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #22 Rate", 34009, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #22 Value", 34010, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #22 Time", 34011, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #23 Rate", 34013, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #23 Value", 34014, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #23 Time", 34015, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #24 Rate", 34017, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #24 Value", 34018, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #24 Time", 34019, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #25 Rate", 34021, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #25 Value", 34022, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #25 Time", 34023, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #26 Rate", 34025, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #26 Value", 34026, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #26 Time", 34027, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #27 Rate", 34029, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #27 Value", 34030, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #27 Time", 34031, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #28 Rate", 34033, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #28 Value", 34034, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #28 Time", 34035, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #29 Rate", 34037, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #29 Value", 34038, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #29 Time", 34039, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #30 Rate", 34041, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #30 Value", 34042, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #30 Time", 34043, RunLogType.Time),

            new RunLogMapEntry("OVEN Ramp #31 Rate", 34045, RunLogType.TemperatureRate),
            new RunLogMapEntry("OVEN Ramp #31 Value", 34046, RunLogType.Temperature),
            new RunLogMapEntry("OVEN Ramp #31 Time", 34047, RunLogType.Time),

            new RunLogMapEntry("TIMED EV - Number of active events", 34048, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #01 – Run Time", 34052, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #01 – Event Type", 34053, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #01 – Event Parameter", 34054, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #01 – Optional Value", 34055, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #02 – Run Time", 34056, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #02 – Event Type", 34057, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #02 – Event Parameter", 34058, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #02 – Optional Value", 34059, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #03 – Run Time", 34060, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #03 – Event Type", 34061, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #03 – Event Parameter", 34062, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #03 – Optional Value", 34063, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #04 – Run Time", 34064, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #04 – Event Type", 34065, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #04 – Event Parameter", 34066, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #04 – Optional Value", 34067, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #05 – Run Time", 34068, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #05 – Event Type", 34069, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #05 – Event Parameter", 34070, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #05 – Optional Value", 34071, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #06 – Run Time", 34072, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #06 – Event Type", 34073, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #06 – Event Parameter", 34074, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #06 – Optional Value", 34075, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #07 – Run Time", 34076, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #07 – Event Type", 34077, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #07 – Event Parameter", 34078, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #07 – Optional Value", 34079, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #08 – Run Time", 34080, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #08 – Event Type", 34081, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #08 – Event Parameter", 34082, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #08 – Optional Value", 34083, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #09 – Run Time", 34084, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #09 – Event Type", 34085, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #09 – Event Parameter", 34086, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #09 – Optional Value", 34087, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #10 – Run Time", 34088, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #10 – Event Type", 34089, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #10 – Event Parameter", 34090, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #10 – Optional Value", 34091, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #11 – Run Time", 34092, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #11 – Event Type", 34093, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #11 – Event Parameter", 34094, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #11 – Optional Value", 34095, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #12 – Run Time", 34096, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #12 – Event Type", 34097, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #12 – Event Parameter", 34098, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #12 – Optional Value", 34099, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #13 – Run Time", 34100, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #13 – Event Type", 34101, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #13 – Event Parameter", 34102, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #13 – Optional Value", 34103, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #14 – Run Time", 34104, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #14 – Event Type", 34105, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #14 – Event Parameter", 34106, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #14 – Optional Value", 34107, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #15 – Run Time", 34108, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #15 – Event Type", 34109, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #15 – Event Parameter", 34110, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #15 – Optional Value", 34111, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #16 – Run Time", 34112, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #16 – Event Type", 34113, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #16 – Event Parameter", 34114, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #16 – Optional Value", 34115, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #17 – Run Time", 34116, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #17 – Event Type", 34117, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #17 – Event Parameter", 34118, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #17 – Optional Value", 34119, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #18 – Run Time", 34120, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #18 – Event Type", 34121, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #18 – Event Parameter", 34122, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #18 – Optional Value", 34123, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #19 – Run Time", 34124, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #19 – Event Type", 34125, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #19 – Event Parameter", 34126, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #19 – Optional Value", 34127, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #20 – Run Time", 34128, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #20 – Event Type", 34129, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #20 – Event Parameter", 34130, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #20 – Optional Value", 34131, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #21 – Run Time", 34132, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #21 – Event Type", 34133, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #21 – Event Parameter", 34134, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #21 – Optional Value", 34135, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #22 – Run Time", 34136, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #22 – Event Type", 34137, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #22 – Event Parameter", 34138, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #22 – Optional Value", 34139, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #23 – Run Time", 34140, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #23 – Event Type", 34141, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #23 – Event Parameter", 34142, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #23 – Optional Value", 34143, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #24 – Run Time", 34144, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #24 – Event Type", 34145, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #24 – Event Parameter", 34146, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #24 – Optional Value", 34147, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #25 – Run Time", 34148, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #25 – Event Type", 34149, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #25 – Event Parameter", 34150, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #25 – Optional Value", 34151, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #26 – Run Time", 34152, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #26 – Event Type", 34153, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #26 – Event Parameter", 34154, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #26 – Optional Value", 34155, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #27 – Run Time", 34156, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #27 – Event Type", 34157, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #27 – Event Parameter", 34158, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #27 – Optional Value", 34159, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #28 – Run Time", 34160, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #28 – Event Type", 34161, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #28 – Event Parameter", 34162, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #28 – Optional Value", 34163, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #29 – Run Time", 34164, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #29 – Event Type", 34165, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #29 – Event Parameter", 34166, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #29 – Optional Value", 34167, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #30 – Run Time", 34168, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #30 – Event Type", 34169, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #30 – Event Parameter", 34170, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #30 – Optional Value", 34171, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #31 – Run Time", 34172, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #31 – Event Type", 34173, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #31 – Event Parameter", 34174, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #31 – Optional Value", 34175, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #32 – Run Time", 34176, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #32 – Event Type", 34177, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #32 – Event Parameter", 34178, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #32 – Optional Value", 34179, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #33 – Run Time", 34180, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #33 – Event Type", 34181, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #33 – Event Parameter", 34182, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #33 – Optional Value", 34183, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #34 – Run Time", 34184, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #34 – Event Type", 34185, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #34 – Event Parameter", 34186, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #34 – Optional Value", 34187, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #35 – Run Time", 34188, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #35 – Event Type", 34189, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #35 – Event Parameter", 34190, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #35 – Optional Value", 34191, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #36 – Run Time", 34192, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #36 – Event Type", 34193, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #36 – Event Parameter", 34194, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #36 – Optional Value", 34195, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #37 – Run Time", 34196, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #37 – Event Type", 34197, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #37 – Event Parameter", 34198, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #37 – Optional Value", 34199, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #38 – Run Time", 34200, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #38 – Event Type", 34201, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #38 – Event Parameter", 34202, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #38 – Optional Value", 34203, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #39 – Run Time", 34204, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #39 – Event Type", 34205, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #39 – Event Parameter", 34206, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #39 – Optional Value", 34207, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #40 – Run Time", 34208, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #40 – Event Type", 34209, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #40 – Event Parameter", 34210, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #40 – Optional Value", 34211, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #41 – Run Time", 34212, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #41 – Event Type", 34213, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #41 – Event Parameter", 34214, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #41 – Optional Value", 34215, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #42 – Run Time", 34216, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #42 – Event Type", 34217, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #42 – Event Parameter", 34218, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #42 – Optional Value", 34219, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #43 – Run Time", 34220, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #43 – Event Type", 34221, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #43 – Event Parameter", 34222, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #43 – Optional Value", 34223, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #44 – Run Time", 34224, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #44 – Event Type", 34225, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #44 – Event Parameter", 34226, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #44 – Optional Value", 34227, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #45 – Run Time", 34228, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #45 – Event Type", 34229, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #45 – Event Parameter", 34230, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #45 – Optional Value", 34231, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #46 – Run Time", 34232, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #46 – Event Type", 34233, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #46 – Event Parameter", 34234, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #46 – Optional Value", 34235, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #47 – Run Time", 34236, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #47 – Event Type", 34237, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #47 – Event Parameter", 34238, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #47 – Optional Value", 34239, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #48 – Run Time", 34240, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #48 – Event Type", 34241, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #48 – Event Parameter", 34242, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #48 – Optional Value", 34243, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #49 – Run Time", 34244, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #49 – Event Type", 34245, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #49 – Event Parameter", 34246, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #49 – Optional Value", 34247, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #50 – Run Time", 34248, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #50 – Event Type", 34249, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #50 – Event Parameter", 34250, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #50 – Optional Value", 34251, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #51 – Run Time", 34252, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #51 – Event Type", 34253, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #51 – Event Parameter", 34254, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #51 – Optional Value", 34255, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #52 – Run Time", 34256, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #52 – Event Type", 34257, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #52 – Event Parameter", 34258, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #52 – Optional Value", 34259, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #53 – Run Time", 34260, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #53 – Event Type", 34261, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #53 – Event Parameter", 34262, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #53 – Optional Value", 34263, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #54 – Run Time", 34264, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #54 – Event Type", 34265, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #54 – Event Parameter", 34266, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #54 – Optional Value", 34267, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #55 – Run Time", 34268, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #55 – Event Type", 34269, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #55 – Event Parameter", 34270, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #55 – Optional Value", 34271, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #56 – Run Time", 34272, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #56 – Event Type", 34273, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #56 – Event Parameter", 34274, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #56 – Optional Value", 34275, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #57 – Run Time", 34276, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #57 – Event Type", 34277, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #57 – Event Parameter", 34278, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #57 – Optional Value", 34279, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #58 – Run Time", 34280, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #58 – Event Type", 34281, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #58 – Event Parameter", 34282, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #58 – Optional Value", 34283, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #59 – Run Time", 34284, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #59 – Event Type", 34285, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #59 – Event Parameter", 34286, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #59 – Optional Value", 34287, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #60 – Run Time", 34288, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #60 – Event Type", 34289, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #60 – Event Parameter", 34290, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #60 – Optional Value", 34291, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #61 – Run Time", 34292, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #61 – Event Type", 34293, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #61 – Event Parameter", 34294, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #61 – Optional Value", 34295, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #62 – Run Time", 34296, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #62 – Event Type", 34297, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #62 – Event Parameter", 34298, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #62 – Optional Value", 34299, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #63 – Run Time", 34300, RunLogType.Time),
            new RunLogMapEntry("TIMED EV – Event #63 – Event Type", 34301, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #63 – Event Parameter", 34302, RunLogType.Index),
            new RunLogMapEntry("TIMED EV – Event #63 – Optional Value", 34303, RunLogType.Index),

            // A.5.8 EXT #0
            new RunLogMapEntry("EXT Heater 1 Temperature Setpoint", 35329, RunLogType.Temperature),
            new RunLogMapEntry("EXT Heater 1 Temperature Setpoint On/Off", 35330, RunLogType.OnOff),

            // A.5.9 EXT #1
            new RunLogMapEntry("EXT Heater 2 Temperature Setpoint", 35345, RunLogType.Temperature),
            new RunLogMapEntry("EXT Heater 2 Temperature Setpoint On/Off", 35346, RunLogType.OnOff),

            // A.5.10  Aux Oven Heater
            new RunLogMapEntry("Aux Oven Heater 1 Temperature Setpoint", 35585, RunLogType.Temperature),
            new RunLogMapEntry("Aux Oven Heater 1 Temperature Setpoint On/Off", 35586, RunLogType.OnOff),
            new RunLogMapEntry("Aux Oven Heater 2 Temperature Setpoint", 35601, RunLogType.Temperature),
            new RunLogMapEntry("Aux Oven Heater 2 Temperature Setpoint On/Off", 35602, RunLogType.OnOff),

            // A.5.11  AUX Carrier Device #1
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Pressure Setpoint", 35844, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Pressure Setpoint On/Off", 35845, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Column Flow Setpoint", 35854, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Column Flow Setpoint On/Off", 35855, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Flow Mode", 35856, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Vacuum Compensation", 35857, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Initial Time", 35884, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramps", 35885, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #0 Rate", 35888, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #0 Value", 35889, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #0 Time", 35890, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #1 Rate", 35896, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #1 Value", 35897, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #1 Time", 35898, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #2 Rate", 35904, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #2 Value", 35905, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Carrier Ramp #2 Time", 35906, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 1 Post Run Pressure", 35908, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Pressure Setpoint", 35924, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Pressure Setpoint On/Off", 35925, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Column Flow Setpoint", 35934, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Column Flow Setpoint On/Off", 35935, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Flow Mode", 35936, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Vacuum Compensation", 35937, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Initial Time", 35964, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramps", 35965, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #0 Rate", 35968, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #0 Value", 35969, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #0 Time", 35970, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #1 Rate", 35976, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #1 Value", 35977, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #1 Time", 35978, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #2 Rate", 35984, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #2 Value", 35985, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Carrier Ramp #2 Time", 35986, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 2 Post Run Pressure", 35988, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Pressure Setpoint", 36004, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Pressure Setpoint On/Off", 36005, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Column Flow Setpoint", 36014, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Column Flow Setpoint On/Off", 36015, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Flow Mode", 36016, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Vacuum Compensation", 36017, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Initial Time", 36044, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramps", 36045, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #0 Rate", 36048, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #0 Value", 36049, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #0 Time", 36050, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #1 Rate", 36056, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #1 Value", 36057, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #1 Time", 36058, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #2 Rate", 36064, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #2 Value", 36065, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Carrier Ramp #2 Time", 36066, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #1 - Channel 3 Post Run Pressure", 36068, RunLogType.Pressure),

            // A.5.12 AUX Carrier Device #2
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Pressure Setpoint", 36100, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Pressure Setpoint On/Off", 36101, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Column Flow Setpoint", 36110, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Column Flow Setpoint On/Off", 36111, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Flow Mode", 36112, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Vacuum Compensation", 36113, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Initial Time", 36140, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramps", 36141, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #0 Rate", 36144, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #0 Value", 36145, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #0 Time", 36146, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #1 Rate", 36152, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #1 Value", 36153, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #1 Time", 36154, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #2 Rate", 36160, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #2 Value", 36161, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Carrier Ramp #2 Time", 36162, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 1 Post Run Pressure", 36164, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Pressure Setpoint", 36180, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Pressure Setpoint On/Off", 36181, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Column Flow Setpoint", 36190, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Column Flow Setpoint On/Off", 36191, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Flow Mode", 36192, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Vacuum Compensation", 36193, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Initial Time", 36220, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramps", 36221, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #0 Rate", 36224, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #0 Value", 36225, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #0 Time", 36226, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #1 Rate", 36232, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #1 Value", 36233, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #1 Time", 36234, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #2 Rate", 36240, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #2 Value", 36241, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Carrier Ramp #2 Time", 36242, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 2 Post Run Pressure", 36244, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Pressure Setpoint", 36260, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Pressure Setpoint On/Off", 36261, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Column Flow Setpoint", 36270, RunLogType.Flow),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Column Flow Setpoint On/Off", 36271, RunLogType.OnOff),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Flow Mode", 36272, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Vacuum Compensation", 36273, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Initial Time", 36300, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramps", 36301, RunLogType.Index),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #0 Rate", 36304, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #0 Value", 36305, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #0 Time", 36306, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #1 Rate", 36312, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #1 Value", 36313, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #1 Time", 36314, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #2 Rate", 36320, RunLogType.PressureRate),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #2 Value", 36321, RunLogType.Pressure),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Carrier Ramp #2 Time", 36322, RunLogType.Time),
            new RunLogMapEntry("AUX Carrier Device #2 - Channel 3 Post Run Pressure", 36324, RunLogType.Pressure),

            // A.5.22 - Generic Method Parameter Variation Events
            new RunLogMapEntry("Generic Method Parameter Variation Event", 65280, RunLogType.Event)
        };

        /// <summary>
        /// Fills the run log map from the list of known entries.
        /// </summary>
        static RunLogCodes()
        {
            // C# runs the static field initializers above in textual order before this constructor
            // body, so s_MapEntries is fully built when the loop reads it. The loop visits the
            // table in source order. In the table, front and back variants of one device sit 256
            // apart, for example 535 and 791, or 32769 and 33025; new entries that keep that
            // spacing stay easy to check.
            for (int i = 0; i < s_MapEntries.Length; i++)
            {
                // Each entry is keyed on its own Code, so a lookup by code returns the entry whose
                // Code equals that key. Dictionary.Add throws ArgumentException when a key is
                // already present. Two table rows with the same code would therefore make type
                // initialization fail, and every later use of RunLogCodes would throw
                // TypeInitializationException. Codes added to the table must stay distinct.
                s_RunLogMap.Add(s_MapEntries[i].Code, s_MapEntries[i]);
            }
        }

        /// <summary>
        /// Process a byte array as sent from the instrument to produce a list of runlog codes.
        /// </summary>
        /// <param name="data">The data array containing the runlogcodes</param>
        /// <returns>A list of runlog codes as sent by the instrument</returns>
        internal static List<RunLogEntry> FromByteArray(byte[] data)
        {
            // the runlog codes are sent in 13 byte groups:
            //   3 bytes - UInt24 - minutes since start of run
            //   2 bytes - UInt16 - the run log code
            //   4 bytes - UInt32 - the previous value before the change
            //   4 bytes - UInt32 - the new value of the setting
            // this set of code generates an entry for each set
            // of 13 bytes, resulting in a List<RunLogEntry>
            // where each entry has the RunLogCode we want.
            int logSize = data.Length / 13;
            // The division is integer division, so trailing bytes that do not fill a whole record
            // are dropped. For example, 30 bytes give two entries and the last 4 bytes are
            // ignored. An empty array, or one shorter than 13 bytes, yields an empty list. A null
            // array throws NullReferenceException when data.Length is read. The list is sized to
            // logSize up front, so it never grows while entries are added.
            List<RunLogEntry> result = new List<RunLogEntry>(logSize);

            // There is one pass for each complete 13-byte record. Because i stays below logSize,
            // the highest record starts at 13 * (logSize - 1), and its last byte is still inside
            // the array.
            for (int i = 0; i < logSize; i++)
            {
                // The entry is declared inside the loop, so each record gets its own value and
                // nothing from the previous record can leak into the next.
                RunLogEntry entry;
                // Constructing the struct with new sets all four fields to zero before they are
                // overwritten below.
                entry = new RunLogEntry();

                // The record offset comes from the index, not from the running pointer of the
                // previous pass. For example, record 2 starts at byte 26, its code is at 29, its
                // previous value at 31 and its new value at 35 to 38, and record 3 begins at 39.
                int ptr = (i * 13);
                // ToUInt24 reads bytes ptr to ptr+2 with the most significant byte first. Its
                // range check cannot fail here, because at least 13 bytes remain from ptr.
                // Description later divides this count by 100 and prints it as minutes.
                entry.RunTime = ToUInt24(data, ptr);
                // This skips the three run-time bytes, so ptr now points at the two-byte code.
                ptr += 3;

                // The 16-bit code is widened to the uint field. Its range, 0 to 65535, matches the
                // uint keys of s_RunLogMap that Message looks up.
                entry.RunLogCode = BigEndianBitConverter.ToUInt16(data, ptr);
                // This skips the code bytes, so ptr now points at the four-byte previous value, 5
                // bytes into the record.
                ptr += 2;

                // This is the setting's value before the change, as an unsigned 32-bit number.
                // Description scales it according to the type of the matched entry.
                entry.PrevVal = BigEndianBitConverter.ToUInt32(data, ptr);
                // This skips the previous value, so ptr now points at the last four bytes of the
                // record, offsets 9 to 12.
                ptr += 4;

                // This is the last field of the record. ptr is not advanced after it, because the
                // next pass recomputes ptr from i.
                entry.NewVal = BigEndianBitConverter.ToUInt32(data, ptr);
                // RunLogEntry is a struct, so Add stores a copy; later changes to the local would
                // not reach the list.
                result.Add(entry);
            }

            // The list holds exactly logSize entries, in the same order as the records appear in
            // the byte array.
            return result;
        }

        /// <summary>
        /// Converts three bytes to an unsigned 24-bit integer.
        /// </summary>
        /// <param name="buffer">The bytes to convert.</param>
        /// <param name="index">The position from we which start the conversion.</param>
        /// <returns>The unsigned integer possibly from a 24-bit value.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// buffer is <code>null</code>.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>index is not a position within buffer.</para>
        /// <para>-or-</para>
        /// <para>buffer does not contain three bytes at position index.</para>
        /// </exception>
        internal static uint ToUInt24(byte[] buffer, int index)
        {
            // Null is checked before buffer.Length is touched, so a null buffer gives
            // ArgumentNullException rather than NullReferenceException.
            if (buffer == null)
            {
                // This uses the parameterless constructor, so the exception names no parameter and
                // carries the default message.
                throw new ArgumentNullException();
            }
            // index > Length - 3 means fewer than three bytes remain from index. For a 13-byte
            // buffer the highest allowed index is 10, which reads bytes 10, 11 and 12. For a
            // buffer of 0 to 2 bytes, Length - 3 is negative, so every index fails. Length is
            // never negative, so the subtraction cannot overflow.
            if (index < 0 || index > buffer.Length - 3)
            {
                // Both checks come before any read, so a range error never leaves a partly
                // assembled value behind.
                throw new ArgumentOutOfRangeException();
            }
            // The accumulator starts at zero, so shifting it in the first pass has no effect.
            uint ret = 0;
            // This reads exactly three bytes, most significant first, into one value.
            for (int i = 0; i < 3; i++)
            {
                // Shifting left by 8 makes room in the low byte for the next input byte. After
                // three passes, the first byte sits in bits 16 to 23.
                ret <<= 8;
                // The low 8 bits are zero after the shift, so adding a byte (0 to 255) fills them
                // with no carry.
                ret += buffer[index + i];
            }
            // For the bytes 0x01, 0x02, 0x03, ret goes 1, then 258, then 66051. The largest
            // possible result is 16777215, so the value always fits in a uint.
            return ret;
        }

        /// <summary>
        /// Return a string full of detail about the run log
        /// entry passed in, including the old and new value.
        /// </summary>
        /// <param name="logEntry">The RunLogEntry</param>
        /// <returns>A string describing the change.</returns>
        public static string Message(RunLogEntry logEntry)
        {
            // This receives the table entry found by TryGetValue, or null when the code is absent.
            RunLogMapEntry result;
            // TryGetValue avoids the KeyNotFoundException that the indexer would throw for an
            // unknown code. The extra null test also sends a key stored with a null value to the
            // fallback. Lookup is by the record's 16-bit code, widened to uint.
            if (!s_RunLogMap.TryGetValue(logEntry.RunLogCode, out result) ||
                (result == null))
            {
                // Codes not in the table use the shared s_Empty entry. The message then shows
                // "Unknown Run Log Code", with raw values and no unit.
                result = s_Empty;
            }

            // The record's own code and values are passed in, not the code stored in the map
            // entry. So for an unknown code the message still shows the code that was received,
            // not the Code of s_Empty.
            return result.Description(
                logEntry.RunLogCode, logEntry.RunTime,
                logEntry.PrevVal, logEntry.NewVal);
        }

        /// <summary>
        /// Information about a run log code, stored in s_RunLogMap dictionary.
        /// </summary>
        internal class RunLogMapEntry
        {
            /// <summary>
            /// The runlog code, mapped to the name, and type.
            /// </summary>
            internal uint Code { get; private set; }

            /// <summary>
            /// The name of the event.
            /// </summary>
            private readonly string m_Name;

            /// <summary>
            /// The type of data being recorded.
            /// </summary>
            private readonly RunLogType m_Type;

            /// <summary>
            /// Constructor for RunLogMapEntry.
            /// </summary>
            /// <param name="name">The code name</param>
            /// <param name="code">The run log code value</param>
            /// <param name="type">The run log type</param>
            internal RunLogMapEntry(string name, uint code, RunLogType type)
            {
                // This is the label that Description puts in every message for this code.
                m_Name = name;
                // This type selects the scaling and unit branch in Description, and decides
                // whether values are printed at all.
                m_Type = type;
                // The static constructor uses Code as this entry's dictionary key. The setter is
                // private and only this constructor assigns it, so the key and the entry cannot
                // drift apart.
                Code = code;
            }

            /// <summary>
            /// Returns a string describing the change recorded in the runlog.
            /// </summary>
            internal string Description(
                uint code, uint runTime, uint oldValue, uint newValue)
            {
                // The run time is divided by 100 and printed as minutes with two decimals. For
                // example, a raw run time of 1234 shows as "12.34". The 100.0 literal makes this
                // floating-point division, so the fraction is kept.
                double time = runTime / 100.0;

                // Both value texts start empty. A type with no case below, such as Event, leaves
                // them empty, and the Event branch of the return statement does not print them.
                string oldValueText = string.Empty;
                string newValueText = string.Empty;
                // The unit stays empty for OnOff, Index and Unknown. Those messages therefore read
                // "from 1  to 2 ", with blank space where a unit would be.
                string unit = string.Empty;

                // Each case divides both raw values by the same power of ten and uses the same
                // unit, so the old and new values of one message are always comparable.
                switch (m_Type)
                {
                    // Temperatures arrive in hundredths of a degree Celsius and are shown in
                    // Fahrenheit.
                    case RunLogType.Temperature:
                        // Dividing by 100.0 turns 2550 into 25.5 °C before UnitConversionEx
                        // converts it. Formatting with InvariantCulture writes a "." decimal point
                        // whatever the machine's culture is. The values are unsigned, so the
                        // scaled Celsius value is never below zero; the largest raw value,
                        // 4294967295, becomes 42949672.95.
                        oldValueText = (UnitConversionEx.PhysUnitConvert(
                            PhysUnitEnum.Celsius, PhysUnitEnum.Fahrenheit,
                            (double)(oldValue / 100.0))).ToString(CultureInfo.InvariantCulture);
                        // The new value goes through the same scaling and conversion as the old
                        // one, so both ends of the change share one unit.
                        newValueText = (UnitConversionEx.PhysUnitConvert(
                            PhysUnitEnum.Celsius, PhysUnitEnum.Fahrenheit,
                            (double)(newValue / 100.0))).ToString(CultureInfo.InvariantCulture);
                        // The unit label is taken from the target of the conversion, Fahrenheit,
                        // so the label matches the converted numbers.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.Fahrenheit);
                        // Each case ends with break, because C# does not allow falling through
                        // between non-empty cases.
                        break;

                    // Pressures are raw hundredths shown in the unit named for PhysUnitEnum.kPa.
                    case RunLogType.Pressure:
                        // For example, a raw value of 15050 becomes 150.5, and 10000 becomes
                        // "100", because a double with no fraction prints without a decimal point.
                        oldValueText = ((double)(oldValue / 100.0)).ToString(CultureInfo.InvariantCulture);
                        // The new pressure uses the same divisor, so a change from 10000 to 12550
                        // reads "100" to "125.5".
                        newValueText = ((double)(newValue / 100.0)).ToString(CultureInfo.InvariantCulture);
                        // The name comes from CmHelpers, so the exact text of the label depends on
                        // that library.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.kPa);
                        break;

                    // Flows are raw thousandths shown with the unit named for PhysUnitEnum.ml.
                    case RunLogType.Flow:
                        // Dividing by 1000.0 turns a raw 1500 into 1.5, and 250 into 0.25.
                        oldValueText = ((double)(oldValue / 1000.0)).ToString(CultureInfo.InvariantCulture);
                        // The new flow is scaled by the same factor of 1000 as the old one.
                        newValueText = ((double)(newValue / 1000.0)).ToString(CultureInfo.InvariantCulture);
                        // This unit name sits between each number and the word that follows it in
                        // the message.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.ml);
                        break;

                    // Times are hundredths of a minute, the same scale the message uses for the
                    // run time.
                    case RunLogType.Time:
                        // For example, a raw value of 75 becomes 0.75, so a splitless time of 0.75
                        // minutes is stored as 75.
                        oldValueText = ((double)(oldValue / 100.0)).ToString(CultureInfo.InvariantCulture);
                        // The new time is scaled the same way; a raw 300 reads "3".
                        newValueText = ((double)(newValue / 100.0)).ToString(CultureInfo.InvariantCulture);
                        // Minutes is the unit for every entry typed Time, including the delays.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.Minutes);
                        break;

                    // Rates are hundredths of a degree Celsius per minute and are shown in
                    // Fahrenheit per minute.
                    case RunLogType.TemperatureRate:
                        // A raw 1000 becomes 10 °C/min before the converter is asked to express it
                        // in Fahrenheit per minute.
                        oldValueText = (UnitConversionEx.PhysUnitConvert(
                            PhysUnitEnum.Celsius_per_min, PhysUnitEnum.Fahrenheit_per_min,
                            (double)(oldValue / 100.0))).ToString(CultureInfo.InvariantCulture);
                        // The new rate is scaled and converted exactly like the old one.
                        newValueText = (UnitConversionEx.PhysUnitConvert(
                            PhysUnitEnum.Celsius_per_min, PhysUnitEnum.Fahrenheit_per_min,
                            (double)(newValue / 100.0))).ToString(CultureInfo.InvariantCulture);
                        // The label uses the target unit of the conversion, so it agrees with the
                        // printed numbers.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.Fahrenheit_per_min);
                        break;

                    // Pressure rates are raw hundredths with the unit named for
                    // PhysUnitEnum.kPa_per_min.
                    case RunLogType.PressureRate:
                        // For example, a raw value of 525 becomes 5.25.
                        oldValueText = ((double)(oldValue / 100.0)).ToString(CultureInfo.InvariantCulture);
                        // The new rate uses the same divisor of 100.
                        newValueText = ((double)(newValue / 100.0)).ToString(CultureInfo.InvariantCulture);
                        // This label differs from the Pressure case only by the per-minute unit.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.kPa_per_min);
                        break;

                    // Flow rates use the same thousandths scale as Flow, but with a per-minute
                    // unit.
                    case RunLogType.FlowRate:
                        // For example, a raw value of 12345 becomes 12.345.
                        oldValueText = ((double)(oldValue / 1000.0)).ToString(CultureInfo.InvariantCulture);
                        // The new rate is divided by 1000.0 as well.
                        newValueText = ((double)(newValue / 1000.0)).ToString(CultureInfo.InvariantCulture);
                        // The unit is named for PhysUnitEnum.ml_min.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.ml_min);
                        break;

                    // Switch-type entries print words instead of numbers, and no unit is attached.
                    case RunLogType.OnOff:
                        // Only zero reads "Off"; 1, 255 or any other nonzero value reads "On".
                        oldValueText = (oldValue == 0) ? ("Off") : ("On");
                        // The new state follows the same zero/nonzero rule, so a change from 0 to
                        // 1 reads "from Off  to On ".
                        newValueText = (newValue == 0) ? ("Off") : ("On");
                        break;

                    // Mode and count entries print the raw integer unchanged.
                    case RunLogType.Index:
                        // InvariantCulture keeps the number free of culture-specific digits and
                        // grouping, so 3 prints as "3".
                        oldValueText = oldValue.ToString(CultureInfo.InvariantCulture);
                        // The new value is printed raw too, so a ramp count change from 2 to 3
                        // reads "2" to "3".
                        newValueText = newValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    // ECD reference currents are hundredths, with the uA unit name.
                    case RunLogType.CurrentEcd:
                        // For example, a raw value of 150 becomes 1.5.
                        oldValueText = ((double)(oldValue / 100.0)).ToString(CultureInfo.InvariantCulture);
                        // The new current is divided by 100.0 as well.
                        newValueText = ((double)(newValue / 100.0)).ToString(CultureInfo.InvariantCulture);
                        // The unit name comes from PhysUnitEnum.uA through CmHelpers.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.uA);
                        break;

                    // NPD bead currents use the finest scale in this switch: ten-thousandths.
                    case RunLogType.CurrentNpd:
                        // For example, a raw value of 12345 becomes 1.2345, and 30000 becomes "3".
                        oldValueText = ((double)(oldValue / 10000.0)).ToString(CultureInfo.InvariantCulture);
                        // The new bead current uses the same divisor of 10000.
                        newValueText = ((double)(newValue / 10000.0)).ToString(CultureInfo.InvariantCulture);
                        // The label is the Ampere unit name, paired with the ten-thousandths scale
                        // above.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.Ampere);
                        break;

                    // FID ignition thresholds are printed as raw integers.
                    case RunLogType.CurrentFid:
                        // No divisor is applied, so a raw 2 prints as "2".
                        oldValueText = oldValue.ToString(CultureInfo.InvariantCulture);
                        // The new threshold is printed raw in the same way.
                        newValueText = newValue.ToString(CultureInfo.InvariantCulture);
                        // The unit name is taken from PhysUnitEnum.uV.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.uV);
                        break;

                    // FPD ignition thresholds are printed as raw integers.
                    case RunLogType.CurrentFpd:
                        // No scaling is applied, so a raw 50 prints as "50".
                        oldValueText = oldValue.ToString(CultureInfo.InvariantCulture);
                        // The new threshold is printed raw in the same way.
                        newValueText = newValue.ToString(CultureInfo.InvariantCulture);
                        // The unit name is taken from PhysUnitEnum.mV.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.mV);
                        break;

                    // ECD pulse widths are tenths, with the usec unit name.
                    case RunLogType.PulseWidth:
                        // For example, a raw value of 25 becomes 2.5, and 10 becomes "1".
                        oldValueText = ((double)(oldValue / 10.0)).ToString(CultureInfo.InvariantCulture);
                        // The new width is divided by 10.0 as well.
                        newValueText = ((double)(newValue / 10.0)).ToString(CultureInfo.InvariantCulture);
                        // PulseWidth and PulseDelay get the same usec label.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.usec);
                        break;

                    // This case repeats the PulseWidth scaling: tenths with the usec unit name.
                    case RunLogType.PulseDelay:
                        // For example, a raw value of 7 becomes 0.7.
                        oldValueText = ((double)(oldValue / 10.0)).ToString(CultureInfo.InvariantCulture);
                        // The new delay uses the same divisor of 10.
                        newValueText = ((double)(newValue / 10.0)).ToString(CultureInfo.InvariantCulture);
                        // Same usec unit name as the PulseWidth case.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.usec);
                        break;

                    // This stacked label lets PulseAmplitude share the next case's code. C# allows
                    // that because this label has no statements of its own.
                    case RunLogType.PulseAmplitude:
                    // PMT voltages and pulse amplitudes are both printed as raw integers in volts.
                    case RunLogType.PmtVoltage:
                        // No divisor is applied, so a raw 600 prints as "600".
                        oldValueText = oldValue.ToString(CultureInfo.InvariantCulture);
                        // The new value is printed raw in the same way.
                        newValueText = newValue.ToString(CultureInfo.InvariantCulture);
                        // Both types attached to this case get the Volt unit name.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.Volt);
                        break;

                    // NPD polarization voltages are tenths of a volt.
                    case RunLogType.PolarizationVoltage:
                        // For example, a raw value of 35 becomes 3.5.
                        oldValueText = ((double)(oldValue / 10.0)).ToString(CultureInfo.InvariantCulture);
                        // The new voltage is divided by 10.0 as well.
                        newValueText = ((double)(newValue / 10.0)).ToString(CultureInfo.InvariantCulture);
                        // This is the same Volt name as the amplitude case, but over a tenths
                        // scale.
                        unit = UnitConversionEx.PhysUnitName(PhysUnitEnum.Volt);
                        break;

                    // This case serves the s_Empty fallback, so an unmapped code still shows both
                    // raw numbers.
                    case RunLogType.Unknown:
                        // The old value is printed unscaled, because nothing is known about its
                        // meaning.
                        oldValueText = oldValue.ToString(CultureInfo.InvariantCulture);
                        // The new value is printed unscaled as well.
                        newValueText = newValue.ToString(CultureInfo.InvariantCulture);
                        // The unit stays empty, as it does for OnOff and Index.
                        break;

                    // Event reaches this branch, and so would any other type without a case. Both
                    // value texts stay empty.
                    default:
                        break;
                }

                // Only bit 15 of the code chooses the label. 32769 (0x8001) and 65280 (0xFF00)
                // give "Variation", while 535 (0x0217) and 676 (0x02A4) give "Not Ready". The
                // label does not depend on the section of the table an entry sits in: 41495
                // (0xA217), an actual temperature, also has bit 15 set.
                string state = ((code & 0x8000) != 0x0000) ? ("Variation") : ("Not Ready");

                // The numbered placeholders are filled in this order: {0} time, {1} code, {2}
                // name, {3} state, {4} old value, {5} new value, {6} unit. "F2" forces two
                // decimals and "X4" prints the code as four uppercase hex digits. For code 8279,
                // run time 1234, and values 10000 to 12550, the result reads "Run Log (Not Ready)
                // at time 12.34 min: (2057) SSL Front Actual Pressure changed from 100 <kPa name>
                // to 125.5 <kPa name>". An Event message such as code 676 ends after "(02A4) FID
                // Front Flame Out Status changed".
                return (m_Type != RunLogType.Event) ? (
                    string.Format("Run Log ({3}) at time {0:F2} min: ({1:X4}) {2} changed from {4} {6} to {5} {6}",
                        time, code, m_Name, state, oldValueText, newValueText, unit)) :
                    (string.Format("Run Log ({3}) at time {0:F2} min: ({1:X4}) {2} changed",
                        time, code, m_Name, state));
            }
        }

        /// <summary>
        /// Holds one decoded 13-byte record exactly as received, with no scaling applied. Because
        /// it is a struct, copies made by the list or by callers are independent of each other.
        /// </summary>
        internal struct RunLogEntry
        {
            /// <summary>
            /// Holds a 24-bit value from ToUInt24, so it is at most 16777215. Description divides
            /// it by 100 and prints the result as minutes.
            /// </summary>
            internal uint RunTime;
            /// <summary>
            /// Holds the 16-bit code, 0 to 65535. It is used both as the dictionary key for lookup
            /// and as the hex code shown in the message.
            /// </summary>
            internal uint RunLogCode;
            /// <summary>
            /// The raw value before the change. Its meaning depends on the RunLogType of the
            /// matched entry.
            /// </summary>
            internal uint PrevVal;
            /// <summary>
            /// The raw value after the change, scaled by the same rule as PrevVal.
            /// </summary>
            internal uint NewVal;
        }
    }
}
