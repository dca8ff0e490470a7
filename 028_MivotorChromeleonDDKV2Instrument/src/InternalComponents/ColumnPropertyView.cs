/*
 * Shows a read-only table of column data: one row per entry in the fixed ColumnProperties list and
 * one column per device under the hosting page's component that the IsColumn extension accepts (it
 * has Length, Diameter and InjectionCounter children). The table is rebuilt by Fill each time the
 * page raises PageEnterEvent, which is hooked up only once Initialize has stored the page. A
 * property row appears only if at least one device has that property at or above
 * MinimumPropertyAuditLevel. Cells of a device whose card state is not OK are left blank, except
 * in the card-state row itself. Any selection is cleared as soon as it is made.
 */
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Properties;
    using Symbols;
    using Symbols.Client;
    using System.Collections.Generic;

    /// <summary>
    /// <para>
    /// The user control is to show status and data for columns (COP and non-COP)
    /// <br />
    /// Range of control:
    /// <br />
    /// Only show the scoped columns in the page, a page could have a sub-node of devices, such as solvents, pumps,
    /// ECD cells, however the control itself will ignore those devices that do not indeed contains a column symbol that
    /// fulfils its functions, this will ensue that the control works on all devices that eventually contains a column 
    /// symbol.
    /// <br />
    /// </para>
    /// </summary>
    public class ColumnPropertyView : System.Windows.Forms.ListView, IInitPage
    {
        #region Private Fields
        
        /// <summary>
        /// Backing field for NumericPropertyFormatInfo; stays null until the property is first
        /// read.
        /// </summary>
        private NumericFormatInfo m_NumericPropertyFormatInfo;
        
        #endregion
        
        #region Properties

        /// <summary>
        /// Stored by Initialize. While it is null, AllColumnSymbols returns an empty list, so the
        /// constructor's header build produces only the first caption column.
        /// </summary>
        private IPage Page { get; set; }

        /// <summary>
        /// One lazily created format instance is shared by the cell text in Fill and the card-state
        /// test in IsCardStateOK, so both format values the same way.
        /// </summary>
        private NumericFormatInfo NumericPropertyFormatInfo
        {
            get
            {
                if (m_NumericPropertyFormatInfo == null)
                {
                    m_NumericPropertyFormatInfo = new NumericFormatInfo(false);
                    // UseUnits is switched on before the first use; later reads reuse this
                    // configured instance.
                    m_NumericPropertyFormatInfo.UseUnits = true;
                }
                return m_NumericPropertyFormatInfo;
            }
        }
        #endregion

        #region Public UI Elements

        /// <summary>
        /// <para>
        /// The default constructor to initialize the a column list view control
        /// </para>
        /// </summary>
        public ColumnPropertyView()
        {
            this.ShowItemToolTips = true; //needed to allow tooltip text to be shown, added to init for consistency with tooltip set
            // Default threshold for the row filter in Fill; the designer can change it through the
            // public property.
            this.MinimumPropertyAuditLevel = AuditLevel.Debug; 
            this.View = System.Windows.Forms.View.Details; // View must be set first before adding columns
            this.GridLines = true;  //If set to true, the ListView control displays with gridlines.
            this.Anchor = ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            // Runs before Initialize, so Page is still null and only the caption column exists
            // here; device columns are added when Fill runs on page entry.
            this.SetColumnHeaders();
            // The handler empties the selection on every change, so rows cannot stay selected.
            this.SelectedIndexChanged += ListView_SelectedIndexChanged;
        }

        /// <summary>
        /// Called by the design time to initialize the control and prepare it for user interaction. 
        /// </summary>
        /// <param name="page">The parent page that hosts this control.</param>
        /// <param name="editMethod">The EditMethod object of the current page.</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Page = page;
            // Fill runs only through this event. Each call to Initialize adds another handler, and
            // Fill then runs once per subscription on each page entry.
            Page.Component.PageEnterEvent += Component_PageEnterEvent;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// <para>
        /// AuditLevel to control which properties will be shown
        /// </para>
        /// </summary>
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.Description("Specifies the minimum audit level for a property to be displayed.")]
        public AuditLevel MinimumPropertyAuditLevel { get; set; }
        #endregion

        #region Auxiliraries
        /// <summary>
        /// Computed again on every read, with a fresh list from the page component's device-type
        /// children filtered by IsColumn. Fill reads it once per property row and again per row for
        /// the cells, so the device order stays the same only while the symbol tree is unchanged.
        /// </summary>
        private IList<ISymbol> AllColumnSymbols
        {
            get
            {
                if (this.Page == null)
                    return new List<ISymbol>();
                return this.Page.Component.Symbol.ChildrenOfType(SymbolType.Device)
                    .Where(device => device.IsColumn()).ToList();
            }
        }
        /// <summary>
        /// This method uses the column symbols and column properties fetched
        /// previously to construct a new columns view.
        /// </summary>
        private void SetColumnHeaders()
        {
            // Clearing first lets Fill call this on every page entry without headers piling up.
            this.Columns.Clear();

            ColumnHeader firstColumn = this.Columns.Add(Resources.ColumnPropertyViewHeader);
            firstColumn.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);

            foreach (ISymbol columnSymbol in this.AllColumnSymbols)
            {
                // One header per device, in AllColumnSymbols order, which is also the order in
                // which Fill appends sub-items for each row.
                this.Columns.Add(columnSymbol.Name);
                firstColumn.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            }
            
            //Add an end column with zero width to take up the rest of the blank area
            if (this.AllColumnSymbols.Count > 0)
            {
                // Added only when at least one device column exists. Example: two devices give
                // four headers: caption, device A, device B and this blank one.
                this.Columns.Add(string.Empty, 0);
            }
        }

        /// <summary>
        /// This function fills the internal lookup table to construct
        /// the status view using the information fetched originally
        /// </summary>        
        private void Fill()
        {
            // Items are cleared and headers rebuilt so devices added or removed since the last
            // page entry are reflected.
            this.Items.Clear();
            this.ShowItemToolTips = true; // show helpText as tooltipText for each listviewitem
            this.SetColumnHeaders();

            if (ColumnProperties.All == null)
                return;

            // Rows follow the declared order of the static ColumnProperties array.
            foreach (var columnProperty in ColumnProperties.All)
            {
                // Only need to check all columns to examine whether we should show particular value
                bool shouldShow = false;
                foreach (var columnSymbol in this.AllColumnSymbols)
                {
                    // Looks the property up by name among the device's children; a child that is
                    // not an IProperty counts as absent.
                    var oneColumnSymbol = columnSymbol.Children[columnProperty.PropertyName] as IProperty;
                    // A single device meeting the audit threshold is enough to show the row for
                    // all devices.
                    if (oneColumnSymbol != null && oneColumnSymbol.AuditLevel >= MinimumPropertyAuditLevel)
                    {
                        shouldShow = true;
                        break;
                    }
                }

                // If no device qualifies, the row is skipped entirely and no item is added.
                if (!shouldShow)
                {
                    continue;
                }

                ListViewItem item;
                // The item text is the localized caption; each loop pass below appends one
                // sub-item per device, in header order.
                item = this.Items.Add(columnProperty.DisplayName);
                foreach (var columnSymbol in this.AllColumnSymbols)
                {
                    // The card-state row is exempt from the gate, so it still shows a non-OK
                    // state. Example: a device whose CardState formats as "NoChip" shows the
                    // no-chip description in that row and empty cells in SerialNo, Length and
                    // every other row.
                    if (columnProperty.PropertyName != SymbolName.CardState && !this.IsCardStateOK(columnSymbol))
                    {
                        item.SubItems.Add(string.Empty);
                    }
                    else
                    {
                        IProperty property = columnSymbol.Children[columnProperty.PropertyName] as IProperty;
                        if (property == null)
                        {
                            // In WinForms, a sub-item's ForeColor is honoured only when
                            // UseItemStyleForSubItems is false, so the red "not found" text needs
                            // this line.
                            item.UseItemStyleForSubItems = false;
                            item.SubItems.Add(Resources.NotFound).ForeColor = Color.Red;
                        }
                        else
                        {       
                            // The tooltip belongs to the whole row, so each device that has the
                            // property overwrites it and the last one wins.
                            item.ToolTipText = property.HelpText;
                            // String properties show their raw value; numeric ones are formatted
                            // below; any other property kind gets an empty cell.
                            var stringProperty = property as IStringProperty;
                            if (stringProperty != null)
                            {
                                item.SubItems.Add(stringProperty.Value);
                            }
                            else
                            {
                                var numericProperty = property as INumericProperty;
                                if (numericProperty != null)
                                {
                                    ITypeNumeric dataType = numericProperty.DataType;
                                    if (dataType != null)
                                    {
                                        string displayValue;
                                        // The value is formatted through the shared format info,
                                        // with units enabled.
                                        displayValue = dataType.ToString(numericProperty.Value, NumericPropertyFormatInfo);
                                        if (columnProperty.PropertyName == SymbolName.CardState)
                                        {
                                            // Only the card-state row swaps the formatted text for
                                            // a localized description from
                                            // GetCardStateDescription.
                                            displayValue = this.GetCardStateDescription(displayValue);
                                        }
                                        item.SubItems.Add(displayValue);
                                    }
                                }
                                else
                                {
                                    item.SubItems.Add(string.Empty);
                                }
                            }
                        }
                    }
                }
            }

            // Headers are resized to their caption width only when at least one row was added.
            if (this.Items.Count > 0)
            {
                foreach (ColumnHeader column in this.Columns)
                    column.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            }
            this.Refresh();
        }

        private bool IsCardStateOK(ISymbol columnSymbol)
        {
            // Reads CardState with Child rather than the Children indexer used in Fill. A device
            // without a numeric CardState is never OK, so all of its cells outside the card-state
            // row stay blank.
            INumericProperty cardStateSymbol = columnSymbol.Child(SymbolName.CardState) as INumericProperty;
            // The comparison uses the same formatted text as the display and ignores case, so "ok"
            // and "OK" both pass.
            return cardStateSymbol != null 
                && string.Equals(cardStateSymbol.DataType.ToString(cardStateSymbol.Value, NumericPropertyFormatInfo), PropertyValue.OK, System.StringComparison.InvariantCultureIgnoreCase);            
        }

        /// <summary>
        /// Maps formatted card-state text to a caption: "OK" to the OK text, "NoChip" to the
        /// no-chip text, ignoring case. Anything else, including an empty string, gives the
        /// unknown-format text.
        /// </summary>
        private string GetCardStateDescription(string displayValue)
        {
            if (string.Equals(displayValue, PropertyValue.OK, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return Resources.CardSateOK;
            }
            else if (string.Equals(displayValue, PropertyValue.NoChip, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return Resources.CardStateNoChip;
            }
            else
            {
                return Resources.CardStateUnknownFormat;
            }
        }
        #endregion

        #region Private Event Handler
        /// <summary>
        /// This method is used to clear selected items browsing the property list because
        /// this grid view is technically of no use when there are properties selected
        /// </summary>
        private void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Clearing the selection here raises SelectedIndexChanged again, but the selection is
            // then already empty.
            this.SelectedItems.Clear();
        }
        #endregion

        #region Event Handlers
        void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Every page entry discards and rebuilds headers and rows, so the view always reflects
            // the current symbol values.
            Fill();
        }

        #endregion

        #region Utilities
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Maps device child-symbol names to localized row captions; its order is the row order in
        /// Fill.
        /// </summary>
        private static class ColumnProperties
        {
            public static IEnumerable<ColumnProperty> All {get { return s_ColumnProperties; } }

            /// <summary>
            /// CardState comes first, so the state row sits at the top of the table.
            /// </summary>
            private static ColumnProperty[] s_ColumnProperties = new ColumnProperty[]
                    {
                        new ColumnProperty() { PropertyName = SymbolName.CardState, DisplayName = Resources.ColumnPropertyViewCardState},
                        new ColumnProperty() { PropertyName = "SerialNo", DisplayName = Resources.ColumnPropertyViewSerialNo },
                        new ColumnProperty() { PropertyName = "BatchNumber", DisplayName = Resources.ColumnPropertyViewBatchNumber },
                        new ColumnProperty() { PropertyName = "Description", DisplayName = Resources.ColumnPropertyViewDescription },
                        new ColumnProperty() { PropertyName = "ProductId", DisplayName = Resources.ColumnPropertyViewProductId },
                        new ColumnProperty() { PropertyName = "CustomId", DisplayName = Resources.ColumnPropertyViewCustomId },
                        new ColumnProperty() { PropertyName = "Manufacturer", DisplayName = Resources.ColumnPropertyViewManufacturer },
                        new ColumnProperty() { PropertyName = "DateOfManufacture", DisplayName = Resources.ColumnPropertyViewDateOfManufacture },
                        new ColumnProperty() { PropertyName = "VoidVolume", DisplayName = Resources.ColumnPropertyViewVoidVolume },
                        new ColumnProperty() { PropertyName = "PackingMaterial", DisplayName = Resources.ColumnPropertyViewPackingMaterial },
                        new ColumnProperty() { PropertyName = "ParticleSize", DisplayName = Resources.ColumnPropertyViewParticleSize },
                        new ColumnProperty() { PropertyName = "Length", DisplayName = Resources.ColumnPropertyViewLength },
                        new ColumnProperty() { PropertyName = "Diameter", DisplayName = Resources.ColumnPropertyViewDiameter },
                        new ColumnProperty() { PropertyName = "Temp_LowerLimit", DisplayName = Resources.ColumnPropertyViewTempLowerLimit },
                        new ColumnProperty() { PropertyName = "Temp_UpperLimit", DisplayName = Resources.ColumnPropertyViewTempUpperLimit },
                        new ColumnProperty() { PropertyName = "Temp_Min", DisplayName = Resources.ColumnPropertyViewTempMin },
                        new ColumnProperty() { PropertyName = "Temp_Max", DisplayName = Resources.ColumnPropertyViewTempMax },
                        new ColumnProperty() { PropertyName = "Pressure_UpperLimit", DisplayName = Resources.ColumnPropertyViewPressureUpperLimit },
                        new ColumnProperty() { PropertyName = "Pressure_Max", DisplayName = Resources.ColumnPropertyViewPressureMax },
                        new ColumnProperty() { PropertyName = "pH_LowerLimit", DisplayName = Resources.ColumnPropertyViewPHLowerLimit },
                        new ColumnProperty() { PropertyName = "pH_UpperLimit", DisplayName = Resources.ColumnPropertyViewPHUpperLimit },
                        new ColumnProperty() { PropertyName = "Injections_Limit", DisplayName = Resources.ColumnPropertyViewInjectionsLimit },
                        new ColumnProperty() { PropertyName = "InjectionCounter", DisplayName = Resources.ColumnPropertyViewInjectionCounter },
                        new ColumnProperty() { PropertyName = "DateOfExpiration", DisplayName = Resources.ColumnPropertyViewDateOfExpiration },
                        new ColumnProperty() { PropertyName = "DateOfFirstUse", DisplayName = Resources.ColumnPropertyViewDateOfFirstUse },
                        new ColumnProperty() { PropertyName = "DateOfLastUse", DisplayName = Resources.ColumnPropertyViewDateOfLastUse },
                        new ColumnProperty() { PropertyName = "StorageCondition", DisplayName = Resources.StorageCondition },
                        new ColumnProperty() { PropertyName = "Application", DisplayName = Resources.ColumnPropertyViewApplication },
                        new ColumnProperty() { PropertyName = "Comment", DisplayName = Resources.ColumnPropertyViewComment },
                        new ColumnProperty() { PropertyName = "StationaryPhase", DisplayName = Resources.ColumnPropertyViewStationaryPhase },
                        new ColumnProperty() { PropertyName = "TotalCarbonContent", DisplayName = Resources.ColumnPropertyViewTotalCarbonContent },
                        new ColumnProperty() { PropertyName = "FlowRate_UpperLimit", DisplayName = Resources.ColumnPropertyViewFlowRateUpperLimit },
                        new ColumnProperty() { PropertyName = "FlowRate_Max", DisplayName = Resources.ColumnPropertyViewFlowRateMax },
                        new ColumnProperty() { PropertyName = "TotalEluentPumped", DisplayName = Resources.ColumnPropertyViewTotalEluentPumped },
                        new ColumnProperty() { PropertyName = "TotalVolumeInjected", DisplayName = Resources.ColumnPropertyViewTotalVolumeInjected },
                        new ColumnProperty() { PropertyName = "PoreSize", DisplayName = Resources.ColumnPropertyViewPoreSize },
                        new ColumnProperty() { PropertyName = "EndCapped", DisplayName = Resources.ColumnPropertyViewEndCapped }
                    };
        }

        private static class PropertyValue
        {
            /// <summary>
            /// Compared ignoring case against a property value formatted with
            /// NumericPropertyFormatInfo.
            /// </summary>
            public const string OK = "OK";
            public const string NoChip = "NoChip";
        }
        
        private static class SymbolName
        {
            public const string ActiveColumn = "ActiveColumn";
            /// <summary>
            /// Used both as a row in ColumnProperties and as the gate checked by IsCardStateOK.
            /// </summary>
            public const string CardState = "CardState";
        }
    }

    /// <summary>
    /// Pairs a child-symbol name, looked up on each column device, with the caption shown as that
    /// row's first cell.
    /// </summary>
    public class ColumnProperty
    {
        public string PropertyName { get; set; }
        public string DisplayName { get; set; }
    }

}
