/*
 * Declares the GDI gas-3 flow parameters: on/off, setpoint and actual. As with gas-1 and gas-2,
 * each constructor resolves the front and back group ids from loc and the GDI constants, then
 * hands them with a GDI_G3 parameter id to OnOffParam or FlowParam. No class adds members of its
 * own.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Gas-3 flow switch (ParamID.GDI_G3_FL_ONOFF). It carries no unit.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas3FlowOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal GDI_Gas3FlowOn(Location loc)
            : base(loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front),
                    DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back),
                    ParamID.GDI_G3_FL_ONOFF)
        {
        }
    }


    /// <summary>
    /// Gas-3 flow setpoint (ParamID.GDI_G3_FL_SETP). The unit is forwarded to FlowParam.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas3FlowSet : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_Gas3FlowSet(Location loc, PhysUnitEnum unit )
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_G3_FL_SETP, unit )
        {
        }
    }

    /// <summary>
    /// Measured gas-3 flow (ParamID.GDI_G3_ACT_FLOW). It uses the same group ids as the setpoint.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas3FlowAct : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_Gas3FlowAct(Location loc, PhysUnitEnum unit )
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_G3_ACT_FLOW, unit )
        {
        }
    }
}
