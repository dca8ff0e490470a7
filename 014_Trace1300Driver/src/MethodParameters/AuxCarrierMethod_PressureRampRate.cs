/*
 * Holds the pressure rate of one ramp of an auxiliary carrier channel as a PressureRateParam,
 * addressing the same IDs as AuxCarrierMethod_FlowRampRate.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_PressureRampRate : PressureRateParam
    {
        public AuxCarrierMethod_PressureRampRate(int module, int channel, int ramp, PhysUnitEnum unit)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, ramp, (ParamID)48), unit)
        {
        }
    }
}
