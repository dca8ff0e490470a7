#region Module Description
// This Module contains code to support parsing the XML files for Peak Processing parameters.
#endregion // Module Description

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using System;
using System.Collections.Generic;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Summary description for ADR_PPATable.
	/// </summary>
	internal class ADR_PPATable : GenericTable
	{
		/// <summary>
		/// Get the Array of Peak Processing Data.
		/// </summary>
		/// <returns>the Peak Processing Array.</returns>
		public cfs_ppa_data[] GetArray()
		{
			cfs_ppa_data[] RArr = new cfs_ppa_data[this.Rows.Count];
			this.Rows.CopyTo(RArr);
			return RArr;
		}// public cfs_ppa_data[] GetArray()

		/// <summary>
		/// Read the Peak Processing Data.
		/// </summary>
		protected override void CallReadValues() 
		{ 
			// The cast holds because CallPopulateArray only adds PPAData rows.
			this.current = (PPAData)this.Rows[CurrentRow]; 
		} // protected override void CallReadValues() 

		/// <summary>
		/// Populate the Peak Processing Table Array.
		/// </summary>
		protected override void CallPopulateArray() 
		{
			int nodeCount = RowNodes.Count;
			if (nodeCount > 0) 
			{
				for(int i = 0 ; i < nodeCount ; i++) 
				{
					// Fields absent from a row node keep the defaults of a new PPAData.
					PPAData row = new PPAData(); 
					row.ReadValues(RowNodes[i]);
					this.Rows.Add( row );
				}
			}
		} // protected override void CallPopulateArray() 


		/// <summary>
		/// Generate the System Suitability data from the first row of the table.
		/// </summary>
		/// <returns>the System Suitability data.</returns>
		public cfs_ss_data GenerateSSData()
		{
			// Only the first row feeds the suitability data; current must refer to that row before
			// its fields are read below.
			MoveFirst();

			// Arguments are positional, so their order must follow the cfs_ss_data constructor;
			// body_id fills two positions, the eleventh and the last.
			cfs_ss_data ssData = new cfs_ss_data(
				current.stats_to_calc,
				current.max_fit_lo,
				current.width_fit_lo,
				current.width_fit_hi,
				current.tail_factor_lo,
				current.tail_factor_hi,
				current.moment_hi,
				current.tail_factor_pos,
				current.asymm_ratio_pos,
				current.void_vol_time,
				current.body_id,
				current.vv_time_type,
				current.res_ratio_const,
				current.col_eff_const,
				current.width_type,
				current.col_length,
				current.default_tick,
				current.res_pk_type,
				true,
				current.body_id);
			return ssData;
		}


		/// <summary>
		/// The currently read Peak Processing Data.
		/// </summary>
		public PPAData current = new PPAData();

	}//internal class ADR_PPATable : GenericTable
}//namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
