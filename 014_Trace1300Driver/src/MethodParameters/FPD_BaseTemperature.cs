/*
 * Declares the FPD base-temperature parameters: an on/off switch, a setpoint and an actual value.
 * Each class is only a constructor that fixes the parameter id and derives the front and back
 * group ids from loc with DetectorGroupIdHelper. The temperature classes forward the requested
 * unit to TemperatureParam, which does any unit handling. Note that the ids mix naming styles
 * (FPD_BASE_TemperatureOn, FPD_BASE_TEMP_SET).
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Enables or disables base heating. It is an on/off value with no unit, so it takes only loc.
    /// </summary>
    [System.Serializable]
    internal class FPD_BaseTemperatureOn  : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal FPD_BaseTemperatureOn( Location loc )
            : base( loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ),
                    DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ),
                    ParamID.FPD_BASE_TemperatureOn )
        {
        }
    }


    /// <summary>
    /// Base temperature setpoint, identified by ParamID.FPD_BASE_TEMP_SET and expressed in the unit
    /// given by the caller.
    /// </summary>
    [System.Serializable]
    internal class FPD_BaseTemperatureSet  : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_BaseTemperatureSet( Location loc, PhysUnitEnum unit )
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_BASE_TEMP_SET, unit )
        {
        }
    }

    /// <summary>
    /// Actual base temperature. It shares group ids with the setpoint, so the front and back
    /// resolution stays consistent between them.
    /// </summary>
    [System.Serializable]
    internal class FPD_BaseTemperatureAct  : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_BaseTemperatureAct( Location loc, PhysUnitEnum unit )
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_BASE_TemperatureAct, unit )
        {
        }
    }
}
