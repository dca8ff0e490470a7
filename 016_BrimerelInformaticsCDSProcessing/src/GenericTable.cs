namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders {
    using System.Collections;
    using System.Xml;

    /// <summary>
    /// Base for the table readers. Open fills Rows with one typed record per row, and the Move
    /// methods select a row and set RSBOF and RSEOF.
    /// </summary>
    abstract class GenericTable {
        /// <summary>
        /// The -1 values make the first Open always load data, unless it is called with -1 for
        /// sample, injection and channel.
        /// </summary>
        protected int ChanNo = -1;
        protected int CurrentRow;
        protected int InjNo = -1;
        protected int SamNo = -1;
        protected int TableId = -1;
        protected DATAHELPLib.DataReader Reader;
        protected XmlNodeList RowNodes;
        protected ArrayList Rows;

        protected GenericTable() {
        }

        public bool RSBOF
        {
            get;
            protected set;
        }

        public bool RSEOF
        {
            get;
            protected set;
        }

        /// <summary>
        /// Opens the table specified by the given sample, injection, channel and table id.
        /// </summary>
        /// <param name="dataReader">Data reader object.</param>
        /// <param name="sam"></param>
        /// <param name="inj"></param>
        /// <param name="chan"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public bool Open(DATAHELPLib.DataReader dataReader, int sam, int inj, int chan, int tableId) {
            // A repeat call with the same reader, table, sample, injection and channel keeps the
            // rows already loaded.
            if (dataReader == Reader && tableId == TableId && sam == SamNo && inj == InjNo && chan == ChanNo) {
                return true;
            }

            // Get the data as stream
            string cfsMLCode;
            dataReader.GetCFSML(tableId, sam, inj, chan, out cfsMLCode);
            switch (tableId) {
            // These tables are requested a second time to retrieve the required data
                case 184614918:
                case 184614926:
                case 184614927:
                case 184614928:
                    // Only the second answer is parsed, because it replaces the first in
                    // cfsMLCode.
                    dataReader.GetCFSML(tableId, sam, inj, chan, out cfsMLCode);
                    break;

                default:
                    break;
            }

            // These are stored before parsing. If the XML fails to load, the next Open with the
            // same keys returns true without asking again.
            Reader = dataReader;
            TableId = tableId;
            SamNo = sam;
            InjNo = inj;
            ChanNo = chan;

            // Has to be like this because xsd does not have global element names
            ResetRows();
            // Rows were cleared above, so an empty answer leaves the table with no rows.
            if (cfsMLCode.Length > 0) {
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(cfsMLCode);
                XmlNodeList xDocNodeList = xDoc.ChildNodes; // Contains the complete XML
                XmlNode xDocChild = xDocNodeList[1]; //Since xDocNodeList[0] is xml version & encoding

                // Extract all the rows for the specific table
                RowNodes = GetCFSTableRowNodes(xDocChild);

                // Populate individual Arrays
                if (RowNodes != null) {
                    CallPopulateArray();
                }
                CurrentRow = 0;
            }
            // Rows now hold typed records, so the node list is released. CallPopulateArray can
            // only run inside Open.
            RowNodes = null;
            return true;
        }

        /// <summary>
        /// Sets all the CFSTable Nodes for current state.
        /// </summary>
        private XmlNodeList GetCFSTableRowNodes(XmlNode docNode) {
            // Walks down through first children only until it meets an element named exactly
            // cfs:cfstable, whose children are the rows. Returns null if a leaf is reached first,
            // which leaves Rows empty.
            XmlNode cNode = docNode;
            XmlNodeList cfsTableNodeList = null;

            bool tableFound = false;
            for ( ; !tableFound; ) {
                XmlNodeList childNodeList = cNode.ChildNodes;
                if (childNodeList.Count > 0) {
                    cNode = childNodeList[0];
                    if (cNode.Name == "cfs:cfstable") {
                        cfsTableNodeList = cNode.ChildNodes;
                        tableFound = true;
                    }
                }
                else {
                    break;
                }
            }
            return cfsTableNodeList;
        }

        private void ResetRows() {
            if (Rows != null)
                Rows.Clear();
            else
                Rows = new ArrayList();
        }

        public void Close() {
        }

        /// <summary>
        /// Returns the total number of rows.
        /// </summary>
        /// <returns></returns>
        public int GetRowCount() {
            // Rows is null until the first Open, which counts as zero rows.
            int rows = 0;
            if (Rows != null)
                rows = Rows.Count;
            return rows;
        }

        /// <summary>
        /// Moves to the given row number and overwrites published data members with data from the appropriate row.
        /// </summary>
        /// <param name="row"></param>
        public void Move(int row) {
            int rowCount = GetRowCount();
            if (rowCount > 0) {
                if (row >= 0 && row < rowCount) {
                    CurrentRow = row;
                    PopulateValues();
                }
                else {
                    // An out-of-range row clamps CurrentRow and sets one flag but does not reload
                    // current, which keeps the previous row's values. The other flag is left as it
                    // was.
                    if (row < 0) {
                        CurrentRow = 0;
                        RSBOF = true;
                    }
                    else if (row >= rowCount) {
                        CurrentRow = rowCount - 1;
                        RSEOF = true;
                    }
                }
            }
            else {
                RSBOF = true;
                RSEOF = true;
            }
        }

        /// <summary>
        /// Moves to the first row.
        /// </summary>
        public void MoveFirst() {
            if (GetRowCount() > 0) {
                CurrentRow = 0;
                PopulateValues();
            }
            else {
                RSBOF = true;
                RSEOF = true;
            }
        }

        /// <summary>
        /// Moves to the last row.
        /// </summary>
        public void MoveLast() {
            int rowCount = GetRowCount();
            if (rowCount > 0) {
                CurrentRow = rowCount - 1;
                PopulateValues();
            }
            else {
                RSBOF = true;
                RSEOF = true;
            }
        }

        /// <summary>
        /// Moves to the next row.
        /// </summary>
        public void MoveNext() {
            int rowCount = GetRowCount();
            if (rowCount > 0) {
                if (CurrentRow < rowCount - 1) {
                    CurrentRow++;
                    PopulateValues();
                }
                else {
                    // At the last row current stays unchanged and only RSEOF is set.
                    RSEOF = true;
                }
            }
            else {
                RSBOF = true;
                RSEOF = true;
            }
        }

        /// <summary>
        /// Moves to the previous row.
        /// </summary>
        public void MovePrev() {
            int rowCount = GetRowCount();
            if (rowCount > 0) {
                if (CurrentRow > 0) {
                    CurrentRow--;
                    PopulateValues();
                }
                else {
                    // At the first row current stays unchanged and only RSBOF is set.
                    RSBOF = true;
                }
            }
            else {
                RSBOF = true;
                RSEOF = true;
            }
        }

        /// <summary>
        /// Refreshes data into published data members.
        /// </summary>
        private void PopulateValues() {
            // Any successful move clears both flags.
            RSBOF = false;
            RSEOF = false;
            if (!RSBOF && !RSEOF) {
                CallReadValues();
            }
        }

        /// <summary>
        /// Updates the public variables from the data stored in the row pointed by CurrentRow.
        /// </summary>
        protected abstract void CallReadValues();

        /// <summary>
        /// Populates the internal datastructure Rows with data from RowNodes.
        /// </summary>
        protected abstract void CallPopulateArray();
    }
}
