/*
 * Declares the SSL purge flow parameters: on/off, setpoint and actual. Each class passes the
 * constant SSL group ids and a purge parameter id to its base. The flow classes forward the unit
 * unchanged, and no class adds members.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Purge flow switch (ParamID.SSL_PurgeFlowOn). It takes only loc.
    /// </summary>
    [System.Serializable]
    internal class SSL_PurgeFlowOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal SSL_PurgeFlowOn(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_PurgeFlowOn)
        {
        }
    }


    /// <summary>
    /// Purge flow setpoint, in the unit handed to FlowParam.
    /// </summary>
    [System.Serializable]
    internal class SSL_PurgeFlowSet : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_PurgeFlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_PurgeFlowSet, unit)
        {
        }
    }

    /// <summary>
    /// Measured purge flow. It shares group ids with the setpoint.
    /// </summary>
    [System.Serializable]
    internal class SSL_PurgeFlowAct : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_PurgeFlowAct(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_PurgeFlowAct, unit)
        {
        }
    }
}
