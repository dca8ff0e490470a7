/*
 * Describes the GDI signal level as a FloatParam carrying a caller-chosen unit.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// The front and back group ids come from DetectorGroupIdHelper with the GDI constants. The
    /// unit goes to FloatParam unchanged.
    /// </summary>
    [System.Serializable]
    internal class GDI_SignalLevel : FloatParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_SignalLevel(Location loc, PhysUnitEnum unit )
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_SignalLevel, unit )
        {
        }
    }
}
