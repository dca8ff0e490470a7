/*
 * Fills an EXDI row object from one XML row node, taking each child element's first attribute as
 * the column name and its inner text as the value. WriteValueToRow maps ten names onto the
 * inherited fields. Ids, widths and display columns are converted to numbers and the IS_ flags to
 * booleans through StringConverter, while text fields are stored unchanged. Matching ignores case,
 * unknown names leave fields untouched, and a later duplicate overwrites an earlier one.
 */
namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System;
    using System.Xml;

    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

    internal class EXDIData : cfs_exdi_data, INodeReader {
        /// <summary>
        /// Reads the values in the given XmlNode.
        /// </summary>
        /// <param name="exdiRset"></param>
        public void ReadValues(XmlNode exdiRset) {
            XmlNodeList exdiList = exdiRset.ChildNodes;

            foreach (XmlNode exdiNode in exdiList) {
                // Only elements with at least one attribute are read, since text nodes and bare
                // elements would give no field name.
                if (exdiNode.Attributes != null && exdiNode.Attributes.Count >= 1) {
                    string fieldValue = exdiNode.InnerText;
                    string fieldName = exdiNode.Attributes[0].Value;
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
            // Upper-casing with the invariant culture keeps matching independent of the machine's
            // culture, so "grid_id" and "Grid_Id" both hit GRID_ID.
            switch (fieldName.ToUpperInvariant()) {
                case "GRID_ID":
                    this.GridId = fieldValue; break;
                case "TABLE_ID":
                    this.TableId = StringConverter.SetUIntValue(fieldValue); break;
                case "USER_NAME":
                    this.UserName = fieldValue; break;
                case "COLUMN_ID":
                    this.ColumnId = fieldValue; break;
                case "DISPLAY_COLUMN":
                    this.DisplayColumn = StringConverter.SetIntValue(fieldValue); break;
                case "IS_DISPLAYED":
                    this.IsDisplayed = StringConverter.SetBoolValue(fieldValue); break;
                case "IS_HIDDEN":
                    this.IsHidden = StringConverter.SetBoolValue(fieldValue); break;
                case "DISP_WIDTH":
                    this.DispWidth = StringConverter.SetIntValue(fieldValue); break;
                case "DISP_FORMAT":
                    this.DispFormat = fieldValue; break;
                case "IS_FROZEN":
                    this.IsFrozen = StringConverter.SetBoolValue(fieldValue); break;
                default:
                    break;
            }
        }
    }
}
