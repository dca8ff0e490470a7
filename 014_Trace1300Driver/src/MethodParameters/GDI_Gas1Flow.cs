/*
 * Declares the GDI gas-1 flow parameters: on/off, setpoint and actual. Each constructor resolves
 * the front and back group ids from loc with DetectorGroupIdHelper and the GDI group constants,
 * then hands them to OnOffParam or FlowParam with a GDI_G1 parameter id. The classes add no
 * members, so all behaviour is inherited.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Gas-1 flow switch (ParamID.GDI_G1_FL_ONOFF). It has no unit.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas1FlowOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal GDI_Gas1FlowOn(Location loc)
            : base(loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front),
                    DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back),
                    ParamID.GDI_G1_FL_ONOFF)
        {
        }
    }


    /// <summary>
    /// Gas-1 flow setpoint (ParamID.GDI_G1_FL_SETP). The unit is forwarded unchanged.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas1FlowSet : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_Gas1FlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_G1_FL_SETP, unit)
        {
        }
    }

    /// <summary>
    /// Measured gas-1 flow (ParamID.GDI_G1_ACT_FLOW). It shares group ids with the setpoint.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas1FlowAct : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_Gas1FlowAct(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_G1_ACT_FLOW, unit)
        {
        }
    }
}
