/*
 * Percentage parameter in the oven group, bound to Oven_PowerLevelActual, with no constructor
 * arguments.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Oven_PowerLevelActual : PercentageParam
    {
        internal Oven_PowerLevelActual()
            : base(Trace1300.Driver.Utils.GroupID.Oven, Trace1300.Driver.Utils.ParamID.Oven_PowerLevelActual)
        {
        }
    }
}
