/*
 * Holds the number of ramps of one auxiliary carrier channel as an IntegerParam at base ID 45, so
 * channel 1 maps to 125.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_NumberRamps : IntegerParam
    {
        public AuxCarrierMethod_NumberRamps(int module, int channel)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, (ParamID)45), 1)
        {
        }

        /// <summary>
        /// Stores the count after the two-argument constructor has set the address.
        /// </summary>
        public AuxCarrierMethod_NumberRamps(int module, int channel, int value)
            : this (module, channel)
        {
            Value = value;
        }
    }
}
