/*
 * Pressure parameter for one auxiliary carrier channel, addressed as FID_Gas3_FlowAct plus 32 per
 * channel, in the given unit.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrier_PressureAct : PressureParam
    {
        public AuxCarrier_PressureAct(int module, int channel, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(AuxCarrierParam.GetGroupID(module),
            AuxCarrierParam.GetPressureParamID(ParamID.FID_Gas3_FlowAct, channel), unit)
        {
        }
    }
}
