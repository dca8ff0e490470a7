/*
 * Describes the FPD firmware version through FirmwareVersionParam, with group ids resolved from
 * loc.
 */
using System;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Takes no unit because a version is not a physical quantity. The base class does all the
    /// reading and formatting.
    /// </summary>
    [System.Serializable]
    internal class FPD_FirmwareVersion  : FirmwareVersionParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_FirmwareVersion( Location loc )
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_FirmwareVersion )
        {
        }
    }
}
