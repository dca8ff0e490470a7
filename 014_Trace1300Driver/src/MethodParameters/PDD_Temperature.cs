/*
 * Declares the PDD temperature parameters: on/off, setpoint and actual. Each constructor resolves
 * the front and back group ids from loc with DetectorGroupIdHelper and the PDD group constants,
 * then supplies a PDD parameter id. The setpoint and actual classes also forward the caller's unit
 * to TemperatureParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Heater switch (ParamID.PDD_TemperatureOn). It is an on/off value without a unit.
    /// </summary>
    [System.Serializable]
    internal class PDD_TemperatureOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal PDD_TemperatureOn(Location loc)
            : base(loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.PDD_Front),
                    DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.PDD_Back),
                    ParamID.PDD_TemperatureOn)
        {
        }
    }


    /// <summary>
    /// Temperature setpoint (ParamID.PDD_TEMP_SET) in the caller's unit.
    /// </summary>
    [System.Serializable]
    internal class PDD_TemperatureSet : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal PDD_TemperatureSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.PDD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.PDD_Back), ParamID.PDD_TEMP_SET, unit)
        {
        }
    }

    /// <summary>
    /// Measured temperature (ParamID.PDD_TemperatureAct). It shares group ids with the setpoint.
    /// </summary>
    [System.Serializable]
    internal class PDD_TemperatureAct : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal PDD_TemperatureAct(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.PDD_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.PDD_Back), ParamID.PDD_TemperatureAct, unit)
        {
        }
    }
}
