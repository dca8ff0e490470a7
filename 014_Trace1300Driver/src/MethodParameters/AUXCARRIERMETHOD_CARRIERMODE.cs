/*
 * Holds the carrier mode of one auxiliary carrier channel, addressed by module and channel through
 * AuxCarrierMethodParam.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_CarrierMode : CarrierModeParam
    {
        /// <summary>
        /// With base ID 16, channel 0 addresses parameter 16 and channel 1 addresses 96.
        /// </summary>
        public AuxCarrierMethod_CarrierMode(int module, int channel)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, (ParamID)16))
        {
        }

        public AuxCarrierMethod_CarrierMode(int module, int channel, Defines.CarrierMode value)
            : this(module, channel)
        {
            Value = value;
        }
    }
}
