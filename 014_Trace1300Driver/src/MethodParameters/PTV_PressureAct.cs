/*
 * Pressure parameter of a PTV inlet bound to PTV_PressureAct, in the given unit, with the location
 * and both PTV groups passed on.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class PTV_PressureAct : PressureParam
    {
        internal PTV_PressureAct(GcUtils.Defines.Location loc, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(loc, Trace1300.Driver.Utils.GroupID.PTV_Front, Trace1300.Driver.Utils.GroupID.PTV_Back, Trace1300.Driver.Utils.ParamID.PTV_PressureAct, unit)
        {
        }
    }
}
