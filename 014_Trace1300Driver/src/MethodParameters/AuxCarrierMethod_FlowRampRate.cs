/*
 * Holds the flow rate of one ramp of an auxiliary carrier channel as a FlowRateParam, at base ID
 * 48 plus the channel and ramp offsets.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_FlowRampRate : FlowRateParam
    {
        public AuxCarrierMethod_FlowRampRate(int module, int channel, int ramp, PhysUnitEnum unit)
           : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, ramp, (ParamID)48), unit)
        {
        }
    }
}
