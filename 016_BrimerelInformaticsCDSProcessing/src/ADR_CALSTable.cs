using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_cals_data table that takes Brimerel.LCQS GORs as inputs and
	/// produces XmlNode rows
	/// </summary>
	internal class ADR_CALSTable : GenericTable
	{
		/// <summary>
		/// Utility method for getting an array of cfs_cals_data
		/// </summary>
		/// <returns>cfs_cals_data[]</returns>
		public cfs_cals_data[] GetArray() 
		{
			// The array is sized from Rows.Count, so an empty table gives a zero-length array.
			// Rows holds only CALSData rows.
			cfs_cals_data[] calsArray = new cfs_cals_data[Rows.Count];
			Rows.CopyTo(calsArray);
			return calsArray;
		}

		/// <summary>
		/// Extracts the values at current into a CALSData row
		/// </summary>
		protected override void CallReadValues()
		{
			// CurrentRow must be a valid index into Rows, and the cast needs that row to be
			// CALSData.
			this.current = (CALSData)this.Rows[this.CurrentRow];
		}

		/// <summary>
		/// Reads in the values and populates the array with new CALSData rows
		/// </summary>
		protected override void CallPopulateArray()
		{
			// Adds one record per row node, in node order, without clearing Rows first.
			int numRows = RowNodes.Count;

			if (numRows > 0)
			{
				for (int i = 0; i < numRows; i++)
				{
					CALSData tempRow = new CALSData();
					tempRow.ReadValues(RowNodes[i]);
					Rows.Add(tempRow);
				}
			}
		}

		/// <summary>
		/// A buffer copy of the cfs_cals_data at current
		/// </summary>
		public CALSData current = new CALSData();
	}
}
