using System;
using GcUtils;
using GcUtils.Defines;

namespace TRACE1110Utils {
    /// <summary>
    /// Groups the six remote signal lines; signals 1 to 3 hold a level and signals 4 to 6 are
    /// edges, following the numbering in the member comments.
    /// </summary>
    [Serializable]
    public class SignalSettings {
        /// <summary>
        /// SIGNAL #1 GC READY OUT
        /// </summary>
        public LevelSignal GCReadyOutSignal { get; set; }

        /// <summary>
        /// SIGNAL #2 INHIBIT READY IN
        /// </summary>
        public LevelSignal InhibitReady { get; set; }

        /// <summary>
        /// SIGNAL #3 : PREP RUN OUT
        /// </summary>
        public LevelSignal PrepRunOut { get; set; }

        /// <summary>
        /// SIGNAL #4 : REMOTE START IN 
        /// </summary>
        public EdgeSignal RemoteStartIn { get; set; }
        
        /// <summary>
        /// SIGNAL #5 : START RUN OUT 
        /// </summary>
        public EdgeSignal StartRunOut { get; set; }

        /// <summary>
        /// SIGNAL #6 : END RUN OUT 
        /// </summary>
        public EdgeSignal EndRunOut { get; set; }
    }
}
