/*
 * Declares the GDI temperature parameters: an on/off switch, a setpoint, a maximum setpoint and an
 * actual value. Unlike the FPD and PDD temperature groups, this one has the extra maximum class,
 * which is an ordinary TemperatureParam with its own id. Every constructor resolves the front and
 * back group ids from loc through DetectorGroupIdHelper with GroupID.GDI_Front and
 * GroupID.GDI_Back. The three temperature classes forward the unit unchanged, so a limit and a
 * setpoint built with the same unit are expressed alike. None of the classes adds members.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Heater switch (ParamID.GDI_TemperatureOn). It is an on/off value, so it takes no unit.
    /// </summary>
    [System.Serializable]
    internal class GDI_TemperatureOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal GDI_TemperatureOn(Location loc)
            : base(loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front),
                    DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back),
                    ParamID.GDI_TemperatureOn)
        {
        }
    }


    /// <summary>
    /// Temperature setpoint (ParamID.GDI_TEMP_SET), expressed in the caller's unit.
    /// </summary>
    [System.Serializable]
    internal class GDI_TemperatureSet : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_TemperatureSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_TEMP_SET, unit)
        {
        }
    }

    /// <summary>
    /// Maximum temperature setpoint (ParamID.GDI_TSET_MAX_TEMP). It is built exactly like the
    /// setpoint class, so any limit checking lives outside this class.
    /// </summary>
    [System.Serializable]
    internal class GDI_TemperatureSetMax : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_TemperatureSetMax(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_TSET_MAX_TEMP, unit)
        {
        }
    }

    /// <summary>
    /// Measured temperature (ParamID.GDI_TemperatureAct). It uses the same group ids as the
    /// setpoint.
    /// </summary>
    [System.Serializable]
    internal class GDI_TemperatureAct : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_TemperatureAct(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_TemperatureAct, unit )
        {
        }
    }
}
