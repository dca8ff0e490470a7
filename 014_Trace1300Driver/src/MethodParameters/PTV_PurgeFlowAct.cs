/*
 * Flow parameter of a PTV inlet bound to PTV_PurgeFlowAct, in the given unit, with the location
 * and both PTV groups.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class PTV_PurgeFlowAct : FlowParam
    {
        internal PTV_PurgeFlowAct(GcUtils.Defines.Location loc, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(loc, Trace1300.Driver.Utils.GroupID.PTV_Front, Trace1300.Driver.Utils.GroupID.PTV_Back, Trace1300.Driver.Utils.ParamID.PTV_PurgeFlowAct, unit)
        {
        }
    }
}
