/*
 * Holds a column's length as a LengthParam in the given unit, addressed per column type through
 * ColumnParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_Length : LengthParam
    {
        /// <summary>
        /// Passes 2 where the film-thickness class passes 8, matching the pre- and post-column
        /// length classes.
        /// </summary>
        public Column_Length(ColumnType colType, PhysUnitEnum unit)
            :
                base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_Length), sizeof(ushort), 2, unit)
        {
        }

        public Column_Length (ColumnType colType, PhysUnitEnum unit, double value)
            : this (colType, unit)
        {
            Value = value;
        }
    }
}
