/*
 * Carries column-evaluation and leak-check commands for a column type as an EnumerationParam.
 */
using System;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_ColumnEvalLeakCheckCtrl : EnumerationParam<Column_ColumnEvalLeakCheckCtrl.Command>
	{
		public enum Command : int
		{
			StartColumnEval = 1,
			/// <summary>
			/// Both stop commands are 3, so they produce the same code, and a read-back value of 3
			/// cannot tell them apart.
			/// </summary>
			StopColumnEval = 3,
			StartLeakCheck = 2,
			StopLeakCheck = 3,
		}

		public Column_ColumnEvalLeakCheckCtrl(ColumnType colType)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_ColumnEvalLeakCheckCtrl))
        {
        }
    }
}
