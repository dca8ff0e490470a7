/*
 * Describes the GDI firmware version through FirmwareVersionParam, using the GDI group constants.
 */
using System;
using GcUtils.Defines;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Front and back group ids come from DetectorGroupIdHelper with GroupID.GDI_Front and
    /// GroupID.GDI_Back. No unit is involved.
    /// </summary>
    [System.Serializable]
    internal class GDI_FirmwareVersion : FirmwareVersionParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_FirmwareVersion(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_FirmwareVersion)
        {
        }
    }
}
