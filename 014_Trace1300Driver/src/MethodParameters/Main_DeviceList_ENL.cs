/*
 * 16-byte device list under Main_DeviceListEnl that adds auxiliary detectors. Byte 11 decodes to
 * the left one and byte 10 to the right one, through the inherited detector decoding.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal class Main_DeviceList_ENL : Main_DeviceList
    {
        internal Main_DeviceList_ENL()
            : base(Trace1300.Driver.Utils.GroupID.Main, Trace1300.Driver.Utils.ParamID.Main_DeviceListEnl, 16)
        {
        }

        internal override GcUtils.Defines.DetectorType DetectorTypeAuxLeft
        {
            get { return GetDetectorType(InnerValue[11]); }
        }


        internal override GcUtils.Defines.DetectorType DetectorTypeAuxRight
        {
            get { return GetDetectorType(InnerValue[10]); }
        }


    }
}
