/*
 * Exposes a column's calculated evaluation pressure as a PressureParam in the given unit,
 * addressed per column type through ColumnParam; no constructor takes a value.
 */
using System;
using static CmHelpers.UnitConversion;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Column_CalculatedEvalPressure : PressureParam
    {
        internal Column_CalculatedEvalPressure(ColumnType colType, PhysUnitEnum unit)
            : base(ColumnParam.GetGroupID(colType), ColumnParam.GetParamID(colType, ParamID.FID_RDY_DELAY), unit)
        {
        }
    }
}
