using System;

namespace Brimerel.DataImport.ChemStationImportPlugin
{
    /// <summary>
    /// Contains a sequence to import and the path of where it should be imported
    /// </summary>
    public class SequenceFile
    {
        /// <summary>
        /// The name of the sequence
        /// </summary>
        public string SequenceName { get; set; }

        /// <summary>
        /// The file info of the cs sequence or cs batch file
        /// </summary>
        public System.IO.FileInfo SequenceFileInfo { get; set; }

        /// <summary>
        /// The URI of where the sequence should be imported to
        /// </summary>
        public Uri Destination { get; set; }

        /// <summary>
        /// Whether to mark all items that will be processed as important (true), or just the X0-x0.sqd (false)
        /// </summary>
        public bool FullSequence { get; set; }
    }
}
