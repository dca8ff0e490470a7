/*
 * Temperature parameter of a PTV inlet bound to PTV_TemperatureAct, in the given unit, with the
 * location and both PTV groups passed on.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class PTV_TemperatureAct : TemperatureParam
    {
        internal PTV_TemperatureAct(GcUtils.Defines.Location loc, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(loc, Trace1300.Driver.Utils.GroupID.PTV_Front, Trace1300.Driver.Utils.GroupID.PTV_Back, Trace1300.Driver.Utils.ParamID.PTV_TemperatureAct, unit)
        {
        }
    }
}
