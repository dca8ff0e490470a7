/*
 * Fills an EXDD row object from one XML row node. Each child element carries a column name in its
 * first attribute and the value as its inner text, and ReadValues hands each pair to
 * WriteValueToRow, which stores it in the matching inherited field. Names are matched without
 * regard to case, unknown names are ignored, and a repeated name overwrites the earlier value.
 */
namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System;
    using System.Xml;

    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

    /// <summary>
    /// Contains all the fields in the EXDD Table.
    /// </summary>
    internal class EXDDData : cfs_exdd_data, INodeReader {
        /// <summary>
        /// Reads the values in the given XmlNode.
        /// </summary>
        /// <param name="exddRset"></param>
        public void ReadValues(XmlNode exddRset) {
            XmlNodeList exddList = exddRset.ChildNodes;

            foreach (XmlNode exddNode in exddList) {
                // Non-element children, such as whitespace text, have null Attributes, and
                // elements with no attribute have no name to match, so both are skipped.
                if (exddNode.Attributes != null && exddNode.Attributes.Count >= 1) {
                    string fieldValue = exddNode.InnerText;
                    string fieldName = exddNode.Attributes[0].Value;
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
            switch (fieldName.ToUpperInvariant()) {
                case "TABLE_ID":
                    this.TableId = StringConverter.SetUIntValue(fieldValue); break;
                case "USER_NAME":
                    this.UserName = fieldValue; break;
                case "COLUMN_ID":
                    this.ColumnId = fieldValue; break;
                case "COLUMN_NAME":
                    this.ColumnName = fieldValue; break;
                case "DISP_UNITS":
                    // The unit is the character code of the first character, not a parsed number:
                    // "A" becomes (XdbUnit)65 and "3" becomes (XdbUnit)51, while an empty value
                    // maps to -1.
                    if (fieldValue.Length > 0) {
                        this.DispUnits = (XdbUnit)(sbyte)(fieldValue[0]);
                    }
                    else {
                        this.DispUnits = (XdbUnit)(-1);
                    }
                    break;
                case "ATTR":
                    this.Attr = StringConverter.SetIntValue(fieldValue); break;
                default:
                    break;
            }
        }
    }
}
