/*
 * Four-byte main-group parameter whose ToString formats its bytes through
 * StringFormatHelper.FromByteArrayToIpAddress, the same helper the IP address and subnet mask
 * parameters use.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_GatewayAddress : ByteArrayParam
    {
        internal Main_GatewayAddress()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_GatewayAddress, 4)
        {
        }

        public override string ToString()
        {
            return StringFormatHelper.FromByteArrayToIpAddress(Value);
        }

    }
}
