/*
 * Holds the column's measured-ID value as a LengthParam in the given unit, addressed per column
 * type through ColumnParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_MeasuredID : LengthParam
    {
        /// <summary>
        /// Uses 6 in the same position as the pre- and post-column nominal-ID classes.
        /// </summary>
        public Column_MeasuredID(ColumnType colType, PhysUnitEnum unit)
            :
                base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_MeasuredID) , sizeof(ushort), 6, unit)
        {
        }

        public Column_MeasuredID (ColumnType colType, PhysUnitEnum unit, double value)
            : this (colType, unit)
        {
            Value = value;
        }
    }
}
