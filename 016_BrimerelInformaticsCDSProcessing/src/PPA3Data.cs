#region Module Description
// This module contains code to extend the arcXML Method Template Reader so the PPA3 Snapshot XML is parseable
// by the CDS.
#endregion // Module Description

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using System;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Xml;



namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Summary description for PPA3Data.
	/// </summary>
	[Serializable]
	internal class PPA3Data : cfs_ppa3_data
	{
		/// <summary>
		/// Defaults to true. When false, the stored status and data_source values are replaced by
		/// fixed ones, but only if those fields appear in the row.
		/// </summary>
		public bool isSnapshot { set{ _isSnapshot = value; } }
		private bool _isSnapshot = true;
		/// <summary>
		/// Read in the Manual Edit Data.
		/// </summary>
		/// <param name="ppa3Rset">the row node holding the manual edit data.</param>
		public void ReadValues(XmlNode ppa3Rset) 
		{
			XmlNodeList dataProps = ppa3Rset.ChildNodes;
			IEnumerator rowData = dataProps.GetEnumerator();
			rowData.Reset();

			while(rowData.MoveNext()) 
			{
				string fld_val = (rowData.Current as XmlNode).InnerText;
				string fld_name = (rowData.Current as XmlNode).Attributes[0].Value;
				WriteValueToRow(fld_name,fld_val);
			}
		} // public void ReadValues(XmlNode ppa3Rset)

		/// <summary>
		/// Write the read value into the object.
		/// </summary>
		/// <param name="fieldName">The Name of the Field.</param>
		/// <param name="fieldValue">The Value of the Field.</param>
		private void WriteValueToRow(string fieldName, string fieldValue) 
		{
			string fieldLower = fieldName.ToLower();
			switch(fieldLower)
			{
				// Convert.ToInt32 throws on empty or non-numeric text and nothing here catches it,
				// so the exception leaves ReadValues. Any integer is cast without checking it is a
				// defined ManualEditAction.
				case "act": act = (ManualEditAction)Convert.ToInt32(fieldValue); break; //act
				case "start_x": start_x = StringConverter.SetDoubleValue(fieldValue); break; //start_x
				case "start_y": start_y = StringConverter.SetDoubleValue(fieldValue); break; //start_y
				case "end_x": end_x = StringConverter.SetDoubleValue(fieldValue); break; //end_x
				case "end_y": end_y = StringConverter.SetDoubleValue(fieldValue); break; //end_y
				case "snap_to_data": snap_to_data = StringConverter.SetBoolValue(fieldValue) ? SnapToData.Enabled : SnapToData.Disabled; break; //snap_to_data
				// The fixed text replaces the XML value for non-snapshot data.
				case "status": if (_isSnapshot) { status = fieldValue; } else { status = "Successful completion"; } break; //status
				case "data_source": if (_isSnapshot) { data_source = (ManualActionDataSource)Convert.ToInt32(fieldValue); } else { data_source = ManualActionDataSource.ReprocessManualVertices; } break; //data_source
				case "channel_no": ChannelNo = StringConverter.SetIntValue(fieldValue); break; //channel_no
			}//switch(fieldLower)
		}// private void WriteValueToRow(string fieldName, string fieldValue)

		/// <summary>
		/// Writes the current results set to an output file
		/// this routine is only used when diagnostics is enabled.
		/// </summary>
		/// <param name="strmWrite">the stream to write to.</param>
		public bool WriteValues( StreamWriter strmWrite, bool writeHeader)
		{
			// The result tells the caller whether a header is still owed: false once the header
			// line is written, unchanged if that write fails.
			bool result = writeHeader;

			try
			{
				string line;
				if (writeHeader)
				{
					line  = "act,";
					line +=	"start_x,";
					line +=	"start_y,";
					line +=	"end_x,";
					line +=	"end_y,";
					line +=	"snap_to_data,";
					line +=	"status,";
					line += "data_source";


					strmWrite.WriteLine(line);
					result = false;
				}

				// Column order must match the header above.
				line  = act.ToString()+",";
				line += start_x.ToString(CultureInfo.InvariantCulture)+",";
				line += start_y.ToString(CultureInfo.InvariantCulture)+",";
				line += end_x.ToString(CultureInfo.InvariantCulture)+",";
				line += end_y.ToString(CultureInfo.InvariantCulture)+",";
				line += snap_to_data.ToString()+",";
				line += status +",";
				line += data_source.ToString();
				
				strmWrite.WriteLine(line);
			}
			catch(Exception ex)
			{
				// Errors are printed and swallowed, so the caller sees only the return value.
				Console.Write(ex);
			}
			return result;
		}

	} // internal class PPA3Data : cfs_ppa3_data
}// namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
