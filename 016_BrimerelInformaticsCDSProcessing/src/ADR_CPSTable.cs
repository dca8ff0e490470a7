using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_cps_data table that takes Brimerel.LCQS GORs as inputs and
	/// produces XmlNode rows
	/// </summary>
	internal class ADR_CPSTable : GenericTable
	{
		/// <summary>
		/// Utility method for getting an array of cfs_cpsdata
		/// </summary>
		/// <returns>cfs_cps_data[]</returns>
		public cfs_cps_data[] GetArray()
		{
			// The array is sized from Rows.Count, so an empty table gives a zero-length array.
			// Rows holds only CPSData, added by CallPopulateArray.
			cfs_cps_data[] cpsArray = new cfs_cps_data[Rows.Count];
			Rows.CopyTo(cpsArray);
			return cpsArray;
		}

		/// <summary>
		/// Extracts the values at current into a CPSData row
		/// </summary>
		protected override void CallReadValues()
		{
			// CurrentRow must be a valid index into Rows, and the cast needs that row to be
			// CPSData.
			this.current = (CPSData)this.Rows[this.CurrentRow];
		}

		/// <summary>
		/// Reads in the values and populates the array with new CPSData rows
		/// </summary>
		protected override void CallPopulateArray()
		{
			// Adds one record per row node, in node order. Rows already present are not cleared
			// here.
			int numRows = RowNodes.Count;

			if (numRows > 0)
			{
				for (int i = 0; i < numRows; i++)
				{
					CPSData tempRow = new CPSData();
					tempRow.ReadValues(RowNodes[i]);
					Rows.Add(tempRow);
				}
			}
		}

		/// <summary>
		/// A buffer copy of the cfs_cps_data at current
		/// </summary>
		public CPSData current = new CPSData();
	}
}
