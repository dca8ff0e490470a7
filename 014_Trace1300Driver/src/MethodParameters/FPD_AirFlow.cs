/*
 * Declares the FPD gas-1 flow parameters as three thin subclasses: an on/off switch, a setpoint
 * and an actual reading, each bound to an FPD_Gas1 parameter id. None adds members. Each
 * constructor only picks the base class and the ids, and resolves the front and back group ids
 * from loc through DetectorGroupIdHelper, starting from GroupID.FPD_Front and GroupID.FPD_Back.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Switch for gas-1 flow. It carries no physical unit, so only the location is needed.
    /// </summary>
    [System.Serializable]
    internal class FPD_AirFlowOn  : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal FPD_AirFlowOn( Location loc )
            : base( loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ),
                    DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ),
                    ParamID.FPD_Gas1_FlowOn )
        {
        }
    }


    /// <summary>
    /// Gas-1 flow setpoint. The caller's unit is passed to FlowParam unchanged, so conversion is
    /// the base class's job.
    /// </summary>
    [System.Serializable]
    internal class FPD_AirFlowSet  : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_AirFlowSet( Location loc, PhysUnitEnum unit )
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_Gas1_FlowSet, unit )
        {
        }
    }

    /// <summary>
    /// Measured gas-1 flow. It uses the same group ids as the setpoint and differs only in
    /// ParamID.FPD_Gas1_FlowAct.
    /// </summary>
    [System.Serializable]
    internal class FPD_AirFlowAct  : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_AirFlowAct( Location loc, PhysUnitEnum unit )
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_Gas1_FlowAct, unit )
        {
        }
    }
}
