/*
 * Reads integration-parameter rows from an XML result set into VTICData records and writes them
 * out as comma-separated lines. ADR_VTICTable.CallPopulateArray builds one VTICData per row node.
 * ReadValues passes each child's first-attribute name and inner text to WriteValueToRow, which
 * stores the converted value and skips any column it cannot convert. WriteValues writes an
 * optional header and then one line of nineteen values, returning the header flag for the next
 * call. VTICTempTable is the same table with an extra, separate TRset record.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    [Serializable]
    class VTICData : cfs_vtic_data
    {
        /// <summary>
        /// Visits the row's child nodes in order. A child with no attribute throws at the indexer,
        /// outside the per-column try below.
        /// </summary>
        public void ReadValues(XmlNode vticRset)
        {
            XmlNodeList childNodes = vticRset.ChildNodes;
            System.Collections.IEnumerator i = childNodes.GetEnumerator();
            i.Reset();
            while (i.MoveNext())
            {
                string fieldValue = (i.Current as XmlNode).InnerText;
                string fieldName = (i.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // The try covers one column at a time. A value that fails to convert is skipped, the
            // field keeps its previous value, and ReadValues carries on with the remaining
            // columns. Names not listed in the switch are ignored.
            try
            {
                // Make sure we convert everything to lower case.  ODP.NET can return different cases and
                // we do not want to have to deal with that. Hardcode case independence in.
                string lcFieldName = fieldName.ToLower();
                switch (lcFieldName)
                {
                    case "start_thresh":
                        this.start_thresh = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    case "end_thresh":
                        this.end_thresh = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    case "start_trend":
                        this.start_trend = StringConverter.SetIntValue(fieldValue);
                        break;
                    case "end_trend":
                        this.end_trend = StringConverter.SetIntValue(fieldValue);
                        break;
                    case "bunch_size":
                        this.bunch_size = StringConverter.SetIntValue(fieldValue);
                        break;
                    case "skim_type":
                        // Enum columns use Convert.ToInt32 rather than StringConverter.
                        // Non-numeric text throws and is absorbed by the catch. Any integer passes
                        // the cast, whether or not it is a defined member.
                        this.skim_type = (IntegrationSkimType)Convert.ToInt32(fieldValue);
                        break;
                    case "skim_sens":
                        this.skim_sens = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    case "skim_curv":
                        this.skim_curv = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    case "shld_sens":
                        this.shld_sens = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    case "suppress":
                        this.suppress = (IntegrationSuppress)Convert.ToInt32(fieldValue);
                        break;
                    case "reject_width":
                        this.reject_width = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    case "reject_area":
                        this.reject_area = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    case "reject_hght":
                        this.reject_hght = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    case "negative":
                        this.negative = StringConverter.SetBoolValue(fieldValue);
                        break;
                    case "force_base":
                        this.force_base = StringConverter.SetBoolValue(fieldValue);
                        break;
                    case "fit_maxima":
                        this.fit_maxima = (IntegrationFit)Convert.ToInt32(fieldValue);
                        break;
                    case "fit_valleys":
                        // For example, a stored 5 is read as 0 and a stored 2 stays 2. Negative
                        // values are not changed by this check.
                        int fitValleysValue = Convert.ToInt32(fieldValue);
                        // Values above 3 are no longer allowed for peak valleys - reset to 0 so the method can be edited
                        if (fitValleysValue > 3)
                        {
                            fitValleysValue = 0;
                        }
                        this.fit_valleys = (IntegrationFit)fitValleysValue;
                        break;
                    case "channel_no":
                        this.channel_no = StringConverter.SetIntValue(fieldValue);
                        break;
                    case "ce_correction":
                        this.ce_correction = StringConverter.SetBoolValue(fieldValue);
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns false once the header has been written, otherwise the flag passed in. The caller
        /// passes that result to the next call so the header appears only once.
        /// </summary>
        public bool WriteValues(System.IO.StreamWriter strmWrite, bool writeHeader)
        {
            bool retVal = writeHeader;
            try
            {
                string line;
                if (writeHeader)
                {
                    // The header names must stay in the same order as the values written below.
                    // Both lines have nineteen columns and no trailing comma.
                    line = "start_thresh,";
                    line += "end_thresh,";
                    line += "start_trend,";
                    line += "end_trend,";
                    line += "bunch_size,";
                    line += "skim_type,";
                    line += "skim_sens,";
                    line += "skim_curv,";
                    line += "shld_sens,";
                    line += "suppress,";
                    line += "reject_width,";
                    line += "reject_area,";
                    line += "reject_hght,";
                    line += "negative,";
                    line += "force_base,";
                    line += "fit_maxima,";
                    line += "fit_valleys,";
                    line += "channel_no,";
                    line += "ce_correction";

                    strmWrite.WriteLine(line);
                    retVal = false;
                }
                // Values are not quoted. Doubles use the invariant culture, enums are written by
                // member name (or the number when undefined), and bools as True or False.
                line = this.start_thresh.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.end_thresh.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.start_trend.ToString() + ",";
                line += this.end_trend.ToString() + ",";
                line += this.bunch_size.ToString() + ",";
                line += this.skim_type.ToString() + ",";
                line += this.skim_sens.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.skim_curv.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.shld_sens.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.suppress.ToString() + ",";
                line += this.reject_width.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.reject_area.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.reject_hght.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.negative.ToString() + ",";
                line += this.force_base.ToString() + ",";
                line += this.fit_maxima.ToString() + ",";
                line += this.fit_valleys.ToString() + ",";
                line += this.channel_no.ToString() + ",";
                line += this.ce_correction.ToString();

                // The line is written only after every value is built, so a failure writes no
                // partial row.
                strmWrite.WriteLine(line);
            }
            catch (Exception ex)
            {
                // The exception is printed and not rethrown. If it happens before the header is
                // written, the flag comes back unchanged.
                Console.Write(ex);
            }
            return retVal;
        }
    }

    class ADR_VTICTable : GenericTable
    {
      public  cfs_vtic_data[] GetArray()
        {
            // Returns a new array of the base record type, sized to the current row count.
            cfs_vtic_data[] retVal = new cfs_vtic_data[Rows.Count];
            Rows.CopyTo(retVal);

            return retVal;
        }
        public VTICData current = new VTICData();
        protected override void CallReadValues()
        {
            // The cast relies on Rows holding VTICData objects, as added by CallPopulateArray.
            current = (VTICData)(Rows[CurrentRow]);
        }

        // Loads all of the values in the row nodes into the Rows collection.
        protected override void CallPopulateArray()
        {
            int count = RowNodes.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    VTICData rset = new VTICData();
                    rset.ReadValues(RowNodes[i]);
                    Rows.Add(rset);
                }
            }
        }
    }

    /// <summary>
    /// Adds TRset, a record created empty and kept apart from Rows and current. The loading methods
    /// inherited from ADR_VTICTable do not write to it.
    /// </summary>
    class VTICTempTable : ADR_VTICTable
    {
        public cfs_vtic_data TRset = new cfs_vtic_data();
    }
}
