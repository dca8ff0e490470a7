/*
 * Holds a column's leak-check timeout as a TimeParam in the given unit, addressed per column type
 * through ColumnParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_LeakCheckTimeout : TimeParam
    {
        public Column_LeakCheckTimeout(ColumnType colType, PhysUnitEnum unit)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_LeakCheckTimeout), unit)
        {
        }

        /// <summary>
        /// Delegates addressing to the two-argument constructor before assigning the value.
        /// </summary>
        public Column_LeakCheckTimeout(ColumnType colType, PhysUnitEnum unit, double valueInMIn)
			: this(colType, unit)
		{
			Value = valueInMIn;
        }
    }
}
