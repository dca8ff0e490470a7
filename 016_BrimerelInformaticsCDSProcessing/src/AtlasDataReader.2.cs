using System;	//for exception handling
using System.Xml;
using System.Collections;
using System.IO;
using Brimerel.DataImport.Utilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// PKData object
	/// </summary>
	[Serializable]
	internal class PKData : cfs_pk_data
	{
		/// <summary>
		/// ReadValues
		/// </summary>
		/// <param name="pkRset"></param>
		public void ReadValues(XmlNode pkRset)
		{
			XmlNodeList data = pkRset.ChildNodes;
			IEnumerator myEnumerator = data.GetEnumerator();
			myEnumerator.Reset();

			//Loop through the XML column nodes, assigning values to correct table columns
			while (myEnumerator.MoveNext())
			{
				//Column Value
				string columnValue = (myEnumerator.Current as XmlNode).InnerText;
				//Column Name
				string columnName = (myEnumerator.Current as XmlNode).Attributes[0].Value;

				//Write the values to the new AtlasPKtables row
				WriteValueToRow(columnName,columnValue);
			}
		}

		/// <summary>
		/// WriteValueToRow()
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="fieldValue"></param>
		private void WriteValueToRow(string fieldName,string fieldValue)
		{
			// Lowered so column names match the lowercase case labels whatever their case in the
			// XML. Names with no matching case are ignored, and a name repeated in one record
			// keeps its last value.
			string name = fieldName.ToLower();

			//Look for a column name that matches fieldname
			//and assign value appropriately

			switch (name)
			{
				case "pk_no":
					pk_no = StringConverter.SetIntValue(fieldValue);
					break;
				case "gp_no":
					gp_no = StringConverter.SetIntValue(fieldValue);
					break;
				case "pk_name":
					pk_name = fieldValue;
					break;
				case "pk_left_x":
					pk_left_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "pk_left_y":
					pk_left_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "base_left_y":
					base_left_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "pk_right_x":
					pk_right_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "pk_right_y":
					pk_right_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "base_right_y":
					base_right_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "raw_max_x":
					raw_max_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "raw_max_y":
					raw_max_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "raw_hght":
					raw_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "features":
					// Convert.ToInt16 throws FormatException on an empty or non-numeric value and
					// OverflowException outside the Int16 range; the exception is not caught here
					// and ends the read.
					features = (PeakFeaturesValues)Convert.ToInt16(fieldValue);
					break;
				case "stats_avail":
					stats_avail = StringConverter.SetUIntValue(fieldValue);
					break;
				case "stats_warn":
					stats_warn = StringConverter.SetUIntValue(fieldValue);
					break;
				case "fit_max_x":
					fit_max_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "fit_hght":
					fit_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "width_half":
					width_half = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "width_base":
					width_base = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "width_10pc":
					width_10pc = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "area":
					area = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "m1":
					m1 = StringConverter.SetDoubleValue(fieldValue);
					// Derived statistics and amounts pass through AdjustNotCalculatedValue after
					// parsing; raw positions, heights and areas are kept as read.
					m1 = CDSMaths.AdjustNotCalculatedValue(m1);
					break;
				case "m2":
					m2 = StringConverter.SetDoubleValue(fieldValue);
					m2 = CDSMaths.AdjustNotCalculatedValue(m2);
					break;
				case "m3":
					m3 = StringConverter.SetDoubleValue(fieldValue);
					m3 = CDSMaths.AdjustNotCalculatedValue(m3);
					break;
				case "m4":
					m4 = StringConverter.SetDoubleValue(fieldValue);
					m4 = CDSMaths.AdjustNotCalculatedValue(m4);
					break;
				case "col_cap":
					col_cap = StringConverter.SetDoubleValue(fieldValue);
					col_cap = CDSMaths.AdjustNotCalculatedValue(col_cap);
					break;
				case "col_eff_half":
					col_eff_half = StringConverter.SetDoubleValue(fieldValue);
					col_eff_half = CDSMaths.AdjustNotCalculatedValue(col_eff_half);
					break;
				case "col_eff_base":
					col_eff_base = StringConverter.SetDoubleValue(fieldValue);
					col_eff_base = CDSMaths.AdjustNotCalculatedValue(col_eff_base);
					break;
				case "tail_factor":
					tail_factor = StringConverter.SetDoubleValue(fieldValue);
					tail_factor = CDSMaths.AdjustNotCalculatedValue(tail_factor);
					break;
				case "asymm_ratio":
					asymm_ratio = StringConverter.SetDoubleValue(fieldValue);
					asymm_ratio = CDSMaths.AdjustNotCalculatedValue(asymm_ratio);
					break;
				case "res_ratio":
					res_ratio = StringConverter.SetDoubleValue(fieldValue);
					res_ratio = CDSMaths.AdjustNotCalculatedValue(res_ratio);
					break;
				case "id_mth_pk_x":
					id_mth_pk_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "scaled_pk_x":
					scaled_pk_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "quant_warn_hght":
					// Convert.ToInt32 throws FormatException on an empty or non-numeric value; the
					// cast accepts any integer, including one with no named QuantWarningValues
					// member.
					quant_warn_hght = (QuantWarningValues)Convert.ToInt32(fieldValue);
					break;
				case "amt_abs_hght":
					amt_abs_hght = StringConverter.SetDoubleValue(fieldValue);
					amt_abs_hght = CDSMaths.AdjustNotCalculatedValue(amt_abs_hght);
					break;
				case "amt_pc_hght":
					amt_pc_hght = StringConverter.SetDoubleValue(fieldValue);
					amt_pc_hght = CDSMaths.AdjustNotCalculatedValue(amt_pc_hght);
					break;
				case "amt_norm_hght":
					amt_norm_hght = StringConverter.SetDoubleValue(fieldValue);
					amt_norm_hght = CDSMaths.AdjustNotCalculatedValue(amt_norm_hght);
					break;
				case "amt_mod_hght":
					amt_mod_hght = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_hght = CDSMaths.AdjustNotCalculatedValue(amt_mod_hght);
					break;
				case "quant_warn_area":
					quant_warn_area = (QuantWarningValues)Convert.ToInt32(fieldValue);
					break;
				case "amt_abs_area":
					amt_abs_area = StringConverter.SetDoubleValue(fieldValue);
					amt_abs_area = CDSMaths.AdjustNotCalculatedValue(amt_abs_area);
					break;
				case "amt_pc_area":
					amt_pc_area = StringConverter.SetDoubleValue(fieldValue);
					amt_pc_area = CDSMaths.AdjustNotCalculatedValue(amt_pc_area);
					break;
				case "amt_norm_area":
					amt_norm_area = StringConverter.SetDoubleValue(fieldValue);
					amt_norm_area = CDSMaths.AdjustNotCalculatedValue(amt_norm_area);
					break;
				case "amt_mod_area":
					amt_mod_area = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_area = CDSMaths.AdjustNotCalculatedValue(amt_mod_area);
					break;
				case "reject_flag":
					reject_flag = StringConverter.SetIntValue(fieldValue);
					break;
				case "is_istd":
					is_istd = StringConverter.SetBoolValue(fieldValue);
					break;
				case "rel_ret_time":
					rel_ret_time = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "ret_value":
					ret_value = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "uncorr_area":
					uncorr_area = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "corrections":
					corrections = StringConverter.SetUIntValue(fieldValue);
					break;
				case "user_eq_warn":
					user_eq_warn = StringConverter.SetUIntValue(fieldValue);
					break;
				case "amt_mod_user3":
					amt_mod_user3 = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_user3 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user3);
					break;
				case "amt_mod_user4":
					amt_mod_user4 = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_user4 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user4);
					break;
				case "amt_mod_user5":
					amt_mod_user5 = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_user5 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user5);
					break;
				case "purity":
					purity = StringConverter.SetDoubleValue(fieldValue);
					purity = CDSMaths.AdjustNotCalculatedValue(purity);
					break;
				case "spectral_max":
					spectral_max = StringConverter.SetIntValue(fieldValue);
					break;
				case "pgf":
					pgf = StringConverter.SetDoubleValue(fieldValue);
					pgf = CDSMaths.AdjustNotCalculatedValue(pgf);
					break;
			}		
		}

		/// <summary>
		/// WriteValues()
		/// </summary>
		public bool WriteValues(StreamWriter strmWrite, bool writeHeader)
		{
			// Returns false once the header has been written, so a caller that passes the result
			// back as writeHeader gets the header only on the first row; if writing the header
			// throws, true comes back and the next call tries the header again.
			bool retVal = writeHeader;
			try
			{
				// Each line is built in full before WriteLine, so an exception while formatting a
				// field writes nothing for this row.
				string strVals;

				//if writeHeader=true then write header of column names to csv file first
				if (writeHeader)
				{
					//Write out the column headers first 
					strVals = "pk_no,";
					strVals += "gp_no,";
					strVals += "pk_name,";
					strVals += "pk_left_x,";
					strVals += "pk_left_y,";
					strVals += "base_left_y,";
					strVals += "pk_right_x,";
					strVals += "pk_right_y,";
					strVals += "base_right_y,";
					strVals += "raw_max_x,";
					strVals += "raw_max_y,";
					strVals += "raw_hght,";
					strVals += "features,";
					strVals += "stats_avail,";
					strVals += "stats_warn,";
					strVals += "fit_max_x,";
					strVals += "fit_hght,";
					strVals += "width_half,";
					strVals += "width_base,";
					strVals += "area,";
					strVals += "m1,";
					strVals += "m2,";
					strVals += "m3,";
					strVals += "m4,";
					strVals += "col_cap,";
					strVals += "col_eff_half,";
					strVals += "col_eff_base,";
					strVals += "tail_factor,";
					strVals += "asymm_ratio,";
					strVals += "res_ratio,";
					strVals += "id_mth_pk_x,";
					strVals += "scaled_pk_x,";
					strVals += "quant_warn_hght,";
					strVals += "amt_abs_hght,";
					strVals += "amt_pc_hght,";
					strVals += "amt_norm_hght,";
					strVals += "amt_mod_hght,";
					strVals += "quant_warn_area,";
					strVals += "amt_abs_area,";
					strVals += "amt_pc_area,";
					strVals += "amt_norm_area,";
					strVals += "amt_mod_area,";
					strVals += "reject_flag,";
					strVals += "is_istd,";
					strVals += "rel_ret_time,";
					strVals += "ret_value,";
					strVals += "uncorr_area,";
					strVals += "corrections,";
					strVals += "user_eq_warn,";
					strVals += "amt_mod_user3,";
					strVals += "amt_mod_user4,";
					strVals += "amt_mod_user5,";
					strVals += "purity,";
					strVals += "spectral_max,";
					strVals += "pgf,";

					strmWrite.WriteLine(strVals);	//write the line.

					retVal = false;
				}

				//Write out the data
				strVals = pk_no.ToString() + ",";
				strVals += gp_no.ToString() + ",";
				// The name is wrapped in double quotes so a comma inside it stays within one
				// field.
				strVals += "\"" + pk_name + "\",";
				strVals += pk_left_x.ToString() + ",";
				strVals += pk_left_y.ToString() + ",";
				strVals += base_left_y.ToString() + ",";
				strVals += pk_right_x.ToString() + ",";
				strVals += pk_right_y.ToString() + ",";
				strVals += base_right_y.ToString() + ",";
				strVals += raw_max_x.ToString() + ",";
				strVals += raw_max_y.ToString() + ",";
				strVals += raw_hght.ToString() + ",";
				strVals += features.ToString() + ",";
				strVals += stats_avail.ToString() + ",";
				strVals += stats_warn.ToString() + ",";
				strVals += fit_max_x.ToString() + ",";
				strVals += fit_hght.ToString() + ",";
				strVals += width_half.ToString() + ",";
				strVals += width_base.ToString() + ",";
				strVals += area.ToString() + ",";
				strVals += m1.ToString() + ",";
				strVals += m2.ToString() + ",";
				strVals += m3.ToString() + ",";
				strVals += m4.ToString() + ",";
				strVals += col_cap.ToString() + ",";
				strVals += col_eff_half.ToString() + ",";
				strVals += col_eff_base.ToString() + ",";
				strVals += tail_factor.ToString() + ",";
				strVals += asymm_ratio.ToString() + ",";
				strVals += res_ratio.ToString() + ",";
				strVals += id_mth_pk_x.ToString() + ",";
				strVals += scaled_pk_x.ToString() + ",";
				strVals += quant_warn_hght.ToString() + ",";
				strVals += amt_abs_hght.ToString() + ",";
				strVals += amt_pc_hght.ToString() + ",";
				strVals += amt_norm_hght.ToString() + ",";
				strVals += amt_mod_hght.ToString() + ",";
				strVals += quant_warn_area.ToString() + ",";
				strVals += amt_abs_area.ToString() + ",";
				strVals += amt_pc_area.ToString() + ",";
				strVals += amt_norm_area.ToString() + ",";
				strVals += amt_mod_area.ToString() + ",";
				strVals += reject_flag.ToString() + ",";
				strVals += is_istd.ToString() + ",";
				strVals += rel_ret_time.ToString() + ",";
				strVals += ret_value.ToString() + ",";
				strVals += uncorr_area.ToString() + ",";
				strVals += corrections.ToString() + ",";
				strVals += user_eq_warn.ToString() + ",";
				strVals += amt_mod_user3.ToString() + ",";
				strVals += amt_mod_user4.ToString() + ",";
				strVals += amt_mod_user5.ToString() + ",";
				strVals += purity.ToString() + ",";
				strVals += spectral_max.ToString() + ",";
				strVals += pgf.ToString() + ",";

				strmWrite.WriteLine(strVals);	//write the line.
			}
			catch (Exception ex)
			{
				// Any failure is written to the console and not rethrown; the caller sees only the
				// return value.
				Console.Write(ex);
			}
			return retVal;
		}

		/// <summary>
		/// AdjustPYSpecialValues()
		/// This method takes any special numeric values and makes them consistent with the CDS
		/// equivalents.  Used for PY files only since the PY table columns are floats and cannot
		/// hold the CDS special values
		/// </summary>
		public static double AdjustPYSpecialValues(double value)
		{
			// The two checks are independent, and each compares with CDSMaths.Equal rather than
			// ==; a value matching neither sentinel is returned unchanged.
			if (CDSMaths.Equal(CDSMaths.ATLAS_BLANK_VALUE, value))
				value = CDSMaths.BLANK_VALUE;

			if (CDSMaths.Equal(CDSMaths.ATLAS_NOT_CALCULATED, value))
				value = CDSMaths.NOT_CALCULATED;

			return value;
		}

	}

	/// <summary>
	/// AtlasPKTable object
	/// </summary>
	internal class ADR_PKTable : GenericTable
	{
		/// <summary>
		/// Returns the loaded rows in the order they were added; an empty table gives a zero-length
		/// array.
		/// </summary>
		public cfs_pk_data[] GetArray()
		{
			cfs_pk_data[] PTArray = new cfs_pk_data[Rows.Count];

			Rows.CopyTo(PTArray);

			return PTArray;
		}
		/// <summary>
		/// Starts as an empty PKData so current is not null before any row is selected.
		/// </summary>
		public PKData current = new PKData();

		//Make the row at CurrentRow the current record
		protected override void CallReadValues()
		{
			// The cast holds because CallPopulateArray only adds PKData objects to Rows; anything
			// else added to Rows would throw InvalidCastException here.
			current = (PKData)Rows[CurrentRow];
		}

		//Loop through the XMLNodes.  
 		//Create and populate a new PKRow.  Add to Rows.
		protected override void CallPopulateArray()
		{
			int pkNodeCount = RowNodes.Count;
		
			if (pkNodeCount > 0)
			{
				//Add new rows
				for(int i=0;i<pkNodeCount;i++)
				{
					// A new PKData for each node, so fields not present in that node keep their
					// defaults rather than values from the previous peak.
					PKData pkNew = new PKData();
					// Rows are appended in XML node order, which GetArray and CurrentRow indexing
					// follow.
					pkNew.ReadValues(RowNodes[i]);

					//Add our new row to the new pktable
					Rows.Add(pkNew);
				}	
			}
		}
	}

	/// <summary>
	/// PKTempTable object
	/// </summary>
    internal class PKTempTable : ADR_PKTable
    {
        public cfs_pk_data TRset = new cfs_pk_data();
    }
}
