/*
 * Declares the SSL split flow parameters: on/off, setpoint and actual. They are built like the
 * purge flow classes, with constant SSL group ids and split-specific parameter ids. The unit is
 * forwarded to FlowParam for the setpoint and actual.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Split flow switch (ParamID.SSL_SplitFlowOn). It has no unit.
    /// </summary>
    [System.Serializable]
    internal class SSL_SplitFlowOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal SSL_SplitFlowOn(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_SplitFlowOn)
        {
        }
    }


    /// <summary>
    /// Split flow setpoint, with the caller's unit passed through unchanged.
    /// </summary>
    [System.Serializable]
    internal class SSL_SplitFlowSet : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_SplitFlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_SplitFlowSet, unit)
        {
        }
    }

    /// <summary>
    /// Measured split flow. It uses the same group ids as the setpoint.
    /// </summary>
    [System.Serializable]
    internal class SSL_SplitFlowAct : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_SplitFlowAct(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_SplitFlowAct, unit)
        {
        }
    }
}
