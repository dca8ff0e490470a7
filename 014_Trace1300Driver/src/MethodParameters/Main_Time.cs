/*
 * Time parameter in the main group whose value starts as the DateTime given to the constructor.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal sealed class Main_Time : TimeTextParam
    {
        internal Main_Time(DateTime dt)
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_Time)
        {
            Value = dt;
        }
    }
}
