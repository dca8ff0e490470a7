#region Module Description
// This module contains code to extend the arcXML Method Template Reader so the sample confirmation XML is parseable
// by the CDS.
#endregion // Module Description

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using System;
using System.Collections.Generic;


namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Table of sample-confirmation rows, one SCMData per row node, exposed as cfs_scm_data through
	/// GetArray.
	/// </summary>
	internal class ADR_SCMTable : GenericTable
	{
		/// <summary>
		/// Gets the Array of Sample Confirmations.
		/// </summary>
		/// <returns></returns>
		public cfs_scm_data[] GetArray()
		{
			// Rows are all SCMData, so each fits a cfs_scm_data slot; an empty table gives an
			// empty array.
			cfs_scm_data[] RArr = new cfs_scm_data[this.Rows.Count];
			this.Rows.CopyTo(RArr);
			return RArr;
		}// public cfs_scm_data[] GetArray()

		/// <summary>
		/// Read the current Sample Confirmation data.
		/// </summary>
		protected override void CallReadValues() 
		{ 
			// The cast holds because CallPopulateArray only adds SCMData rows.
			this.current = (SCMData)this.Rows[CurrentRow]; 
		} // protected override void CallReadValues() 

		/// <summary>
		/// Populate the array of Sample Confirmations.
		/// </summary>
		protected override void CallPopulateArray() 
		{
			int nodeCount = RowNodes.Count;
			if (nodeCount > 0) 
			{
				for(int i = 0 ; i < nodeCount ; i++) 
				{
					SCMData row = new SCMData(); 
					row.ReadValues(RowNodes[i]);
					this.Rows.Add( row );
				}
			}
		} // protected override void CallPopulateArray() 

		/// <summary>
		/// The currently read Sample Confirmation data.
		/// </summary>
		public SCMData current = new SCMData();

	}//internal class ADR_SCMTable : GenericTable
}//namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
