/*
 * Builds one injection status row from an XML row node; ADR_INJSTTable creates one INJSTData per
 * row node and calls ReadValues on it. Each child's first attribute names the column and its inner
 * text is the value. WriteValueToRow stores the value in the matching inherited field and leaves
 * unknown names alone.
 */
namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
    using System;
    using System.Xml;

    /// <summary>
    /// Contains all the fields in the injection status record.
    /// </summary>
    [Serializable]
    internal class INJSTData : cfs_injst_data {
        /// <summary>
        /// Reads the values from the XML Node.
        /// </summary>
        /// <param name="injstRset"></param>
        public void ReadValues(XmlNode injstRset) {
            XmlNodeList injstList = injstRset.ChildNodes;
            System.Collections.IEnumerator injstEnum = injstList.GetEnumerator();
            injstEnum.Reset();
            string fieldValue, fieldName;

            while (injstEnum.MoveNext()) {
                XmlNode tempNode = injstEnum.Current as XmlNode;
                if(tempNode != null) {
                    fieldValue = tempNode.InnerText;
                    // Nodes with no attribute collection, such as text between elements, give no
                    // column name and are skipped.
                    if (tempNode.Attributes != null) {
                        fieldName = tempNode.Attributes[0].Value;
                        WriteValueToRow(fieldName, fieldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the given fieldName & fielsValue to their respective fields.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        private void WriteValueToRow(string fieldName, string fieldValue) {
            switch (fieldName.ToLower()) {
                case "sam_no":
                    this.sam_no = StringConverter.SetIntValue(fieldValue); break;
                case "sam_inj_no":
                    this.sam_inj_no = StringConverter.SetIntValue(fieldValue); break;
                case "det_no":
                    this.det_no = StringConverter.SetIntValue(fieldValue); break;
                case "subtracted":
                    this.subtracted = StringConverter.SetIntValue(fieldValue); break;
                case "acq_status":
                    // The acquisition status is read as an unsigned number and cast straight to
                    // AcquisitionState, so a number with no named member is kept as it is.
                    this.acq_status = (AcquisitionState)StringConverter.SetUIntValue(fieldValue); break;
                case "chan_acq_status":
                    // The per-channel status is stored as the raw text, with no conversion.
                    this.chan_acq_status = fieldValue; break;
                default:
                    break;
            }
        }
    }
}
