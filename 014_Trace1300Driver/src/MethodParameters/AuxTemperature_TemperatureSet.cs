/*
 * Temperature setpoint parameter for one of two lines of an auxiliary temperature module, in the
 * given unit.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxTemperature_TemperatureSet : TemperatureParam
    {
        public AuxTemperature_TemperatureSet(int module, int line, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(AuxTemperatureParam.GetGroupID(module), GetParamID(line), unit)
        {
        }

        private static ParamID GetParamID(int line)
        {
            if (line == 0) return ParamID.FID_TemperatureSet;
            return ParamID.FID_Gas1_FlowSet;
        }

    }
}
