/*
 * On/off parameter for one of two lines of an auxiliary temperature module.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxTemperature_TemperatureOn : OnOffParam
    {
        public AuxTemperature_TemperatureOn(int module, int line)
            : base(AuxTemperatureParam.GetGroupID(module), GetParamID(line))
        {
        }

        private static ParamID GetParamID(int line)
        {
            if (line == 0) return ParamID.FID_TemperatureOn;
            return ParamID.FID_Gas1_FlowOn;
        }
    }
}
