/*
 * Percentage parameter in the oven group, bound to Oven_FlapPosition, with no constructor
 * arguments.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Oven_FlapPosition : PercentageParam
    {
        internal Oven_FlapPosition()
            : base(Trace1300.Driver.Utils.GroupID.Oven, Trace1300.Driver.Utils.ParamID.Oven_FlapPosition)
        {
        }
    }
}
