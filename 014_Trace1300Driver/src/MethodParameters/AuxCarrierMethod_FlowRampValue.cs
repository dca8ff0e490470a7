/*
 * Holds the flow value of one ramp of an auxiliary carrier channel as a FlowParam; channel 1, ramp
 * 0 maps to 49 + 80 = 129.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_FlowRampValue : FlowParam
    {
        public AuxCarrierMethod_FlowRampValue(int module, int channel, int ramp, PhysUnitEnum unit)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, ramp, (ParamID)49), unit)
        {
        }
    }
}
