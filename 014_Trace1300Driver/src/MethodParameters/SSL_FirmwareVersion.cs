/*
 * Describes the SSL firmware version through FirmwareVersionParam, with constant SSL group ids.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// No unit applies, and loc is passed to the base without being used to pick group ids.
    /// </summary>
    [System.Serializable]
    internal class SSL_FirmwareVersion : FirmwareVersionParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_FirmwareVersion(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_FirmwareVersion)
        {
        }
    }
}
