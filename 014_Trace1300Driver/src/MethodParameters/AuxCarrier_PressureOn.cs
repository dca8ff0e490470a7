/*
 * On/off parameter for one auxiliary carrier pressure channel, addressed as FID_Gas3_FlowOn plus
 * 32 per channel.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrier_PressureOn : OnOffParam
    {
        public AuxCarrier_PressureOn(int module, int channel)
            : base(AuxCarrierParam.GetGroupID(module), 
            AuxCarrierParam.GetPressureParamID(ParamID.FID_Gas3_FlowOn, channel))
        {
        }
    }
}
