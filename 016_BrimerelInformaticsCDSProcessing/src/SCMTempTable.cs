#region Module Description
// This module contains code to extend the arcXML Method Template Reader so the sample confirmation XML is parseable
// by the CDS.
#endregion // Module Description

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;


namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// Reads rows exactly as ADR_SCMTable does and adds a separate record, TRset, which the
	/// inherited reading code never touches.
	/// </summary>
	internal class SCMTempTable : ADR_SCMTable
	{
		/// <summary>
		/// Gets or sets the Results Set Data for this table.
		/// </summary>
		public cfs_scm_data TRset = new cfs_scm_data();
	}
}//namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
