/*
 * Inlet configuration types. A shared base adds EPC assignments, split flow, nominal ID, length
 * and pressure-program limits, and subclasses specialize it by inlet kind. CapillaryConfig extends
 * PackedConfig and PTVConfig extends CapillaryConfig, so each one inherits every member above it.
 * ValveOvenConfig branches from the base instead and adds four auxiliary EPC and pressure pairs.
 * Every subclass here overrides Clone to return DeepCopyHelper.DeepCopy of itself.
 */
using System;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;

namespace TRACE1110Utils {
    [Serializable]
    public class TRACE1110InletConfig : InletConfig {
        /// <summary>
        /// The base uses the EPCNumber enum, where EPCConfig stores a plain int, so None (0) can
        /// mark an inlet with no EPC.
        /// </summary>
        public EPCNumber EPCNumber { get; set; }
        public EPCNumber SplitEPCNumber { get; set; }
        public PropertyConfig SplitFlowConfig { get; set; }
        public PropertyConfig NominalID { get; set; }
        public PropertyConfig Length { get; set; }
        /// <summary>
        /// Ramped form of the pressure settings, holding minimum and maximum rate steps for psi,
        /// kPa and bar on top of the per-unit digit counts.
        /// </summary>
        public RampedPressurePropertyConfig PressureProgramRateConfig { get; set; }
        public PropertyConfig PressureRateConfig { get; set; }
        public PropertyConfig PressureHoldTime { get; set; }
        public PropertyConfig PressureTotalTime { get; set; }
    }

    /// <summary>
    /// Inlet-less variant; it adds no members and only provides its own Clone.
    /// </summary>
    [Serializable]
    public class NoInletConfig : TRACE1110InletConfig {
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    [Serializable]
    public class PackedConfig : TRACE1110InletConfig {
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    /// <summary>
    /// Derives from PackedConfig, not from the base directly, so it keeps every base inlet member.
    /// </summary>
    [Serializable]
    public class CapillaryConfig : PackedConfig {
        public PropertyConfig PressureHoldTimeConfig { get; set; }
        public PropertyConfig SplitRatioConfig { get; set; }
        public PropertyConfig SplitTimeConfig { get; set; }
        
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    /// <summary>
    /// Inherits the capillary split settings and adds temperature-program limits.
    /// </summary>
    [Serializable]
    public class PTVConfig : CapillaryConfig {
        public PropertyConfig TemperatureRateConfig { get; set; }
        public PropertyConfig TemperatureHoldTimeConfig { get; set; }
        public PropertyConfig TemperatureTotalTimeConfig { get; set; }
        /// <summary>
        /// Upper bound on the temperature ramp count for this inlet.
        /// </summary>
        public int MaxRampNo { get; set; }
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }
    
    [Serializable]
    public class ValveOvenConfig : TRACE1110InletConfig {
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }

        /// <summary>
        /// Auxiliary channels A to D each pair one EPCNumber with one PressurePropertyConfig, which
        /// has digits but no ramp limits.
        /// </summary>
        public EPCNumber AuxAEPCNumber { get; set; }
        public EPCNumber AuxBEPCNumber { get; set; }
        public EPCNumber AuxCEPCNumber { get; set; }
        public EPCNumber AuxDEPCNumber { get; set; }
        public PressurePropertyConfig AuxAPressureConfig { get; set; }
        public PressurePropertyConfig AuxBPressureConfig { get; set; }
        public PressurePropertyConfig AuxCPressureConfig { get; set; }
        public PressurePropertyConfig AuxDPressureConfig { get; set; }
    }
}
