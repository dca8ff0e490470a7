namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration
{
    /// <summary>
    /// The kind of configuration change to make for one new device.
    /// </summary>
    public enum ConfigurationAction
    {
        AddNewDriverToInstrument,
        AddNewInstrumentAndDriver,
        NoAction //If for any reason a driver instance creation is asked but the driver instance already exists,
                 //this action is set.
    }    
}
