/*
 * Maps an auxiliary carrier module, channel and ramp to device group and parameter IDs, and uses
 * that mapping for the channel's column-flow on/off switch.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
    internal static class AuxCarrierMethodParam
    {
        public static GroupID GetGroupID(int module)
        {
            // Module 0 selects the first group; any other value, including a negative one, selects
            // the second.
            return module == 0 ? GroupID.AuxCarrierMethod_1 : GroupID.AuxCarrierMethod_2;
        }

        public static ParamID GetParamID(int channel, ParamID baseParamID)
        {
            return (ParamID)((byte)baseParamID + channel * 80);
        }

        public static ParamID GetParamID(int channel, int ramp, ParamID baseParamID)
        {
            // The channel ID is narrowed to a byte before the ramp offset is added: channel 1,
            // ramp 2, base 48 gives 128 + 16 = 144.
            return (ParamID)((byte)GetParamID(channel, baseParamID) + ramp * 8);
        }
    }

    [Serializable]
    internal class AuxCarrierMethod_ColumnFlowOn : OnOffParam
    {
        public AuxCarrierMethod_ColumnFlowOn(int module, int channel)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, (ParamID)15))
        {
        }
        public AuxCarrierMethod_ColumnFlowOn(int module, int channel, Defines.OnOff onOff)
            : this(module, channel)
        {
            Value = onOff;
        }
    }
}
