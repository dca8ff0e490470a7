/*
 * On/off parameter for one valve of an auxiliary temperature module.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxTemperature_ValveOnOff : OnOffParam
    {
        public AuxTemperature_ValveOnOff(int module, int valveIndex)
            : base(AuxTemperatureParam.GetGroupID(module), GetParamID(valveIndex))
        {
        }

        private static ParamID GetParamID(int valveIndex)
        {
            // Valve 0 gives ID 96 and valve 3 gives 99; the byte cast keeps only the low 8 bits of
            // the sum.
            return (ParamID)(byte)(valveIndex + 96);
        }

    }
}
