// Stand-in for the GC helper library's configuration base classes (namespace
// GcUtils.ConfigurationHelper): the XML-serializable module and property configurations that a GC
// driver's configuration derives from. Written from the callers (parts 012 and 014).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GcUtils.Defines;
using static CmHelpers.UnitConversion;

namespace GcUtils.ConfigurationHelper
{
    /// <summary>Range, precision and units of one numeric property.</summary>
    [Serializable]
    public class PropertyConfig : ICloneable
    {
        [XmlAttribute] public double LowerLimit { get; set; }
        [XmlAttribute] public double UpperLimit { get; set; }
        [XmlAttribute] public int Digits { get; set; }
        [XmlAttribute] public PhysUnitEnum DeviceUnit { get; set; }
        [XmlAttribute] public PhysUnitEnum UserDefinedUnit { get; set; }
        /// <summary>Factor and offset from the device value to the shown value (signals).</summary>
        [XmlAttribute] public double Factor { get; set; } = 1.0;
        [XmlAttribute] public double Offset { get; set; }
        [XmlAttribute] public bool HasUpperLimitProperty { get; set; }
        [XmlAttribute] public bool HasLowerLimitProperty { get; set; }

        public virtual object Clone() => DeepCopyHelper.DeepCopy(this);
    }

    /// <summary>A rate property whose step, digits and maximum depend on the pressure unit.</summary>
    [Serializable]
    public class RampedPropertyConfig : PropertyConfig
    {
        [XmlAttribute] public double MinRateStepForBar { get; set; }
        [XmlAttribute] public double MaxRateStepForBar { get; set; }
        [XmlAttribute] public int DigitsForBar { get; set; }
        [XmlAttribute] public double MinRateStepForPsi { get; set; }
        [XmlAttribute] public double MaxRateStepForPsi { get; set; }
        [XmlAttribute] public int DigitsForPsi { get; set; }
        [XmlAttribute] public double MinRateStepForKPa { get; set; }
        [XmlAttribute] public double MaxRateStepForKPa { get; set; }
        [XmlAttribute] public int DigitsForKPa { get; set; }
    }

    /// <summary>The signal of a detector channel: device unit, shown unit, range, factor.</summary>
    [Serializable]
    public class SignalConfig : PropertyConfig
    {
    }

    /// <summary>One module of the GC: name, place, whether used, serial number and firmware.</summary>
    [Serializable]
    public class ModuleConfig : ICloneable
    {
        [XmlAttribute] public string ModuleName { get; set; }
        [XmlAttribute] public string SerialNumber { get; set; }
        [XmlAttribute] public string FirmwareVersion { get; set; }
        [XmlAttribute] public Location Location { get; set; }
        [XmlAttribute] public bool IsUsed { get; set; }
        [XmlAttribute] public bool HasEpc { get; set; }

        public virtual object Clone() => DeepCopyHelper.DeepCopy(this);
    }

    [Serializable]
    public class InletConfig : ModuleConfig
    {
        [XmlAttribute] public InletType Type { get; set; }
        [XmlAttribute] public GasType UsedGasType { get; set; }
        [XmlAttribute] public bool HasCryogenics { get; set; }
    }

    /// <summary>A detector: its type and signal (gases and heaters in DetectorConfig).</summary>
    [Serializable]
    public class BasicDetectorConfig : ModuleConfig
    {
        [XmlAttribute] public DetectorType Type { get; set; }
        public SignalConfig SignalConfig { get; set; }
    }

    [Serializable]
    public class DetectorConfig : BasicDetectorConfig
    {
        [XmlAttribute] public GasType SelectedMakeUpFlowGasType { get; set; }
        [XmlAttribute] public GasType SelectedUtilFlowGasType { get; set; }
        [XmlAttribute] public GasType SelectedFuelFlowGasType { get; set; }
        public GasType[] SupportedMakeUpFlowGasTypes { get; set; }
        public GasType[] SupportedUtilFlowGasTypes { get; set; }
        public GasType[] SupportedFuelFlowGasTypes { get; set; }
        public PropertyConfig TemperatureConfig { get; set; }
        public PropertyConfig ManifoldTemperatureConfig { get; set; }
        public PropertyConfig MakeUpFlowConfig { get; set; }
        public PropertyConfig UtilFlowConfig { get; set; }
        public PropertyConfig FuelFlowConfig { get; set; }
    }

    /// <summary>An auxiliary pressure (carrier) module.</summary>
    [Serializable]
    public class AuxPressureConfig : ModuleConfig
    {
    }

    [Serializable]
    public class ColumnConfig : ModuleConfig
    {
        public PropertyConfig LengthConfig { get; set; }
        public PropertyConfig IDConfig { get; set; }
        public PropertyConfig FilmThicknessConfig { get; set; }
        public PropertyConfig TimeConfig { get; set; }
        public PropertyConfig PressureConfig { get; set; }
        public PropertyConfig FlowConfig { get; set; }
    }

    [Serializable]
    public class RelayConfig : ModuleConfig
    {
        [XmlAttribute] public int Index { get; set; }
    }

    [Serializable]
    public class OvenConfig : ModuleConfig
    {
        public PropertyConfig TemperatureConfig { get; set; }
    }

    [Serializable]
    public class AuxTemperatureConfig : ModuleConfig
    {
        public PropertyConfig TemperatureConfig { get; set; }
    }

    /// <summary>Base of a whole GC's configuration.</summary>
    [Serializable]
    public class GcConfig
    {
        public virtual object Clone() => DeepCopyHelper.DeepCopy(this);
    }

    /// <summary>Another name of an enum member (shown text, e.g. "Ch.1").</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(string alias) { Alias = alias; }
        public string Alias { get; }
    }

    /// <summary>Copies an XML-serializable object through the XmlSerializer.</summary>
    public static class DeepCopyHelper
    {
        public static T DeepCopy<T>(T source)
        {
            if (source == null)
                return default(T);
            XmlSerializer serializer = new XmlSerializer(source.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, source);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
