using System;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;

namespace TRACE1110Utils {
	/// <summary>
	/// The detector configuration for all detectors.
	/// </summary>
    [Serializable]
	public class TRACE1110DetectorConfig : DetectorConfig {

		/// <summary>
		/// Baseline setting
		/// </summary>
		public PropertyConfig BaselineSet { get; set; }

		/// <summary>
		/// Baseline actual
		/// </summary>
		public PropertyConfig BaselineAct { get; set; }

		/// <summary>
		/// Baseline bk off
		/// </summary>
		public PropertyConfig BaselineBkOff { get; set; }

		/// <summary>
        /// Channel
		/// </summary>
		public ChannelNumber ChannelNumber { get; set; }



        /// <summary>
        /// Fuel EPC
        /// </summary>
        public EPCNumber FuelEPCNumber { get; set; }

        /// <summary>
        /// Mkup EPC
        /// </summary>
        public EPCNumber MakeupEPCNumber { get; set; }

        /// <summary>
        /// Util EPC
        /// </summary>
        public EPCNumber UtilEPCNumber { get; set; }

        /// <summary>
        /// Air Cell EPC
        /// </summary>
        public EPCNumber AirCellEPCNumber { get; set; }

        /// <summary>
        /// Ait Cell Flow
        /// </summary>
        public PropertyConfig AirCellFlowConfig { get; set; }

	    /// <summary>
	    /// Selected air cell flow gas type
	    /// </summary>
	    public GasType SelectedAirCellFlowGasType { get; set; }

	    /// <summary>
	    /// Supported air cell flow gas type
	    /// </summary>
	    public GasType[] SupportedAirCellFlowGasType { get; set; }

        /// <summary>
	    /// Optimal signal level
	    /// </summary>
	    public PropertyConfig SignalLevel { get; set; }

	    /// <summary>
	    /// A methanizer is also its own detector type below; this flag lets any detector record one
	    /// as installed.
	    /// </summary>
	    public bool MethzerInstalled { get; set; }

        /// <summary>
        /// Returns a deep copy, so the SupportedAirCellFlowGasType array and the PropertyConfig
        /// members belong to the copy and editing them leaves this instance unchanged.
        /// </summary>
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    /// <summary>
    /// Empty detector
    /// </summary>
    [Serializable]
    public class NoDetectorConfig : TRACE1110DetectorConfig {
        /// <summary>
        /// Stands for an empty detector slot; it adds no fields and keeps all base settings.
        /// </summary>
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    /// <summary>
    /// FID adds no fields of its own; it uses only the shared baseline, channel and EPC settings.
    /// </summary>
    [Serializable]
    public class FIDConfig : TRACE1110DetectorConfig {
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    [Serializable]
    public class TCDConfig : TRACE1110DetectorConfig {
        /// <summary>
        /// TCD adds bridge voltage and actual and maximum current settings to the base settings.
        /// </summary>
        public PropertyConfig BridgeVoltage { get; set; }
        public PropertyConfig CurrentAct { get; set; }
        public PropertyConfig CurrentMax { get; set; }
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    [Serializable]
    public class ECDConfig : TRACE1110DetectorConfig {
        /// <summary>
        /// ECD adds a single Current setting to the base settings.
        /// </summary>
        public PropertyConfig Current { get; set; }
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    /// <summary>
    /// NPD Configuraion
    /// </summary>
    [Serializable]
    public class NPDConfig : TRACE1110DetectorConfig {

        /// <summary>
        /// Reference current
        /// </summary>
        public PropertyConfig ReferenceCurrent { get; set; }

        /// <summary>
        /// Positive Pulse amplitude
        /// </summary>
        public PropertyConfig PositivePulseAmplitude { get; set; }

        /// <summary>
        /// Positive Pulse width
        /// </summary>
        public PropertyConfig PositivePulseWidth { get; set; }

        /// <summary>
        /// Negative Pulse amplitude
        /// </summary>
        public PropertyConfig NegativePulseAmplitude { get; set; }

        /// <summary>
        /// Negative Pulse width
        /// </summary>
        public PropertyConfig NegativePulseWidth { get; set; }

        /// <summary>
        /// Each subclass repeats this override even when it adds no fields, so every detector type
        /// has its own Clone.
        /// </summary>
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    
    /// <summary>
    /// FPD configuraion
    /// </summary>
    [Serializable]
    public class FPDConfig : TRACE1110DetectorConfig {
        /// <summary>
        /// Ignition threshold
        /// </summary>
        public PropertyConfig IgnitionThreshold { get; set; }

        /// <summary>
        /// Cell temperature
        /// </summary>
        public PropertyConfig CellTemperature { get; set; }

        /// <summary>
        /// Pmt voltage
        /// </summary>
        public PropertyConfig PmtVoltage { get; set; }

        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }
    
    /// <summary>
    /// Methanizer configuration
    /// </summary>
    [Serializable]
    public class MethzerConfig : TRACE1110DetectorConfig {
        /// <summary>
        /// The methanizer is modelled as a detector type, so it carries the same channel and EPC
        /// fields as the real detectors.
        /// </summary>
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    /// <summary>
    /// DID, PID and MS add no fields of their own.
    /// </summary>
    [Serializable]
    public class DIDConfig : TRACE1110DetectorConfig {
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    [Serializable]
    public class PIDConfig : TRACE1110DetectorConfig {
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }

    [Serializable]
    public class MSConfig : TRACE1110DetectorConfig {
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }
}
