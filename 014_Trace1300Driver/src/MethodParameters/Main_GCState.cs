/*
 * Main-group parameter whose value is a member of the GCState enumeration, bound to Main_GCState.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_GCState : EnumerationParam<Trace1300.Driver.Utils.GCState>
    {
        internal Main_GCState()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_GCState)
        {
        }
    }
}
