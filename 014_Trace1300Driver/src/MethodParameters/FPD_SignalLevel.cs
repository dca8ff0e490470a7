/*
 * Describes the FPD signal level as a generic FloatParam rather than a flow or temperature type.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Takes a unit like the physical parameters do and hands it to FloatParam unchanged, together
    /// with the resolved FPD group ids.
    /// </summary>
    [System.Serializable]
    internal class FPD_SignalLevel : FloatParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_SignalLevel(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FPD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FPD_Back), ParamID.FPD_SignalLevel, unit)
        {
        }
    }
}
