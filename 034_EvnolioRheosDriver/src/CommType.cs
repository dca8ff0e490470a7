/*
 * Wraps a communication type code and turns it into display text. The parameterless constructor
 * picks Usb.
 */
using System;

namespace Evnolio.Rheos.Driver {

    [Serializable]
    public class CommType : EnumWrapper<CommTypeCode> {

        public CommType(CommTypeCode code) : base(code) { }

        public CommType() : this(CommTypeCode.Usb) { }

        /// <summary>
        /// Each of the four known codes maps to its own resource string. Any other code falls back
        /// to the base wrapper's text.
        /// </summary>
        public override String ToString() {
            switch (Code) {
                case CommTypeCode.Usb:
                    return Resources.CommType_Usb;

                case CommTypeCode.Serial:
                    return Resources.CommType_Serial;

                case CommTypeCode.Tcp:
                    return Resources.CommType_Tcp;

                case CommTypeCode.Simulation:
                    return Resources.CommType_Simulation;

                default:
                    return base.ToString();
            }
        }
    }
}
