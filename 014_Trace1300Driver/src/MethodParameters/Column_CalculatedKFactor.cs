/*
 * Exposes a column's calculated K factor as a KValueParam, addressed per column type through
 * ColumnParam, with no unit argument.
 */
using System;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_CalculatedKFactor : KValueParam
    {
        internal Column_CalculatedKFactor(ColumnType colType)
            : base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.FID_RDY_DELAY_LIM))
        {
        }
    }
}
