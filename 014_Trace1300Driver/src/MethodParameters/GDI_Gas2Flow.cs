/*
 * Declares the GDI gas-2 flow parameters: on/off, setpoint and actual. They are built like the
 * gas-1 classes, with group ids resolved from loc via DetectorGroupIdHelper and the GDI constants,
 * and differ only in their GDI_G2 parameter ids. Each class is only a constructor over OnOffParam
 * or FlowParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Gas-2 flow switch (ParamID.GDI_G2_FL_ONOFF). It has no unit.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas2FlowOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal GDI_Gas2FlowOn(Location loc)
            : base(loc,
                    DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front),
                    DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back),
                    ParamID.GDI_G2_FL_ONOFF)
        {
        }
    }


    /// <summary>
    /// Gas-2 flow setpoint (ParamID.GDI_G2_FL_SETP). The unit is passed through unchanged.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas2FlowSet : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_Gas2FlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_G2_FL_SETP, unit)
        {
        }
    }

    /// <summary>
    /// Measured gas-2 flow (ParamID.GDI_G2_ACT_FLOW). It shares group ids with the setpoint.
    /// </summary>
    [System.Serializable]
    internal class GDI_Gas2FlowAct : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal GDI_Gas2FlowAct(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.GDI_Front), DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.GDI_Back), ParamID.GDI_G2_ACT_FLOW, unit)
        {
        }
    }
}
