/*
 * Table for GIDG rows. Each row node becomes a GIDGData filled by its ReadValues and stored in the
 * inherited Rows. current follows CurrentRow, and GetArray returns every row typed as
 * cfs_gidg_data, the base class of GIDGData.
 */
using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.AtlasDataReaders;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Core.DataSetMgr
{
    /// <summary>
    /// The table class for the GIDG table in the XML
    /// </summary>
    internal class ADR_GIDGTable : GenericTable
    {
        public cfs_gidg_data[] GetArray()
        {
            cfs_gidg_data[] result = new cfs_gidg_data[this.Rows.Count];
            this.Rows.CopyTo(result);
            return result;
        }

        protected override void CallReadValues()
        {
            current = (GIDGData)Rows[CurrentRow];
        }

        protected override void CallPopulateArray()
        {
            // Rows is not cleared here; each call appends one GIDGData per row node in document
            // order, and no row nodes means nothing is added.
            int rowNodeCount = RowNodes.Count;
            if (rowNodeCount > 0)
            {
                XmlNode rowNode;
                GIDGData gData;
                for (int i = 0; i < rowNodeCount; i++)
                {
                    rowNode = RowNodes[i];
                    gData = new GIDGData();
                    gData.ReadValues(rowNode);
                    Rows.Add(gData);
                }
            }
        }
        public GIDGData current = new GIDGData();
    }//end GIDGTable

}
