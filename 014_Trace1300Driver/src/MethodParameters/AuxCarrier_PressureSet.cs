/*
 * Pressure setpoint parameter for one auxiliary carrier channel, addressed as FID_Gas3_FlowSet
 * plus 32 per channel, in the given unit.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrier_PressureSet : PressureParam
    {
        public AuxCarrier_PressureSet(int module, int channel, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(AuxCarrierParam.GetGroupID(module),
            AuxCarrierParam.GetPressureParamID(ParamID.FID_Gas3_FlowSet, channel), unit)
        {
        }

    }
}
