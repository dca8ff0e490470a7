/*
 * Holds the hold time of one ramp of an auxiliary carrier channel as a TimeParam, addressed by
 * module, channel and ramp through AuxCarrierMethodParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_RampHoldTime : TimeParam
    {
        /// <summary>
        /// Channel 0, ramp 1 gives 50 + 8 = 58.
        /// </summary>
        public AuxCarrierMethod_RampHoldTime(int module, int channel, int ramp, PhysUnitEnum unit)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, ramp, (ParamID)50), unit)
        {
        }

        public AuxCarrierMethod_RampHoldTime(int module, int channel, int ramp, PhysUnitEnum unit, double value)
            : this (module, channel, ramp, unit)
        {
            Value = value;
        }
    }
}
