#region Module Description
// This Module contains code to support parsing the XML files for Integrated Peaks.
#endregion // Module Description

using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using System;
using System.Collections.Generic;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Summary description for ADR_PKTTable.
	/// </summary>
	internal class ADR_PKTTable : GenericTable
	{
		/// <summary>
		/// Get the Array of Managed Peak Data.
		/// </summary>
		/// <returns>the Managed Peak Array.</returns>
		public cfs_pkt_data[] GetArray()
		{
			// Every row is a PKTData added by CallPopulateArray, so each fits a cfs_pkt_data slot;
			// with no rows the result is an empty array.
			cfs_pkt_data[] RArr = new cfs_pkt_data[this.Rows.Count];
			this.Rows.CopyTo(RArr);
			return RArr;
		}// public cfs_pkt_data[] GetArray()

		/// <summary>
		/// Read the managed Peak Data.
		/// </summary>
		protected override void CallReadValues() 
		{ 
			// The cast holds because CallPopulateArray only ever adds PKTData rows.
			this.current = (PKTData)this.Rows[CurrentRow]; 
		} // protected override void CallReadValues() 

		/// <summary>
		/// Populate the Managed Peak Table Array.
		/// </summary>
		protected override void CallPopulateArray() 
		{
			int nodeCount = RowNodes.Count;
			if (nodeCount > 0) 
			{
				for(int i = 0 ; i < nodeCount ; i++) 
				{
					// A new object per node keeps rows from sharing field values.
					PKTData row = new PKTData(); 
					row.ReadValues(RowNodes[i]);
					this.Rows.Add( row );
				}
			}
		} // protected override void CallPopulateArray() 

		/// <summary>
		/// The currently read Managed Peak Data.
		/// </summary>
		public PKTData current = new PKTData();
	}//internal class ADR_PKTTable : GenericTable
}//namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
