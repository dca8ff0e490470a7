/*
 * On/off parameter of a PTV inlet bound to the PTV_FlowMode ID, given the location and both PTV
 * groups.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class PTV_IsPressureMode : OnOffParam
    {
        internal PTV_IsPressureMode(GcUtils.Defines.Location loc)
            : base(loc, Trace1300.Driver.Utils.GroupID.PTV_Front, Trace1300.Driver.Utils.GroupID.PTV_Back, Trace1300.Driver.Utils.ParamID.PTV_FlowMode)
        {
        }
    }
}
