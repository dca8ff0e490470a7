namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System;
    using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

    /// <summary>
    /// Injection status rows for the sample, injection and channel passed to Open.
    /// </summary>
    internal class ADR_INJSTTable : GenericTable {
        /// <summary>
        /// Gets the array of the INJST values.
        /// </summary>
        /// <returns></returns>
        public cfs_injst_data[] GetArray() {
            // Valid only after Open has created Rows. The array is new, but its elements are the
            // same record objects that current refers to.
            cfs_injst_data[] injstRowData = new cfs_injst_data[Rows.Count];
            Rows.CopyTo(injstRowData);
            return injstRowData;
        }

        /// <summary>
        /// Stores the current record's values in public variables.
        /// </summary>
        protected override void CallReadValues() {
            // current points at the stored row, not a copy of it.
            current = (INJSTData)Rows[CurrentRow];
        }

        /// <summary>
        /// Populates the array with data.
        /// </summary>
        protected override void CallPopulateArray() {
            int nTotalRows = RowNodes.Count;
            if (nTotalRows > 0) {
                for (int i = 0; i < nTotalRows; i++) {
                    INJSTData injstData = new INJSTData();
                    injstData.ReadValues(RowNodes[i]);
                    Rows.Add(injstData);
                }
            }
        }

        /// <summary>
        /// Data structure created to store the current INJST row.
        /// </summary>
        public INJSTData current = new INJSTData();
    }
}
