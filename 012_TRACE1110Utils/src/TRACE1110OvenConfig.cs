using System;
using GcUtils.ConfigurationHelper;

namespace TRACE1110Utils {
	/// <summary>
	/// Trace GC1110 Oven Configutaion
	/// </summary>
    [Serializable]
	public class TRACE1110OvenConfig : OvenConfig {

		/// <summary>
		/// Total time
		/// </summary>
		public PropertyConfig TotalTime { get; set; }

		/// <summary>
		/// Ready delay
		/// </summary>
		public PropertyConfig ReadyDelay { get; set; }

		/// <summary>
		/// Rate
		/// </summary>
		public PropertyConfig TemperatureRate { get; set; }

		/// <summary>
		/// Hold time
		/// </summary>
		public PropertyConfig TemperatureHoldTime { get; set; }

        /// <summary>
        /// TouchPanel version
        /// </summary>
        public string TouchPanelVersion { get; set; }

        /// <summary>
        /// AD Card version
        /// </summary>
	    public string ADCardFirmwareVersion { get; set; }

        /// <summary>
        /// Max ramp numbers
        /// </summary>
        public int MaxRampNo { get; set; }

        /// <summary>
        /// Returns a deep copy, so the PropertyConfig members of the copy can be edited without
        /// changing this oven configuration.
        /// </summary>
        public override object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
	}
}
