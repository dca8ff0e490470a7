/*
 * Holds the pressure setpoint of one auxiliary carrier channel as a PressureParam, with group and
 * ID computed inline: module 0 picks the first group, and channel 1 maps to 4 + 80 = 84.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;


namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrierMethod_PressureSet : PressureParam
    {
        private const int Diff = 80;

        internal AuxCarrierMethod_PressureSet(int module, int channel, PhysUnitEnum unit)
            : base(module == 0 ? GroupID.AuxCarrierMethod_1 : GroupID.AuxCarrierMethod_2, (ParamID) ((int)4 + channel * Diff), unit)
        {
        }
    }
}
