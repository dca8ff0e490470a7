/*
 * Splits a 3-byte binary firmware version into major, minor and build numbers taken from bytes 0,
 * 1 and 2.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_FirmwareVersionBinary : ByteArrayParam
    {
        internal Main_FirmwareVersionBinary()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_FirmwareVersionBinary, 3)
        {
        }

        internal int MajorVersion
        {
            // Each accessor returns -1 when there is no value, no array, or too few bytes for its
            // index; a 1-byte value, for example, gives minor -1.
            get { if (HasValue && Value != null && Value.Length > 0) return Convert.ToInt32(Value[0]); else return -1; }
        }

        internal int MinorVersion
        {
            get { if (HasValue && Value != null && Value.Length > 1) return Convert.ToInt32(Value[1]); else return -1; }
        }

        internal int BuildNumber
        {
            get { if (HasValue && Value != null && Value.Length > 2) return Convert.ToInt32(Value[2]); else return -1; }
        }
    }
}
