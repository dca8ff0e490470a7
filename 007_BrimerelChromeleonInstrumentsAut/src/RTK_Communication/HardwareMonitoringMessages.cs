/*
 * Shared string identifiers for the hardware monitoring exchange. They fall into access and status
 * messages, driver instance list messages and their field keys, and the add-driver request and
 * response with their fields. An enum of configuration change outcomes sits alongside them.
 */
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.RTK_Communication
{
    /// <summary>
    /// Possible outcomes of a configuration change request.
    /// </summary>
    public enum ChangeConfigurationResult
    {
        Success,
        RealTimeKernelBusy,
        ExclusiveAccessRejected,
        Unexpected
    }

    /// <summary>
    /// Messages related to the hardware monitoring communication between the service and the ICM
    /// </summary>
    public static class HardwareMonitoringMessages
    {
        /// <summary>
        /// Identifies the channel itself rather than a message. Because these are const, their
        /// values are copied into calling assemblies at compile time, so changing one means
        /// rebuilding every user. The value text, not the constant's name, is what the other side
        /// must match.
        /// </summary>
        public const string HardwareMonitoringPipeId = "HardwareMonitoring";

        //Messages between service and RTK_Communication to be send to Chromeleon.exe : 
        public const string LogMessage = "LogMessage";
        public const string RTKStatus = "RTKStatus";
        public const string RequestExclusiveAccess = "RequestExclusiveAccess";
        public const string ReleaseExclusiveAccess = "ReleaseExclusiveAccess";
        public const string RequestExclusiveAccessResponse = "RequestExclusiveAccessResponse";
        public const string ReleaseExclusiveAccessResponse = "ReleaseExclusiveAccessResponse";
        public const string RTKIsActive = "RTKIsActive";
        public const string ICMHasExclusiveConfigurationAccess = "ICMHasExclusiveConfigurationAccess";
        public const string ExclusiveAccessIsGranted = "ExclusiveAccessIsGranted";
        public const string ExclusiveAccessIsReleased = "ExclusiveAccessIsReleased";
        public const string ErrorMessage = "ErrorMessage";

        /// <summary>
        /// Markers for a sequence of driver instance entries. The keys after them share names with
        /// DriverInstanceInfo members such as ModuleID and InstrumentNames.
        /// </summary>
        public const string NextDriverInstanceInfo = "NextDriverInstanceInfo";
        public const string LastDriverInstanceInfo = "LastDriverInstanceInfo";
        public const string NoDriverInstanceInfo = "NoDriverInstanceInfo";
        public const string DriverID = "DriverID";
        public const string ModuleID = "ModuleID";
        public const string AutoconfigIDs = "AutoconfigIDs";
        public const string InstrumentNames = "InstrumentNames";
        public const string FullyInitialized = "FullyInitialized";
        public const string Error = "Error";

        /// <summary>
        /// Names of the add-driver request and response and the fields they carry.
        /// </summary>
        public const string AddDriver = "AddDriver";
        public const string AddDriverResponse = "AddDriverResponse";
        public const string ReconfigurationID = "ReconfigurationID";
        public const string Configuration = "Configuration";
        public const string DriverBinaryName = "DriverBinaryName";
        public const string DriverInstanceName = "DriverInstanceName";
        public const string AddDriverResult = "AddDriverResult";
    }
}
