namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System;
    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;


    /// <summary>
    /// Loads DETFILE rows through GenericTable.Open and exposes the row chosen by the Move methods
    /// as current.
    /// </summary>
    internal class ADR_DETFILETable : GenericTable {
        /// <summary>
        /// Gets the array of the DETFILE values.
        /// </summary>
        /// <returns></returns>
        public cfs_detfile_data[] GetArray() {
            // Valid only after Open has created Rows. The array is new, but its elements are the
            // same record objects that current refers to.
            cfs_detfile_data[] detFileRowData = new cfs_detfile_data[Rows.Count];
            Rows.CopyTo(detFileRowData);
            return detFileRowData;
        }

        /// <summary>
        /// Stores the current record's values in public variables.
        /// </summary>
        protected override void CallReadValues() {
            // current points at the stored row, not a copy of it.
            current = (DETFILEData)Rows[CurrentRow];
        }

        /// <summary>
        /// Populates the array with data.
        /// </summary>
        protected override void CallPopulateArray() {
            int nTotalRows = RowNodes.Count;
            if (nTotalRows > 0) {
                // One record per row node, in document order, so a row index matches its node
                // position.
                for (int i = 0; i < nTotalRows; i++) {
                    DETFILEData detfileData = new DETFILEData();
                    detfileData.ReadValues(RowNodes[i]);
                    Rows.Add(detfileData);
                }
            }
        }

        /// <summary>
        /// Data structure created to store the current DETFILE row.
        /// </summary>
        public DETFILEData current = new DETFILEData();
    }

    internal class DETFILETempTable : ADR_DETFILETable {

        /// <summary>
        /// Data structure created to store DETFILE data.
        /// </summary>
        public cfs_detfile_data TRset = new cfs_detfile_data();
    }
}
