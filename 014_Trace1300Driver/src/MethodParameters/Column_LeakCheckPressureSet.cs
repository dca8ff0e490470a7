/*
 * Holds the leak-check pressure setpoint of a column as a PressureParam in the given unit,
 * addressed per column type through ColumnParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_LeakCheckPressureSet : PressureParam
    {
        public Column_LeakCheckPressureSet(ColumnType colType, PhysUnitEnum unit)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_LeakCheckPressureSet), unit)
        {
        }

		/// <summary>
		/// Chains to the two-argument constructor so the address is set before the value.
		/// </summary>
		public Column_LeakCheckPressureSet(ColumnType colType, PhysUnitEnum unit, double value)
			: this (colType, unit)
		{
			Value = value;
		}
    }
}
