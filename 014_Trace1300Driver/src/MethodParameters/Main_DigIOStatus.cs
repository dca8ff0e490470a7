/*
 * Reads flags from byte 2 of a 7-byte digital I/O status array.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_DigIOStatus : ByteArrayParam
    {
        internal Main_DigIOStatus()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_DigIOStatus, 7)
        {
        }

        internal int DesignACVoltage
        {
            // Bit 0x02 set gives 220, and bit 0x02 clear gives 120.
            get { if ((Value[2] & 0x02) != 0) return 220; else return 120; }
        }

        internal bool OvenDoorOpen
        {
            // The logic is inverted: the door counts as open when bit 0x80 is clear.
            get { return (Value[2] & 0x80) == 0; }
        }

        internal bool H2Sense
        {
            get { return (Value[2] & 0x01) == 1; }
        }

    }
}
