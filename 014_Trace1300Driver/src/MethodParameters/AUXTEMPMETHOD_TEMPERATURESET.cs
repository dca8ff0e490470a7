/*
 * Holds the temperature setpoint of one line of an auxiliary temperature module as a
 * TemperatureParam, with its own line-based parameter numbering.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxTempMethod_TemperatureSet : TemperatureParam
    {
        public AuxTempMethod_TemperatureSet(int module, int line, PhysUnitEnum unit)
            : base(AuxTempMethodParam.GetGroupID(module), GetParamID(line), unit)
        {
        }

        private static new ParamID GetParamID(int line)
        {
            return (ParamID)(1 + line * 16);
        }
    }
}
