/*
 * Four-byte main-group parameter bound to Main_NetworkMask, formatted by ToString through
 * StringFormatHelper.FromByteArrayToIpAddress.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_SubnetMask : ByteArrayParam
    {
        internal Main_SubnetMask()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_NetworkMask, 4)
        {
        }

        public override string ToString()
        {
            return StringFormatHelper.FromByteArrayToIpAddress(Value);
        }

    }
}
