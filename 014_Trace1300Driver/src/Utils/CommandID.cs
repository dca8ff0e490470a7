/*
 * Assigns the byte written as command byte 1 of every packet. The enum is byte-backed, so a member
 * casts straight into the packet. Get and Send pairs differ by 0x10, for example SendConfig 0x32
 * and GetConfig 0x42.
 */
namespace Trace1300.Driver.Utils
{
    public enum CommandID : byte
    {
        SendConfig = 0x32,
        SendMethodGroups = 0x33,
        SendParamGroups = 0x35,
        GetConfig = 0x42,
        GetMethodGroups = 0x43,
        GetParamGroups = 0x45,
        /// <summary>
        /// A reply whose first two bytes are GetStatus and 0 is ignored by the receive path instead
        /// of being matched to the request.
        /// </summary>
        GetStatus = 0x60,
        GetData = 0x61,
        GetScreen = 0x62,
        GetVersion = 0x64,
        GetRunLog = 0x65,
        SetSampleRates = 0x66,
        SendKeyPress = 0x67,
        SetDataChannelDefinitions = 0x68,
        SetKeypadLock = 0x69,
        ResetDataPointers = 0x6A,
        GetPowerLineFrequency = 0x6B,
        SetChannelTableDefinition = 0x6C,
        SendAutosamplerCommand = 0x6D,
        SendEPCCommand = 0x6E,
        SetEPCLock = 0x6F,
        StartRun = 0x70,
        StopRun = 0x71,
        StartAcquisition = 0x72,
        StopAcquisition = 0x73,
        GetSampleRates = 0x80,
        GetDataChannelDefinitions = 0x81,
        GetDataLevels = 0x82,
        SetValve = 0x83,
        SetStandardMaintenanceItem = 0x90,
        GetStandardMaintenanceItem = 0x91,
        AppendCustomMaintenanceLog = 0x92,
        GetCustomMaintenanceLog = 0x93,
        ClearCustomMaintenanceLog = 0x94,
        GetHermesRunLog = 0x95,
        ClearStandardMaintItem = 0x96,
        DebugTest = 0xFF
    }
}
