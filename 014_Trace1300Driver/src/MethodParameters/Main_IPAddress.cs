/*
 * Four-byte main-group parameter whose ToString passes its bytes to
 * StringFormatHelper.FromByteArrayToIpAddress, the same helper the gateway uses.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_IPAddress : ByteArrayParam
    {
        internal Main_IPAddress()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_IPAddress, 4)
        {
        }

        public override string ToString()
        {
            return StringFormatHelper.FromByteArrayToIpAddress(Value);
        }

    }
}
