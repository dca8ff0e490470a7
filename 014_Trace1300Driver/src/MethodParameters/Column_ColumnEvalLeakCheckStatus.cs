/*
 * Holds a column's column-evaluation and leak-check status as an EnumerationParam of
 * ColumnEvalLeakCheckStatus, addressed per column type through ColumnParam.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_ColumnEvalLeakCheckStatus : EnumerationParam<ColumnEvalLeakCheckStatus>
	{
		internal Column_ColumnEvalLeakCheckStatus(ColumnType colType)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_ColumnEvalLeakCheckStatus))
        {
        }
    }
}
