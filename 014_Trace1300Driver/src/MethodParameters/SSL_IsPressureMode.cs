/*
 * Reads the SSL flow mode as an on/off value through OnOffParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// The base receives ParamID.SSL_FlowMode with constant SSL group ids.
    /// </summary>
    [System.Serializable]
    internal class SSL_IsPressureMode : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal SSL_IsPressureMode(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_FlowMode)
        {
        }
    }
}
