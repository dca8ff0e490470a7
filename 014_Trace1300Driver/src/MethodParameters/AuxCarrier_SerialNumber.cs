/*
 * Serial number parameter of an auxiliary carrier module: index 0 maps to AuxCarrier_1, and any
 * other index maps to AuxCarrier_2.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class AuxCarrier_SerialNumber : SerialNumberParam
    {
        internal AuxCarrier_SerialNumber(int n)
            : base(n == 0 ? Trace1300.Driver.Utils.GroupID.AuxCarrier_1: Trace1300.Driver.Utils.GroupID.AuxCarrier_2,
            Trace1300.Driver.Utils.ParamID.AuxCarrier_SerialNumber)
        {
        }

        internal int ModuleNumber
        {
            // Reverses the constructor's mapping, so any group other than AuxCarrier_1 reports 1.
            get { if (GroupID == Trace1300.Driver.Utils.GroupID.AuxCarrier_1) return 0; else return 1; }
        }

    }
}
