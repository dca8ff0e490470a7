namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System;
    using System.Xml;
    using System.IO;
    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

    /// <summary>
    /// Contains all the fields in the DETFILE record.
    /// </summary>
    [Serializable]
    internal class DETFILEData : cfs_detfile_data {
        /// <summary>
        /// Reads the values from the XML Node.
        /// </summary>
        /// <param name="detfileRset"></param>
        public void ReadValues(XmlNode detfileRset) {
            // Each child element is one field: its first attribute holds the field name and its
            // inner text the value. A child with no attributes, such as a whitespace text node,
            // makes this throw.
            XmlNodeList detfileList = detfileRset.ChildNodes;
            System.Collections.IEnumerator detEnum = detfileList.GetEnumerator();
            detEnum.Reset();
            string fieldValue, fieldName;

            while (detEnum.MoveNext()) {
                fieldValue = (detEnum.Current as XmlNode).InnerText;
                fieldName = (detEnum.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        /// <summary>
        /// Writes the given fieldName & fielsValue to their respective fields.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        private void WriteValueToRow(string fieldName, string fieldValue) {
            // Names match without regard to case. Unknown names are ignored, so fields missing
            // from the row keep their default values.
            switch (fieldName.ToLower()) {
                case "sample_no":
                    this.sample_no = StringConverter.SetIntValue(fieldValue); break;
                case "injection_no":
                    this.injection_no = StringConverter.SetIntValue(fieldValue); break;
                case "detector_no":
                    this.detector_no = StringConverter.SetIntValue(fieldValue); break;
                case "rawfile_name":
                    this.rawfile_name = fieldValue; break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the current state to the given file. Prints a header row if the given boolean is TRUE.
        /// </summary>
        /// <param name="strmWrite"></param>
        /// <param name="writeHeader"></param>
        public bool WriteValues(StreamWriter strmWrite, bool writeHeader) {
            // Returns false once the header line is written, so the result can be passed back as
            // writeHeader for the next row. If writing fails before the header is out, the input
            // value comes back unchanged.
            bool headerWritten = writeHeader;

            try {
                string colLine;
                if (writeHeader) {
                    // Header and data lines both end with a comma, so each line has the same
                    // number of separators.
                    colLine = "sample_no,";
                    colLine += "injection_no,";
                    colLine += "detector_no,";
                    colLine += "rawfile_name,";
                    strmWrite.WriteLine(colLine);
                    headerWritten = false;
                }

                colLine = "\"" + this.sample_no.ToString() + "\",";
                colLine += this.injection_no.ToString() + ",";
                colLine += this.detector_no.ToString() + ",";
                colLine += this.rawfile_name + ",";
                strmWrite.WriteLine(colLine);
            }
            catch (Exception ex) {
                // Errors are written to the console and not rethrown.
                Console.Write(ex);
            }

            return headerWritten;
        }
    }
}
