using System;
using System.Collections;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_cals_data with a ReadValues() method to populate its fields from an XmlNode
	/// </summary>
	[Serializable]
	internal class CALSData : cfs_cals_data
	{
		/// <summary>
		/// Populates the cfs_cals_data record from an Xml node
		/// </summary>
		/// <param name="calsRset">CALS Rowset</param>
		public void ReadValues(XmlNode calsRset)
		{
			// iterate through values
			XmlNodeList calcRowValueNodes = calsRset.ChildNodes;
			// Each child must be an element whose first attribute names the field and whose inner
			// text holds the value.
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
		/// Populates the cfs_cals_data field belonging to fieldName with fieldValue
		/// </summary>
		/// <param name="fieldName">Brimerel.LCQS data field name</param>
		/// <param name="fieldValue">Brimerel.LCQS data field value</param>
		private void WriteValueToRow(string fieldName, string fieldValue)
		{
			// Case-insensitive match on four names. Anything else in the row is ignored.
			switch (fieldName.ToLower())
			{
				case "pk_name":
					pk_name = fieldValue;
					break;
				case "conc":
					conc = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "std_id":
					std_id = fieldValue;
					break;
				case "comp_type":
					// Unlike CALCData, the component type is kept as stored, with no override for
					// the unidentified peak name. Empty text throws FormatException.
					comp_type = (ComponentType)Convert.ToInt32(fieldValue);
					break;
			}
		}
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public CALSData()
		{
		}
		#endregion
	}
}
