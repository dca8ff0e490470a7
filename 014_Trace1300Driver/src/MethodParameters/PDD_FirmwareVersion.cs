/*
 * Describes the PDD firmware version through FirmwareVersionParam, with group ids resolved from
 * loc.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Uses GroupID.PDD_Front and GroupID.PDD_Back through DetectorGroupIdHelper. No unit applies.
    /// </summary>
    [System.Serializable]
    internal class PDD_FirmwareVersion : FirmwareVersionParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal PDD_FirmwareVersion(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.PDD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.PDD_Back), ParamID.PDD_FirmwareVersion)
        {
        }
    }
}
