/*
 * Describes the SSL carrier gas type through CarrierGasTypeParam. Unlike the detector files, it
 * passes the group constants directly.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Besides the ids, the constructor passes a fixed fifth argument, 255, to the base.
    /// </summary>
    [System.Serializable]
    internal class SSL_CarrierGasType : CarrierGasTypeParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_CarrierGasType( Location loc )
            : base( loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_CarrierGasType, 255 )
        {
        }
    }
}
