/*
 * Describes the PDD pulse-generator status through PulseGenStatusParam, using the PDD group ids.
 */
using System;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Takes only loc. The group ids and the parameter id are fixed in the base call.
    /// </summary>
    [System.Serializable]
    internal class PDD_PulseGenStatus : PulseGenStatusParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal PDD_PulseGenStatus(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.PDD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.PDD_Back), ParamID.FID_FlameOn)
        {
        }
    }
}
