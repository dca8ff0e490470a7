/*
 * Declares the SSL temperature parameters: an on/off switch, a setpoint, an actual value and an
 * actual manifold temperature. Every constructor passes GroupID.SSL_Front and GroupID.SSL_Back
 * directly, so the group ids do not depend on loc. The temperature classes forward the caller's
 * unit to TemperatureParam unchanged. The manifold class sits in this file instead of its own,
 * unlike the FPD, GDI and PDD manifold classes.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Heater switch (ParamID.SSL_TemperatureOn). It takes no unit.
    /// </summary>
    [System.Serializable]
    internal class SSL_TemperatureOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal SSL_TemperatureOn(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_TemperatureOn)
        {
        }
    }


    /// <summary>
    /// Temperature setpoint (ParamID.SSL_TemperatureSet) in the caller's unit.
    /// </summary>
    [System.Serializable]
    internal class SSL_TemperatureSet : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_TemperatureSet(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_TemperatureSet, unit)
        {
        }
    }

    /// <summary>
    /// Measured temperature. It differs from the setpoint only in its parameter id.
    /// </summary>
    [System.Serializable]
    internal class SSL_TemperatureAct : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_TemperatureAct(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_TemperatureAct, unit)
        {
        }
    }

    /// <summary>
    /// Actual manifold temperature, read only, with no switch or setpoint counterpart.
    /// </summary>
    [System.Serializable]
    internal class SSL_ManifoldTemperatureAct : TemperatureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_ManifoldTemperatureAct(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_ManifoldTemperatureAct, unit)
        {
        }
    }
}
