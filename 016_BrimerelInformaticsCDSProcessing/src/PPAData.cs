#region Module Description
// This Module contains code to support parsing the XML files for Peak Processing parameters.
#endregion // Module Description

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using System;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Xml;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Summary description for PPAData.
	/// </summary>
	[Serializable]
	internal class PPAData : cfs_ppa_data
	{
		/// <summary>
		/// Read in the Peak Processing Data.
		/// </summary>
		/// <param name="ppaRset">the row node holding the peak processing data.</param>
		public void ReadValues(XmlNode ppaRset) 
		{
			// Each child's first attribute gives the field name and its inner text the value; a
			// child with no attributes throws here, outside the try in WriteValueToRow.
			XmlNodeList dataProps = ppaRset.ChildNodes;
			IEnumerator rowData = dataProps.GetEnumerator();
			rowData.Reset();

			while(rowData.MoveNext()) 
			{
				string fldVal  = (rowData.Current as XmlNode).InnerText;
				string fldName = (rowData.Current as XmlNode).Attributes[0].Value;
				WriteValueToRow(fldName,fldVal);
			}
		} // public void ReadValues(XmlNode ppaRset)
		
		/// <summary>
		/// Write the read value into the object.
		/// </summary>
		/// <param name="fieldName">The Name of the Field.</param>
		/// <param name="fieldValue">The Value of the Field.</param>
		private void WriteValueToRow(string fieldName, string fieldValue) 
		{
			// Any conversion failure is swallowed here, so a bad value leaves that one field at
			// its previous value and the rest of the row is still read.
			try
			{
				// Matching ignores case; unknown names are skipped.
				string colName = fieldName.ToLower();
				switch(colName)
				{
					case "start_x": start_x = StringConverter.SetDoubleValue(fieldValue); break; //start_x
					case "end_x": end_x = StringConverter.SetDoubleValue(fieldValue); break; //end_x
					case "start_trend": start_trend = StringConverter.SetIntValue(fieldValue); break; //start_trend
					case "end_trend": end_trend = StringConverter.SetIntValue(fieldValue); break; //end_trend 
					case "start_thresh": start_thresh = StringConverter.SetDoubleValue(fieldValue); break; //start_thresh 
					case "end_thresh": end_thresh = StringConverter.SetDoubleValue(fieldValue); break; //end_thresh 
					case "shld_sens": shld_sens = StringConverter.SetDoubleValue(fieldValue); break; //shld_sens
					case "skim_sens": skim_sens = StringConverter.SetDoubleValue(fieldValue); break; //skim_sens 
					case "skim_curv": skim_curv = StringConverter.SetDoubleValue(fieldValue); break; //skim_curv
					// Enum casts accept any integer without checking it is defined.
					case "suppress": suppress = (IntegrationSuppress)Convert.ToInt32(fieldValue); break; //suppress
					case "negative": negative = StringConverter.SetBoolValue(fieldValue); break; //negative
					case "fit_start": fit_start = (IntegrationFit)Convert.ToInt32(fieldValue); break; //fit_start
					case "fit_end": fit_end = (IntegrationFit)Convert.ToInt32(fieldValue); break; //fit_end
					// Values above 3 become 0 before the cast; lower values, including negatives,
					// pass through. For example 5 gives 0, 3 stays 3 and -1 stays -1.
					case "fit_valleys": int fit_valleys_int = Convert.ToInt32(fieldValue); 
						if ( fit_valleys_int > 3 )
						{
							fit_valleys_int = 0;
						}
						fit_valleys = (IntegrationFit)fit_valleys_int; break; //fit_valleys
					case "fit_maxima": fit_maxima = (IntegrationFit)Convert.ToInt32(fieldValue); break; //fit_maxima
					case "force_base": force_base = StringConverter.SetBoolValue(fieldValue); break; //force_base
					// Stored as flags, so combined bits are kept as given.
					case "stats_to_calc": stats_to_calc = (StatsToCalculateFlags)Convert.ToInt32(fieldValue); break; //stats_to_calc
					case "sg_poly": sg_poly = StringConverter.SetIntValue(fieldValue); break; //sg_poly
					case "sg_num_pts": sg_num_pts = StringConverter.SetIntValue(fieldValue); break; //sg_num_pts
					case "integ_type": integ_type = StringConverter.SetIntValue(fieldValue); break; //integ_type
					case "max_fit_lo": max_fit_lo = StringConverter.SetDoubleValue(fieldValue); break; //max_fit_lo
					case "width_fit_lo": width_fit_lo = StringConverter.SetDoubleValue(fieldValue); break; //width_fit_lo
					case "width_fit_hi": width_fit_hi = StringConverter.SetDoubleValue(fieldValue); break; //width_fit_hi
					case "tail_factor_lo": tail_factor_lo = StringConverter.SetDoubleValue(fieldValue); break; //tail_factor_lo
					case "tail_factor_hi": tail_factor_hi = StringConverter.SetDoubleValue(fieldValue); break; //tail_factor_hi
					case "moment_hi": moment_hi = StringConverter.SetDoubleValue(fieldValue); break; //moment_hi
					case "tail_factor_pos": tail_factor_pos = StringConverter.SetDoubleValue(fieldValue); break; //tail_factor_pos
					case "asymm_ratio_pos": asymm_ratio_pos = StringConverter.SetDoubleValue(fieldValue); break; //asymm_ratio_pos
					case "void_vol_time": void_vol_time = StringConverter.SetDoubleValue(fieldValue); break; //void_vol_time
					case "reject_hght": reject_hght = StringConverter.SetDoubleValue(fieldValue); break; //reject_hght
					case "reject_width": reject_width = StringConverter.SetDoubleValue(fieldValue); break; //reject_width
					case "reject_area": reject_area = StringConverter.SetDoubleValue(fieldValue); break; //reject_area
					case "skim_type": skim_type = (IntegrationSkimType)Convert.ToInt32(fieldValue); break; //skim_type				
					// body_id later fills two positions of the suitability data built by
					// ADR_PPATable.GenerateSSData.
					case "body_id": body_id = (SystemSuitabilityType)Convert.ToInt32(fieldValue); break; //body_id
					case "vv_time_type": vv_time_type = (SystemSuitabilityVoidVolumeTime)Convert.ToInt32(fieldValue); break; //vv_time_type
					case "res_ratio_const": res_ratio_const = StringConverter.SetDoubleValue(fieldValue); break; //res_ratio_const
					case "col_eff_const": col_eff_const = StringConverter.SetDoubleValue(fieldValue); break; //col_eff_const
					case "width_type": width_type = (SystemSuitabilityWidthType)Convert.ToInt32(fieldValue); break; //width_type		
					case "col_length": col_length = StringConverter.SetDoubleValue(fieldValue); break; //col_length		
					case "default_tick": default_tick = StringConverter.SetBoolValue(fieldValue); break; //default_tick		
					case "bunch_size" : bunch_size = StringConverter.SetIntValue(fieldValue); break; //bunch_size
					case "res_pk_type": res_pk_type = (SystemSuitabilityResolutionPeakType)Convert.ToInt32(fieldValue); break; //res_pk_type
					case "channel_no" : channel_no = StringConverter.SetIntValue(fieldValue); break; // channel no
				}//switch(colName)	
			}
			catch
			{}
		}// private void WriteValueToRow(string fieldName, string fieldValue)

		/// <summary>
		/// Writes the current results set to an output file
		/// this routine is only used when diagnostics is enabled.
		/// </summary>
		/// <param name="strmWrite">the stream to write to.</param>
		public bool WriteValues(cfs_ppa_data ppaData, StreamWriter strmWrite, bool writeHeader)
		{
			// Same return rule as the other WriteValues: false once the header is written,
			// unchanged if that write fails.
			bool result = writeHeader;
			
			try
			{
				string line;
				if (writeHeader)
				{
					// The header and every data line end in a comma, leaving an empty last column.
					line  = "start_x,";
					line +=	"end_x,";
					strmWrite.WriteLine(line);
					result = false;
				}

				// Values come from the ppaData argument, not from this instance.
				line  = ppaData.start_x.ToString(CultureInfo.InvariantCulture)+",";
				line += ppaData.end_x.ToString(CultureInfo.InvariantCulture)+",";
				strmWrite.WriteLine(line);
			}
			catch(Exception ex)
			{
				// Errors are printed and swallowed.
				Console.Write(ex);
			}
			return result;
		}

	} // internal class PPAData : cfs_ppa_data
}// namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
