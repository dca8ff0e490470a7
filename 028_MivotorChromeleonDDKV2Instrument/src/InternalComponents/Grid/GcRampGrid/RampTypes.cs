namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid
{
    /// <summary>
    /// Enum for Ramp Type.
    /// </summary>
    [System.Flags]
    public enum RampTypes
    {
        /// <summary>
        ///  Undefined.
        /// </summary>
        Undefined = 1,

        /// <summary>
        /// Use Current Settings.
        /// </summary>
        UseCurrentSettings = 2,

        /// <summary>
        /// Disabled.
        /// </summary>
        Disabled = 4,

        /// <summary>
        /// Constant.
        /// </summary>
        Constant = 8,

        /// <summary>
        /// Ramped.
        /// </summary>
        Ramped = 16,

        /// <summary>
        /// Temperature Follow Oven.
        /// </summary>
        TemperatureFollowOven = 32,

        /// <summary>
        /// Keep Property Constant WhileTracking Oven.
        /// </summary>
        KeepPropertyConstantWhileTrackingOven = 64,
    }
}
