/*
 * Describes the SSL K value through KValueParam, with constant SSL group ids.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Takes no unit. Only loc, the two group constants and ParamID.SSL_K_VALUE are passed.
    /// </summary>
    [System.Serializable]
    internal class SSL_KValue : KValueParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_KValue(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_K_VALUE)
        {
        }
    }
}
