using System;
using System.Collections;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_cps_data with a ReadValues() method to populate its fields from an XmlNode
	/// </summary>
	[Serializable]
	internal class CPSData : cfs_cps_data
	{
		/// <summary>
		/// Populates the cfs_cps_data record from an Xml node
		/// </summary>
		/// <param name="calvRset">CPS Rowset</param>
		public void ReadValues(XmlNode calvRset)
		{
			// iterate through values
			XmlNodeList calcRowValueNodes = calvRset.ChildNodes;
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
		/// Populates the cfs_cps_data field belonging to fieldName with fieldValue
		/// </summary>
		/// <param name="fieldName">Brimerel.LCQS data field name</param>
		/// <param name="fieldValue">Brimerel.LCQS data field value</param>
		private void WriteValueToRow(string fieldName, string fieldValue)
		{
			// Case-insensitive match on four names. Any other field in the row is ignored, and
			// unmatched cfs_cps_data fields keep their prior values.
			switch (fieldName.ToLower())
			{
				case "sam_no":
					sam_no = StringConverter.SetIntValue(fieldValue);
					break;
				case "sam_inj_no":
					sam_inj_no = StringConverter.SetIntValue(fieldValue);
					break;
				case "channel_no":
					channel_no = StringConverter.SetIntValue(fieldValue);
					break;
				case "user_mod":
					user_mod = StringConverter.SetBoolValue(fieldValue);
					break;
			}
		}
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public CPSData()
		{
		}
		#endregion
	}
}
