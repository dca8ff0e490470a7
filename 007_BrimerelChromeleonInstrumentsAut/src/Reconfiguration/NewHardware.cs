namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration
{
    /// <summary>
    /// Structure containing the necessary details for autoconfiguring a new instrument.
    /// </summary>
    /// <remarks>
    /// Ddk only parameters may not be filled for UIC drivers.
    /// </remarks>
    public class NewHardware
    {
        /// <summary>
        /// Values are stored as given, with no null or format checks.
        /// </summary>
        public NewHardware(string driverID, string moduleID, string autoConfigurationID, bool isDDKDriver, string hardwareName, IPluginProxy pluginProxy)
        {
            DriverID = driverID;
            ModuleID = moduleID;
            AutoConfigurationID = autoConfigurationID;
            IsDDKDriver = isDDKDriver;
            HardwareName = hardwareName;
            PluginProxy = pluginProxy;
        }

        /// <summary>
        /// Copies every field from the event args and adds the plugin proxy.
        /// </summary>
        public NewHardware(NewHardwareEventArgs newHardwareEventArgs, IPluginProxy pluginProxy) :
            this(newHardwareEventArgs.DriverID,
                newHardwareEventArgs.ModuleID,
                newHardwareEventArgs.AutoConfigurationID,
                newHardwareEventArgs.IsDDKDriver,
                newHardwareEventArgs.HardwareName,
                pluginProxy)
        { }

        /// <summary>
        /// DriverID of the instrument.
        /// </summary>
        public string DriverID { get; }

        /// <summary>
        /// ModuleID of the instrument.
        /// </summary>
        public string ModuleID { get; }

        /// <summary>
        /// AutoConfigurationID of the instrument.
        /// </summary>
        public string AutoConfigurationID { get; }

        /// <summary>
        /// If <c>true</c>, the instrument is handled by a DDK driver.
        /// </summary>
        /// <remarks>
        /// Used for DDK Drivers only. Specify false for UIC Drivers.
        /// </remarks>
        public bool IsDDKDriver { get; }

        /// <summary>
        /// Display hardware name of the instrument, it must be unique.
        /// </summary>
        public string HardwareName { get; private set; }

        /// <summary>
        /// Used by DDK and UIC drivers alike. The constructor does not check it for null.
        /// </summary>
        public IPluginProxy PluginProxy { get; } 
    }
}
