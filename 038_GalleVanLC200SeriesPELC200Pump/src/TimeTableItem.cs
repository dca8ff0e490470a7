namespace GalleVan.LC200Series.PELC200Pump
{
    /// <summary>
    /// Items that can be held in the timetable
    /// </summary>
    enum TimeTableItem
    {
        /// <summary>
        /// Percentage of eluent A
        /// </summary>
        PercA = 0,

        /// <summary>
        /// Percentage of eluent B
        /// </summary>
        PercB = 1,

        /// <summary>
        /// Percentage of eluent C
        /// </summary>
        PercC = 2,

        /// <summary>
        /// Percentage of eluent D
        /// </summary>
        PercD = 3,

        /// <summary>
        /// Flow rate
        /// </summary>
        Flow = 10,

        /// <summary>
        /// Unknown item
        /// </summary>
        Unknown = 11
    }
}
