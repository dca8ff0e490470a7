namespace TRACE1110Utils {
    /// <summary>
    /// The ECD heaters are numbered from 2, after None and Other.
    /// </summary>
    public enum AuxHeater {
        None = 0,
        Other = 1, // Valve Oven or others
        ECD1 = 2,
        ECD2 = 3, 
        ECD3 = 4,
        ECD4 = 5
    }
}
