/*
 * Declares the FPD gas-2 flow parameters (on/off, setpoint, actual), bound to the FPD_Gas2
 * parameter ids. Group ids come from DetectorGroupIdHelper with loc and the FPD front and back
 * constants, the same as for gas-1. The classes therefore differ from the gas-1 ones only in their
 * ParamID values. No class adds behaviour beyond its constructor.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Gas-2 flow switch. It is an on/off value without a unit.
    /// </summary>
    [System.Serializable]
    internal class FPD_HydrogenFlowOn  : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal FPD_HydrogenFlowOn( Location loc )
            : base( loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ),
                    DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ),
                    ParamID.FPD_Gas2_FlowOn )
        {
        }
    }


    /// <summary>
    /// Gas-2 flow setpoint. The caller's unit goes straight to FlowParam.
    /// </summary>
    [System.Serializable]
    internal class FPD_HydrogenFlowSet  : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_HydrogenFlowSet( Location loc, PhysUnitEnum unit )
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_Gas2_FlowSet, unit )
        {
        }
    }

    /// <summary>
    /// Measured gas-2 flow, identified by ParamID.FPD_Gas2_FlowAct.
    /// </summary>
    [System.Serializable]
    internal class FPD_HydrogenFlowAct  : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal FPD_HydrogenFlowAct( Location loc, PhysUnitEnum unit )
            : base( loc, DetectorGroupIdHelper.GetFrontRightGroupId( loc, GroupID.FPD_Front ), DetectorGroupIdHelper.GetBackLeftGroupId( loc, GroupID.FPD_Back ), ParamID.FPD_Gas2_FlowAct, unit )
        {
        }
    }
}
