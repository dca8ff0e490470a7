/*
 * Describes the FPD flame state through FlameStatusParam, with the FPD front and back group ids
 * resolved from loc.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Only the id ParamID.FPD_FlameOn and the group ids are fixed here. No unit is involved.
    /// </summary>
    [System.Serializable]
    internal class FPD_FlameOn  : FlameStatusParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal FPD_FlameOn( Location loc )
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_FlameOn )
        {
        }
    }
}
