/*
 * Holds the pressure drop a column leak check allows, as a PressureParam in the given unit,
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
    internal class Column_LeakCheckAllowedPressureDrop : PressureParam
    {
        public Column_LeakCheckAllowedPressureDrop(ColumnType colType, PhysUnitEnum unit)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_LeakCheckAllowedPressureDrop), unit)
        {
        }

        /// <summary>
        /// Addressing is done by the two-argument constructor before the value is assigned.
        /// </summary>
        public Column_LeakCheckAllowedPressureDrop(ColumnType colType, PhysUnitEnum unit, double value)
			: this(colType, unit)
		{
			Value = value;
        }
    }
}
