/*
 * Describes the GDI serial number through SerialNumberParam, with group ids resolved from loc.
 */
using System;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Takes no unit. Only the resolved GDI group ids and ParamID.GDI_SerialNumber are fixed here.
    /// </summary>
    [System.Serializable]
    internal class GDI_SerialNumber : SerialNumberParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_SerialNumber(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_SerialNumber)
        {
        }
    }
}
