using System;using System.IO;
using System.Text;
using System.Collections.Generic;

using System.Xml;
using Brimerel.Informatics.CDS.Processing.AtlasDataReaders;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// Special class for converting ANAST results XML nodes to local variables and properties.
    /// Prevents default behaviour where XML is read directly to XML
    /// </summary>
    [Serializable()]
    internal class ANASTData : cfs_anast_data, INodeReader, IHistory
    {
        #region Public Methods
        public void ReadValues(XmlNode xmlNode)
        {
            XmlNodeList childRowNodes = xmlNode.ChildNodes;

            foreach (System.Xml.XmlNode childNode in childRowNodes)
            {
                // Nodes with no attribute collection, such as text or whitespace nodes, are
                // skipped. Element children still need at least one attribute, because
                // Attributes[0] is read.
                if ((childNode.InnerText != null) && (childNode.Attributes != null))
                {
                    string value = childNode.InnerText;
                    string columnName = childNode.Attributes[0].Value;
                    WriteValueToRow(columnName, value);
                }
            }
        }

        /// <summary>
        /// Writes an optional header from columnNames, then one data line. Returns false once the
        /// header has been written, so the caller can pass the result back and get the header only
        /// once. Failures are printed to the console and not rethrown.
        /// </summary>
        private bool WriteValues(StreamWriter strmWrite, bool writeHeader, List<string> columnNames)
        {
            bool wheader = writeHeader;
            try
            {
                StringBuilder sb = new StringBuilder();
                if (writeHeader)
                //header line
                {
                    // Commas go only between names, so ["Reason","Date"] gives Reason,Date with no
                    // trailing comma. The data line does not follow columnNames: it always has the
                    // four fields below, each ending in a comma.
                    for (int i = 0; i < columnNames.Count; i++)
                    {
                        sb.Append(columnNames[i]);
                        if (i < columnNames.Count - 1)
                        {
                            sb.Append(",");
                        }
                    }
                    strmWrite.WriteLine(sb.ToString());
                    wheader = false;
                }
                // Cleared so the header text is not repeated at the start of the data line.
                sb.Clear();

                //sample line
                sb.AppendFormat("\"{0}\",", this.Authreason?.Replace("\"", "\"\""));
                // Gives 12-hour time with AM/PM and the UTC offset, then day, full month name and
                // year. Month name and AM/PM come from the current culture.
                sb.AppendFormat("\"{0}\",", String.Format("{0:hh:mm tt zzz dd MMMM yyyy}", this.AuthDate));
                sb.AppendFormat("\"{0}\",", this.UserName?.Replace("\"", "\"\""));
                sb.AppendFormat("\"{0}\",", this.UserID?.Replace("\"", "\"\""));

                strmWrite.WriteLine(sb.ToString());
            }
            catch (Exception exc)
            {
                Console.Write(exc);
            }
            return wheader;
        }

        public bool WriteHistory(StreamWriter strmWrite, bool writeHeader, List<string> columnNames)
        {
            return WriteValues(strmWrite, writeHeader, columnNames);
        }
        #endregion
        #region Private methods
        /// <summary>
        /// The workhorse of this class
        /// Inserts the value into the relavant field of the minimal definition defined in DataDefinitions.cs
        /// Nothing else is known about the structure of the data
        /// </summary>
        /// <param name="fieldName">the data/column field name in the XML node</param>
        /// <param name="fieldValue">the value relating to thie field</param>
        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Invariant upper-casing makes the match case-insensitive and independent of the
            // current culture. Unknown names are ignored.
            string inStr = fieldName.ToUpperInvariant();

            switch (inStr)
            {
                case "USER_ID": base.UserID = fieldValue;
                    break;
                case "USER_NAME": base.UserName = fieldValue;
                    break;
                case "AUTH_DATE": base.AuthDate = StringConverter.SetDateTimeValue(fieldValue);
                    break;
                case "AUTH_STATUS": base.AuthStatus = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "AUTHREASON": base.Authreason = fieldValue;
                    break;
                case "AUTHLEVEL": base.Authlevel = StringConverter.SetIntValue(fieldValue);
                    break;
            }
        }
        #endregion
    }//end ANASTData
}//end namespace
