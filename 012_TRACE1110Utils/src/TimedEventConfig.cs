/*
 * Holds display digits and duration bounds for timed events.
 */
using System;
using GcUtils.ConfigurationHelper;

namespace TRACE1110Utils {
    [Serializable]
    public class TimedEventConfig : ICloneable {
        public int Digits { get; set; }
        public double MinDuration { get; set; }
        public double MaxDuration { get; set; }

        /// <summary>
        /// Implements ICloneable directly rather than overriding, because the class has no
        /// configuration base; it returns DeepCopyHelper.DeepCopy of itself.
        /// </summary>
        public object Clone() {
            return DeepCopyHelper.DeepCopy(this);
        }
    }
}
