/*
 * Flow parameter of a PTV inlet bound to PTV_ColumnFlowAct; the base receives the location with
 * both front and back PTV groups.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class PTV_ColumnFlowAct : FlowParam
    {
        internal PTV_ColumnFlowAct(GcUtils.Defines.Location loc, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(loc, Trace1300.Driver.Utils.GroupID.PTV_Front, Trace1300.Driver.Utils.GroupID.PTV_Back, Trace1300.Driver.Utils.ParamID.PTV_ColumnFlowAct, unit)
        {
        }
    }
}
