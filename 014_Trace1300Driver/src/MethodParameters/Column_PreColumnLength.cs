/*
 * Holds the pre-column length as a LengthParam in the given unit, in the column-type group from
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
    internal class Column_PreColumnLength : LengthParam
    {
        /// <summary>
        /// Uses the same size and the constant 2 as the main and post-column length classes.
        /// </summary>
        public Column_PreColumnLength(ColumnType colType, PhysUnitEnum unit)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_PreColumnLength), sizeof(ushort), 2, unit)
        {
        }

        public Column_PreColumnLength (ColumnType colType, PhysUnitEnum unit, double value)
            : this (colType, unit)
        {
            Value = value;
        }
    }
}
