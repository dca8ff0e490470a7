/*
 * Serial number parameter of an auxiliary temperature module, bound to AuxControl_SerialNumber in
 * the group picked by module index.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxTemperature_SerialNumber : SerialNumberParam
    {
        public AuxTemperature_SerialNumber(int module)
            : base(AuxTemperatureParam.GetGroupID(module), Trace1300.Driver.Utils.ParamID.AuxControl_SerialNumber)
        {
        }
    }
}
