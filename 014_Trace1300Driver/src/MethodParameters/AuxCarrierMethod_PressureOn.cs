/*
 * Holds the pressure on/off switch of one auxiliary carrier channel as an OnOffParam, computing
 * its IDs inline rather than through AuxCarrierMethodParam.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_PressureOn : OnOffParam
    {
        /// <summary>
        /// This is the same 80-ID channel stride that AuxCarrierMethodParam uses, so channel 1 maps
        /// to 5 + 80 = 85.
        /// </summary>
        private const int Diff = 80;

        internal AuxCarrierMethod_PressureOn(int module, int channel)
            : base(module == 0 ? GroupID.AuxCarrierMethod_1 : GroupID.AuxCarrierMethod_2, (ParamID) ((int) 5 + channel * Diff))
        {
        }
        internal AuxCarrierMethod_PressureOn(int module, int channel, Defines.OnOff onOff)
            : this(module, channel)
        {
            Value = onOff;
        }
    }
}
