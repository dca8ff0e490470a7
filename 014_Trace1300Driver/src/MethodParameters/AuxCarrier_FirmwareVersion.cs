/*
 * Firmware version parameter of an auxiliary carrier module: index 0 selects AuxCarrier_1, and any
 * other index selects AuxCarrier_2.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrier_FirmwareVersion : FirmwareVersionParam
    {
        internal AuxCarrier_FirmwareVersion(int n)
            : base(n == 0 ? Trace1300.Driver.Utils.GroupID.AuxCarrier_1 : Trace1300.Driver.Utils.GroupID.AuxCarrier_2,
            Trace1300.Driver.Utils.ParamID.AuxCarrier_FirmwareVersion)
        {
        }
    }
}
