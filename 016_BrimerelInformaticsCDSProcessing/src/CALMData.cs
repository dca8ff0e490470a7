/*
 * Fills one calibration-method record from an XML rowset element, in the same way as the other
 * readers. ReadValues passes each child's first-attribute name and inner text to WriteValueToRow,
 * which matches the lower-cased name and converts the text. Unknown names are skipped, and a
 * repeated name keeps its last value. The uncalibrated response type is normalised through
 * cfs_calc_data, and the constant response columns fall back to 1.0 when their text is empty.
 */
using System;
using System.Collections;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_calm_data with a ReadValues() method to populate its fields from an XmlNode
	/// </summary>
	[Serializable]
	internal class CALMData : cfs_calm_data
	{
		/// <summary>
		/// Populates the cfs_calm_data record from an Xml node
		/// </summary>
		/// <param name="calmRset">CALM Rowset</param>
		public void ReadValues(XmlNode calmRset)
		{
			// iterate through values
			XmlNodeList calcRowValueNodes = calmRset.ChildNodes;
			IEnumerator ie = calcRowValueNodes.GetEnumerator();
			// Reset positions the enumerator before the first child, so the first MoveNext lands
			// on it.
			ie.Reset();
			
			while (ie.MoveNext())
			{
				string fieldValue = (ie.Current as XmlNode).InnerText;
				string fieldName = (ie.Current as XmlNode).Attributes[0].Value;
				WriteValueToRow(fieldName, fieldValue);
			}
		}

		/// <summary>
		/// Populates the cfs_calm_data field belonging to fieldName with fieldValue
		/// </summary>
		/// <param name="fieldName">Brimerel.LCQS data field name</param>
		/// <param name="fieldValue">Brimerel.LCQS data field value</param>
		private void WriteValueToRow(string fieldName, string fieldValue)
		{
			switch (fieldName.ToLower())
			{
				case "cal_type":
					cal_type = (CalibrationTypeEnum)Convert.ToInt32(fieldValue);
					break;
				case "cal_base":
					cal_base = (CalibrationBaseEnum)Convert.ToInt32(fieldValue);
					break;
				case "uncal_pk_rsp_type":
					uncal_pk_rsp_type = (ResponseFactorMode)Convert.ToInt32(fieldValue);
					// The raw number is cast first and then passed to
					// cfs_calc_data.ConvertUnidentifiedRFModeToRFMode, whose result replaces it,
					// so this field holds the converted mode rather than the value read.
					uncal_pk_rsp_type = cfs_calc_data.ConvertUnidentifiedRFModeToRFMode(uncal_pk_rsp_type);
					break;
				case "const_rsp_area":
					// The 1.0 default is set before the length test, so an empty element gives 1.0
					// while "2.5" is parsed; const_rsp_hght follows the same rule.
					const_rsp_area = 1.0;
					if (fieldValue.Length > 0)
						const_rsp_area = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "const_rsp_hght":
					const_rsp_hght = 1.0;
					if (fieldValue.Length > 0)
						const_rsp_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "amts_calc":
					// Convert.ToInt32 throws on empty or non-numeric text, so each enum column
					// here needs a number, and the cast accepts numbers outside the enum's
					// members.
					amts_calc = (CalculatedAmounts)Convert.ToInt32(fieldValue);
					break;
				case "user_eq_area":
					user_eq_area = fieldValue;
					break;
				case "user_eq_hght":
					user_eq_hght = fieldValue;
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
				case "mod_date":
					// mod_date is kept as an integer through SetIntValue, not as a date type.
					mod_date = StringConverter.SetIntValue(fieldValue);
					break;
				case "named_pk":
					named_pk = fieldValue;
					break;
				case "rv_curve_type":
					rv_curve_type = (CurveFitType)Convert.ToInt32(fieldValue);
					break;
				case "rv_force_zero":
					rv_force_zero = StringConverter.SetBoolValue(fieldValue);
					break;
				case "user_eq_3":
					// The user equation columns are copied as raw text.
					user_eq_3 = fieldValue;
					break;
				case "user_eq_4":
					user_eq_4 = fieldValue;
					break;
				case "user_eq_5":
					user_eq_5 = fieldValue;
					break;
			}
		}
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public CALMData()
		{
		}
		#endregion
	}
}
