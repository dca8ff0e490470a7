/*
 * Describes the actual FPD manifold temperature as a TemperatureParam. There is no matching on/off
 * or setpoint class, so the value is read only.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{

    /// <summary>
    /// Group ids are resolved from loc with the FPD constants. The unit is forwarded unchanged.
    /// </summary>
    [System.Serializable]
    internal class FPD_ManifoldTemperatureAct : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_ManifoldTemperatureAct(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FPD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FPD_Back), ParamID.FPD_ManifoldTemperatureAct, unit)
        {
        }
    }
}
