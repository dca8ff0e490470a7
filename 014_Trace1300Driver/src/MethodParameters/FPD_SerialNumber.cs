/*
 * Describes the FPD serial number through SerialNumberParam, with group ids resolved from loc.
 */
using System;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Needs no unit argument. Only the group ids and ParamID.FPD_SerialNumber are fixed.
    /// </summary>
    [System.Serializable]
    internal class FPD_SerialNumber : SerialNumberParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_SerialNumber(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FPD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FPD_Back), ParamID.FPD_SerialNumber)
        {
        }
    }
}
