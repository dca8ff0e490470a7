/*
 * Flow parameter of an SSL inlet bound to SSL_ColumnFlowAct; the base receives the location with
 * both front and back SSL groups.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class SSL_ColumnFlowAct : FlowParam
    {
        internal SSL_ColumnFlowAct(GcUtils.Defines.Location loc, CmHelpers.UnitConversion.PhysUnitEnum unit)
            : base(loc, Trace1300.Driver.Utils.GroupID.SSL_Front, Trace1300.Driver.Utils.GroupID.SSL_Back, Trace1300.Driver.Utils.ParamID.SSL_ColumnFlowAct, unit)
        {
        }
    }
}
