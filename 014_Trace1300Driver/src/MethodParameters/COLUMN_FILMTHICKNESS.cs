/*
 * Holds a column's film thickness as a LengthParam in the given unit, addressed per column type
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
    internal class Column_FilmThickness : LengthParam
    {
        /// <summary>
        /// Passes sizeof(ushort) and 8 to LengthParam, where the column length classes pass 2 and
        /// the diameter classes pass 6.
        /// </summary>
        public Column_FilmThickness(ColumnType colType, PhysUnitEnum unit)
            :
                base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_FilmThickness) , sizeof(ushort), 8, unit)
        {
        }

        public Column_FilmThickness (ColumnType colType, PhysUnitEnum unit, double value)
            : this (colType, unit)
        {
            Value = value;
        }
    }
}
