/*
 * Date parameter in the main group whose value starts as the DateTime passed to the constructor.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal sealed class Main_Date : DateTextParam
    {
        internal Main_Date(DateTime dt)
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_Date)
        {
            Value = dt;
        }
    }
}
