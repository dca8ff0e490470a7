/*
 * Holds the initial time of one auxiliary carrier channel as a TimeParam in the given unit, at
 * base ID 44 within the channel's block of 80.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_InitialTime : TimeParam
    {
        /// <summary>
        /// Channel 1 maps to 44 + 80 = 124.
        /// </summary>
        public AuxCarrierMethod_InitialTime(int module, int channel, PhysUnitEnum unit)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, (ParamID)44), unit)
        {
        }

        public AuxCarrierMethod_InitialTime(int module, int channel, PhysUnitEnum unit, double valueInMin)
            : this (module, channel, unit)
        {
            Value = valueInMin;
        }
    }
}
