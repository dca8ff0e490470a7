/*
 * Reads rows describing the instrument, integration, calibration and report methods from an XML
 * result set into WbMthData records, and writes them as comma-separated lines.
 * ADR_WbMthTable.CallPopulateArray builds one WbMthData per row node. ReadValues passes each
 * child's first-attribute name and inner text to WriteValueToRow. WriteValues writes an optional
 * header, then one line per record, and returns the header flag for the next call. WbMthTempTable
 * adds a separate TRset record.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    [Serializable]
    class WbMthData : cfs_wbmth_data
    {
        public void ReadValues(XmlNode scmRset)
        {
            XmlNodeList childNodes = scmRset.ChildNodes;
            System.Collections.IEnumerator i = childNodes.GetEnumerator();
            i.Reset();
            while (i.MoveNext())
            {
                string fieldValue = (i.Current as XmlNode).InnerText;
                // A child with no attribute makes this indexer throw, and nothing here catches it.
                string fieldName = (i.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Make sure we convert everything to lower case.  ODP.NET can return different cases and
            // we do not want to have to deal with that. Hardcode case independence in.
            string lcFieldName = fieldName.ToLower();
            // Names are matched in lower case, and unlisted names are ignored. The report method
            // has only a scope column; no type or id is read for it.
            switch (lcFieldName)
            {
                case "instr_mth_scope":
                    // Convert.ToInt32 throws on non-numeric text, and the exception leaves
                    // ReadValues because nothing in this method catches it. Any integer passes the
                    // enum cast.
                    this.InstrMthScope = (MethodScope)Convert.ToInt32(fieldValue);
                    break;
                case "instr_mth_type":
                    this.InstrMthType = (MethodType)Convert.ToInt32(fieldValue);
                    break;
                case "instr_mth_id":
                    this.InstrMthId = fieldValue;
                    break;
                case "integ_mth_scope":
                    this.IntegMthScope = (MethodScope)Convert.ToInt32(fieldValue);
                    break;
                case "integ_mth_type":
                    this.IntegMthType = (MethodType)Convert.ToInt32(fieldValue);
                    break;
                case "integ_mth_id":
                    this.IntegMthId = fieldValue;
                    break;
                case "calib_mth_scope":
                    this.CalibMthScope = (MethodScope)Convert.ToInt32(fieldValue);
                    break;
                case "calib_mth_type":
                    this.CalibMthType = (MethodType)Convert.ToInt32(fieldValue);
                    break;
                case "calib_mth_id":
                    this.CalibMthId = fieldValue;
                    break;
                case "rept_mth_scope":
                    this.ReptMthScope = (MethodScope)Convert.ToInt32(fieldValue);
                    break;
                case "active_inlet_id":
                    this.ActiveInletId = StringConverter.SetIntValue(fieldValue);
                    break;
            }
        }

        /// <summary>
        /// Returns false once the header has been written, otherwise the flag passed in. An
        /// exception is printed, not rethrown, and leaves that line unwritten.
        /// </summary>
        public bool WriteValues(System.IO.StreamWriter strmWrite, bool writeHeader)
        {
            bool retVal = writeHeader;
            try
            {
                string line;
                if (writeHeader)
                {
                    line = "InstrMthScope,";
                    line += "InstrMthType,";
                    line += "InstrMthId,";
                    line += "IntegMthScope,";
                    line += "IntegMthType,";
                    line += "IntegMthId,";
                    line += "CalibMthScope,";
                    line += "CalibMthType,";
                    line += "CalibMthId,";
                    line += "ReptMthScope,";
                    // The header ends with a comma, and so does the data line, so both have the
                    // same eleven named columns plus an empty last one.
                    line += "ActiveInletId,";

                    strmWrite.WriteLine(line);
                    retVal = false;
                }
                line = this.InstrMthScope.ToString() + ",";
                line += this.InstrMthType.ToString() + ",";
                // Ids are written as-is, without quotes or escaping. A null id becomes an empty
                // column, and an id containing a comma would add an extra column.
                line += this.InstrMthId + ",";
                line += this.IntegMthScope.ToString() + ",";
                line += this.IntegMthType.ToString() + ",";
                line += this.IntegMthId + ",";
                line += this.CalibMthScope.ToString() + ",";
                line += this.CalibMthType.ToString() + ",";
                line += this.CalibMthId + ",";
                line += this.ReptMthScope.ToString() + ",";
                line += this.ActiveInletId.ToString() + ",";

                strmWrite.WriteLine(line);
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }
            return retVal;
        }
    }

    class ADR_WbMthTable : GenericTable
    {
       public cfs_wbmth_data[] GetArray()
        {
            // Returns a new array of the base record type, sized to the current row count.
            cfs_wbmth_data[] retVal = new cfs_wbmth_data[Rows.Count];
            Rows.CopyTo(retVal);

            return retVal;
        }
        public WbMthData current = new WbMthData();
        protected override void CallReadValues()
        {
            // The cast relies on Rows holding WbMthData objects, as added by CallPopulateArray.
            current = (WbMthData)(Rows[CurrentRow]);
        }

        // Loads all of the values in the row nodes into the Rows collection.
        protected override void CallPopulateArray()
        {
            int count = RowNodes.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    WbMthData rset = new WbMthData();
                    rset.ReadValues(RowNodes[i]);
                    Rows.Add(rset);
                }
            }
        }
    }

    /// <summary>
    /// Adds TRset, a record created empty and kept apart from Rows and current. The loading methods
    /// inherited from ADR_WbMthTable do not write to it.
    /// </summary>
    class WbMthTempTable : ADR_WbMthTable
    {
        public cfs_wbmth_data TRset = new cfs_wbmth_data();
    }
}
