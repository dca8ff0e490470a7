/*
 * Holds the initial on/off state of one valve in an auxiliary temperature module as an OnOffParam,
 * in the module's temperature group.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxTempMethod_ValveInitialOn : OnOffParam
    {
        public AuxTempMethod_ValveInitialOn(int module, int valve)
            : base(AuxTempMethodParam.GetGroupID(module), GetParamID(valve))
        {
        }

        public AuxTempMethod_ValveInitialOn(int module, int valve, Defines.OnOff value)
            : this(module, valve)
        {
            Value = value;
        }

        private static new ParamID GetParamID(int valve)
        {
            // Valves are numbered consecutively from 32, so valve 3 maps to 35.
            return (ParamID)(32 + valve);
        }
    }
}
