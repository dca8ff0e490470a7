/*
 * Temperature parameter in the oven group, bound to Oven_TemperatureAct and expressed in the unit
 * passed in.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Oven_TemperatureAct : TemperatureParam
    {
        internal Oven_TemperatureAct(CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(Trace1300.Driver.Utils.GroupID.Oven, Trace1300.Driver.Utils.ParamID.Oven_TemperatureAct, unit)
        {
        }
    }
}
