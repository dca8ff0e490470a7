using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// cfs_calm_data table that takes Brimerel.LCQS GORs as inputs and
	/// produces XmlNode rows
	/// </summary>
	internal class ADR_CALMTable : GenericTable
	{
		/// <summary>
		/// Utility method for getting an array of cfs_calmdata
		/// </summary>
		/// <returns>cfs_calm_data[]</returns>
		public cfs_calm_data[] GetArray() 
		{
			// The array is sized from Rows.Count, so an empty table gives a zero-length array.
			// Rows holds only CALMData, added by CallPopulateArray.
			cfs_calm_data[] calmArray = new cfs_calm_data[Rows.Count];
			Rows.CopyTo(calmArray);
			return calmArray;
		}

		/// <summary>
		/// Extracts the values at current into a CALMData row
		/// </summary>
		protected override void CallReadValues()
		{
			// CurrentRow must be a valid index into Rows, and the cast needs that row to be
			// CALMData.
			this.current = (CALMData)this.Rows[this.CurrentRow];
		}

		/// <summary>
		/// Reads in the values and populates the array with new CALMData rows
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
					CALMData tempRow = new CALMData();
					tempRow.ReadValues(RowNodes[i]);
					Rows.Add(tempRow);
				}
			}
		}

		/// <summary>
		/// A buffer copy of the cfs_calm_data at current
		/// </summary>
		public CALMData current = new CALMData();
	}
}
