/*
 * Declares the FPD cell-temperature parameters as on/off, setpoint and actual value. As in the
 * other FPD files, every constructor passes loc to DetectorGroupIdHelper twice, once with
 * GroupID.FPD_Front and once with GroupID.FPD_Back, to obtain the two group ids the base class
 * needs. Everything beyond construction is inherited from OnOffParam or TemperatureParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Cell heater switch, bound to ParamID.FPD_CELL_TEMP_ONOFF. It has no unit argument because
    /// the value is a plain on/off state.
    /// </summary>
    [System.Serializable]
    internal class FPD_CellTemperatureOn  : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal FPD_CellTemperatureOn( Location loc )
            : base( loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ),
                    DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ),
                    ParamID.FPD_CELL_TEMP_ONOFF )
        {
        }
    }


    /// <summary>
    /// Cell temperature setpoint (ParamID.FPD_CELL_TEMP_SETP). The unit is passed through unchanged
    /// to TemperatureParam.
    /// </summary>
    [System.Serializable]
    internal class FPD_CellTemperatureSet  : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_CellTemperatureSet( Location loc, PhysUnitEnum unit)
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_CELL_TEMP_SETP, unit )
        {
        }
    }


    /// <summary>
    /// Measured cell temperature (ParamID.FPD_ACT_CELL_TEMP). It uses the same group-id resolution
    /// as the setpoint.
    /// </summary>
    [System.Serializable]
    internal class FPD_CellTemperatureAct  : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_CellTemperatureAct( Location loc , PhysUnitEnum unit)
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_ACT_CELL_TEMP, unit )
        {
        }
    }
}
