/*
 * Flow parameter for one auxiliary carrier channel, addressed as PTV_CryoThreshold plus 16 per
 * channel through AuxCarrierParam, in the given unit.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrier_FlowAct : FlowParam
    {
        public AuxCarrier_FlowAct(int module, int channel, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(AuxCarrierParam.GetGroupID(module),
            AuxCarrierParam.GetFlowParamID(ParamID.PTV_CryoThreshold, channel), unit)
        {
        }
    }
}
