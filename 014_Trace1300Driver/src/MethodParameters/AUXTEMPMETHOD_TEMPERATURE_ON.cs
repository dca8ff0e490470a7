/*
 * Selects the auxiliary temperature group for a module and holds the on/off switch of one
 * temperature line as an OnOffParam.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;


namespace Trace1300.Driver.MethodParameters
{
    internal static class AuxTempMethodParam
    {
        public static GroupID GetGroupID(int module)
        {
            // Module 0 selects the first group, and every other value selects the second.
            return module == 0 ? GroupID.AuxTempMethod_1 : GroupID.AuxTempMethod_2;
        }
    }

    [Serializable]
    internal class AuxTempMethod_TemperatureOn : OnOffParam
    {
        public AuxTempMethod_TemperatureOn(int module, int line)
            : base(AuxTempMethodParam.GetGroupID(module), GetParamID(line))
        {
        }
        public AuxTempMethod_TemperatureOn(int module, int line, Defines.OnOff value)
            : this(module, line)
        {
            Value = value;
        }

        private static new ParamID GetParamID(int line)
        {
            return (ParamID)(2 + line * 16);
        }
    }
}
