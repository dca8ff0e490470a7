#region Module Description
// This Module contains code to support parsing the XML files for PPA3 Snapshot data.
#endregion // Module Description

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using System;
using System.Collections.Generic;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Summary description for ADR_PPA3Table.
	/// </summary>
	internal class ADR_PPA3Table : GenericTable
	{
		/// <summary>
		/// Write-only. It is copied into each row as the row is created, so set it before the table
		/// is populated; later changes do not reach rows already read.
		/// </summary>
		public bool isSnapshot { set{ _isSnapshot = value; } }
		private bool _isSnapshot = true;
		/// <summary>
		/// Get the Array of Manual Edit Data.
		/// </summary>
		/// <returns>the Manual Edit Array.</returns>
		public cfs_ppa3_data[] GetArray()
		{
			cfs_ppa3_data[] RArr = new cfs_ppa3_data[this.Rows.Count];
			this.Rows.CopyTo(RArr);
			return RArr;
		}// public cfs_ppa3_data[] GetArray()

		/// <summary>
		/// Read the Manual Edit Data.
		/// </summary>
		protected override void CallReadValues() 
		{ 
			this.current = (PPA3Data)this.Rows[CurrentRow]; 
		} // protected override void CallReadValues() 

		/// <summary>
		/// Populate the Manual Edit Table Array.
		/// </summary>
		protected override void CallPopulateArray() 
		{
			int nodeCount = RowNodes.Count;
			if (nodeCount > 0) 
			{
				for(int i = 0 ; i < nodeCount ; i++) 
				{
					PPA3Data row = new PPA3Data(); 
					// Must be set before ReadValues, because the status and data_source cases
					// consult it while the fields are read.
					row.isSnapshot = _isSnapshot;
					row.ReadValues(RowNodes[i]);
					this.Rows.Add( row );
				}
			}
		} // protected override void CallPopulateArray() 

		/// <summary>
		/// The currently read Manual Edit Data.
		/// </summary>
		public PPA3Data current = new PPA3Data();
	}//internal class ADR_PPA3Table : GenericTable
}//namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
