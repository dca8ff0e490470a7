/*
 * Holds the post-column nominal-ID value as a LengthParam in the given unit, addressed per column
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
    internal class Column_PostColumnNominalID : LengthParam
    {
        /// <summary>
        /// Passes the constant 6, like the pre-column and measured-ID classes.
        /// </summary>
        public Column_PostColumnNominalID(ColumnType colType, PhysUnitEnum unit)
			: base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_PostColumnNominalID), sizeof(ushort), 6, unit)
        {
        }

		public Column_PostColumnNominalID (ColumnType colType, PhysUnitEnum unit, double value)
			: this (colType, unit)
		{
			Value = value;
		}
    }
}
