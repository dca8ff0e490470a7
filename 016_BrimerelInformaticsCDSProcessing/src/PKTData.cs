#region ModuleDescription
// This Module contains code to support parsing the XML files for Integrated Peaks.
#endregion // ModuleDescription

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using System;
using System.Collections;
using System.Xml;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Summary description for PKTData.
	/// </summary>
	[Serializable]
	internal class PKTData : cfs_pkt_data
	{
		/// <summary>
		/// Read the Managed Peak Table Row Node.
		/// </summary>
		/// <param name="pktRset">the managed peak Table Row node.</param>
		public void ReadValues(XmlNode pktRset) 
		{
			// Each child element is one field: its first attribute gives the field name and its
			// inner text the value.
			XmlNodeList dataProps = pktRset.ChildNodes;
			IEnumerator rowData = dataProps.GetEnumerator();
			// Fields are applied in document order, so a name that appears twice keeps its last
			// value.
			rowData.Reset();

			while(rowData.MoveNext()) 
			{
				string fld_val = (rowData.Current as XmlNode).InnerText;
				// Every child must carry at least one attribute; the first is taken as the name
				// whatever that attribute is called.
				string fld_name = (rowData.Current as XmlNode).Attributes[0].Value;
				WriteValueToRow(fld_name,fld_val);
			} // while(rowData.MoveNext()) 
		} // public void ReadValues(XmlNode pktRset) 

		/// <summary>
		/// Read the values from the Managed Peak Table Row Node
		/// </summary>
		/// <param name="fieldName">The Name of the field</param>
		/// <param name="fieldValue">The Value of the Field</param>
		private void WriteValueToRow(string fieldName, string fieldValue) 
		{
			// Matching ignores case; names not listed below are skipped and the field keeps its
			// default.
			string fieldLower = fieldName.ToLower();
			switch(fieldLower)
			{
				// total_id is kept as raw text, not converted.
				case "total_id": total_id = fieldValue; break; //total_id
				case "num_pks": num_pks = StringConverter.SetIntValue(fieldValue); break; //num_pks
				case "area": area = StringConverter.SetDoubleValue(fieldValue); break; //area
				case "hght": hght = StringConverter.SetDoubleValue(fieldValue); break; //hght
				case "amt_abs_area": amt_abs_area = StringConverter.SetDoubleValue(fieldValue);//amt_abs_area
					// Amounts go through AdjustNotCalculatedValue after parsing, while area and
					// height are stored as parsed; a new amount field should follow the same
					// pattern.
					amt_abs_area = CDSMaths.AdjustNotCalculatedValue(amt_abs_area); break; 	
				case "amt_pc_area": amt_pc_area = StringConverter.SetDoubleValue(fieldValue);//amt_pc_area
					amt_pc_area = CDSMaths.AdjustNotCalculatedValue(amt_pc_area); break; 			  
				case "amt_norm_area": amt_norm_area = StringConverter.SetDoubleValue(fieldValue);//amt_norm_area
					amt_norm_area = CDSMaths.AdjustNotCalculatedValue(amt_norm_area); break; 	    
				case "amt_mod_area": amt_mod_area = StringConverter.SetDoubleValue(fieldValue);//amt_mod_area
					amt_mod_area = CDSMaths.AdjustNotCalculatedValue(amt_mod_area); break; 	 	  
				case "amt_abs_hght": amt_abs_hght = StringConverter.SetDoubleValue(fieldValue);//amt_abs_hght
					amt_abs_hght = CDSMaths.AdjustNotCalculatedValue(amt_abs_hght); break;
				case "amt_pc_hght": amt_pc_hght = StringConverter.SetDoubleValue(fieldValue);//amt_pc_hght
					amt_pc_hght = CDSMaths.AdjustNotCalculatedValue(amt_pc_hght); break;
				case "amt_norm_hght": amt_norm_hght = StringConverter.SetDoubleValue(fieldValue);//amt_norm_hght
					amt_norm_hght = CDSMaths.AdjustNotCalculatedValue(amt_norm_hght); break;
				case "amt_mod_hght": amt_mod_hght = StringConverter.SetDoubleValue(fieldValue);//amt_mod_hght
					amt_mod_hght = CDSMaths.AdjustNotCalculatedValue(amt_mod_hght); break;
				case "amt_mod_user3": amt_mod_user3 = StringConverter.SetDoubleValue(fieldValue);//amt_mod_user3
					amt_mod_user3 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user3); break;
				case "amt_mod_user4": amt_mod_user4 = StringConverter.SetDoubleValue(fieldValue);//amt_mod_user4
					amt_mod_user4 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user4); break;
				case "amt_mod_user5": amt_mod_user5 = StringConverter.SetDoubleValue(fieldValue);//amt_mod_user5
					amt_mod_user5 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user5); break;
			} // switch(fieldLower) 
		} // private void WriteValueToRow(string fieldName, string fieldValue)

	} // internal class PKTData : cfs_pkt_data
}// namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
