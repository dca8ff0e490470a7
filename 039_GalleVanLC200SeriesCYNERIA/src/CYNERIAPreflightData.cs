namespace GalleVan.LC200Series.CYNERIA
{
    /// <summary>
    /// Holds the values used for pre-flight checks. A null field has not been set from a method.
    /// </summary>
    internal class CYNERIAPreflightData
    {
        // Class for pre-flight check data.
        
        // variables for pre-flight check based on the methods
        internal int? m_PfInjectMode;                   // the inject mode.
        internal int? m_PfAirGap;                       // the air gap.
        internal int? m_PfExcessVol;                    // the excess volume.
        internal double? m_PfInjectVolumeFromMethod;    // the volume to inject from the method.
        /// <summary>
        /// The volume that has to fit in the loop.
        /// </summary>
        internal double? m_PfVolForChecking;            // the volume that has to fit in the loop.

        //variables for checking, if one or more samples are blank run samples
        internal bool HasInjectCommand;                 // if one or more samples are blank run samples
        internal bool WontInjectBlankRunSamples;        // one blank run will not be injected
    }
}
