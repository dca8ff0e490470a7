/*
 * Records whether a post-column is present as an EnumerationParam of NotInstalledPresent,
 * addressed per column type through ColumnParam.
 */
using System;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_PostColumnPresent : EnumerationParam<NotInstalledPresent>
    {
        public Column_PostColumnPresent(ColumnType colType)
            : base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.Column_PostColumnPresent))
        {
        }

        /// <summary>
        /// Assigns the given state after the one-argument constructor has set the address.
        /// </summary>
        public Column_PostColumnPresent(ColumnType colType, NotInstalledPresent value)
            : this (colType)
        {
            Value = value;
        }
    }
}
