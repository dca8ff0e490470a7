/*
 * Flow setpoint parameter for one auxiliary carrier channel, addressed as SSL_BackflushCtrl plus
 * 16 per channel, in the given unit.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrier_FlowSet : FlowParam
    {
        public AuxCarrier_FlowSet(int module, int channel, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(AuxCarrierParam.GetGroupID(module),
            AuxCarrierParam.GetFlowParamID(ParamID.SSL_BackflushCtrl, channel), unit)
        {
        }
    }
}
