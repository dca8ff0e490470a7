using System;
using GcUtils;
using GcUtils.ConfigurationHelper;

namespace TRACE1110Utils {
    [Serializable]
    public class PressurePropertyConfig : PropertyConfig {
        /// <summary>
        /// Digit counts are kept per unit, so the shown precision can follow the selected unit:
        /// psi, kPa or bar.
        /// </summary>
        public int DigitsForPsi { get; set; }
        public int DigitsForKPa { get; set; }
        public int DigitsForBar { get; set; }
    }

    /// <summary>
    /// Adds rate step limits for pressure ramps; each unit needs its own minimum and maximum.
    /// </summary>
    [Serializable]
    public class RampedPressurePropertyConfig : PressurePropertyConfig {

        /// <summary>
        /// Min rate step for psi
        /// </summary>
        public double MinRateStepForPsi { get; set; }

        /// <summary>
        /// Min rate step for kpa
        /// </summary>
        public double MinRateStepForKPa { get; set; }

        /// <summary>
        /// Min rate step for bar
        /// </summary>
        public double MinRateStepForBar { get; set; }

        /// <summary>
        /// Max rate step for psi
        /// </summary>
        public double MaxRateStepForPsi { get; set; }

        /// <summary>
        /// Max rate step for kpa
        /// </summary>
        public double MaxRateStepForKPa { get; set; }

        /// <summary>
        /// Max rate step for bar
        /// </summary>
        public double MaxRateStepForBar { get; set; }
    }
}
