/*
 * Table for ANA rows. CallPopulateArray builds one ANAData per row node and stores it in the
 * inherited Rows. CallReadValues exposes the row at CurrentRow through current, and GetArray
 * returns all rows typed as cfs_ana_data.
 */
using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.AtlasDataReaders;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// The table class for the ANA table in the XML
    /// </summary>
    internal class ADR_ANATable : GenericTable
    {
        /// <summary>
        /// The copy works because each stored row is an ANAData, which derives from cfs_ana_data;
        /// an empty table yields an empty array.
        /// </summary>
        public cfs_ana_data[] GetArray()
        {
            cfs_ana_data[] result = new cfs_ana_data[this.Rows.Count];
            this.Rows.CopyTo(result);
            return result;
        }

        protected override void CallReadValues()
        {
            current = (ANAData)Rows[CurrentRow];
        }

        protected override void CallPopulateArray()
        {
            int rowNodeCount = RowNodes.Count;
            if (rowNodeCount > 0)
            {
                XmlNode rowNode;
                ANAData anaData;
                for (int i = 0; i < rowNodeCount; i++)
                {
                    rowNode = RowNodes[i];
                    anaData = new ANAData();
                    anaData.ReadValues(rowNode);
                    Rows.Add(anaData);
                }
            }
        }
        public ANAData current = new ANAData();
    }//end ADR_ANATable





    #region ANATempTable
    /// <summary>
    /// Adds only a TRset field, holding an empty cfs_ana_data, to the ANA table behaviour.
    /// </summary>
    internal class ANATempTable : ADR_ANATable
    {
        new public cfs_ana_data TRset = new cfs_ana_data();
    }
    #endregion ANATempTable
}//end namespace
