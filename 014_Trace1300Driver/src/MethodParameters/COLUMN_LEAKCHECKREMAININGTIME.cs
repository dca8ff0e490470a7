/*
 * Holds a column's remaining leak-check time as a TimeParam in the given unit, in the column-type
 * group from ColumnParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_LeakCheckRemainingTime : TimeParam
    {
        public Column_LeakCheckRemainingTime(ColumnType colType, PhysUnitEnum unit)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Main_AlarmCode), unit)
        {
        }

        /// <summary>
        /// Sets the address first, then assigns the time through the inherited Value setter.
        /// </summary>
        public Column_LeakCheckRemainingTime (ColumnType colType, PhysUnitEnum unit, double valueInMIn)
            : this (colType, unit)
        {
            Value = valueInMIn;
        }
    }
}
