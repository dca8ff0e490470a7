/*
 * On/off parameter of a PTV inlet bound to PTV_PurgeFlowOn, given the location and both PTV group
 * IDs.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class PTV_PurgeFlowOn : OnOffParam
    {
        internal PTV_PurgeFlowOn(GcUtils.Defines.Location loc)
            : base(loc, Trace1300.Driver.Utils.GroupID.PTV_Front, Trace1300.Driver.Utils.GroupID.PTV_Back, Trace1300.Driver.Utils.ParamID.PTV_PurgeFlowOn)
        {
        }
    }
}
