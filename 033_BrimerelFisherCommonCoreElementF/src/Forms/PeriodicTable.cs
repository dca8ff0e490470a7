/*
 * Implements a periodic-table picker dialog that lets a user choose isotopes of elements and hand
 * them to a caller. At construction, colours are read from a current-user registry key, and an
 * embedded text resource is parsed into a table keyed by element symbol. That table then colours
 * and tags each element button. Clicking an element button, or choosing an entry in the list box,
 * fills the grid with that element's isotopes through UpdateIsotope. Add To List packs the
 * selected grid rows, together with the min and max quantities, into ElementInUse objects and
 * passes them to the EventAddToList delegate. The two legend buttons draw their own colour swatch,
 * let the user change that colour, and save it back to the registry.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using LocalizationMgr = BrimerelFisher.CommonCore.ElementFormsControls.Properties.Resources;

#endregion Using Directives

namespace BrimerelFisher.CommonCore.ElementFormsControls.Forms
{
    /// <summary>
    /// Periodic Table form
    /// </summary>
    public partial class PeriodicTable : Form
    {

        #region Constants

        #region Private/Protected Constants

        /// <summary>
        /// DataGridView reports RowIndex -1 for a click on the column header row, so this value
        /// filters header clicks out of the cell handler.
        /// </summary>
        private const int OUT_OF_BOUNDS = -1;
        /// <summary>
        /// The stored colours are read only when the key holds exactly this many values; any other
        /// count makes LoadIsotopesColor rewrite the key with defaults.
        /// </summary>
        private const int COLOR_SUBKEYS = 3;
        /// <summary>
        /// Side length in pixels of the colour swatch painted on each legend button; it also sets
        /// the horizontal offset of the label text.
        /// </summary>
        private const int BOX_WIDTH_HEIGHT = 15;
        /// <summary>
        /// Registry path, relative to the current user hive, where the three colour values are
        /// stored.
        /// </summary>
        private const string ISOTOPE_COLOR = "Software\\Daltelix\\Xcalibur\\PeriodicTable";
        private const string MULTI_ISOTOPE = "Color1";
        private const string MONO_ISOTOPE = "Color2";
        private const string PALETTE = "Color3";
        /// <summary>
        /// Tokenises a data line into runs of letters or into numbers with an optional minus sign,
        /// either decimal or whole. For example, "C 13.0034 1.1 4" yields the four tokens C,
        /// 13.0034, 1.1 and 4.
        /// </summary>
        private const string ISOTOPE_REGEX = @"(([a-zA-Z]+)|([-]?([0-9]+\.[0-9]+|[0-9]+)))";
        /// <summary>
        /// Tag values stamped on element buttons by InitializeControls. The colour-change handlers
        /// use them to find which buttons to repaint.
        /// </summary>
        private const string MONO_TAG = "Mono";
        private const string MULTI_TAG = "Multi";
        #endregion Private/Protected Constants

        #endregion Constants

        #region Private/Protected Data Members

        /// <summary>
        /// Maps an element symbol string to its IsotopesLookupEntry. It is filled once by
        /// LoadIsotopes and only read afterwards.
        /// </summary>
        private Hashtable _isotopeLookUp;
        private Color _monoIsotopeColor;
        private Color _multiIsotopeColor;
        private Color _paletteColor;
        /// <summary>
        /// Backing store for EventAddToList. It holds a single delegate that is replaced on each
        /// assignment, so it is not a multicast event subscription.
        /// </summary>
        private AddToList _addToListEvent;

        #endregion Private/Protected Data Members

        #region Constructor(s)

        /// <summary>
        /// Constructor
        /// </summary>
        public PeriodicTable()
        {
            // The order matters. The controls must exist first, and the colours and empty table
            // must be ready before LoadIsotopes fills the table. InitializeControls needs both the
            // filled table and the colours to tag and paint the buttons.
            InitializeComponent();
            InitializeDataMembers();
            LoadIsotopes();
            InitializeControls();
        }

        #endregion Constructor(s)

        #region Public Events

        /// <summary>
        /// Add To List event
        /// </summary>
        public AddToList EventAddToList
        {
            // Returns whatever delegate was last assigned; it is null until a caller sets one.
            get
            {
                return _addToListEvent;
            }
            // Setting this replaces any earlier delegate rather than adding to it.
            set
            {
                _addToListEvent = value;
            }
        }
        #endregion Public Events

        #region Private/Protected Methods

        /// <summary>
        /// Initialize Controls
        /// </summary>
        private void InitializeControls()
        {
            Text = LocalizationMgr.PeriodicTableDialogName;
            lblElements.Text = LocalizationMgr.PeriodicTableDialogListName;
            lblIsotopes.Text = LocalizationMgr.PeriodicTableDialogGridName;
            lblPeriodicTable.Text = LocalizationMgr.PeriodicTableDialogMainLabel;
            lblSelectedIsotopes.Text = LocalizationMgr.PeriodicTableDialogSelectedIsotope;
            btnAddToList.Text = LocalizationMgr.PeriodicTableDialogAddToList;
            btnClose.Text = LocalizationMgr.PeriodicTableDialogClose;
            btnDelete.Text = LocalizationMgr.PeriodicTableDialogDelete;
            btnHelp.Text = LocalizationMgr.PeriodicTableDialogHelp;
            toolTipIsotopes.SetToolTip(btnMultiIsotopic, LocalizationMgr.PeriodicTableDialogIsotopesColorTip);
            toolTipIsotopes.SetToolTip(btnMonoIsotopic, LocalizationMgr.PeriodicTableDialogIsotopesColorTip);

            // Walks only the direct children of the periodic-table panel. Buttons whose Text has
            // no entry in the lookup table are left untouched.
            foreach (Control control in panelPeriodicTable.Controls)
            {
                // The two legend buttons carry Tag "Skip" from the designer, so the null-Tag test
                // keeps them out. Element buttons are matched by their visible Text against the
                // symbol keys.
                if (control is Button && 
                    ((Button)control).Tag == null &&
                    _isotopeLookUp.Contains(((Button)control).Text))
                {
                    IsotopesLookupEntry Value = _isotopeLookUp[((Button)control).Text] as IsotopesLookupEntry;

                    if (Value != null)
                    {
                        // An element with more than one isotope gets the multi colour and
                        // MULTI_TAG, and one with a single isotope gets the mono colour and
                        // MONO_TAG. The colour handlers later rely on these tags.
                        if (Value.Count > 1)
                        {
                            (control.BackColor) = _multiIsotopeColor;
                            (control.Tag) = MULTI_TAG;
                        }
                        else
                        {
                            (control.BackColor) = _monoIsotopeColor;
                            (control.Tag) = MONO_TAG;
                        }
                    }
                    
                    if (Value != null)
                    {
                        // The tooltip shows the running index assigned in LoadIsotopes, followed
                        // by the element name, for example "6: " and then the name.
                        toolTipIsotopes.SetToolTip(control, Value.IsotopeIndex + ": " + Value.IsotopeName);
                    }
                }
            }

            #region Isotopes dataGridView

            // This one style object serves as both the header style and the default cell style of
            // both columns, so everything in the grid is centred.
            DataGridViewCellStyle columnHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewIsotopes.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            // Cell selection with MultiSelect lets the user pick several isotopes in column 0. Add
            // To List and the cell click handler then read those selections row by row.
            dataGridViewIsotopes.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGridViewIsotopes.AllowUserToAddRows = false;
            dataGridViewIsotopes.AllowUserToDeleteRows = false;
            dataGridViewIsotopes.AllowUserToOrderColumns = false;
            dataGridViewIsotopes.AllowUserToResizeColumns = true;
            dataGridViewIsotopes.MultiSelect = true;
            dataGridViewIsotopes.ReadOnly = true;
            dataGridViewIsotopes.RowHeadersVisible = false;
            dataGridViewIsotopes.AllowUserToResizeRows = false;
            dataGridViewIsotopes.BorderStyle = BorderStyle.None;
            dataGridViewIsotopes.BackgroundColor = Color.White;
            dataGridViewIsotopes.CellBorderStyle = DataGridViewCellBorderStyle.None;

            // The first column holds the mass-number-plus-symbol text. The designer's column
            // collection starts empty, so these two columns become indexes 0 and 1, which the rest
            // of the code uses.
            DataGridViewTextBoxColumn firstColumn = new DataGridViewTextBoxColumn();
            firstColumn.Name = LocalizationMgr.PeriodicTableDialogGridHeaderIsotopeName;
            firstColumn.HeaderText = LocalizationMgr.PeriodicTableDialogGridHeaderIsotopeName;
            firstColumn.Width = 60;
            firstColumn.ReadOnly = true;
            firstColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            firstColumn.DefaultCellStyle = columnHeaderStyle;
            dataGridViewIsotopes.Columns.Add(firstColumn);

            DataGridViewTextBoxColumn secondColumn = new DataGridViewTextBoxColumn();
            secondColumn.Name = LocalizationMgr.PeriodicTableDialogGridHeaderRelativeIntensity;
            secondColumn.HeaderText = LocalizationMgr.PeriodicTableDialogGridHeaderRelativeIntensity;
            secondColumn.Width = 120;
            secondColumn.ReadOnly = true;
            secondColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            secondColumn.DefaultCellStyle = columnHeaderStyle;
            dataGridViewIsotopes.Columns.Add(secondColumn);
            // Set once the column is in the grid: Mono refuses Selected on a column without one.
            secondColumn.Selected = false;
            // Clears any cell the grid selected on its own when the columns were added, so that no
            // isotope starts out selected.
            dataGridViewIsotopes.ClearSelection();

            #endregion Isotopes dataGridView
        }

        /// <summary>
        /// Initialize data members
        /// </summary>
        private void InitializeDataMembers()
        {
            // The table must exist before LoadIsotopes runs, because LoadIsotopes adds entries to
            // it and does not create it.
            _isotopeLookUp = new Hashtable();
            LoadIsotopesColor();
        }

        /// <summary>
        /// Load isotopesfrom a resource file
        /// </summary>
        private void LoadIsotopes()
        {
            // Any exception during loading is swallowed, so a failure partway through leaves only
            // the elements read up to that point in the table.
            try
            {
                // Retrieve the embedded ICIS_elements resource
                Assembly assem = GetType().Assembly;
                string fullName = assem.FullName;
                if (string.IsNullOrEmpty(fullName)) { return; }
                // The resource name is built from the assembly's simple name, which is the part of
                // FullName before the first comma, followed by the fixed suffix.
                int comma = fullName.IndexOf(",");
                string resourceName = fullName.Substring(0, comma) + ".Data.ICIS_elements";
                System.IO.Stream resourceStream = assem.GetManifestResourceStream(resourceName);

                if (resourceStream != null)
                {
                    System.IO.StreamReader streamReader = new System.IO.StreamReader(resourceStream);
                    // A single space never equals a parsed symbol, so the first valid line always
                    // starts a new entry.
                    string lastSymbol = " ";
                    IsotopesLookupEntry isotopes = null;
                    // This is the running index shown in the tooltips. It goes up once per newly
                    // stored symbol, except after symbol D. For example, if H gets 1 and D
                    // follows, D gets 2 and the next new symbol also gets 2.
                    int index = 1;

                    while (!streamReader.EndOfStream)
                    {
                        string line = streamReader.ReadLine();
                        IsotopeData isoData = ProcessText(line);

                        if (isoData != null)
                        {
                            // Lines for one symbol are expected to sit next to each other, because
                            // a new entry starts whenever the symbol changes. A later run of an
                            // already-stored symbol builds an entry that is never put in the
                            // table.
                            if (lastSymbol != isoData.IsotopeSymbol)
                            {
                                IsotopesLookupEntry localIso = new IsotopesLookupEntry();
                                localIso.IsotopeIndex = index;
                                localIso.IsotopeName = PeriodicTableElements.GetElementName(isoData.IsotopeSymbol);
                                isotopes = localIso;

                                if (!_isotopeLookUp.Contains(isoData.IsotopeSymbol))
                                {
                                    _isotopeLookUp.Add(isoData.IsotopeSymbol, isotopes);

                                    if (isoData.IsotopeSymbol != "D")
                                    {
                                        index++;
                                    }
                                }
                            }

                            lastSymbol = isoData.IsotopeSymbol;

                            // Each stored entry receives its own first line right after it is
                            // created, so every entry in the table holds at least one isotope.
                            if (isotopes != null)
                            {
                                isotopes.Add(isoData);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Process the isotope file line
        /// </summary>
        /// <param name="isotopeString"></param>
        /// <returns></returns>
        private static IsotopeData ProcessText(string isotopeString)
        {
            IsotopeData element = null;

            // Null or empty lines return null and are skipped by the caller.
            if (!string.IsNullOrEmpty(isotopeString))
            {
                List<Match> listString = new List<Match>();
                Regex regEx = new Regex(ISOTOPE_REGEX);

                for (Match match = regEx.Match(isotopeString); match.Success; match = match.NextMatch())
                {
                    listString.Add(match);
                }

                // A line counts only if it yields exactly four tokens and the first token is a
                // recognised element symbol. Header or comment lines with a different token count
                // are dropped.
                if (listString.Count == 4 && PeriodicTableElements.IsValidElement(listString[0].Value))
                {
                    double workingNumber;
                    element = new IsotopeData();
                    element.IsotopeSymbol = listString[0].Value;
                    // Numbers are parsed with the invariant culture, so the data always uses "."
                    // as the decimal point whatever the user's locale.
                    workingNumber = Convert.ToDouble(listString[1].Value, CultureInfo.InvariantCulture);
                    // The mass number is the mass rounded half away from zero. For example,
                    // 12.0000 gives 12, 13.0034 gives 13, and 34.5 gives 35.
                    element.IsotopePosition = (int)Math.Round(workingNumber, MidpointRounding.AwayFromZero);
                    element.IsotopicMass = workingNumber;
                    workingNumber = Convert.ToDouble(listString[2].Value, CultureInfo.InvariantCulture);
                    element.RelativeIntensity = workingNumber;
                    workingNumber = Convert.ToDouble(listString[3].Value, CultureInfo.InvariantCulture);
                    element.RingDoubleBond = workingNumber;
                }
            }

            return element;
        }

        /// <summary>
        /// Show the isotopes of the given element in the list and the grid
        /// </summary>
        /// <param name="isotopeName"></param>
        private void UpdateIsotope(string isotopeName)
        {
            // Unknown symbols are ignored and leave the list and the grid unchanged.
            if (_isotopeLookUp.Contains(isotopeName))
            {
                IsotopesLookupEntry selectedIso = (IsotopesLookupEntry)_isotopeLookUp[isotopeName];

                // Adding a new list item and selecting it raises
                // listBoxElements_SelectedIndexChanged. That handler calls this method again while
                // the item is already present, so the grid is filled twice on a first click.
                if (!listBoxElements.Items.Contains(isotopeName))
                {
                    listBoxElements.Items.Add(isotopeName);
                    int index = listBoxElements.Items.IndexOf(isotopeName);
                    listBoxElements.SelectedIndex = index;
                }

                btnDelete.Enabled = true;
                dataGridViewIsotopes.Rows.Clear();
                // The grid rows are written in the order of the sorted list, so row index n
                // matches IsotopesList[n]. btnAddToList_Click depends on this.
                selectedIso.Sort();

                for (int counter = 0; counter < selectedIso.Count; counter++)
                {
                    IsotopeData isoFromLookUp = selectedIso.IsotopesList[counter];
                    dataGridViewIsotopes.Rows.Add(new DataGridViewRow());
                    string isoText = isoFromLookUp.IsotopePosition.ToString() + isoFromLookUp.IsotopeSymbol;

                    // Only the first isotope after sorting is marked with the asterisk resource,
                    // and it becomes the default text of the selected-isotope box.
                    if (counter == 0)
                    {
                        isoText = isoText + LocalizationMgr.PeriodicTableDialogAsterisk;
                        txtSelectedIsotope.Text = isoText + LocalizationMgr.PeriodicTableDialogSemiColon;
                    }

                    dataGridViewIsotopes.Rows[counter].Cells[0].Value = isoText;
                    dataGridViewIsotopes.Rows[counter].Cells[1].Value = isoFromLookUp.RelativeIntensity;
                }

                // Safe because every stored entry holds at least one isotope. Selecting the first
                // name cell means Add To List picks that isotope if the user chooses nothing else.
                dataGridViewIsotopes.Rows[0].Cells[0].Selected = true;
            }
        }

        /// <summary>
        /// Load the isotope gradient colors
        /// </summary>
        private void LoadIsotopesColor()
        {
            RegistryKey currentUserRegistryKey = Registry.CurrentUser;
            RegistryKey threePartKey = currentUserRegistryKey.OpenSubKey(ISOTOPE_COLOR);

            // The registry values are used only when the key exists with exactly three values; a
            // missing key or a different count falls through to the defaults.
            if (threePartKey != null && threePartKey.ValueCount == COLOR_SUBKEYS)
            {
                int rgba = (int)threePartKey.GetValue(MULTI_ISOTOPE);
                // FromWin32 reads the stored integer as a Win32 COLORREF, with red in the low
                // byte, green next and blue above that.
                _multiIsotopeColor = ColorTranslator.FromWin32((int)rgba);
                rgba = (int)threePartKey.GetValue(MONO_ISOTOPE);
                _monoIsotopeColor = ColorTranslator.FromWin32((int)rgba);
                rgba = (int)threePartKey.GetValue(PALETTE);
                _paletteColor = ColorTranslator.FromWin32((int)rgba);

            }
            else
            {
                // The key is created first so that SaveIsotopesColor, which only opens an existing
                // key, has somewhere to write the default colours.
                CreateIsotopesColorKey();
                _monoIsotopeColor = Color.Orange;
                _multiIsotopeColor = Color.Yellow;
                _paletteColor = Color.PaleGreen;
                SaveIsotopesColor();
            }
        }

        /// <summary>
        /// Save the isotope gradient colors
        /// </summary>
        private void SaveIsotopesColor()
        {
            RegistryKey currentUserRegistryKey = Registry.CurrentUser;
            // Opens the key for writing. If the key is missing, nothing is written and no error is
            // raised.
            RegistryKey threePartKey = currentUserRegistryKey.OpenSubKey(ISOTOPE_COLOR, true);

            if (threePartKey != null)
            {
                threePartKey.SetValue(MULTI_ISOTOPE, ColorTranslator.ToWin32(_multiIsotopeColor));
                threePartKey.SetValue(MONO_ISOTOPE, ColorTranslator.ToWin32(_monoIsotopeColor));
                // The PALETTE value is written from _monoIsotopeColor.
                threePartKey.SetValue(PALETTE, ColorTranslator.ToWin32(_monoIsotopeColor));
            }
        }

        /// <summary>
        /// Create Isotope Color key
        /// </summary>
        private bool CreateIsotopesColorKey()
        {
            bool isCreated = false;

            RegistryKey currentUserRegistryKey = Registry.CurrentUser;
            // CreateSubKey opens the key for writing if it already exists and creates it
            // otherwise.
            RegistryKey threePartKey = currentUserRegistryKey.CreateSubKey(ISOTOPE_COLOR);

            if (threePartKey != null)
            {
                threePartKey.SetValue(MULTI_ISOTOPE, ColorTranslator.ToWin32(_multiIsotopeColor));
                threePartKey.SetValue(MONO_ISOTOPE, ColorTranslator.ToWin32(_monoIsotopeColor));
                threePartKey.SetValue(PALETTE, ColorTranslator.ToWin32(_monoIsotopeColor));
                isCreated = true;
            }

            return isCreated;
        }
      
        #endregion Private/protected Methods

        #region Control Events

        /// <summary>
        /// Close button event handler
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // The dialog closes only when both spin boxes pass validation; otherwise the click
            // does nothing.
            if (integerControlMaxNumber.Validate() && integerControlMinNumber.Validate())
            {
                Close();
            }
        }

        /// <summary>
        /// Delete button event handler
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (listBoxElements.Items.Count > 0)
            {
                // Removes whichever item the list box currently shows as selected. If nothing is
                // selected, Text is empty and Remove finds nothing to remove.
                string isotopeSymbol = listBoxElements.Text;
                listBoxElements.Items.Remove(isotopeSymbol);
                btnDelete.Enabled = false;
                dataGridViewIsotopes.Rows.Clear();
            }

            // With no elements left there is nothing to add, so Add To List is disabled until an
            // element is chosen again.
            if (listBoxElements.Items.Count == 0)
            {
                btnAddToList.Enabled = false;
            }
        }

        /// <summary>
        /// Add To List button event handler
        /// </summary>
        private void btnAddToList_Click(object sender, EventArgs e)
        {
            Collection<ElementInUse> elementCollection = new Collection<ElementInUse>();
            // The isotope list is taken from the element named in the list box. This assumes the
            // grid still shows that same element, as UpdateIsotope leaves it.
            int numberIsotopes = dataGridViewIsotopes.Rows.Count;
            string isotope = listBoxElements.Text;

            if (_isotopeLookUp.Contains(isotope))
            {
                IsotopesLookupEntry selectedIso = (IsotopesLookupEntry)_isotopeLookUp[isotope];

                for (int count = 0; count < numberIsotopes; count++)
                {
                    // Only selections in the name column count. Row index `count` is used directly
                    // as the index into IsotopesList, which works because of the sorted fill order
                    // in UpdateIsotope.
                    if (dataGridViewIsotopes.Rows[count].Cells[0].Selected)
                    {
                        // The spin-box decimals are cast to int, which truncates; both controls
                        // hold whole numbers, so nothing is lost here.
                        ElementInUse element = new ElementInUse
                        {
                            MaxQuantity = (int)this.integerControlMaxNumber.Value,
                            MinQuantity = (int)this.integerControlMinNumber.Value,
                            IsotopeNumber = selectedIso.IsotopesList[count].IsotopePosition,
                            IsotopicMass = selectedIso.IsotopesList[count].IsotopicMass,
                            RingDoubleBond = selectedIso.IsotopesList[count].RingDoubleBond,
                            IsotopeSymbol = selectedIso.IsotopesList[count].IsotopeSymbol,
                        };

                        elementCollection.Add(element);
                    }
                }

                // When no delegate is assigned the collection is built and then dropped. An empty
                // collection is passed when no name cell is selected.
                if (_addToListEvent != null)
                {
                    this.EventAddToList(elementCollection);
                }
            }
        }

        /// <summary>
        /// Data Grid View's cell click event handler
        /// </summary>
        private void dataGridViewIsotopes_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores clicks on the header row and on the intensity column; only name-column
            // clicks rebuild the selection text.
            if (e.RowIndex != OUT_OF_BOUNDS && e.ColumnIndex == 0)
            {
                txtSelectedIsotope.Text = string.Empty;
                int rowCount = dataGridViewIsotopes.Rows.Count;

                for (int count = 0; count < rowCount; count++)
                {
                    if (dataGridViewIsotopes.Rows[count].Cells[0].Selected)
                    {
                        // Rebuilds the text from scratch with every selected name cell, top to
                        // bottom, each followed by the semicolon resource. For example, selecting
                        // rows 0 and 2 gives the row-0 text, a separator, the row-2 text and a
                        // separator.
                        txtSelectedIsotope.Text += dataGridViewIsotopes.Rows[count].Cells[0].Value
                                                + LocalizationMgr.PeriodicTableDialogSemiColon;
                    }
                }

                // Any valid name-cell click re-enables Add To List. This undoes the disabling done
                // when the list selection changed.
                btnAddToList.Enabled = true;
            }
        }

        /// <summary>
        /// Multi Isotopic button paint event handler
        /// </summary>
        private void btnMultiIsotopic_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Button)
            {
                Button button = sender as Button;
                // The swatch and the label are centred together as one block. For a 100 px wide,
                // 25 px tall button with 50 px of text, the swatch starts at x 17, y 5, and the
                // text at x 32.
                SizeF textSize = e.Graphics.MeasureString(LocalizationMgr.PeriodicTableDialogButtonMultiIsotopic, button.Font);
                e.Graphics.FillRectangle(new SolidBrush(_multiIsotopeColor),
                    (button.ClientRectangle.Width - (int)textSize.Width - BOX_WIDTH_HEIGHT) / 2, 
                    (button.ClientRectangle.Height - BOX_WIDTH_HEIGHT) / 2, BOX_WIDTH_HEIGHT, BOX_WIDTH_HEIGHT);
                // The label is drawn on top of the button's normal rendering, right after the
                // swatch, with the same top offset as the swatch.
                e.Graphics.DrawString(LocalizationMgr.PeriodicTableDialogButtonMultiIsotopic, button.Font, 
                    new SolidBrush(Color.Black), 
                    (button.ClientRectangle.Width - (int)textSize.Width - BOX_WIDTH_HEIGHT) / 2 + BOX_WIDTH_HEIGHT, 
                    (button.ClientRectangle.Height - BOX_WIDTH_HEIGHT) / 2);
            }
        }

        /// <summary>
        /// Mono Isotopic button paint event handler
        /// </summary>
        private void btnMonoIsotopic_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Button)
            {
                Button button = sender as Button;
                // Uses the same centring arithmetic as the multi-isotope painter, but with the
                // mono text and colour.
                SizeF textSize = e.Graphics.MeasureString(LocalizationMgr.PeriodicTableDialogButtonMonoIsotopic, button.Font);
                e.Graphics.FillRectangle(new SolidBrush(_monoIsotopeColor),
                    (button.ClientRectangle.Width - (int)textSize.Width - BOX_WIDTH_HEIGHT) / 2,
                    (button.ClientRectangle.Height - BOX_WIDTH_HEIGHT) / 2, BOX_WIDTH_HEIGHT, BOX_WIDTH_HEIGHT);
                e.Graphics.DrawString(LocalizationMgr.PeriodicTableDialogButtonMonoIsotopic, button.Font,
                    new SolidBrush(Color.Black),
                    (button.ClientRectangle.Width - (int)textSize.Width - BOX_WIDTH_HEIGHT) / 2 + BOX_WIDTH_HEIGHT,
                    (button.ClientRectangle.Height - BOX_WIDTH_HEIGHT) / 2);
            }
        }

        /// <summary>
        /// Button click event handler
        /// </summary>
        private void btnIsotope_Click(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button button = sender as Button;
                // The button's visible Text doubles as the lookup key, so an element button only
                // responds if its caption matches a symbol in the data.
                string isotopeName = button.Text;

                if (_isotopeLookUp.Contains(isotopeName))
                {
                    UpdateIsotope(isotopeName);
                }
            }

            // Add To List is enabled even when the symbol is unknown. On a first click this comes
            // after the list box handler has disabled the button during UpdateIsotope.
            btnAddToList.Enabled = true;
            integerControlMaxNumber.Focus();
        }

        /// <summary>
        /// Multi isotope button event handler
        /// </summary>
        private void btnMultiIsotopic_Click(object sender, EventArgs e)
        {
            // A cancelled dialog changes nothing, neither the colours nor the registry.
            ColorDialog colorDialog = new ColorDialog { AllowFullOpen = true };
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                _multiIsotopeColor = colorDialog.Color;

                foreach (Control control in panelPeriodicTable.Controls)
                {
                    Button button = control as Button;

                    // Only buttons tagged MULTI_TAG in InitializeControls are recoloured. The
                    // legend buttons, tagged "Skip", keep their own background.
                    if (button != null && button.Tag != null && button.Tag.ToString() == MULTI_TAG)
                    {
                        button.BackColor = colorDialog.Color;
                    }
                }

                // Refresh forces the legend button to repaint at once, so its painted swatch shows
                // the new colour.
                btnMultiIsotopic.Refresh();
                // The new colour is saved right away, so the choice carries over to later dialogs
                // for this user.
                SaveIsotopesColor();
            }
        }

        /// <summary>
        /// Mono isotope button event handler
        /// </summary>
        private void btnMonoIsotopic_Click(object sender, EventArgs e)
        {
            // Mirrors the multi-isotope handler, but for the mono colour and buttons tagged
            // MONO_TAG.
            ColorDialog colorDialog = new ColorDialog { AllowFullOpen = true };
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                _monoIsotopeColor = colorDialog.Color;

                foreach (Control control in panelPeriodicTable.Controls)
                {
                    Button button = control as Button;

                    if (button != null && button.Tag != null && button.Tag.ToString() == MONO_TAG)
                    {
                        button.BackColor = colorDialog.Color;
                    }
                }

                btnMonoIsotopic.Refresh();
                SaveIsotopesColor();
            }
        }

        /// <summary>
        /// List box selected index change event handler
        /// </summary>
        private void listBoxElements_SelectedIndexChanged(object sender, EventArgs e)
        {
            string isotopeName = listBoxElements.Text;
            // Text is empty when nothing is selected, so clearing the selection skips the update.
            if (_isotopeLookUp.Contains(isotopeName))
            {
                btnDelete.Enabled = true;
                UpdateIsotope(isotopeName);
            }

            // Any list selection disables Add To List until the user clicks a name cell in the
            // grid or an element button.
            if (listBoxElements.SelectedItems.Count > 0)
            {
                btnAddToList.Enabled = false;
            }
        }

        /// <summary>
        /// Form load event handler
        /// </summary>
        private void PeriodicTable_Load(object sender, EventArgs e)
        {
            // Starts each showing with an empty list and grid, and with both action buttons
            // disabled.
            listBoxElements.Items.Clear();
            dataGridViewIsotopes.Rows.Clear();
            btnAddToList.Enabled = false;
            btnDelete.Enabled = false;
            // Sets the Si button's caption to the text "Si" after the designer resources have been
            // applied; the lookup and tooltip matching use this caption.
            btnSi.Text = "Si";
        }

        /// <summary>
        /// override the Form's closing event handler
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {           
            // The close is cancelled first and allowed only if both spin boxes validate. This also
            // covers closing from the title bar, not just the Close button.
            e.Cancel = true;

            if (integerControlMaxNumber.Validate() && integerControlMinNumber.Validate())
            {
                e.Cancel = false;
            }

            base.OnClosing(e);
        }
      
        #endregion Control Events

        #region integerControl Events

        /// <summary>
        /// Integer control for min quantity value changed event handler
        /// </summary>
        private void integerControlMinNumber_ValueChanged(object sender, EventArgs e)
        {
            // Both spin boxes share one check, so changing either one re-evaluates whether Add To
            // List is allowed.
            CheckMinMax();
        }
       
        /// <summary>
        /// Integer control for max quantity value changed event handler
        /// </summary>
        private void integerControlMaxNumber_ValueChanged(object sender, EventArgs e)
        {
            CheckMinMax();
        }

        #endregion integerControl Events
       
        #region Private Methods
              
        /// <summary>
        /// Check for min value is less than or equal to max value
        /// </summary>
        private void CheckMinMax()
        {
            int lower = (int)integerControlMinNumber.Value;
            int upper = (int)integerControlMaxNumber.Value;
            // Add To List is enabled only when min is at most max and at least one element is
            // listed. For example, min 3 and max 2 disable it, while min 2 and max 10 with one
            // listed element enable it.
            btnAddToList.Enabled = lower <= upper && listBoxElements.Items.Count > 0;
        }       

        #endregion Private Methods
    }
}
