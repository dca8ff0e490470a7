/*
 * Describes the actual PDD manifold temperature as a TemperatureParam. There is no switch or
 * setpoint class for it.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{

    /// <summary>
    /// Group ids are resolved from loc with the PDD constants. The unit is forwarded unchanged.
    /// </summary>
    [System.Serializable]
    internal class PDD_ManifoldTemperatureAct : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal PDD_ManifoldTemperatureAct(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.PDD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.PDD_Back), ParamID.PDD_ManifoldTemperatureAct, unit)
        {
        }
    }
}
