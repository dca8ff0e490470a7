namespace GalleVan.LC200Series.PELC200Pump
{
    /// <summary>
    /// Different pump types
    /// </summary>
    enum PumpType
    {
        /// <summary>
        /// Pump supports one eluent line
        /// </summary>
        Isocratic,

        /// <summary>
        /// Pump supports two eluent lines
        /// </summary>
        Binary,

        /// <summary>
        /// Pump supports four eluent lines
        /// </summary>
        Quarternary
    }
}
