/*
 * Declares the SSL pressure parameters: on/off, setpoint and actual. All three pass
 * GroupID.SSL_Front and GroupID.SSL_Back directly rather than resolving them from loc. The
 * setpoint and actual classes forward the caller's unit to PressureParam. Each class consists only
 * of its constructor.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Pressure control switch (ParamID.SSL_PressureOn). It carries no unit.
    /// </summary>
    [System.Serializable]
    internal class SSL_PressureOn : OnOffParam
    {
        /// <summary>
        /// Constructor, On/Off ( default )
        /// </summary>
        internal SSL_PressureOn(Location loc)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_PressureOn)
        {
        }
    }


    /// <summary>
    /// Pressure setpoint, converted by PressureParam according to the given unit.
    /// </summary>
    [System.Serializable]
    internal class SSL_PressureSet : PressureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_PressureSet(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_PressureSet, unit)
        {
        }
    }

    /// <summary>
    /// Measured pressure. It differs from the setpoint only in ParamID.SSL_PressureAct.
    /// </summary>
    [System.Serializable]
    internal class SSL_PressureAct : PressureParam
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loc">Location (used in GCU)</param>
        internal SSL_PressureAct(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.SSL_Front, GroupID.SSL_Back, ParamID.SSL_PressureAct, unit)
        {
        }
    }
}
