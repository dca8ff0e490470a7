using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BrimerelFisher.CommonCore.ElementFormsControls.Forms;
using BrimerelFisher.CommonCore.ElementFormsControls.Properties;
using System.Collections.ObjectModel;

namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    /// <summary>
    /// This user control is used to display the elements in use grid
    /// </summary>
    public partial class ElementsInUseGridControl : UserControl
    {
        /// <summary>
        /// Isotope list file name
        /// </summary>
        private const string LIMFILE = ".Data.LimFile.xml";

        /// <summary>
        /// Constant, Column Index for the isotope number and symbol
        /// </summary>
        private const int IsotopeColumn = 0;

        /// <summary>
        /// Constant, Column Index for the min limit
        /// </summary>
        private const int MinColumn = 1;

        /// <summary>
        /// Constant, Column Index for the max limit
        /// </summary>
        private const int MaxColumn = 2;

        /// <summary>
        /// Initially set to false 
        /// </summary>
        private bool _columnSelected = false;

        /// <summary>
        /// Contains Collection Elements in used
        /// </summary>
        private CollectionElementsInUse _elementsInUseColection;

        /// <summary>
        /// Contains the periodic table dialog
        /// </summary>
        private PeriodicTable _periodicTable;

        /// <summary>
        /// Look up tabel which contains the data pulled from LimFile
        /// </summary>
        private Dictionary<string, ElementInUse> _lookUp;

        /// <summary>
        /// Initializes a new instance of the ElementsInUseGridControl class.
        /// </summary>
        public ElementsInUseGridControl()
        {
            // The designer call must come first, because the next two calls use the grid and
            // context menu it creates. InitializeIsotopeList creates the lookup that UpdateGrid
            // needs.
            InitializeComponent();
            InitializeGridColumns();
            InitializeIsotopeList();
            // The dialog is given UpdateGrid as its add callback, so isotopes it hands back are
            // merged the same way as Initialize input.
            _periodicTable = new PeriodicTable { EventAddToList = this.UpdateGrid };
        }

        /// <summary>
        /// This method is used to initialize this control
        /// </summary>
        /// <param name="elementCollection">Element collection</param>
        /// <returns>bool</returns>
        public bool Initialize(CollectionElementsInUse elementCollection)
        {
            bool initResult = false;
            // A null collection returns false and leaves the grid and lookup as they were.
            // Otherwise the rows loaded from the resource file are replaced, not merged.
            if (elementCollection != null)
            {
                dataViewElementsInUse.Rows.Clear();
                _lookUp.Clear();
                this.UpdateGrid(elementCollection.ElementList);
                initResult = true;
            }

            return initResult;
        }

        /// <summary>
        /// This method is used to initialize the grid columns
        /// </summary>
        private void InitializeGridColumns()
        {
            dataViewElementsInUse.ContextMenuStrip = ElementsInUseContextMenu;
        }

        /// <summary>
        /// This method is used to update the grid 
        /// </summary>
        /// <param name="elementData">contains element data</param>
        private void UpdateGrid(IEnumerable<ElementInUse> elementData)
        {
            string strLabel;
            foreach (ElementInUse eu in elementData)
            {

                // The label is both the lookup key and the row text: number 12 with symbol "C"
                // gives "12 C".
                strLabel = eu.IsotopeNumber.ToString() + " " + eu.IsotopeSymbol;
                if (_lookUp.ContainsKey(strLabel))
                {
                    // A known label keeps its stored object; only its minimum and maximum are
                    // copied in, so a duplicate in the input overwrites the earlier limits.
                    _lookUp[strLabel].MinQuantity = eu.MinQuantity;
                    _lookUp[strLabel].MaxQuantity = eu.MaxQuantity;

                    for (int count = 0; count < dataViewElementsInUse.Rows.Count; count++)
                    {
                        string test = dataViewElementsInUse.Rows[count].Cells[IsotopeColumn].Value as string;
                        // The scan stops at the first row with no label, which is where the
                        // trailing new row sits.
                        if (string.IsNullOrEmpty(test))
                        {
                            break;
                        }

                        if (string.Compare(test, strLabel, StringComparison.CurrentCulture) == 0)
                        {
                            dataViewElementsInUse.Rows[count].Cells[MinColumn].Value = eu.MinQuantity;
                            dataViewElementsInUse.Rows[count].Cells[MaxColumn].Value = eu.MaxQuantity;
                            break;
                        }
                    }
                }
                else
                {
                    // A new label stores the passed object itself, so later grid edits change the
                    // caller's instance. Minimum and maximum go into the row as int here, while
                    // InitializeIsotopeList stores them as strings.
                    _lookUp.Add(strLabel, eu);
                    dataViewElementsInUse.Rows.Add(eu.IsotopeNumber + " " + eu.IsotopeSymbol, eu.MinQuantity, eu.MaxQuantity, eu.RingDoubleBond, eu.IsotopicMass);
                }
            }
        }

        /// <summary>
        /// This method is used to initialize the isotope list
        /// </summary>

        private void InitializeIsotopeList()
        {
            _elementsInUseColection = new CollectionElementsInUse();

            _lookUp = new Dictionary<string, ElementInUse>();

            _elementsInUseColection = ResourceFileReader.ReadFile(this.GetType().Assembly, LIMFILE);

            // When the file yields no collection, the grid and lookup start empty; null entries in
            // it are skipped.
            if (_elementsInUseColection != null)
            {
                string strLabel;
                foreach (ElementInUse eu in _elementsInUseColection.ElementList)
                {
                    if (eu != null)
                    {
                        strLabel = eu.IsotopeNumber + " " + eu.IsotopeSymbol;
                        dataViewElementsInUse.Rows.Add(eu.IsotopeNumber + " " + eu.IsotopeSymbol, eu.MinQuantity.ToString(), eu.MaxQuantity.ToString(), eu.RingDoubleBond, eu.IsotopicMass);
                        // The row is added before the label, so a label repeated in the file makes
                        // Dictionary.Add throw after its row is already in the grid.
                        _lookUp.Add(strLabel, eu);
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to delete the isotope
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs</param>
        private void toolStripMenuItemDelIsotope_Click(object sender, EventArgs e)
        {
            DataGridViewRow crow = dataViewElementsInUse.CurrentRow;
            // No current row, or only the placeholder new row, means nothing to delete.
            if ((crow == null) || (crow.IsNewRow))
            {
                return;
            }

            // A header click arms this path: confirming clears the grid, the loaded collection and
            // the lookup together. The flag resets whatever the answer.
            if (_columnSelected)
            {
                if (MessageBox.Show(Resources.DeleteAllIsotopes, Resources.Error, MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 0) == DialogResult.OK)
                {
                    dataViewElementsInUse.Rows.Clear();
                    _elementsInUseColection.ElementList.Clear();
                    _lookUp.Clear();
                }

                _columnSelected = false;
            }
            else
            {
                DataGridViewSelectedRowCollection rowSelected = dataViewElementsInUse.SelectedRows;
                if (rowSelected.Count == 0)
                {
                    DataGridViewSelectedCellCollection cells = dataViewElementsInUse.SelectedCells;
                    if (cells.Count > 0)
                    {
                        rowSelected = dataViewElementsInUse.SelectedRows;
                    }
                }

                // Only the current row is removed, found by its label, even when more rows are
                // selected.
                string key = dataViewElementsInUse.Rows[dataViewElementsInUse.CurrentRow.Index].Cells[IsotopeColumn].Value as string;
                string message = Resources.DeleteSelIsotope + key + " ?";
                if (MessageBox.Show(message, Resources.Error, MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 0) == DialogResult.OK)
                {
                    if (dataViewElementsInUse.CurrentRow != null)
                    {
                        dataViewElementsInUse.Rows.Remove(dataViewElementsInUse.CurrentRow);
                        if (!string.IsNullOrEmpty(key))
                        {
                            _lookUp.Remove(key);
                        }
                    }
                }
                else
                {
                    foreach (DataGridViewRow row in rowSelected)
                    {
                        row.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to collect the data from grid
        /// </summary>
        /// <returns>Collected data</returns>
        public Collection<ElementInUse> CollectGetData()
        {
            // The lookup, not the loaded collection, is returned, so single deletes, which leave
            // that collection untouched, show here. The collection is new, but its elements are
            // the control's own objects.
            Collection<ElementInUse> ret = new Collection<ElementInUse>();
            foreach (KeyValuePair<string, ElementInUse> kvp in _lookUp)
            {
                ret.Add(kvp.Value);
            }

            return ret;
        }

        /// <summary>
        /// This method is used to pop up Periodic table
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs</param>
        private void toolStripMenuItemAddIsotopes_Click(object sender, EventArgs e)
        {
            _periodicTable.ShowDialog();
        }

        /// <summary>
        /// This method is used on column header mouse click event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">DataGridViewCellMouseEventArgs</param>
        private void dataViewElementsInUse_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Setting ColumnHeaderSelect would throw if any column used automatic sorting; every
            // column here uses programmatic sorting.
            dataViewElementsInUse.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
            _columnSelected = true;
        }

        /// <summary>
        /// This method is used on cell edit event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">DataGridViewCellEventArgs</param>
        private void dataViewElementsInUse_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow crow = dataViewElementsInUse.CurrentRow;
            if (crow == null)
            {
                return;
            }

            DataGridViewCellCollection cell = dataViewElementsInUse.Rows[crow.Index].Cells;
            object obj = cell[MinColumn].Value;
            object obj1 = cell[MaxColumn].Value;
            // Either cell empty shows the message and always returns, since an OK-only box returns
            // OK.
            if (string.IsNullOrEmpty(Convert.ToString(obj)) || string.IsNullOrEmpty(Convert.ToString(obj1)))
            {
                if (MessageBox.Show("Number must be entered", Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 0) == DialogResult.OK)
                {
                    return;
                }
            }

            string strKey = cell[IsotopeColumn].Value as string;
            if (string.IsNullOrEmpty(strKey))
            {
                MessageBox.Show(Resources.IsotopeNumberInvalid, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 0);
                return;
            }

            string stringValueMin = Convert.ToString(obj);
            string stringValueMax = Convert.ToString(obj1);

            // A cell value that is not a string, such as an int, is read as its text; text that is
            // not an integer makes int.Parse throw.
            int minQuantity = int.Parse(stringValueMin);
            int maxQuantity = int.Parse(stringValueMax);
            ElementInUse eu;
            // A label that is not in the lookup ends the edit without any update.
            if (!_lookUp.TryGetValue(strKey, out eu))
            {
                return;
            }
               

            // Each new limit is checked against the other stored limit, not the other edited cell:
            // with stored limits 2 to 10, a new maximum of 1 is refused. A refusal returns before
            // any update, so the stored object keeps its old limits.
            if (minQuantity > _lookUp[strKey].MaxQuantity)
            {
                MessageBox.Show(Resources.MinIsMoreThanMax, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 0);
                return;
            }

            if (maxQuantity < _lookUp[strKey].MinQuantity)
            {
                MessageBox.Show(Resources.MaxIsLessThanMin, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 0);
                return;
            }

            // eu and the indexer refer to the same object; only changed limits are written.
            if (eu.MinQuantity != minQuantity)
            {
                _lookUp[strKey].MinQuantity = minQuantity;
            }

            if (eu.MaxQuantity != maxQuantity)
            {
                _lookUp[strKey].MaxQuantity = maxQuantity;
            }
        }

        /// <summary>
        /// This method is used on cell click event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">DataGridViewCellEventArgs</param>
        private void dataViewElementsInUse_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A row whose label cell holds null, such as the new row, opens the periodic table.
            if (dataViewElementsInUse.Rows[dataViewElementsInUse.CurrentRow.Index].Cells[IsotopeColumn].Value == null)
            {
                _periodicTable.ShowDialog();
            }
        }

        /// <summary>
        /// This method is used on mouse down event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">MouseEventArgs</param>
        private void dataViewElementsInUse_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // On the new row only Add is enabled. On other rows both items are enabled when
                // the row has a label or header selection is active; otherwise they keep their
                // last state.
                if (dataViewElementsInUse.CurrentRow.IsNewRow)
                {
                    toolStripMenuItemAddIsotopes.Enabled = true;
                    toolStripMenuItemDelIsotope.Enabled = false;
                }
                else
                {
                    if ((dataViewElementsInUse.Rows[dataViewElementsInUse.CurrentRow.Index].Cells[IsotopeColumn].Value != null) || (dataViewElementsInUse.SelectionMode == DataGridViewSelectionMode.ColumnHeaderSelect))
                    {
                        toolStripMenuItemAddIsotopes.Enabled = true;
                        toolStripMenuItemDelIsotope.Enabled = true;
                    }
                }
            }
        }
    }
}
