namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System;
    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

    /// <summary>
    /// Contains methods to access GIDMData values.
    /// </summary>
    internal class ADR_GIDMTable : GenericTable {
        /// <summary>
        /// Gets the array of the GIDM values.
        /// </summary>
        /// <returns></returns>
        public cfs_gidm_data[] GetArray() {
            // Valid only after Open has created Rows. The array is new, but its elements are the
            // same record objects that current refers to.
            cfs_gidm_data[] gidmRowData = new cfs_gidm_data[Rows.Count];
            Rows.CopyTo(gidmRowData);
            return gidmRowData;
        }

        /// <summary>
        /// Stores the current record's values in public variables.
        /// </summary>
        protected override void CallReadValues() {
            // current points at the stored row, not a copy of it.
            current = (GIDMData)Rows[CurrentRow];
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
                    GIDMData gidmData = new GIDMData();
                    gidmData.ReadValues(RowNodes[i]);
                    Rows.Add(gidmData);
                }
            }
        }

        /// <summary>
        /// Data structure created to store the current GIDM row.
        /// </summary>
        public GIDMData current = new GIDMData();
    }
}
