namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid
{
    /// <summary>
    /// Enum for offset mode.
    /// </summary>
    public enum OffsetMode
    {
        /// <summary>
        /// Time unit.
        /// </summary>
        Time,

        /// <summary>
        /// Volume unit.
        /// </summary>
        Volume
    }
}
