using System;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Main board firmware version; see Main_FirmwareVersionBinary for the numeric parts.
    /// </summary>
    [Serializable]
    internal class Main_FirmwareVersion : FirmwareVersionParam
    {
        internal Main_FirmwareVersion()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_FirmwareVersion)
        {
        }
    }
}
