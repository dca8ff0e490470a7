/*
 * Holds the vacuum-compensation on/off switch of one auxiliary carrier channel as an OnOffParam,
 * at base ID 17 in the channel's block of 80.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_VacuumCompensation : OnOffParam
    {
        /// <summary>
        /// Channel 1 maps to 17 + 80 = 97.
        /// </summary>
        public AuxCarrierMethod_VacuumCompensation(int module, int channel)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, (ParamID)17))
        {
        }
        public AuxCarrierMethod_VacuumCompensation(int module, int channel, Defines.OnOff onOff)
            : this(module, channel)
        {
            Value = onOff;
        }
    }
}
