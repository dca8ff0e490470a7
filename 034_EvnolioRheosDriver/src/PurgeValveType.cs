/*
 * Wraps a purge valve type code. Five named codes, 0 through 4, are each mapped to a resource
 * string in ToString.
 */
using System;

namespace Evnolio.Rheos.Driver {

    [Serializable]
    public class PurgeValveType : CodeWrapper<ushort> {
        
        /// <summary>
        /// The constants are ushort values, so they can be compared directly with Code and used as
        /// switch labels.
        /// </summary>
        public const ushort None = 0x0000;
        public const ushort Motorized = 0x0001;
        public const ushort Simulated = 0x0002;
        public const ushort Solenoid = 0x0003;
        public const ushort Pump = 0x0004;

        public PurgeValveType(ushort code) : base(code) { }

        /// <summary>
        /// Each case returns localized text for its code. A code outside 0 to 4 falls through to
        /// the base wrapper's text.
        /// </summary>
        public override String ToString() {
            switch (Code) {
                case None:
                    return Resources.PurgeValveType_None;

                case Motorized:
                    return Resources.PurgeValveType_Motorized;

                case Simulated:
                    return Resources.PurgeValveType_Simulated;

                case Solenoid:
                    return Resources.PurgeValveType_Solenoid;

                case Pump:
                    return Resources.PurgeValveType_Pump;

                default:
                    return base.ToString();
            }
        }
    }
}
