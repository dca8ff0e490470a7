/*
 * Describes the PDD serial number through SerialNumberParam, with group ids resolved from loc.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Needs no unit. Only the resolved PDD group ids and ParamID.PDD_SerialNumber are supplied.
    /// </summary>
    [System.Serializable]
    internal class PDD_SerialNumber : SerialNumberParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal PDD_SerialNumber(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.PDD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.PDD_Back), ParamID.PDD_SerialNumber)
        {
        }
    }
}
