/*
 * Fills one calibration-component record from an XML rowset element. ReadValues walks the
 * element's children, takes each child's first attribute as the field name and its inner text as
 * the value, and passes the pair to WriteValueToRow. WriteValueToRow matches the lower-cased name
 * against the known columns and converts the text to the field's type. Names not listed are
 * ignored, and a repeated name overwrites the earlier value. Two columns go beyond plain
 * conversion: purity below 0.01 becomes 100, and comp_type is overridden for unidentified peaks
 * using pk_name, so the order of the child nodes matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_calc_data with a ReadValues() method to populate its fields from an XmlNode
	/// </summary>
	[Serializable]
	internal class CALCData : cfs_calc_data
	{
		/// <summary>
		/// Populates the cfs_calc_data record from an Xml node
		/// </summary>
		/// <param name="calcRset">CALC Rowset</param>
		public void ReadValues(XmlNode calcRset)
		{
			// iterate through values
			XmlNodeList calcRowValueNodes = calcRset.ChildNodes;
			// Each child node is one column and must carry its field name as its first attribute,
			// since Attributes[0] is read without a check.
			IEnumerator ie = calcRowValueNodes.GetEnumerator();
			ie.Reset();

			while (ie.MoveNext())
			{
				string fieldValue = (ie.Current as XmlNode).InnerText;
				string fieldName = (ie.Current as XmlNode).Attributes[0].Value;
				WriteValueToRow(fieldName, fieldValue);
			}
		}

		/// <summary>
		/// Populates the cfs_calc_data field belonging to fieldName with fieldValue
		/// </summary>
		/// <param name="fieldName">Brimerel.LCQS data field name</param>
		/// <param name="fieldValue">Brimerel.LCQS data field value</param>
		private void WriteValueToRow(string fieldName, string fieldValue)
		{
			// ToLower makes the match case-insensitive, so "PK_Name" and "pk_name" fill the same
			// field.
			switch (fieldName.ToLower())
			{
				case "pk_name":
					pk_name = fieldValue;
					break;
				case "rf_mode":
					// Enum columns go through Convert.ToInt32, which throws on empty or
					// non-numeric text, and the cast does not check that the number is a defined
					// member of the enum.
					rf_mode = (ResponseFactorMode)Convert.ToInt32(fieldValue);
					break;
				case "cal_man":
					cal_man = StringConverter.SetBoolValue(fieldValue);
					break;
				case "relat_factor":
					relat_factor = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "rf":
					rf = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "is_istd":
					is_istd = StringConverter.SetBoolValue(fieldValue);
					break;
				case "istd_pk_name":
					istd_pk_name = fieldValue;
					break;
				case "dil_pk":
					dil_pk = StringConverter.SetBoolValue(fieldValue);
					break;
				case "use_def":
					use_def = StringConverter.SetBoolValue(fieldValue);
					break;
				case "curve_type":
					curve_type = (CurveFitType)Convert.ToInt32(fieldValue);
					break;
				case "force_thro_origin":
					force_thro_origin = StringConverter.SetBoolValue(fieldValue);
					break;
				case "x_trans":
					x_trans = (TransformationType)Convert.ToInt32(fieldValue);
					break;
				case "y_trans":
					y_trans = (TransformationType)Convert.ToInt32(fieldValue);
					break;
				case "weighting":
					weighting = (WeightFormula)Convert.ToInt32(fieldValue);
					break;
				case "extrap_hi_type":
					extrap_hi_type = (Extrapolation)Convert.ToInt32(fieldValue);
					break;
				case "extrap_hi_pc":
					extrap_hi_pc = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "extrap_lo_type":
					extrap_lo_type = (Extrapolation)Convert.ToInt32(fieldValue);
					break;
				case "extrap_lo_pc":
					extrap_lo_pc = StringConverter.SetDoubleValue(fieldValue);
					break;
                case "cup1":
                    cup1 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "cup2":
                    cup2 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "comp_gp_id":
					comp_gp_id = fieldValue;
					break;
				case "comp_id":
					comp_id = fieldValue;
					break;
				case "gp_name":
					gp_name = fieldValue;
					break;
				case "purity":
					// Any parsed value under 0.01, including zero or a negative number, becomes
					// 100: "0" gives 100, while "50" stays 50.
					purity = StringConverter.SetDoubleValue(fieldValue);
					// Atlas does not save purity if it's 100, so that
					// we have to set purity to 100 in this case.
					if (purity < 0.01)
						purity = 100;
					break;
				case "cup3":
					cup3 = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "cup4":
					cup4 = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "cup5":
					cup5 = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "rf_hght":
					rf_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "named_pk_id":
					named_pk_id = fieldValue;
					break;
                case "comp_type":
					// The unidentified check reads pk_name as it stands when this column arrives,
					// so it only works if the pk_name node comes before comp_type; a matching name
					// replaces whatever type number was read.
					comp_type = (ComponentType) Convert.ToInt32(fieldValue);

					// "_?Unident" = unidentified peak name (<REMARK>)
					if (pk_name.CompareTo("_?Unident") == 0)
						comp_type = ComponentType.UnidentifiedPeak;
					break;
                case "cut1":
                    // The cut columns are stored as raw text with no conversion.
                    cut1 = fieldValue;
                    break;
                case "cut2":
                    cut2 = fieldValue;
                    break;
                case "cut3":
                    cut3 = fieldValue;
                    break;
				case "res_pk_type":
					res_pk_type = StringConverter.SetIntValue(fieldValue);
					break;
                case "res_pk_name":
					res_pk_name = fieldValue;
					break;
			}
		}
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public CALCData()
		{
		}
		#endregion
	}
}
