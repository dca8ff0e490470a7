/*
 * Six-byte main-group parameter whose ToString gives colon-separated pairs of uppercase hex
 * digits.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_MACAddress : ByteArrayParam
    {
        internal Main_MACAddress()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_MACAddress, 6)
        {
        }

        public override string ToString()
        {
            // No array, or fewer than six bytes, yields an empty string; a byte of 10 prints as
            // 0A.
            if (Value != null && Value.Length > 5)
            {
                return String.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", Value[0], Value[1], Value[2], Value[3], Value[4], Value[5]);
            }
            return String.Empty;
        }

    }
}
