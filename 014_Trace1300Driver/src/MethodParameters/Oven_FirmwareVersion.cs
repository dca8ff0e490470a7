/*
 * Firmware version parameter of the oven group, fixed to Oven_FirmwareVersion with no constructor
 * arguments.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Oven_FirmwareVersion : FirmwareVersionParam
    {
        internal Oven_FirmwareVersion()
            : base(Trace1300.Driver.Utils.GroupID.Oven, Trace1300.Driver.Utils.ParamID.Oven_FirmwareVersion)
        {
        }
    }
}
