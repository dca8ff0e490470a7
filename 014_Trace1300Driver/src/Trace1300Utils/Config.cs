// The TRACE 1300 configuration model (namespace Trace1300Utils): the GC, its oven, inlets,
// detectors, columns, aux modules, heaters and valves as the driver and its configuration dialog
// keep them in the instrument configuration XML (XmlSerializer; unknown XML is kept).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using Mivotor.Chromeleon.Symbols;
using static CmHelpers.UnitConversion;

namespace Trace1300Utils
{
    public enum ColumnType { Front, Back, Aux1A, Aux1B, Aux1C, Aux2A, Aux2B, Aux2C }
    public enum ColumnLocation { Front, Back }
    public enum ValveType { Free, SwitchingValve, SamplingValve }
    public enum AuxHeater { NotUsed, None, AuxTemperature }
    public enum ConnectionStatus { Unknown, Ok, Disconnected, IoError }

    /// <summary>The GC's remote start input and its ready/prep-run/start/end outputs.</summary>
    [Serializable]
    public class SignalSettings
    {
        /// <summary>
        /// As attributes, enum values are written by member name. Renaming a member makes older XML
        /// fail to load.
        /// </summary>
        [XmlAttribute] public EdgeSignal RemoteStartIn { get; set; }
        [XmlAttribute] public LevelSignal InhibitReady { get; set; }
        [XmlAttribute] public EdgeSignal StartRunOut { get; set; }
        [XmlAttribute] public EdgeSignal EndRunOut { get; set; }
        [XmlAttribute] public LevelSignal GCReadyOutSignal { get; set; }
        [XmlAttribute] public LevelSignal PrepRunOut { get; set; }
    }

    [Serializable]
    public class TraceOvenConfig : OvenConfig
    {
        public PropertyConfig TemperatureRate { get; set; }
        public PropertyConfig Timeout { get; set; }
        public PropertyConfig ReadyDelayTime { get; set; }
        public PropertyConfig CryoThresholdConfig { get; set; }
        /// <summary>
        /// A missing attribute reads as false. The PropertyConfig elements read as null when
        /// absent.
        /// </summary>
        [XmlAttribute] public bool HasCryogenics { get; set; }
    }

    [Serializable]
    public class TraceInletConfig : InletConfig
    {
        [XmlAttribute] public bool HasGasSamplingValve { get; set; }
        [XmlAttribute] public bool SupportsBackFlush { get; set; }
        [XmlAttribute] public bool SupportsHeConservation { get; set; }
        /// <summary>
        /// This array is written as one element holding a child per gas type, and is null when
        /// absent.
        /// </summary>
        public GasType[] SupportedGasTypes { get; set; }
        public PropertyConfig TemperatureConfig { get; set; }
        public PropertyConfig PressureConfig { get; set; }
        public PropertyConfig PressureRateConfig { get; set; }
        public RampedPropertyConfig PressureProgramRateConfig { get; set; }
        public PropertyConfig FlowConfig { get; set; }
        public PropertyConfig FlowProgramRateConfig { get; set; }
        public PropertyConfig SplitFlowConfig { get; set; }
        public PropertyConfig SeptumPurgeFlowConfig { get; set; }
        public PropertyConfig GasSaverFlowConfig { get; set; }
        public PropertyConfig SurgePressureConfig { get; set; }
        public PropertyConfig TimeConfig { get; set; }
        public PropertyConfig HeConservationConfig { get; set; }
        public PropertyConfig InjectionPressureConfig { get; set; }
        public PropertyConfig InjectionFlowConfig { get; set; }
        public PropertyConfig EvapTemperatureConfig { get; set; }
        public PropertyConfig EvapRampConfig { get; set; }
        public PropertyConfig EvapPressureConfig { get; set; }
        public PropertyConfig EvapFlowConfig { get; set; }
        public PropertyConfig TransferTemperatureConfig { get; set; }
        public PropertyConfig TransferRampConfig { get; set; }
        public PropertyConfig TransferPressureConfig { get; set; }
        public PropertyConfig CleanTemperatureConfig { get; set; }
        public PropertyConfig CleanRampConfig { get; set; }
        public PropertyConfig CleanFlowConfig { get; set; }
    }

    /// <summary>A TRACE 1300 detector: its signal also as 64-bit data (FID at 600 Hz).</summary>
    [Serializable]
    [XmlInclude(typeof(FIDConfig)), XmlInclude(typeof(ECDConfig)), XmlInclude(typeof(NPDConfig)), XmlInclude(typeof(TCDConfig)),
     XmlInclude(typeof(FPDConfig)), XmlInclude(typeof(PDDConfig)), XmlInclude(typeof(GDIConfig)), XmlInclude(typeof(GenericDetectorConfig))]
    public class Trace1300DetectorConfig : DetectorConfig
    {
        public SignalConfig Int64SignalConfig { get; set; }
    }

    /// <summary>
    /// Each detector class must be listed in the XmlInclude above and in both detector XmlArrayItem
    /// lists of Trace1300Config. Otherwise writing an instance of it throws.
    /// </summary>
    [Serializable] public class FIDConfig : Trace1300DetectorConfig { public PropertyConfig IgnitionThreshold { get; set; } }

    [Serializable]
    public class ECDConfig : Trace1300DetectorConfig
    {
        public PropertyConfig ReferenceCurrent { get; set; }
        public PropertyConfig NegativePulseAmplitude { get; set; }
        public PropertyConfig NegativePulseWidth { get; set; }
    }

    [Serializable]
    public class NPDConfig : Trace1300DetectorConfig
    {
        public PropertyConfig SourceCurrent { get; set; }
        public PropertyConfig PolarizationVoltage { get; set; }
    }

    [Serializable] public class TCDConfig : Trace1300DetectorConfig { public PropertyConfig FilamentTemperature { get; set; } }

    [Serializable]
    public class FPDConfig : Trace1300DetectorConfig
    {
        public PropertyConfig CellTemperature { get; set; }
        public PropertyConfig IgnitionThreshold { get; set; }
        public PropertyConfig PmtVoltage { get; set; }
    }

    [Serializable] public class PDDConfig : Trace1300DetectorConfig { }

    [Serializable]
    public class GDIConfig : Trace1300DetectorConfig
    {
        [XmlAttribute] public AdcFullScale SelectedAdcFullScale { get; set; }
        public AdcFullScale[] SupportedAdcFullScales { get; set; }
    }

    [Serializable] public class GenericDetectorConfig : Trace1300DetectorConfig { }

    /// <summary>One pressure line of an aux carrier module.</summary>
    [Serializable]
    public class AuxCarrierConfig : AuxPressureConfig
    {
        /// <summary>
        /// Line identifies which of the module's three pressure lines this is. It is stored as an
        /// attribute and defaults to 0 when absent.
        /// </summary>
        [XmlAttribute] public int Line { get; set; }
        [XmlAttribute] public GasType UsedCarrierGas { get; set; }
        public GasType[] CarrierGases { get; set; }
        public PropertyConfig PressureConfig { get; set; }
        public RampedPropertyConfig PressureProgramRateConfig { get; set; }
        public PropertyConfig FlowConfig { get; set; }
        public PropertyConfig FlowProgramRateConfig { get; set; }
    }

    [Serializable]
    public class AuxColumnConfig : ColumnConfig
    {
        [XmlAttribute] public ColumnType ColumnType { get; set; }
    }

    /// <summary>An aux carrier module: three pressure lines and their columns.</summary>
    [Serializable]
    public class AuxModuleConfig : ModuleConfig
    {
        [XmlAttribute] public int Index { get; set; }
        [XmlAttribute] public bool Enhanced { get; set; }
        public AuxCarrierConfig AuxPressure1 { get; set; }
        public AuxCarrierConfig AuxPressure2 { get; set; }
        public AuxCarrierConfig AuxPressure3 { get; set; }
        public AuxColumnConfig AuxColumn1 { get; set; }
        public AuxColumnConfig AuxColumn2 { get; set; }
        public AuxColumnConfig AuxColumn3 { get; set; }
    }

    [Serializable]
    public class Trace1300AuxTemperatureConfig : AuxTemperatureConfig
    {
        [XmlAttribute] public int Index { get; set; }
        [XmlAttribute] public AuxHeater AuxHeaterType { get; set; }
    }

    [Serializable]
    public class Trace1300ValveConfig : RelayConfig
    {
        [XmlAttribute] public ValveType ValveType { get; set; }
    }

    /// <summary>The valve oven: its heaters, relays and valves.</summary>
    [Serializable]
    public class ValveOvenConfig : ModuleConfig
    {
        /// <summary>
        /// Supported and Installed lists are separate elements. The Supported lists are kept
        /// alongside the Installed ones, and each is null when its element is missing.
        /// </summary>
        public List<Trace1300AuxTemperatureConfig> SupportedAuxTempConfigs { get; set; }
        public List<Trace1300AuxTemperatureConfig> InstalledAuxTempConfigs { get; set; }
        public List<RelayConfig> SupportedRelayConfigs { get; set; }
        public List<RelayConfig> InstalledRelayConfigs { get; set; }
        public List<Trace1300ValveConfig> InstalledValveConfigs { get; set; }
    }

    /// <summary>The whole TRACE 1300/1310 configuration.</summary>
    [Serializable]
    [XmlRoot("Trace1300Config")]
    public class Trace1300Config : GcConfig
    {
        // Driver settings
        [XmlAttribute] public int ConfigVersion { get; set; }
        [XmlAttribute] public bool InitialConfiguration { get; set; }
        [XmlAttribute] public OperationMode OperationMode { get; set; }
        [XmlAttribute] public string IpAddress { get; set; }
        [XmlAttribute] public int TCPPort { get; set; }
        [XmlAttribute] public int TimeoutInSec { get; set; }
        [XmlAttribute] public string SelectedSimulationFileName { get; set; }
        [XmlAttribute] public bool EnableLogging { get; set; }
        [XmlAttribute] public bool LockPanel { get; set; }
        [XmlAttribute] public bool EnableAutoStart { get; set; }
        [XmlAttribute] public bool ActivateFirmwareVersionCheck { get; set; }
        [XmlAttribute] public bool UseInt64DataInterface { get; set; }
        [XmlAttribute] public long FrontTimebaseVector { get; set; }
        [XmlAttribute] public long BackTimebaseVector { get; set; }
        [XmlAttribute] public bool EnableFlexibleDualControl { get; set; }
        [XmlAttribute] public int DualTimeout { get; set; }

        // Instrument
        [XmlAttribute] public bool IsEntryLevelGc { get; set; }
        [XmlAttribute] public string MainFirmwareVersion { get; set; }
        [XmlAttribute] public int MajorFirmwareVersion { get; set; }
        [XmlAttribute] public int MinorFirmwareVersion { get; set; }
        [XmlAttribute] public int FirmwareBuildNumber { get; set; }
        [XmlAttribute] public int PowerlineFrequency { get; set; }
        [XmlAttribute] public PhysUnitEnum SelectedPressureUnit { get; set; }
        [XmlAttribute] public CryoGasType UsedCryoType { get; set; }
        [XmlAttribute] public bool HydrogenSensorInstalled { get; set; }
        [XmlAttribute] public int MaxAllowedInlets { get; set; }
        [XmlAttribute] public int MaxAllowedDetectors { get; set; }
        [XmlAttribute] public int MaxNumberOfTempAuxModules { get; set; }
        [XmlAttribute] public int MaxNumberOfPressureAuxModules { get; set; }
        [XmlAttribute] public int MaxNumberOfRelays { get; set; }
        public SignalSettings SignalSettings { get; set; }
        public TraceOvenConfig OvenConfig { get; set; }
        public ValveOvenConfig ValveOvenConfig { get; set; }

        public List<InletType> SupportedInletTypes { get; set; }
        /// <summary>
        /// Each item element is named after its type, so the element name picks the class on read.
        /// A subclass not listed here throws on write.
        /// </summary>
        [XmlArrayItem(typeof(InletConfig)), XmlArrayItem(typeof(TraceInletConfig))]
        public List<InletConfig> SupportedInletConfigs { get; set; }
        [XmlArrayItem(typeof(InletConfig)), XmlArrayItem(typeof(TraceInletConfig))]
        public List<InletConfig> InstalledInletConfigs { get; set; }
        public List<DetectorType> SupportedDetectorTypes { get; set; }
        /// <summary>
        /// The base DetectorConfig and Trace1300DetectorConfig are listed too, so instances of
        /// either can be written without xsi:type.
        /// </summary>
        [XmlArrayItem(typeof(DetectorConfig)), XmlArrayItem(typeof(Trace1300DetectorConfig)), XmlArrayItem(typeof(FIDConfig)), XmlArrayItem(typeof(ECDConfig)),
         XmlArrayItem(typeof(NPDConfig)), XmlArrayItem(typeof(TCDConfig)), XmlArrayItem(typeof(FPDConfig)), XmlArrayItem(typeof(PDDConfig)),
         XmlArrayItem(typeof(GDIConfig)), XmlArrayItem(typeof(GenericDetectorConfig))]
        public List<DetectorConfig> SupportedDetectorConfigs { get; set; }
        [XmlArrayItem(typeof(DetectorConfig)), XmlArrayItem(typeof(Trace1300DetectorConfig)), XmlArrayItem(typeof(FIDConfig)), XmlArrayItem(typeof(ECDConfig)),
         XmlArrayItem(typeof(NPDConfig)), XmlArrayItem(typeof(TCDConfig)), XmlArrayItem(typeof(FPDConfig)), XmlArrayItem(typeof(PDDConfig)),
         XmlArrayItem(typeof(GDIConfig)), XmlArrayItem(typeof(GenericDetectorConfig))]
        public List<DetectorConfig> InstalledDetectorConfigs { get; set; }
        [XmlArrayItem(typeof(ColumnConfig)), XmlArrayItem(typeof(AuxColumnConfig))]
        public List<ColumnConfig> InstalledColumnConfigs { get; set; }
        /// <summary>
        /// Without XmlArrayItem, only the exact element type is handled here. The same holds for
        /// the aux module list.
        /// </summary>
        public List<Trace1300AuxTemperatureConfig> InstalledAuxTempConfigs { get; set; }
        public List<AuxModuleConfig> InstalledAuxModuleConfigs { get; set; }
        /// <summary>
        /// Valves sit in the relay lists as Trace1300ValveConfig elements. Plain relays stay
        /// RelayConfig.
        /// </summary>
        [XmlArrayItem(typeof(RelayConfig)), XmlArrayItem(typeof(Trace1300ValveConfig))]
        public List<RelayConfig> SupportedRelayConfigs { get; set; }
        [XmlArrayItem(typeof(RelayConfig)), XmlArrayItem(typeof(Trace1300ValveConfig))]
        public List<RelayConfig> InstalledRelayConfigs { get; set; }

        /// <summary>Attributes and elements of a newer configuration that this model does not know; written back unchanged.</summary>
        [XmlAnyAttribute] public XmlAttribute[] UnknownAttributes { get; set; }
        /// <summary>
        /// These collect only what appears directly on the root element. Nested objects have no
        /// such members in this file.
        /// </summary>
        [XmlAnyElement] public XmlElement[] UnknownElements { get; set; }

        /// <summary>The gas type as the user reads it.</summary>
        public static string GetLocalizedGasType(GasType gas)
        {
            // The "GasType_" prefix (8 characters) is cut off and the rest is title-cased in the
            // current culture, e.g. GasType_HELIUM would read "Helium". Names without the prefix
            // are returned unchanged.
            string name = gas.ToString();
            return name.StartsWith("GasType_", StringComparison.Ordinal)
                ? CultureInfo.CurrentCulture.TextInfo.ToTitleCase(name.Substring(8).Replace('_', ' ').ToLowerInvariant())
                : name;
        }

        /// <summary>
        /// Compares this (expected) configuration with the one read from the instrument. Each
        /// difference is a message: Error where the driver cannot work with it (a module missing or
        /// of another type, another gas), Warning where it only informs (serial number, firmware).
        /// </summary>
        public bool IsMatch(Trace1300Config installed, out List<KeyValuePair<AuditLevel, string>> messages)
        {
            // messages is never null on return, even when installed is null.
            messages = new List<KeyValuePair<AuditLevel, string>>();
            if (installed == null)
            {
                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, "No configuration was read from the instrument."));
                return false;
            }
            // Only used modules are compared, matched by Location. Modules the instrument has
            // beyond the expected ones raise no message.
            foreach (InletConfig expected in Used(InstalledInletConfigs))
            {
                // With two used inlets at one Location, the first one found is compared.
                InletConfig found = Used(installed.InstalledInletConfigs).Find(i => i.Location == expected.Location);
                // Gas is compared only when the type matches, so each inlet yields at most one
                // message.
                if (found == null || found.Type != expected.Type)
                    messages.Add(Error("Inlet {0}: {1} is configured, the instrument has {2}.", expected.Location, expected.Type, found == null ? "none" : found.Type.ToString()));
                else if (found.UsedGasType != expected.UsedGasType)
                    messages.Add(Error("Inlet {0}: carrier gas {1} is configured, the instrument uses {2}.", expected.Location,
                        GetLocalizedGasType(expected.UsedGasType), GetLocalizedGasType(found.UsedGasType)));
            }
            foreach (DetectorConfig expected in Used(InstalledDetectorConfigs))
            {
                DetectorConfig found = Used(installed.InstalledDetectorConfigs).Find(d => d.Location == expected.Location);
                if (found == null || found.Type != expected.Type)
                    messages.Add(Error("Detector {0}: {1} is configured, the instrument has {2}.", expected.Location, expected.Type, found == null ? "none" : found.Type.ToString()));
                else if (!string.IsNullOrEmpty(expected.SerialNumber) && expected.SerialNumber != found.SerialNumber)
                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Warning, string.Format(CultureInfo.InvariantCulture,
                        "Detector {0}: serial number {1} is configured, the instrument reports {2}.", expected.Location, expected.SerialNumber, found.SerialNumber)));
            }
            // Heaters and aux modules are compared by count only, and only a shortfall is an
            // error. Two configured and one found gives "2 aux heaters are configured, the
            // instrument has 1."; more on the instrument is accepted.
            int expectedHeaters = Used(InstalledAuxTempConfigs).Count, foundHeaters = Used(installed.InstalledAuxTempConfigs).Count;
            if (expectedHeaters > foundHeaters)
                messages.Add(Error("{0} aux heaters are configured, the instrument has {1}.", expectedHeaters, foundHeaters));
            int expectedAux = Used(InstalledAuxModuleConfigs).Count, foundAux = Used(installed.InstalledAuxModuleConfigs).Count;
            if (expectedAux > foundAux)
                messages.Add(Error("{0} aux carrier modules are configured, the instrument has {1}.", expectedAux, foundAux));
            // The firmware warning needs both versions to be non-empty.
            if (!string.IsNullOrEmpty(MainFirmwareVersion) && !string.IsNullOrEmpty(installed.MainFirmwareVersion) && MainFirmwareVersion != installed.MainFirmwareVersion)
                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Warning, string.Format(CultureInfo.InvariantCulture,
                    "Firmware {0} is configured, the instrument has {1}.", MainFirmwareVersion, installed.MainFirmwareVersion)));
            // Warnings alone still return true.
            return !messages.Exists(m => m.Key == AuditLevel.Error);
        }

        /// <summary>
        /// A null list gives an empty one, and null entries and unused modules are dropped. FindAll
        /// returns a new list, so the model's list is not changed.
        /// </summary>
        private static List<T> Used<T>(List<T> modules) where T : ModuleConfig =>
            modules == null ? new List<T>() : modules.FindAll(m => m != null && m.IsUsed);

        /// <summary>
        /// Invariant culture keeps the numbers in the messages independent of the user's locale.
        /// </summary>
        private static KeyValuePair<AuditLevel, string> Error(string format, params object[] args) =>
            new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.InvariantCulture, format, args));
    }
}
