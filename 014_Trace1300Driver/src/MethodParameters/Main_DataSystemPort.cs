/*
 * Integer parameter in the main group, bound to Main_DataSystemPort, passing 2 to the IntegerParam
 * base.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_DataSystemPort : IntegerParam
    {
        internal Main_DataSystemPort()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_DataSystemPort, 2)
        {
        }
    }
}
