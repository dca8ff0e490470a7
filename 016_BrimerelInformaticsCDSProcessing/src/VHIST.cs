/*
 * Turns audit-history rows from an XML result set into VhistData records and writes each one as a
 * comma-separated line. AdrVhistTable.CallPopulateArray builds one VhistData per row node.
 * ReadValues then hands each child element's name and text to WriteValueToRow. GetArray returns
 * the loaded rows, and CallReadValues points Current at the row at CurrentRow. For export, the
 * caller feeds the flag returned by WriteHistory or WriteValues into the next call, so the header
 * is written once before the first row.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Text;


using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    [Serializable]
    class VhistData : cfs_vhist_data, IHistory
    {
        public void ReadValues(XmlNode vhistRset)
        {
            XmlNodeList childNodes = vhistRset.ChildNodes;
            System.Collections.IEnumerator i = childNodes.GetEnumerator();
            i.Reset();
            while (i.MoveNext())
            {
                // The child's inner text is the value and its first attribute holds the column
                // name. A child with no attribute makes this read throw, and the exception leaves
                // ReadValues with the row only partly filled.
                string fieldValue = (i.Current as XmlNode).InnerText;
                string fieldName = (i.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        /// <summary>
        /// Names are matched after lower-casing. Unlisted names reach the default branch and are
        /// ignored. If a name appears twice, the later value wins.
        /// </summary>
        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Make sure we convert everything to lower case.  ODP.NET can return different cases and
            // we do not want to have to deal with that. Hardcode case independence in.
            string lcFieldName = fieldName.ToLower();
            switch (lcFieldName)
            {
                case "date":
                    this.Date = StringConverter.SetLocalDateTimeValue(fieldValue);
                    break;
                case "who":
                    this.Who = fieldValue;
                    break;
                case "from":
                    this.From = fieldValue;
                    break;
                case "change":
                    // Change is kept as an integer here and is cast to HistoryChangeType only when
                    // the row is written.
                    this.Change = StringConverter.SetIntValue(fieldValue);
                    break;
                case "tableid":
                    this.TableId = fieldValue;
                    break;
                case "row":
                    this.Row = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "torow":
                    this.ToRow = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "field":
                    this.Field = fieldValue;
                    break;
                case "newvalue":
                    this.NewValue = fieldValue;
                    break;
                case "oldvalue":
                    this.OldValue = fieldValue;
                    break;
                case "transusername":
                    this.TransUserName = fieldValue;
                    break;
                case "transdataid":
                    this.TransDataId = fieldValue;
                    break;
                case "userfield":
                    this.UserField = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "description":
                    this.Description = fieldValue;
                    break;
                case "methodid":
                    this.MethodId = fieldValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the header flag for the next call. Called with true and a valid column list, it
        /// writes the header and returns false. If something throws before the header is written,
        /// it returns true, so the next call tries the header again.
        /// </summary>
        public bool WriteValues(StreamWriter strmWrite, bool writeHeader, List<string> columnNames)
        {
            bool retVal = writeHeader;
            try
            {
                StringBuilder line = new StringBuilder();
                //if write header
                if (writeHeader)
                {
                    //iterate column names
                    for (int i = 0; i < columnNames.Count; i++)
                    {
                        // Names are joined with commas and no trailing comma, so a, b and c give
                        // a,b,c. They are written unquoted and must line up with the fourteen
                        // quoted values below.
                        line.Append(columnNames[i]);
                        if (i < (columnNames.Count - 1))
                            line.Append(",");
                    }
                    strmWrite.WriteLine(line.ToString());
                    retVal = false;
                }
                line.Clear();
                //construct line
                line.AppendFormat("\"{0}\",", String.Format("{0:hh:mm tt zzz dd MMMM yyyy}", this.Date));
                // Each text value is wrapped in quotes and any quote inside it is doubled, so ab"c
                // becomes "ab""c". A null string here throws.
                line.AppendFormat("\"{0}\",", this.Who.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\",", this.From.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\",", this.GetChangeDisplayName((cfs_vhist_data.HistoryChangeType)this.Change));
                line.AppendFormat("\"{0}\",", this.TableId.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\",", this.Row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                line.AppendFormat("\"{0}\",", this.ToRow.ToString(System.Globalization.CultureInfo.InvariantCulture));
                line.AppendFormat("\"{0}\",", this.Field.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\",", this.NewValue.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\",", this.OldValue.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\",", this.TransDataId.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\",", this.TransUserName.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\",", this.Description.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                line.AppendFormat("\"{0}\"", this.MethodId.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                // The line is written only after all fourteen values are built, so a failure on
                // any value leaves no partial row.
                strmWrite.WriteLine(line.ToString());
            }
            catch (Exception ex)
            {
                // The exception is printed and not rethrown; the caller sees only the returned
                // flag.
                Console.Write(ex);
            }

            return retVal;
        }

        public bool WriteHistory(StreamWriter strmWrite, bool writeHeader, List<string> columnNames)
        {
            return this.WriteValues(strmWrite, writeHeader, columnNames);
        }
    }

    class AdrVhistTable : GenericTable
    {
       public   cfs_vhist_data[] GetArray()
         {
             // Copies the rows into a new array of the base record type, sized to the current row
             // count. An empty table gives an empty array.
             cfs_vhist_data[] retVal = new cfs_vhist_data[Rows.Count];
             Rows.CopyTo(retVal);
              return retVal;
        } 

        public VhistData Current = new VhistData(); 

        protected override void CallReadValues()
        {
            // The cast relies on Rows holding VhistData objects, which is what CallPopulateArray
            // adds.
            Current = (VhistData)Rows[CurrentRow]; 
        }

        // Loads all of the values in the row nodes into the Rows collection.
        protected override void CallPopulateArray()
        { 
            int count = RowNodes.Count;
            if (count > 0)
            {
                // Adds one record per row node in node order; with no row nodes, nothing is added.
                for (int i = 0; i < count; i++)
                {
                    VhistData rset = new VhistData();
                    rset.ReadValues(RowNodes[i]);
                    Rows.Add(rset);
                }
            }
        }
    }
}
