/*
 * On/off parameter in the oven group, bound to Oven_TemperatureOn.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Oven_TemperatureOn : OnOffParam
    {
        internal Oven_TemperatureOn()
            : base(Trace1300.Driver.Utils.GroupID.Oven, Trace1300.Driver.Utils.ParamID.Oven_TemperatureOn)
        {
        }
    }
}
