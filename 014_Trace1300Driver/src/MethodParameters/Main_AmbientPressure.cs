/*
 * Pressure parameter in the main group, bound to Main_AmbientPressure and expressed in the unit
 * passed in.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_AmbientPressure : PressureParam
    {
        internal Main_AmbientPressure(CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_AmbientPressure, unit)
        {
        }
    }
}
