/*
 * Contract for writing history to a StreamWriter, given a header flag and a list of column names.
 */
using System.Collections.Generic;
using System.IO;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    internal interface IHistory
    {
        bool WriteHistory(StreamWriter strmWrite, bool writeHeader, List<string> columnNames);
    }
}
