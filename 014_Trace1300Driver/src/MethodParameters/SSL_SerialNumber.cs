/*
 * Describes the SSL serial number through SerialNumberParam, with constant SSL group ids.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// No unit is needed. loc, the two group constants and ParamID.SSL_SerialNumber go to the base.
    /// </summary>
    [System.Serializable]
    internal class SSL_SerialNumber : SerialNumberParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_SerialNumber(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_SerialNumber)
        {
        }
    }
}
