/*
 * Firmware version parameter of a PTV inlet, given the location together with the front and back
 * PTV group IDs.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class PTV_FirmwareVersion : FirmwareVersionParam
    {
        internal PTV_FirmwareVersion(GcUtils.Defines.Location loc)
            : base(loc, Trace1300.Driver.Utils.GroupID.PTV_Front, Trace1300.Driver.Utils.GroupID.PTV_Back, Trace1300.Driver.Utils.ParamID.PTV_FirmwareVersion)
        {
        }
    }
}
