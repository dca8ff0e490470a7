/*
 * Fills one calibration-value record from an XML rowset element. ReadValues hands each child's
 * first-attribute name and inner text to WriteValueToRow, which matches the lower-cased name and
 * converts the text into a number, flag or string. Several source names differ from the fields
 * they fill, and names not listed are ignored.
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
	/// cfs_calv_data with a ReadValues() method to populate its fields from an XmlNode
	/// </summary>
	[Serializable]
	internal class CALVData : cfs_calv_data
	{
		/// <summary>
		/// Populates the cfs_calv_data record from an Xml node
		/// </summary>
		/// <param name="calvRset">CALV Rowset</param>
		public void ReadValues(XmlNode calvRset)
		{
			// iterate through values
			XmlNodeList calcRowValueNodes = calvRset.ChildNodes;
			IEnumerator ie = calcRowValueNodes.GetEnumerator();
			ie.Reset();

			// Children are processed in document order, so if a name repeats, the later value
			// wins.
			while (ie.MoveNext())
			{
				string fieldValue = (ie.Current as XmlNode).InnerText;
				string fieldName = (ie.Current as XmlNode).Attributes[0].Value;
				WriteValueToRow(fieldName, fieldValue);
			}
		}

		/// <summary>
		/// Populates the cfs_calv_data field belonging to fieldName with fieldValue
		/// </summary>
		/// <param name="fieldName">Brimerel.LCQS data field name</param>
		/// <param name="fieldValue">Brimerel.LCQS data field value</param>
		private void WriteValueToRow(string fieldName, string fieldValue)
		{
			switch (fieldName.ToLower())
			{
				case "sam_no":
					// Source column names map onto differently named fields: sam_no to
					// sample_number, sam_inj_no to injection_number, channel_no to channel_number
					// and inj_di to atlas_data_id. A search by one name will not find the other.
					sample_number = StringConverter.SetIntValue(fieldValue);
					break;
				case "sam_inj_no":
					injection_number = StringConverter.SetIntValue(fieldValue);
					break;
				case "pk_name":
					pk_name = fieldValue;
					break;
				case "std_amt":
					// Standard amount, area and height are parsed as doubles. The istd ratio
					// columns below have separate area, height and display variants, each filled
					// from its own column.
					std_amt = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "std_area":
					std_area = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "std_hght":
					std_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "channel_no":
					channel_number = StringConverter.SetIntValue(fieldValue);
					break;
				case "std_id":
					std_id = fieldValue;
					break;
				case "istd_ratio_area":
					istd_ratio_area = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "istd_ratio_hght":
					istd_ratio_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "istd_ratio_area_disp":
					istd_ratio_area_disp = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "istd_ratio_hght_disp":
					istd_ratio_hght_disp = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "ratio_type":
					// ratio_type is the only enum column here: Convert.ToInt32 throws on empty or
					// non-numeric text, and the cast accepts any number.
					ratio_type = (InternalStandardRatioType)Convert.ToInt32(fieldValue);
					break;
				case "inj_stat":
					// inj_stat is read as an unsigned integer through SetUIntValue.
					inj_stat = StringConverter.SetUIntValue(fieldValue);
					break;
				case "rf_area":
					rf_area = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "rf_hght":
					rf_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "rrf_area":
					rrf_area = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "rrf_hght":
					rrf_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "inj_di":
					// inj_di is kept as text, with no conversion.
					atlas_data_id = fieldValue;
					break;
				case "std_conc":
					std_conc = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "std_volume":
					std_volume = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "std_purity":
					std_purity = StringConverter.SetDoubleValue(fieldValue);
					break;
			}
		}
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public CALVData()
		{
		}
		#endregion
	}
}
