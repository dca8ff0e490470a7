/*
 * Maps a module index to one of the two auxiliary carrier groups and back, and offsets a channel 0
 * parameter ID by a fixed stride per channel.
 */
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    static class AuxCarrierParam
    {
        public static GroupID GetGroupID(int module)
        {
            if (module == 0) return GroupID.AuxCarrier_1;
            return GroupID.AuxCarrier_2;
        }

        public static ParamID GetPressureParamID(ParamID chan1ParamID, int channel)
        {
            // Stride 32: channel 0 keeps the base ID, and channel 2 adds 64.
            return (ParamID)((byte)chan1ParamID + channel * 32);
        }

        public static ParamID GetFlowParamID(ParamID chan1ParamID, int channel)
        {
            // Stride 16: channel 3 adds 48 to the base ID.
            return (ParamID)((byte)chan1ParamID + channel * 16);
        }

        public static int GetModuleNumber(GroupID groupID)
        {
            if (groupID == GroupID.AuxCarrier_1) return 0; else return 1;
        }
    }
}
