/*
 * Firmware version parameter of an auxiliary temperature module, bound to
 * AuxControl_FirmwareVersion in the group picked by module index.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxTemperature_FirmwareVersion : FirmwareVersionParam
    {
        public AuxTemperature_FirmwareVersion(int module)
            : base(AuxTemperatureParam.GetGroupID(module), Trace1300.Driver.Utils.ParamID.AuxControl_FirmwareVersion)
        {
        }
    }
}
