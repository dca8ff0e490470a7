using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_calc_data table that takes Brimerel.LCQS GORs as inputs and
	/// produces XmlNode rows
	/// </summary>
	internal class ADR_CALCTable : GenericTable
	{
		/// <summary>
		/// Utility method for getting an array of cfs_calc_data
		/// </summary>
		/// <returns>cfs_calc_data[]</returns>
		public cfs_calc_data[] GetArray() 
		{
			// The array is sized from Rows.Count, so an empty table gives a zero-length array.
			// Rows holds only CALCData, added by CallPopulateArray.
			cfs_calc_data[] calcArray = new cfs_calc_data[Rows.Count];
			Rows.CopyTo(calcArray);
			return calcArray;
		}

		/// <summary>
		/// Extracts the values at current into a CALCData row
		/// </summary>
		protected override void CallReadValues()
		{
			// CurrentRow must be a valid index into Rows, and the cast needs that row to be
			// CALCData.
			this.current = (CALCData)this.Rows[this.CurrentRow];
		}

		/// <summary>
		/// Reads in the values and populates the array with new CALCData rows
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
					CALCData tempRow = new CALCData();
					tempRow.ReadValues(RowNodes[i]);
					Rows.Add(tempRow);
				}
			}
		}

		/// <summary>
		/// A buffer copy of the cfs_calc_data at current
		/// </summary>
		public CALCData current = new CALCData();
	}
}
