/*
 * Defines the instrument's setting enums, English labels for them, and a configuration object
 * whose values go out to and come back from XML through an XmlConfigurationHelper, print as a text
 * report, pass name and IP checks, and compare against another configuration. The constructor sets
 * defaults and creates the helper. SerializeToXml writes every property into that helper and
 * returns its Xml; DeserializeFromXml replaces the Xml and reads each property back. Enums are
 * stored as integers, so the order of their members is part of the saved format.
 * CheckConfigurationIsCompatible passes one shared list through private Check methods, and each
 * one appends a FeatureToCheck value when its setting differs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Brimerel.Drivers.Libraries;
using Brimerel.TriPlus300HS.Configuration.Properties;
using Brimerel.TriPlus300HS.Configuration.Utilities;

namespace Brimerel.TriPlus300HS.Configuration
{
    /// <summary>
    /// Enum SamplerType type
    /// </summary>
    public enum ASSamplerType
    {
        /// <summary>
        /// Saved to XML as its integer value (None = 0, MasterVH = 1), so inserting or reordering
        /// members changes how saved configurations are read; the same holds for every enum below
        /// that ConfigurationParameters serializes.
        /// </summary>
        None,
        MasterVH
    }

    /// <summary>
    /// Enum TrayCapacityType type
    /// </summary>
    public enum TrayCapacityType
    {
        Tray60,
        Tray120
    }

    /// <summary>
    /// Enum LoopSizeType type
    /// </summary>
    public enum LoopSizeType
    {
        LoopSize05ml,
        LoopSize1ml,
        LoopSize3ml,
        LoopSize5ml
    }

    /// <summary>
    /// Enum RelayStateType type
    /// </summary>
    public enum RelayStateType
    {
        Open,
        Closed
    }

    /// <summary>
    /// Enum ColumnType type
    /// </summary>
    public enum ColumnType
    {
        Capillary,
        Packed_Undefined
    }

    /// <summary>
    /// Enum ColumnOutputType type
    /// </summary>
    public enum ColumnOutputType
    {
        Ambient,
        Vacuum
    }

    /// <summary>
    /// Enum PressureUnitType type
    /// </summary>
    public enum PressureUnitType
    {
        Bar,
        Psi,
        Kpa
    }

    /// <summary>
    /// Enum LeakTestInRun type
    /// </summary>
    public enum LeakTestInRun
    {
        Skip,
        Ignore,
        Abort
    }

    /// <summary>
    /// Enum MissingVialInRun type
    /// </summary>
    public enum MissingVialInRun
    {
        Skip,
        Abort
    }

    /// <summary>
    /// Enum WrongVialSizeInRun type
    /// </summary>
    public enum WrongVialSizeInRun
    {
        Skip,
        Ignore,
        Abort
    }

    /// <summary>
    /// Enum GasType type
    /// </summary>
    public enum GasType
    {
        N2,
        He,
        H2,
        ArArCH4
    }

    /// <summary>
    /// Enum CarrierGasControlType type
    /// </summary>
    public enum CarrierGasControlType
    {
        GC,
        Headspace,
        GCAndHeadspace
    }

    /// <summary>
    /// Enum indicating the features supported by a valid firmware version
    /// </summary>
    public enum FeatureToCheck
    {
        /// <summary>
        /// Values are added to the list from CheckConfigurationIsCompatible, one per mismatching or
        /// out-of-range setting, in the order the checks run.
        /// </summary>
        FirmwareVersion,
        FirmwareVersionValue,
        MinimumFirmwareVersionValue,
        SerialNumber,
        SamplerType,
        TrayCapacity,
        Barcode,
        PressureUnit,
        CarrierGasControl,
        LeakTestAction,
        MissingVialAction,
        WrongVialSizeAction,
        ReadyInAction,
        StartOutAction
    };

    /// <summary>
    /// Indicating the mode used for all flow settings and limits
    /// </summary>
    public enum FlowMode
    {
        /// <summary>
        /// Converted to and from the instrument's ShsFlowMode by Extensions.ToShsFlowMode and
        /// Extensions.ToCmFlowMode.
        /// </summary>
        Pressure,
        Flow
    }

    /// <summary>
    /// Flow mode as used by the instrument
    /// </summary>
    public enum ShsFlowMode
    {
        ShsFlow,
        ShsPressure
    }

    public static class ASSamplerTypeEnglishString
    {
        public static string GetText(ASSamplerType value)
        {
            // The dictionary indexer throws KeyNotFoundException for a value with no entry, such
            // as an out-of-range integer cast to the enum; the same holds for every GetText lookup
            // class below.
            return s_Dictionary[value];
        }

        /// <summary>
        /// Holds one entry per defined member, so every declared value resolves.
        /// </summary>
        private static readonly Dictionary<ASSamplerType, string> s_Dictionary =
            new Dictionary<ASSamplerType, string>
            {
                { ASSamplerType.None,     "None" },
                { ASSamplerType.MasterVH, "Master VH" }
            };
    }

    public static class TrayCapacityTypeEnglishString
    {
        public static string GetText(TrayCapacityType value)
        {
            return s_Dictionary[value];
        }

        /// <summary>
        /// Labels are the bare slot counts, so Print shows "Tray capacity: 60" for Tray60.
        /// </summary>
        private static readonly Dictionary<TrayCapacityType, string> s_Dictionary =
            new Dictionary<TrayCapacityType, string>
            {
                { TrayCapacityType.Tray60,  "60" },
                { TrayCapacityType.Tray120, "120" },
            };
    }

    public static class LoopSizeTypeEnglishString
    {
        public static string GetText(LoopSizeType value)
        {
            return s_Dictionary[value];
        }

        /// <summary>
        /// LoopSize05ml maps to "0.5", which is how the "05" in its name is shown.
        /// </summary>
        private static readonly Dictionary<LoopSizeType, string> s_Dictionary =
            new Dictionary<LoopSizeType, string>
            {
                { LoopSizeType.LoopSize05ml, "0.5" },
                { LoopSizeType.LoopSize1ml,  "1" },
                { LoopSizeType.LoopSize3ml,  "3" },
                { LoopSizeType.LoopSize5ml,  "5" }
            };
    }

    public static class RelayStateTypeEnglishString
    {
        public static string GetText(RelayStateType value)
        {
            return s_Dictionary[value];
        }

        private static readonly Dictionary<RelayStateType, string> s_Dictionary =
            new Dictionary<RelayStateType, string>
            {
                { RelayStateType.Open,   "Open" },
                { RelayStateType.Closed, "Closed" }
            };
    }

    public static class ColumnTypeEnglishString
    {
        public static string GetText(ColumnType value)
        {
            return s_Dictionary[value];
        }

        private static readonly Dictionary<ColumnType, string> s_Dictionary =
            new Dictionary<ColumnType, string>
            {
                { ColumnType.Capillary,                       "Capillary" },
                { ColumnType.Packed_Undefined,                "Packed_Undefined" }
            };
    }

    public static class ColumnOutputTypeEnglishString
    {
        public static string GetText(ColumnOutputType value)
        {
            return s_Dictionary[value];
        }

        private static readonly Dictionary<ColumnOutputType, string> s_Dictionary =
            new Dictionary<ColumnOutputType, string>
            {
                { ColumnOutputType.Ambient, "Ambient" },
                { ColumnOutputType.Vacuum,  "Vacuum" }
            };
    }

    public static class PressureUnitTypeEnglishString
    {
        public static string GetText(PressureUnitType value)
        {
            return s_Dictionary[value];
        }

        /// <summary>
        /// Lowercase and mixed-case spellings here are what Print shows for the pressure unit.
        /// </summary>
        private static readonly Dictionary<PressureUnitType, string> s_Dictionary =
            new Dictionary<PressureUnitType, string>
            {
                { PressureUnitType.Bar, "bar" },
                { PressureUnitType.Kpa, "kPa" },
                { PressureUnitType.Psi, "psi" }
            };
    }

    public static class LeakTestInRunEnglishString
    {
        public static string GetText(LeakTestInRun value)
        {
            return s_Dictionary[value];
        }

        private static readonly Dictionary<LeakTestInRun, string> s_Dictionary =
            new Dictionary<LeakTestInRun, string>
            {
                { LeakTestInRun.Skip,  "Skip" },
                { LeakTestInRun.Ignore, "Ignore" },
                { LeakTestInRun.Abort, "Abort" }
            };
    }

    public static class MissingVialInRunEnglishString
    {
        public static string GetText(MissingVialInRun value)
        {
            return s_Dictionary[value];
        }

        private static readonly Dictionary<MissingVialInRun, string> s_Dictionary =
            new Dictionary<MissingVialInRun, string>
            {
                { MissingVialInRun.Skip,  "Skip" },
                { MissingVialInRun.Abort, "Abort" }
            };
    }

    public static class WrongVialSizeInRunEnglishString
    {
        public static string GetText(WrongVialSizeInRun value)
        {
            return s_Dictionary[value];
        }

        private static readonly Dictionary<WrongVialSizeInRun, string> s_Dictionary =
            new Dictionary<WrongVialSizeInRun, string>
            {
                { WrongVialSizeInRun.Skip,		 "Skip" },
                { WrongVialSizeInRun.Ignore,     "Ignore" },
                { WrongVialSizeInRun.Abort,		 "Abort" }
            };
    }

    public static class Extensions
    {
        /// <summary>
        /// Unlike the dictionary lookups above, an undefined value does not throw: it falls through
        /// the switch and returns "Hydrogen", the same text as H2.
        /// </summary>
        public static string GetText(this GasType value)
        {
            switch (value)
            {
                case GasType.N2: return "Nitrogen";
                case GasType.He: return "Helium";
                case GasType.H2: return "Hydrogen";
                case GasType.ArArCH4: return "Argon_ArgonMethane";
            }
            // Reached only for values outside the four declared members.
            return "Hydrogen";
        }
        /// <summary>
        /// An undefined value falls through the switch and returns "GC_Headspace", the same text as
        /// GCAndHeadspace, so Print never throws here.
        /// </summary>
        public static string GetText(this CarrierGasControlType value)
        {
            switch (value)
            {
                case CarrierGasControlType.GC: return "GC";
                case CarrierGasControlType.Headspace: return "Headspace";
                case CarrierGasControlType.GCAndHeadspace: return "GC_Headspace";
            }
            return "GC_Headspace";
        }

        public static string GetText(this FlowMode value)
        {
            // Any value other than Flow, including an undefined one, is reported as "Pressure".
            return value == FlowMode.Flow ? "Flow" : "Pressure";
        }

        /// <summary>
        /// Not declared with "this", so it is called as Extensions.ToShsFlowMode(mode). Flow maps
        /// to ShsFlow and everything else to ShsPressure, and ToCmFlowMode undoes it for the two
        /// defined values.
        /// </summary>
        public static ShsFlowMode ToShsFlowMode(FlowMode value)
        {
            return value == FlowMode.Flow ? ShsFlowMode.ShsFlow : ShsFlowMode.ShsPressure;
        }

        public static FlowMode ToCmFlowMode(ShsFlowMode value)
        {
            // Any value other than ShsFlow, including an undefined one, becomes Pressure.
            return value == ShsFlowMode.ShsFlow ? FlowMode.Flow : FlowMode.Pressure;
        }
    }

    /// <summary>
    /// Configuration class
    /// </summary>
    public class ConfigurationParameters
    {
        /// <summary>
        /// Node names are the keys in the stored XML; renaming one stops existing XML from being
        /// read into that property.
        /// </summary>
        private const string DeviceNameNode = "DeviceName";
        private const string IpAddressNode = "IpAddress";
        private const string SHSSerialNumberNode = "SHSSerialNumber";
        private const string SHSFirmwareVersionNode = "SHSFirmwareVersion";
        private const string SamplerTypeNode = "SamplerType";
        private const string TrayCapacityNode = "TrayCapacity";
        private const string BarcodeNode = "Barcode";
        private const string ReadyInNode = "ReadyIn";
        private const string StartOutNode = "StartOut";
        private const string PressureUnitNode = "PressureUnit";
        private const string LeakTestNode = "LeakTest";
        private const string MissingVialNode = "MissingVialTest";
        private const string WrongVialSizeNode = "WrongVialSizeTest";
        private const string CarrierGasControlNode = "CarrierGasControl";
        private const string EnableDebugModeNode = "EnableDebugMode";
        private const string IsDemoModeActiveNode = "DemoModeActive";
        /// <summary>
        /// Together with the next two constants these form the lowest accepted firmware version,
        /// 2001.8.6, compared part by part in CheckFirmwareVersion.
        /// </summary>
        private const int MinimumFirmwareVersion_1 = 2001;
        private const int MinimumFirmwareVersion_2 = 8;
        private const int MinimumFirmwareVersion_3 = 6;

        /// <summary>
        /// One helper lives for the whole object, so the XML loaded by DeserializeFromXml is the
        /// same document SerializeToXml later writes into.
        /// </summary>
        private readonly XmlConfigurationHelper m_XmlConfiguration;

        public ConfigurationParameters()
        {
            DeviceName = "TriPlus300HS";
            IPAddress = "127.0.0.1";
            SHSFirmwareVersion = "-";
            SHSSerialNumber = "-";
            SamplerType = ASSamplerType.MasterVH;
            TrayCapacity = TrayCapacityType.Tray60;
            Barcode = false;
            ReadyIn = RelayStateType.Open;
            StartOut = RelayStateType.Open;
            LeakTest = LeakTestInRun.Skip;
            MissingVial = MissingVialInRun.Skip;
            WrongVialSize = WrongVialSizeInRun.Skip;
            PressureUnit = PressureUnitType.Bar;
            CarrierGasControl = CarrierGasControlType.GC;
            EnableDebugMode = false;
            IsDemoModeActive = false;
            // Only the device name and IP address go into the helper here; the other nodes are
            // written the first time SerializeToXml runs.
            m_XmlConfiguration = new XmlConfigurationHelper();
            m_XmlConfiguration.SetParameterValue(DeviceNameNode, DeviceName);
            m_XmlConfiguration.SetParameterValue(IpAddressNode, IPAddress);
        }

        /// <summary>
        /// Device name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// IP Address
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// Serial Number
        /// </summary>
        public string SHSSerialNumber { get; set; }

        /// <summary>
        /// Firmware version
        /// </summary>
        public string SHSFirmwareVersion { get; set; }

        /// <summary>
        /// Sampler type
        /// </summary>
        public ASSamplerType SamplerType { get; set; }

        /// <summary>
        /// Tray capacity
        /// </summary>
        public TrayCapacityType TrayCapacity { get; set; }

        /// <summary>
        /// Barcode reader activated or not
        /// </summary>
        public bool Barcode { get; set; }

        /// <summary>
        /// Ready input
        /// </summary>
        public RelayStateType ReadyIn { get; set; }

        /// <summary>
        /// Start output
        /// </summary>
        public RelayStateType StartOut { get; set; }

        /// <summary>
        /// Action to do when a leak is detected
        /// </summary>
        public LeakTestInRun LeakTest { get; set; }

        /// <summary>
        /// Action to do when a missing vial is detected
        /// </summary>
        public MissingVialInRun MissingVial { get; set; }

        /// <summary>
        /// Action to do when the wrong vial size is detected
        /// </summary>
        public WrongVialSizeInRun WrongVialSize { get; set; }

        /// <summary>
        /// Gets or sets the UoM of pressures the SHS is operating with. 
        /// Used mainly for output, as all API functions use bar to achieve a generic interface.
        /// </summary>
        public PressureUnitType PressureUnit { get; set; }

        /// <summary>
        /// Control of the carrier gas flow, Gas chromatographic oven and/or headspace sampler.
        /// </summary>
        public CarrierGasControlType CarrierGasControl { get; set; }

        public bool EnableDebugMode { get; set; }

        public bool IsDemoModeActive { get; set; }

        /// <summary>
        /// Serialize the configuration parameters to an xml string
        /// </summary>
        /// <returns>Xml representation of the configuration parameters of the instrument</returns>
        public string SerializeToXml()
        {
            m_XmlConfiguration.SetParameterValue(DeviceNameNode, DeviceName);
            m_XmlConfiguration.SetParameterValue(IpAddressNode, IPAddress);
            m_XmlConfiguration.SetParameterValue(SHSSerialNumberNode, SHSSerialNumber);
            m_XmlConfiguration.SetParameterValue(SHSFirmwareVersionNode, SHSFirmwareVersion);
            // Enums are written as their integer values, and booleans and strings are written as
            // they are.
            m_XmlConfiguration.SetParameterValue(SamplerTypeNode, (int)SamplerType);
            m_XmlConfiguration.SetParameterValue(TrayCapacityNode, (int)TrayCapacity);
            m_XmlConfiguration.SetParameterValue(BarcodeNode, Barcode);
            m_XmlConfiguration.SetParameterValue(ReadyInNode, (int)ReadyIn);
            m_XmlConfiguration.SetParameterValue(StartOutNode, (int)StartOut);
            m_XmlConfiguration.SetParameterValue(LeakTestNode, (int)LeakTest);
            m_XmlConfiguration.SetParameterValue(MissingVialNode, (int)MissingVial);
            m_XmlConfiguration.SetParameterValue(WrongVialSizeNode, (int)WrongVialSize);
            m_XmlConfiguration.SetParameterValue(CarrierGasControlNode, (int)CarrierGasControl);
            m_XmlConfiguration.SetParameterValue(PressureUnitNode, (int)PressureUnit);
            m_XmlConfiguration.SetParameterValue(EnableDebugModeNode, EnableDebugMode);
			m_XmlConfiguration.SetParameterValue(IsDemoModeActiveNode, IsDemoModeActive);

            // The XML is read only after all setters have run, so it reflects the current
            // properties.
            return m_XmlConfiguration.Xml;
        }

        /// <summary>
        /// Deserialize the xml string to the configuration parameters of the instrument
        /// </summary>
        /// <param name="xml">Xml representation of the configuration parameters of the instrument</param>
        public void DeserializeFromXml(string xml)
        {
            // Must come first: every GetParameterValue call below reads from the XML set here.
            m_XmlConfiguration.Xml = xml;
            // Each read passes the current property value as its second argument. For a fresh
            // object, that means the constructor defaults are what the helper gets for each node.
            DeviceName = m_XmlConfiguration.GetParameterValue(DeviceNameNode, DeviceName);
            IPAddress = m_XmlConfiguration.GetParameterValue(IpAddressNode, IPAddress);
            SHSFirmwareVersion = m_XmlConfiguration.GetParameterValue(SHSFirmwareVersionNode, SHSFirmwareVersion);
            SHSSerialNumber = m_XmlConfiguration.GetParameterValue(SHSSerialNumberNode, SHSSerialNumber);
            // The integer is cast without a range check, so a stored 5 becomes an undefined
            // ASSamplerType. Print would then throw in the lookup classes above, and
            // CheckCarrierGasControl reports such a carrier gas value as incompatible.
            SamplerType = (ASSamplerType)m_XmlConfiguration.GetParameterValue(SamplerTypeNode, (int)SamplerType);
            TrayCapacity = (TrayCapacityType)m_XmlConfiguration.GetParameterValue(TrayCapacityNode, (int)TrayCapacity);
            Barcode = m_XmlConfiguration.GetParameterValue(BarcodeNode, Barcode);
            ReadyIn = (RelayStateType)m_XmlConfiguration.GetParameterValue(ReadyInNode, (int)ReadyIn);
            StartOut = (RelayStateType)m_XmlConfiguration.GetParameterValue(StartOutNode, (int)StartOut);
            LeakTest = (LeakTestInRun)m_XmlConfiguration.GetParameterValue(LeakTestNode, (int)LeakTest);
            MissingVial = (MissingVialInRun)m_XmlConfiguration.GetParameterValue(MissingVialNode, (int)MissingVial);
            WrongVialSize = (WrongVialSizeInRun)m_XmlConfiguration.GetParameterValue(WrongVialSizeNode, (int)WrongVialSize);
            CarrierGasControl = (CarrierGasControlType)m_XmlConfiguration.GetParameterValue(CarrierGasControlNode, (int)CarrierGasControl);
            PressureUnit = (PressureUnitType)m_XmlConfiguration.GetParameterValue(PressureUnitNode, (int)PressureUnit);
            // Unlike the lines above, debug and demo mode pass false rather than their current
            // value.
            EnableDebugMode = m_XmlConfiguration.GetParameterValue(EnableDebugModeNode, false);
            IsDemoModeActive = m_XmlConfiguration.GetParameterValue(IsDemoModeActiveNode, false);
        }

        /// <summary>
        /// Print the configuration parameters of the instrument
        /// </summary>
        /// <returns>A string with the configuration parameters of the instrument</returns>
        public string Print()
        {
            // Every entry ends with "\r\n\t", so each line after the first newline is
            // tab-indented. For example, a default object starts "\r\n\tDevice name:
            // TriPlus300HS\r\n\t", and the result ends with a trailing "\r\n\t".
            var dump = "\r\n\t";
            dump += GetReportLine("Device name", DeviceName);
            dump += GetReportLine("IP address", IPAddress);
			// The bool is formatted through GetReportLine with the invariant culture, so it prints
			// as "True" or "False".
			dump += GetReportLine("SimulationModeActivate", IsDemoModeActive);
            dump += GetReportLine("Firmware version", SHSFirmwareVersion);
            dump += GetReportLine("Serial number", SHSSerialNumber);
            dump += GetReportLine("Pressure unit", PressureUnitTypeEnglishString.GetText(PressureUnit));
            dump += GetReportLine("Carrier Gas Control", CarrierGasControl.GetText());
            // Tray capacity appears only for the MasterVH sampler; with None the line is left out.
            if (SamplerType == ASSamplerType.MasterVH)
            {
                dump += GetReportLine("Tray capacity", TrayCapacityTypeEnglishString.GetText(TrayCapacity));
            }
            dump += GetReportLine("Barcode reader", Barcode.ToString(CultureInfo.InvariantCulture));
            dump += GetReportLine("Ready in", RelayStateTypeEnglishString.GetText(ReadyIn));
            dump += GetReportLine("Start out", RelayStateTypeEnglishString.GetText(StartOut));
            dump += GetReportLine("Leak test error action", LeakTestInRunEnglishString.GetText(LeakTest));
            dump += GetReportLine("Missing vial action", MissingVialInRunEnglishString.GetText(MissingVial));
            dump += GetReportLine("Wrong vial size action", WrongVialSizeInRunEnglishString.GetText(WrongVialSize));
            return dump;
        }

        private static bool IsIpAddressValid(string ipAddress)
        {
            const string pattern =
                @"^(25[0-5]|2[0-4]\d|[0-1]?\d?\d)(\.(25[0-5]|2[0-4]\d|[0-1]?\d?\d)){3}$";
            return Regex.IsMatch(ipAddress, pattern);
        }

        /// <summary>
        /// Uses the invariant culture so numbers and booleans print the same on every machine. Each
        /// line gets the same "\r\n\t" separator that Print starts with.
        /// </summary>
        private static string GetReportLine<T>(string parameterName, T parameterValue)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}{2}",
                parameterName, parameterValue, "\r\n\t");
        }

        /// <summary>
        /// Validate the configuration parameters
        /// </summary>
        /// <param name="error">name of parameters if error</param>
        /// <returns>true if all configuration are valid</returns>
        public bool ValidateConfigurationParameters(out string error)
        {
            // Stays empty on success; on failure it holds a localized message from Resources.
            error = string.Empty;

            // A 25-character name fails here, while 24 passes. A null DeviceName throws
            // NullReferenceException here.
            if (DeviceName.Length > 24)
            {
                error = Resources.DeviceNameIsTooLong;
                return false;
            }

            // The name length is checked first; the character check on the name and the IP format
            // check follow in ValidateIPAddress.
            return ValidateIPAddress(out error, IPAddress);
        }

        /// <summary>
        /// Validate the IP Address
        /// </summary>
        /// <param name="error">name of parameters if error</param>
        /// <param name="ipAddress">IP address </param>
        /// <returns>true if all configuration are valid</returns>
        public bool ValidateIPAddress(out string error, string ipAddress)
        {
            // Checks the DeviceName property as well as the passed address, so this can fail on
            // the name even when the address is well formed.
            error = string.Empty;
            // The name may start with digits but needs at least one letter, underscore or percent
            // sign, followed only by letters, digits, underscores or percent signs. "TriPlus300HS"
            // and "300HS" match; "300", "Tri Plus" and the empty string do not.
            Regex regex = new Regex(@"^\d*[a-zA-Z_%][a-zA-Z0-9_%]*$");
            if (!regex.IsMatch(DeviceName))
            {
                error = Resources.DeviceNameMayContainOnlyLettersDigits;
                return false;
            }

            // Only reached once the name check passes, so at most one error message is reported
            // per call.
            if (!IsIpAddressValid(ipAddress))
            {
                error = Resources.IPAddresssIsInvalid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each Check method compares this object's value with the value taken from the other
        /// configuration and appends its feature on any difference.
        /// </summary>
        private void CheckPressureUnit(PressureUnitType pressureUnit, IList<FeatureToCheck> incompatibleFeatures)
        {
            if (PressureUnit != pressureUnit)
            {
                incompatibleFeatures.Add(FeatureToCheck.PressureUnit);
            }
        }

        private void CheckBarcode(bool barcode, IList<FeatureToCheck> incompatibleFeatures)
        {
            if (Barcode != barcode)
            {
                incompatibleFeatures.Add(FeatureToCheck.Barcode);
            }
        }

        private void CheckTrayCapacity(TrayCapacityType trayCapacity, IList<FeatureToCheck> incompatibleFeatures)
        {
            if (TrayCapacity != trayCapacity)
            {
                incompatibleFeatures.Add(FeatureToCheck.TrayCapacity);
            }
        }

        private void CheckSamplerType(ASSamplerType samplerType, IList<FeatureToCheck> incompatibleFeatures)
        {
            if (SamplerType != samplerType)
            {
                incompatibleFeatures.Add(FeatureToCheck.SamplerType);
            }
        }

        private void CheckSerialNumber(string serialNumber, IList<FeatureToCheck> incompatibleFeatures)
        {
            // String inequality here is ordinal and case-sensitive, and it accepts null on either
            // side without throwing.
            if (SHSSerialNumber != serialNumber)
            {
                incompatibleFeatures.Add(FeatureToCheck.SerialNumber);
            }
        }

        private void CheckFirmwareVersion(string firmwareVersion, IList<FeatureToCheck> incompatibleFeatures)
        {
            // When the two versions differ, only FirmwareVersion is reported and the value checks
            // below are skipped. They run only when both configurations carry the same string.
            if (SHSFirmwareVersion != firmwareVersion)
            {
                incompatibleFeatures.Add(FeatureToCheck.FirmwareVersion);
            }
            else
            {
                // Requires four leading digits and a dot. The number they form must lie from 2000
                // to 2999, so "2001.8.6" passes and "1999.9.9" or "3000.1.1" add
                // FirmwareVersionValue. The default "-" on both sides adds both
                // FirmwareVersionValue and MinimumFirmwareVersionValue.
                Regex expression1 = new Regex(@"^\d{4}\.");
                if (expression1.IsMatch(firmwareVersion))
                {
                    int newVersion = int.Parse(firmwareVersion.Substring(0, 4), CultureInfo.InvariantCulture);
                    if (newVersion < 2000 || newVersion > 2999)
                    {
                        incompatibleFeatures.Add(FeatureToCheck.FirmwareVersionValue);
                    }
                }
                else
                {
                    incompatibleFeatures.Add(FeatureToCheck.FirmwareVersionValue);
                }
                // Not anchored at the end, so "2001.8.6.1" or "2001.8.6-x" is judged by its first
                // three numbers. A part too large for int makes int.Parse throw OverflowException.
                Regex expression2 = new Regex(@"^(?<v1>\d+)\.(?<v2>\d+)\.(?<v3>\d+)");
                Match m = expression2.Match(firmwareVersion);
                if (m.Success)
                {
                    int v1 = int.Parse(m.Groups["v1"].Value);
                    int v2 = int.Parse(m.Groups["v2"].Value);
                    int v3 = int.Parse(m.Groups["v3"].Value);
                    // Compares part by part against 2001.8.6. For example, 2001.8.5 and 2001.7.99
                    // are too low, while 2001.8.6, 2001.9.0 and 2002.0.0 pass.
                    if (
                        (v1 < MinimumFirmwareVersion_1) ||
                        ((v1 == MinimumFirmwareVersion_1) && (v2 < MinimumFirmwareVersion_2)) ||
                        ((v1 == MinimumFirmwareVersion_1) && (v2 == MinimumFirmwareVersion_2) &&
                         (v3 < MinimumFirmwareVersion_3)))
                    {
                        incompatibleFeatures.Add(FeatureToCheck.MinimumFirmwareVersionValue);
                    }
                }
                else
                {
                    incompatibleFeatures.Add(FeatureToCheck.MinimumFirmwareVersionValue);
                }

            }
        }
        
        private void CheckCarrierGasControl(CarrierGasControlType carrierGasControl, IList<FeatureToCheck> incompatibleFeatures)
        {
            // Reports a mismatch, and also a value outside the three defined members, which an
            // unchecked integer cast in DeserializeFromXml can produce even when both sides agree.
            if (carrierGasControl != CarrierGasControl ||
                (
                 carrierGasControl != CarrierGasControlType.GC &&
                 carrierGasControl != CarrierGasControlType.GCAndHeadspace &&
                 carrierGasControl != CarrierGasControlType.Headspace
                )
               )
            {
                incompatibleFeatures.Add(FeatureToCheck.CarrierGasControl);
            }
        }

        private void CheckMethodActions(ConfigurationParameters configuration, IList<FeatureToCheck> incompatibleFeatures)
        {
            // The null guards here never trigger from CheckConfigurationIsCompatible, which
            // already dereferences the configuration before calling this.
            if (configuration != null && incompatibleFeatures != null)
            {
                // Each of the three actions is compared separately, so up to three features can be
                // added by this method.
                if (configuration.LeakTest != LeakTest) incompatibleFeatures.Add(FeatureToCheck.LeakTestAction);
                if (configuration.MissingVial != MissingVial) incompatibleFeatures.Add(FeatureToCheck.MissingVialAction);
                if (configuration.WrongVialSize != WrongVialSize) incompatibleFeatures.Add(FeatureToCheck.WrongVialSizeAction);
            }
        }

        private void CheckHandShakeSettings(ConfigurationParameters configuration, IList<FeatureToCheck> incompatibleFeatures)
        {
            if (configuration != null && incompatibleFeatures != null)
            {
                // Ready-in and start-out relay states are compared independently; either or both
                // can be reported.
                if (configuration.ReadyIn != ReadyIn) incompatibleFeatures.Add(FeatureToCheck.ReadyInAction);
                if (configuration.StartOut != StartOut) incompatibleFeatures.Add(FeatureToCheck.StartOutAction);
            }
        }

        public IList<FeatureToCheck> CheckConfigurationIsCompatible(ConfigurationParameters configuration)
        {
            // An empty list means no difference was found. Each feature appears at most once, in
            // the order of the calls below.
            IList<FeatureToCheck> incompatibleFeatures = new List<FeatureToCheck>();

            // A null configuration throws NullReferenceException at this line, before any check
            // runs.
            CheckFirmwareVersion(configuration.SHSFirmwareVersion, incompatibleFeatures);
            CheckSerialNumber(configuration.SHSSerialNumber, incompatibleFeatures);
            CheckSamplerType(configuration.SamplerType, incompatibleFeatures);
            CheckTrayCapacity(configuration.TrayCapacity, incompatibleFeatures);
            CheckBarcode(configuration.Barcode, incompatibleFeatures);
            CheckPressureUnit(configuration.PressureUnit, incompatibleFeatures);
            CheckCarrierGasControl(configuration.CarrierGasControl, incompatibleFeatures);
            CheckMethodActions(configuration, incompatibleFeatures);
            CheckHandShakeSettings(configuration, incompatibleFeatures);

            return incompatibleFeatures;
        }
    }
}
