/*
 * Holds the column flow setpoint of one auxiliary carrier channel as a FlowParam in the given
 * physical unit, addressed through AuxCarrierMethodParam.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_ColumnFlowSet : FlowParam
    {
        /// <summary>
        /// Base ID 14 gives parameter 14 for channel 0 and 94 for channel 1.
        /// </summary>
        public AuxCarrierMethod_ColumnFlowSet(int module, int channel, PhysUnitEnum unit)
            : base(AuxCarrierMethodParam.GetGroupID(module), AuxCarrierMethodParam.GetParamID(channel, (ParamID)14), unit)
        {
        }

        public AuxCarrierMethod_ColumnFlowSet(int module, int channel, PhysUnitEnum unit, double value)
            : this (module, channel, unit)
        {
            Value = value;
        }
    }
}
