/*
 * Declares the SSL column flow switch and setpoint. GroupID.SSL_Front and GroupID.SSL_Back are
 * passed as constants, so loc does not change the group ids. It is still handed to the base class,
 * which decides which of the two applies.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Column flow switch (ParamID.SSL_ColumnFlowOn). It has no unit.
    /// </summary>
    [System.Serializable]
    internal class SSL_ColumnFlowOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal SSL_ColumnFlowOn(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_ColumnFlowOn)
        {
        }
    }


    /// <summary>
    /// Column flow setpoint. Only a setpoint is declared here, with no actual-value class.
    /// </summary>
    [System.Serializable]
    internal class SSL_ColumnFlowSet : FlowParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_ColumnFlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_ColumnFlowSet, unit)
        {
        }
    }
}
