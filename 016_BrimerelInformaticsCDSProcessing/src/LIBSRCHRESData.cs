/*
 * Fills a cfs_libsrchres_data row from an XML node in the same layout the result reader uses: each
 * child names a field in its first attribute and carries the value as inner text. Names are
 * matched case-insensitively, and several of them map onto fields spelled differently.
 */
using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    internal class LIBSRCHRESData : cfs_libsrchres_data, INodeReader
    {
        public void ReadValues(XmlNode node)
        {
            XmlNodeList childNodes = node.ChildNodes;
            foreach (XmlNode childNode in childNodes)
            {
                // Children without attributes, including text and whitespace nodes, are skipped
                // rather than read.
                if (childNode.Attributes == null || childNode.Attributes.Count < 1)
                {
                    continue;
                }

                string fieldValue = childNode.InnerText;
                string fieldName = childNode.Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Names are compared in upper case with the invariant culture, so a case label is only
            // reachable if it is written in upper case.
            switch (fieldName.ToUpperInvariant())
            {
                default:    // Header Ignored
                    break;

                case "PEAK_RT": this.peak_rt = StringConverter.SetDoubleValue(fieldValue); break;
                // XML names and field names differ here and below: PEAK_NUM fills peak_no, HIT_NUM
                // fills hit_no and HITQUALINDEX fills hit_quality_index.
                case "PEAK_NUM": this.peak_no = StringConverter.SetIntValue(fieldValue); break;
                case "HIT_NUM": this.hit_no = StringConverter.SetIntValue(fieldValue); break;
                case "HITQUALINDEX": this.hit_quality_index = StringConverter.SetDoubleValue(fieldValue); break;
                case "COMPNAME": this.compound_name = fieldValue; break;
                case "LIBPATH": this.library_path = fieldValue; break;
                case "LIBNAME": this.library_name = fieldValue; break;
                case "LIBENTRYNUM": this.library_entry_no = StringConverter.SetIntValue(fieldValue); break;
                case "HIT_TEXTINFO": this.hit_text_info = fieldValue; break;
                case "RETURN_TYPE": this.return_type = StringConverter.SetIntValue(fieldValue); break;
                // Flags are converted with StringConverter.SetBoolValue, the same helper PIDPData
                // uses for ref_pk.
                case "SELECTEDHIT": this.selected_hit = StringConverter.SetBoolValue(fieldValue); break;
                case "SPEC_PROCESSED": this.spec_processed = StringConverter.SetBoolValue(fieldValue); break;
                case "PEAKZONE_START": this.peak_zone_start = StringConverter.SetDoubleValue(fieldValue); break;
                case "PEAKZONE_END": this.peak_zone_end = StringConverter.SetDoubleValue(fieldValue); break;
                // FRONTREG_START fills front_regs_start, while its partner FRONTREG_END fills
                // front_reg_end.
                case "FRONTREG_START": this.front_regs_start = StringConverter.SetDoubleValue(fieldValue); break;
                case "FRONTREG_END": this.front_reg_end = StringConverter.SetDoubleValue(fieldValue); break;
                case "BACKREG_START": this.back_reg_start = StringConverter.SetDoubleValue(fieldValue); break;
                case "BACKREG_END": this.back_reg_end = StringConverter.SetDoubleValue(fieldValue); break;
            }
        }
    }
}
