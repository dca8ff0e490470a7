/*
 * Declares FID detector parameters for one module position: serial number, firmware version and a
 * temperature on/off switch. Each passes the given location, two group IDs that
 * DetectorGroupIdHelper derives from FID_Front and FID_Back, and its own ParamID.
 */
using System;
using Trace1300.Driver.Utils;
using GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Both the front/right and back/left group IDs are derived from the location, so one class
    /// serves either detector position.
    /// </summary>
    [Serializable]
    internal class FID_SerialNumber : SerialNumberParam
    {
        // Special case code for single module parameters
        internal FID_SerialNumber(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front),
                DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back), ParamID.FID_SerialNumber) { }

    }

    [Serializable]
    internal class FID_FirmwareVersion : FirmwareVersionParam
    {
        // Special case code for single module parameters
        internal FID_FirmwareVersion(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front),
                DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back), ParamID.FID_FirmwareVersion) { }

    }

    [Serializable]
    internal class FID_TemperatureOn : OnOffParam
    {
        // Special case code for single module parameters
        internal FID_TemperatureOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.FID_Front),
                DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.FID_Back), ParamID.FID_TemperatureOn) { }

    }

}
