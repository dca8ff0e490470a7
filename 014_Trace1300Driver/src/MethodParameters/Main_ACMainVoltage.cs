/*
 * FixedParam parameter in the main group, bound to Main_ACMainVoltage, passing 2 and 1 to the base
 * along with the unit.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_ACMainVoltage : FixedParam
    {
        internal Main_ACMainVoltage(CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_ACMainVoltage, 2, 1, unit)
        {
        }
    }
}
