/*
 * Holds the flow measured during a column evaluation as a FlowParam in the given unit, addressed
 * per column type through ColumnParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_ColumnEvalMeasuredFlow : FlowParam
    {
		public Column_ColumnEvalMeasuredFlow(ColumnType colType, PhysUnitEnum unit)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_ColumnEvalMeasuredFlow), unit)
        {
        }
		/// <summary>
		/// Sets the address through the two-argument constructor, then assigns the value.
		/// </summary>
		public Column_ColumnEvalMeasuredFlow(ColumnType colType, PhysUnitEnum unit, double value)
			: this(colType, unit)
		{
			Value = value;
		}
    }
}
