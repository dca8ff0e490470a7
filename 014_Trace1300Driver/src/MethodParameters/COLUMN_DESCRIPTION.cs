/*
 * Holds a column's description as variable-length text, in the group and parameter slot that
 * ColumnParam assigns to the column type.
 */
using System;
using Trace1300Utils;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
	[Serializable]
    internal class Column_Description : VariableLengthTextParam
    {
        internal Column_Description(ColumnType colType)
            : base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_Description), 65)
        {
        }
    }
}
