using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_calv_data table that takes Brimerel.LCQS GORs as inputs and
	/// produces XmlNode rows
	/// </summary>
	internal class ADR_CALVTable : GenericTable
	{
		/// <summary>
		/// Utility method for getting an array of cfs_calv_data
		/// </summary>
		/// <returns>cfs_calv_data[]</returns>
		public cfs_calv_data[] GetArray() 
		{
			// The array is sized from Rows.Count, so an empty table gives a zero-length array.
			// Rows holds only CALVData, added by CallPopulateArray.
			cfs_calv_data[] calvArray = new cfs_calv_data[Rows.Count];
			Rows.CopyTo(calvArray);
			return calvArray;
		}

		/// <summary>
		/// Extracts the values at current into a CALVData row
		/// </summary>
		protected override void CallReadValues()
		{
			// CurrentRow must be a valid index into Rows, and the cast needs that row to be
			// CALVData.
			this.current = (CALVData)this.Rows[this.CurrentRow];
		}

		/// <summary>
		/// Reads in the values and populates the array with new CALVData rows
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
					CALVData tempRow = new CALVData();
					tempRow.ReadValues(RowNodes[i]);
					Rows.Add(tempRow);
				}
			}
		}

		/// <summary>
		/// A buffer copy of the cfs_calv_data at current
		/// </summary>
		public CALVData current = new CALVData();
	}
}
