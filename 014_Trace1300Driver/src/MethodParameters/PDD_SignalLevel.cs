/*
 * Describes the PDD signal level as a generic FloatParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Takes a unit and passes it to FloatParam unchanged, together with the PDD group ids resolved
    /// from loc.
    /// </summary>
    [System.Serializable]
    internal class PDD_SignalLevel : FloatParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal PDD_SignalLevel(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.PDD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.PDD_Back), ParamID.PDD_SignalLevel, unit)
        {
        }
    }
}
