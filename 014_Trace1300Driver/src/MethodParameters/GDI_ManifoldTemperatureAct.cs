/*
 * Describes the actual GDI manifold temperature as a TemperatureParam. No on/off or setpoint
 * counterpart is declared.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{

    /// <summary>
    /// Group ids come from loc with the GDI constants. The caller's unit is passed to the base
    /// unchanged.
    /// </summary>
    [System.Serializable]
    internal class GDI_ManifoldTemperatureAct : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_ManifoldTemperatureAct(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_ManifoldTemperatureAct, unit)
        {
        }
    }
}
