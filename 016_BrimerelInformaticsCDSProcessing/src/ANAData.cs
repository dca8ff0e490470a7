/*
 * Converts one ANA row node into the fields inherited from cfs_ana_data and can write those fields
 * out as a CSV line. ReadValues walks the row's child nodes and passes each column name and text
 * to WriteValueToRow. That method parses the text through the StringConverter setter for the
 * field's type. ADR_ANATable calls ReadValues once per row node. WriteValues formats the same
 * fields in a fixed column order, and its return value lets a caller emit the header only once
 * across many rows.
 */
using System;
using System.IO;

using System.Collections;
using Brimerel.Informatics.CDS.Processing.AtlasDataReaders;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// Special class for converting ANA XML nodes to local variables and properties.
    /// Prevents default behaviour where XML is read directly to XML
    /// </summary>
    [Serializable()]
    internal class ANAData : cfs_ana_data
    {
        #region Public Methods
        /// <summary>
        /// Each child node of the row must carry at least one attribute. The value of its first
        /// attribute names the column and its inner text is the value. For example, a child whose
        /// first attribute is "cal_seq" and whose text is "3" sets cal_seq from "3".
        /// </summary>
        public void ReadValues(System.Xml.XmlNode anaRset)
        {
            System.Xml.XmlNodeList childRowNodes = anaRset.ChildNodes;
            System.Collections.IEnumerator childNodes = childRowNodes.GetEnumerator();
            childNodes.Reset();

            while (childNodes.MoveNext())
            {//current
                string value = (childNodes.Current as System.Xml.XmlNode).InnerText;
                // Only the first attribute is read, whatever its name; a child node with no
                // attributes makes this line throw.
                string columnName = (childNodes.Current as System.Xml.XmlNode).Attributes[0].Value;
                WriteValueToRow(columnName, value);
            }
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
            // The name is lowered before matching, so "ANA_NAME" and "Ana_Name" both reach the
            // ana_name case.
            string inStr = fieldName.ToLower();

            // Names without a case are ignored, and a name seen twice in one row keeps the later
            // value because each case just overwrites its field.
            switch (inStr)
            {
                // Text fields take the inner text as is; the other fields go through the
                // StringConverter setter for their type.
                case "ana_name": ana_name = fieldValue;
                    break;
                case "style": style = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "x_field_width": x_field_width = StringConverter.SetIntValue(fieldValue);
                    break;
                case "y_field_width": y_field_width = StringConverter.SetIntValue(fieldValue);
                    break;
                case "use_style": use_style = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "analyst_name": analyst_name = fieldValue;
                    break;
                case "cal_seq": cal_seq = StringConverter.SetIntValue(fieldValue);
                    break;
                case "ana_cmt": ana_cmt = fieldValue;
                    break;
                case "mth_id": mth_id = fieldValue;
                    break;
                case "run_syntax": run_syntax = fieldValue;
                    break;
                case "enforce_syntax": enforce_syntax = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "proj_syntax": proj_syntax = fieldValue;
                    break;
                case "enforce_proj_syntax": enforce_proj_syntax = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "instr_syntax": instr_syntax = fieldValue;
                    break;
                case "enforce_instr_syntax": enforce_instr_syntax = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "mth_syntax": mth_syntax = fieldValue;
                    break;
                case "enforce_mth_syntax": enforce_mth_syntax = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "create_method": create_method = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "start_run_now": start_run_now = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "enforce_start_run": enforce_start_run = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "auth_user_id": auth_user_id = fieldValue;
                    break;
                case "auth_user_name": auth_user_name = fieldValue;
                    break;
                // auth_date goes through SetUIntValue, the same setter as style, rather than
                // through a date parser.
                case "auth_date": auth_date = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "auth_state": auth_state = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "workbook_version": workbook_version = StringConverter.SetIntValue(fieldValue);
                    break;
                case "template_id": template_id = fieldValue;
                    break;
                case "pause_run": pause_run = StringConverter.SetIntValue(fieldValue);
                    break;
                case "imported": imported = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "irc": irc = StringConverter.SetBoolValue(fieldValue);
                    break;
                case "on_error": on_error = StringConverter.SetIntValue(fieldValue);
                    break;
                case "skip_bad_inj": skip_bad_inj = StringConverter.SetBoolValue(fieldValue);
                    break;
            }
        }
        /// <summary>
        /// For tracing
        /// </summary>
        public bool WriteValues(StreamWriter strmWrite, bool writeHeader)
        {
            // wheader is what the caller gets back: it starts as the flag passed in and drops to
            // false once the header is written. A caller that feeds it into the next call writes
            // the header only for the first row: true in gives header plus row out and false
            // returned.
            bool wheader = writeHeader;
            try
            {
                string line;
                // Header columns follow the same order as the value line below, so both lists must
                // change together when a field is added.
                if (writeHeader)//write the colum names
                {
                    line = "ana_name" + ",";                        
                    line += "style" + ",";                        
                    line += "x_field_width" + ",";                        
                    line += "y_field_width" + ",";                        
                    line += "use_style" + ",";                        
                    line += "analyst_name" + ",";                        
                    line += "cal_seq" + ",";                        
                    line += "ana_cmt" + ",";                        
                    line += "mth_id" + ",";                        
                    line += "run_syntax" + ",";                        
                    line += "enforce_syntax" + ",";                        
                    line += "proj_syntax" + ",";                        
                    line += "enforce_proj_syntax" + ",";                        
                    line += "instr_syntax" + ",";                        
                    line += "enforce_instr_syntax" + ",";                        
                    line += "mth_syntax" + ",";                        
                    line += "enforce_mth_syntax" + ",";                        
                    line += "create_method" + ",";                        
                    line += "start_run_now" + ",";                        
                    line += "enforce_start_run" + ",";                        
                    line += "auth_user_id" + ",";                        
                    line += "auth_user_name" + ",";                        
                    line += "auth_date" + ",";                        
                    line += "auth_state" + ",";                        
                    line += "workbook_version" + ",";                        
                    line += "template_id" + ",";                        
                    line += "pause_run" + ",";                        
                    line += "imported" + ",";                        
                    line += "irc" + ",";                        
                    line += "on_error" + ",";                        
                    // Like every value, the last column name ends with a comma, so header and data
                    // lines each end in a trailing comma.
                    line += "skip_bad_inj" + ",";    
                    strmWrite.WriteLine(line);
                    wheader = false;
                }
                // Text fields are wrapped in double quotes so commas inside them stay in one
                // column. Numbers and flags are written bare, with flags as True or False through
                // bool.ToString.
                line = "\"" + ana_name + "\"" + ",";
                line += style.ToString() + ",";
                line += x_field_width.ToString() + ",";
                line += y_field_width.ToString() + ",";
                line += use_style.ToString() + ",";
                line += "\"" + analyst_name + "\"" + ",";
                line += cal_seq.ToString() + ",";
                line += "\"" + ana_cmt + "\"" + ",";
                line += "\"" + mth_id + "\"" + ",";
                line += "\"" + run_syntax + "\"" + ",";
                line += enforce_syntax.ToString() + ",";
                line += "\"" + proj_syntax + "\"" + ",";
                line += enforce_proj_syntax.ToString() + ",";
                line += "\"" + instr_syntax + "\"" + ",";
                line += enforce_instr_syntax.ToString() + ",";
                line += "\"" + mth_syntax + "\"" + ",";
                line += enforce_mth_syntax.ToString() + ",";
                line += create_method.ToString() + ",";
                line += start_run_now.ToString() + ",";
                line += enforce_start_run.ToString() + ",";
                line += "\"" + auth_user_id + "\"" + ",";
                line += "\"" + auth_user_name + "\"" + ",";
                line += auth_date.ToString() + ",";
                line += auth_state.ToString() + ",";
                line += workbook_version.ToString() + ",";
                line += "\"" + template_id + "\"" + ",";
                line += pause_run.ToString() + ",";
                line += imported.ToString() + ",";
                line += irc.ToString() + ",";
                line += on_error.ToString() + ",";
                line += skip_bad_inj.ToString() + ",";

                // Each call writes one data line with a single WriteLine, after the whole line has
                // been built.
                strmWrite.WriteLine(line);//write line for this row of data
            }
            catch (Exception exc)
            {
                // Any failure while building or writing is printed to the console and not
                // rethrown. The method then returns wheader as it stood: true if the header itself
                // failed, and false if only the data line failed.
                Console.Write(exc);
            }
            return wheader;
        }
        #endregion
    }//end ANAData
}//end namespace
