/*
 * Reads one FIELD row from an XML row node into the inherited fields and writes it back out as one
 * CSV line. ReadValues passes each child's first-attribute name and inner text to WriteValueToRow.
 * That method matches names such as TABLEID and COLUMNNAME, which have no underscores, and ignores
 * any name it does not know. WriteValues optionally writes a header line from the caller's column
 * names, then a line of the eight stored values. It returns a flag the caller can pass back in as
 * writeHeader on the next call.
 */
namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System;
    using System.IO;
    using System.Xml;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

    /// <summary>
    /// Contains all the fields in the FIELD Table.
    /// </summary>
    [Serializable]
    internal class FIELDData : cfs_field_data, INodeReader {
        /// <summary>
        /// Reads the values from the XML Node.
        /// </summary>
        /// <param name="xmlNode"></param>
        public void ReadValues(XmlNode xmlNode) {
            XmlNodeList fieldList = xmlNode.ChildNodes;
            string fieldValue, fieldName;

            foreach (XmlNode fieldNode in fieldList) {
                // Nodes with no attribute collection, such as whitespace text between elements,
                // are skipped here.
                if ((fieldNode.InnerText != null) && (fieldNode.Attributes != null)) {
                    fieldValue = fieldNode.InnerText;
                    fieldName = fieldNode.Attributes[0].Value;
                    WriteValueToRow(fieldName, fieldValue);
                }
            }
        }

        /// <summary>
        /// Writes the given fieldName & fielsValue to their respective fields.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        private void WriteValueToRow(string fieldName, string fieldValue) {
            // Case is ignored through the invariant culture, so "TableId" and "TABLEID" match
            // alike.
            switch (fieldName.ToUpperInvariant()) {
                case "TABLEID":
                    this.table_id = StringConverter.SetUIntValue(fieldValue); break;
                case "COLUMNID":
                    this.column_id = fieldValue; break;
                case "COLUMNNAME":
                    this.column_name = fieldValue; break;
                case "DATATYPE":
                    this.data_type = StringConverter.SetIntValue(fieldValue); break;
                case "FIELDTYPE":
                    this.field_type = fieldValue; break;
                case "SIZE":
                    this.size = StringConverter.SetIntValue(fieldValue); break;
                case "PROPERTY":
                    this.property = StringConverter.SetIntValue(fieldValue); break;
                case "ISDISPLAYED":
                    this.is_displayed = StringConverter.SetBoolValue(fieldValue); break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the current state to the given file. Prints a header row if the given boolean is TRUE.
        /// </summary>
        /// <param name="strmWrite"></param>
        /// <param name="writeHeader"></param>
        public bool WriteValues(StreamWriter strmWrite, bool writeHeader, List<string> columnNames, string fieldName) {
            // The result is false after the header is written, or when no header was asked for. It
            // stays true only if writing the header threw, so a caller that feeds it back writes
            // the header once.
            bool headerWritten = writeHeader;

            try {
                StringBuilder sb = new StringBuilder();
                if (writeHeader) {
                    // Names are joined with commas and no trailing comma, so ["A","B"] gives A,B.
                    for (int index = 0; index < columnNames.Count; index++) {
                        sb.Append(columnNames[index]);
                        if (index < columnNames.Count - 1) {
                            sb.Append(",");
                        }
                    }
                    strmWrite.WriteLine(sb.ToString());
                    headerWritten = false;
                }

                // The builder is reused for the data line, so it is emptied after the header.
                sb.Clear();
                // Each value is quoted and followed by a comma, so the line ends in a comma:
                // table_id 5 and column_id C1 start the line with "5","C1",. Numbers use the
                // invariant culture, and is_displayed prints True or False.
                sb.AppendFormat("\"{0}\",", this.table_id.ToString(CultureInfo.InvariantCulture));
                sb.AppendFormat("\"{0}\",", this.column_id);
                sb.AppendFormat("\"{0}\",", this.column_name);
                sb.AppendFormat("\"{0}\",", this.data_type.ToString(CultureInfo.InvariantCulture));
                sb.AppendFormat("\"{0}\",", this.field_type);
                sb.AppendFormat("\"{0}\",", this.size.ToString(CultureInfo.InvariantCulture));
                sb.AppendFormat("\"{0}\",", this.property.ToString(CultureInfo.InvariantCulture));
                sb.AppendFormat("\"{0}\",", this.is_displayed.ToString(CultureInfo.InvariantCulture));

                strmWrite.WriteLine(sb.ToString());
            }
            catch (Exception ex) {
                // Write failures are printed to the console and not rethrown.
                Console.Write(ex);
            }

            return headerWritten;
        }
    }
}
