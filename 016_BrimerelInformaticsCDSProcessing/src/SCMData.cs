#region Module Description
// This module contains code to extend the arcXML Method Template Reader so the sample confirmation XML is parseable
// by the CDS.
#endregion // Module Description

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using System;
using System.Collections;
using System.IO;
using System.Xml;


namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Summary description for SCMData.
	/// </summary>
	[Serializable]
	internal class SCMData : cfs_scm_data
	{
		/// <summary>
		/// Read in the Sample Confirmation Data.
		/// </summary>
		/// <param name="scmRset">the row node holding the sample confirmation data.</param>
		public void ReadValues(XmlNode scmRset) 
		{
			// Same layout as the other readers: first attribute is the name, inner text the value,
			// and a repeated name keeps its last value.
			XmlNodeList dataProps = scmRset.ChildNodes;
			IEnumerator rowData = dataProps.GetEnumerator();
			rowData.Reset();

			while(rowData.MoveNext()) 
			{
				string fld_val = (rowData.Current as XmlNode).InnerText;
				string fld_name = (rowData.Current as XmlNode).Attributes[0].Value;
				WriteValueToRow(fld_name,fld_val);
			}
		} // public void ReadValues(XmlNode scmRset) 

		/// <summary>
		/// Write the read value into the object.
		/// </summary>
		/// <param name="fieldName">The Name of the Field.</param>
		/// <param name="fieldValue">The Value of the Field.</param>
		private void WriteValueToRow(string fieldName, string fieldValue)
		{
			// Matching ignores case; unknown names are skipped and the flag keeps its default.
			string fieldLower = fieldName.ToLower();
			switch(fieldLower)
			{
				case "inj_sub": inj_sub = StringConverter.SetBoolValue(fieldValue); break; //inj_sub
				case "inj_integ": inj_integ = StringConverter.SetBoolValue(fieldValue); break; //inj_integ	
				case "inj_ident": inj_ident = StringConverter.SetBoolValue(fieldValue); break; //inj_ident
				case "inj_cal": inj_cal = StringConverter.SetBoolValue(fieldValue); break; //inj_cal
				case "inj_quant": inj_quant = StringConverter.SetBoolValue(fieldValue); break; //inj_quant
				case "inj_rept": inj_rept = StringConverter.SetBoolValue(fieldValue); break; //inj_rept
				case "inj_exp": inj_exp = StringConverter.SetBoolValue(fieldValue); break; //inj_exp
				case "ana_cal": ana_cal = StringConverter.SetBoolValue(fieldValue); break; //ana_cal
				case "ana_quant": ana_quant = StringConverter.SetBoolValue(fieldValue); break; //ana_quant
				case "ana_rept": ana_rept = StringConverter.SetBoolValue(fieldValue); break; //ana_rept
				case "ana_exp": ana_exp = StringConverter.SetBoolValue(fieldValue); break; //ana_exp
				case "inj_specproc": inj_specproc = StringConverter.SetBoolValue(fieldValue); break; //inj_specproc
			}
		}// private void WriteValueToRow(string fieldName, string fieldValue)


		/// <summary>
		/// Writes the current results set to an output file, this routine is only used 
		/// when diagnostics is enabled.
		/// </summary>
		/// <param name="strmWrite">the stream to write to.</param>
		public bool WriteValues( StreamWriter strmWrite, bool writeHeader)
		{
			// No separate result variable: writeHeader itself is returned, false once the header
			// is written and unchanged if that write fails.
			try
			{
				string line;
				if (writeHeader)
				{
					// Column order must match the data line below; both end in a comma, leaving an
					// empty thirteenth column.
					line  = "inj_sub,";
					line +=	"inj_integ,";
					line +=	"inj_ident,";
					line +=	"inj_cal,";
					line +=	"inj_quant,";
					line +=	"inj_rept,";
					line +=	"inj_exp,";
					line += "ana_cal,";
					line += "ana_quant,";
					line += "ana_rept,";
					line += "ana_exp,";
					line += "inj_specproc,";

					strmWrite.WriteLine(line);
					writeHeader = false;
				}
				line  = inj_sub.ToString()+",";
				line += inj_integ.ToString()+",";
				line += inj_ident.ToString()+",";
				line += inj_cal.ToString()+",";
				line += inj_quant.ToString()+",";
				line += inj_rept.ToString()+",";
				line += inj_exp.ToString()+",";
				line += ana_cal.ToString()+",";
				line += ana_quant.ToString()+",";
				line += ana_rept.ToString()+",";
				line += ana_exp.ToString()+",";
				line += inj_specproc.ToString()+",";
				strmWrite.WriteLine(line);
			}
			catch(Exception ex)
			{
				// Errors are printed and swallowed, so a failed line is only visible on the
				// console.
				Console.Write(ex);
			}
			return writeHeader;
		}

	} // internal class SCMData : cfs_scm_data
}// namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
