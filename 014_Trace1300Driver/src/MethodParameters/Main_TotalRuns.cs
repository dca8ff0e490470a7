/*
 * Integer parameter in the main group, bound to Main_TotalRuns, passing 4 to the IntegerParam
 * base.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_TotalRuns : IntegerParam
    {
        internal Main_TotalRuns()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_TotalRuns, 4)
        {
        }
    }
}
