using System;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Xml;

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// PKM (peak meta-data) data type object.
    /// Contains all the PKM data passed to the data source from a Unit processor, with typed access to various results members.
    /// </summary>
    [Serializable]
    class PKMData : cfs_pkm_data
    {
        /// <summary>
        /// Read the peak meta data in PKM file (which can be in ASCII, XML or DB format) and store in current structure.
        /// </summary>
        /// <param name="pkgRset">the PKM node containing the data to be read</param>
        public void ReadValues(XmlNode pkgRset)
        {
            // Same field layout as the PKG reader: the first attribute names the field and the
            // inner text holds the value. Every child must have an attribute, or indexing it
            // throws.
            XmlNodeList NodeField = pkgRset.ChildNodes;
            IEnumerator FieldItr = NodeField.GetEnumerator();

            FieldItr.Reset();
            while (FieldItr.MoveNext())
            {
                var fieldValue = (FieldItr.Current as XmlNode).InnerText;
                var fieldName = (FieldItr.Current as XmlNode).Attributes[0].Value;

                WriteValueToRow(fieldName, fieldValue);
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Only pk_name and pk_max_x are read. Any other field name is ignored, matched
            // case-insensitively under the current culture.
            switch (fieldName.ToLower())
            {
                case "pk_name":
                    pk_name = fieldValue;
                    return;
                case "pk_max_x":
                    pk_max_x = StringConverter.SetDoubleValue(fieldValue);
                    return;
            }      
        }

        /// <summary>
        /// Writes one CSV line for this row, with a header line first when writeHeader is true.
        /// Returns false after writing the header, so it appears only once across a sequence of
        /// calls. Exceptions are printed and swallowed.
        /// </summary>
        public bool WriteValues(StreamWriter strmWrite, bool writeHeader)
        {
            var _writeHeader = writeHeader;
            try
            {
                string writeStr;
                if (writeHeader)
                {
                    // Need header line
                    writeStr = "pk_name,";
                    // Header columns must stay in the same order as the values written below.
                    writeStr += "pk_max_x";
                    strmWrite.WriteLine(writeStr);
                    _writeHeader = false;
                }
                // The name is wrapped in double quotes so a comma inside it stays in one column.
                writeStr = "\"" + pk_name + "\",";
                writeStr += pk_max_x.ToString(CultureInfo.InvariantCulture);
                strmWrite.WriteLine(writeStr);
            }
            catch (Exception ex)
            {
                Console.Write(ex); // Mainly to suppress compiler warnings
            }
            return _writeHeader;
        }
    }

    /// <summary>
    /// PKM (peak meta-data) table object used in ADR. Contains various members (all in an array), 
    /// with specific methods for populating the table and access to attributes of the table.
    /// </summary>
    class ADR_PKMTable : GenericTable
    {
        public PKMData current = new PKMData();

        /// <summary>
        /// Extract the table array. This involves a complete copy of data within the array container, so it can be expensive if the
        /// are many rows in the table. It is recommended strongly that the indexed properties be the preferred method to access array fields.
        /// </summary>
        /// <returns>cfs_pkm_data[] - the PKM table array extracted</returns>
        public cfs_pkm_data[] GetArray()
        {
            cfs_pkm_data[] array = new cfs_pkm_data[this.Rows.Count];
            this.Rows.CopyTo(array);
            return array;
        }

        /// <summary>
        /// Set the current element to the current row of the table
        /// </summary>
        protected override void CallReadValues()
        {
            current = (PKMData)Rows[CurrentRow];
        }

        ///<summary>
        /// Call default Generic<br/>
        /// Override/Collection the readValues() method on the nodelist. The record is data node wise/Level wise<br/>
        /// Call the GetRow() and readValue() method
        /// </summary>
        protected override void CallPopulateArray()
        {
            // One PKMData per row node, in node order, appended after any rows already present.
            int totalRows = RowNodes.Count;
            if (totalRows > 0)
            {
                for (int i = 0; i < totalRows; i++)
                {
                    var newRow = new PKMData();
                    newRow.ReadValues(RowNodes[i]);
                    Rows.Add(newRow);
                }
            }
        }
    }

    /// <summary>
    /// PKM (peak meta-data) temporary table object.
    /// Contains an instance of PKMTable (which supports multiple rows) and an instance of PKMData,
    /// which supports a single (non-conforming) row.
    /// </summary>
    class PKMTempTable : ADR_PKMTable
    {
        public cfs_pkm_data TRset = new cfs_pkm_data();
    }
}
