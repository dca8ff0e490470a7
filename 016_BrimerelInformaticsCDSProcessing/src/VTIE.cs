/*
 * Reads timed integration events from an XML result set into VTIEData records and writes them as
 * comma-separated lines. ADR_VTIETable.CallPopulateArray creates one VTIEData per row node.
 * ReadValues feeds each child's attribute name and text to WriteValueToRow. WriteValues writes an
 * optional header, then one line of five values, and returns the header flag for the next call.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    [Serializable]
    class VTIEData : cfs_vtie_data
    {
        public void ReadValues(XmlNode vtieRset)
        {
            XmlNodeList childNodes = vtieRset.ChildNodes;
            System.Collections.IEnumerator i = childNodes.GetEnumerator();
            i.Reset();
            while (i.MoveNext())
            {
                string fieldValue = (i.Current as XmlNode).InnerText;
                // A child with no attribute makes this indexer throw.
                string fieldName = (i.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Make sure we convert everything to lower case.  ODP.NET can return different cases and
            // we do not want to have to deal with that. Hardcode case independence in.
            string lcFieldName = fieldName.ToLower();
            // Names are matched in lower case, and unlisted names are ignored. Unlike VTICData,
            // there is no catch here, so a failed conversion propagates out of ReadValues and out
            // of CallPopulateArray.
            switch (lcFieldName)
            {
                case "tie_time":
                    this.tie_time = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "tie_event":
                    // Convert.ToInt32 throws on non-numeric text. Any integer passes the enum
                    // cast, defined member or not.
                    this.tie_event = (IntegrationEventType)Convert.ToInt32(fieldValue);
                    break;
                case "tie_state":
                    this.tie_state = (IntegrationEventState)Convert.ToInt32(fieldValue);
                    break;
                case "tie_value":
                    this.tie_value = StringConverter.SetDoubleValue(fieldValue);
                    // Any value below CDSMaths.SF_ZERO_LIMIT is stored as exactly 0; values at or
                    // above the limit are kept as read.
                    if (this.tie_value < CDSMaths.SF_ZERO_LIMIT)
                        this.tie_value = 0;


                    break;

                case "channel_no":
                    this.channel_no = StringConverter.SetIntValue(fieldValue);
                    break;
            }
        }

        /// <summary>
        /// Returns false once the header has been written, otherwise the flag passed in. An
        /// exception is printed, not rethrown, and leaves that row unwritten.
        /// </summary>
        public bool WriteValues(System.IO.StreamWriter strmWrite, bool writeHeader)
        {
            bool retVal = writeHeader;
            try
            {
                string line;
                if (writeHeader)
                {
                    line = "tie_time,";
                    line += "tie_event,";
                    line += "tie_state,";
                    line += "tie_value,";
                    line += "channel_no";

                    strmWrite.WriteLine(line);
                    retVal = false;
                }
                // Order must match the header above. Doubles are formatted with the invariant
                // culture, enum names and integers with the current culture.
                line = this.tie_time.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.tie_event.ToString() + ",";
                line += this.tie_state.ToString() + ",";
                line += this.tie_value.ToString(CultureInfo.InvariantCulture) + ",";
                line += this.channel_no.ToString();

                strmWrite.WriteLine(line);
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }
            return retVal;
        }
    }

    class ADR_VTIETable : GenericTable
    {
      public  cfs_vtie_data[] GetArray()
        {
            // Returns a new array of the base record type, sized to the current row count.
            cfs_vtie_data[] retVal = new cfs_vtie_data[Rows.Count];
            Rows.CopyTo(retVal);

            return retVal;
        }
        public VTIEData current = new VTIEData();
        protected override void CallReadValues()
        {
            // The cast relies on Rows holding VTIEData objects, as added by CallPopulateArray.
            current = (VTIEData)(Rows[CurrentRow]);
        }

        // Loads all of the values in the row nodes into the Rows collection.
        protected override void CallPopulateArray()
        {
            int count = RowNodes.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    VTIEData rset = new VTIEData();
                    rset.ReadValues(RowNodes[i]);
                    Rows.Add(rset);
                }
            }
        }
    }
}
