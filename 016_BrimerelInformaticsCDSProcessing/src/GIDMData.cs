/*
 * Builds one group row from an XML row node; ADR_GIDMTable creates one GIDMData per row node and
 * calls ReadValues on it. Each child element's first attribute names the column and its inner text
 * is the value. WriteValueToRow lower-cases the name and stores the value in the matching
 * inherited field. Names not listed are ignored, and a repeated name overwrites the earlier value.
 */
namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System;
    using System.Xml;
    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

    /// <summary>
    /// Contains all the fields in the Gidm_XXXX.cdx record.
    /// </summary>
    [Serializable]
    internal class GIDMData : cfs_gidm_data {
        /// <summary>
        /// Reads the values from the XML Node.
        /// </summary>
        /// <param name="gidmRset"></param>
        public void ReadValues(XmlNode gidmRset) {
            XmlNodeList gidmList = gidmRset.ChildNodes;
            System.Collections.IEnumerator gidmEnum = gidmList.GetEnumerator();
            gidmEnum.Reset();
            string fieldValue, fieldName;

            while (gidmEnum.MoveNext()) {
                fieldValue = (gidmEnum.Current as XmlNode).InnerText;
                fieldName = (gidmEnum.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        /// <summary>
        /// Writes the given fieldName & fielsValue to their respective fields.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        private void WriteValueToRow(string fieldName, string fieldValue) {
            // ToLower uses the current culture, and all the case labels are lower case.
            switch (fieldName.ToLower()) {
                case "gp_name":
                    this.gp_name = fieldValue;
                    break;
                case "pk_name":
                    this.pk_name = fieldValue;
                    break;
                case "gp_type":
                    // The group type is forced to 0 or 1. Empty or unparsable text leaves 0, and
                    // any other number becomes 1, so "2" and "-1" both give (GroupIdentType)1.
                    int tempType = 0;
                    if (fieldValue.Length > 0) {
                        int.TryParse(fieldValue, out tempType);
                    }
                    if (tempType != 0) {
                        tempType = 1;
                    }
                    this.gp_type = (GroupIdentType)tempType;
                    break;
                case "start":
                    this.start = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "end":
                    this.end = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "quant_type":
                    // The quantitation type follows the same rule: "0" or "" gives 0, and "5"
                    // gives 1.
                    int tempQuantType = 0;
                    if (fieldValue.Length > 0) {
                        int.TryParse(fieldValue, out tempQuantType);
                    }
                    if (tempQuantType != 0) {
                        tempQuantType = 1;
                    }
                    this.quant_type = (GroupQuantType)tempQuantType;
                    break;
                case "channel_no":
                    // The channel number is converted with StringConverter.SetIntValue, like the
                    // other integer columns in these readers.
                    this.channel_no = StringConverter.SetIntValue(fieldValue);
                    break;
                default:
                    break;
            }
        }
    }
}
