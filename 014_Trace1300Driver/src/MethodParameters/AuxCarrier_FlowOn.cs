/*
 * On/off parameter for one auxiliary carrier flow channel, addressed as PTV_CryoGasType plus 16
 * per channel.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrier_FlowOn : OnOffParam
    {
        public AuxCarrier_FlowOn(int module, int channel)
            : base(AuxCarrierParam.GetGroupID(module), 
            AuxCarrierParam.GetFlowParamID(ParamID.PTV_CryoGasType, channel))
        {
        }
    }
}
