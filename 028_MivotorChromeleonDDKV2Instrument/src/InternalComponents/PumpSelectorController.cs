/*
 * Binds a combo box listing the pump subsystem's pumps to a string property that holds the
 * selected pump's name, and an optional check box to a numeric property for synchronizing with
 * that pump. The constructor creates a child component named PumpSelector, fills the combo box and
 * creates the step controllers. Once the pump property step is connected, update-all mode
 * reconciles the stored name with the list, falling back to a default pump. After that, each
 * change of the property's Value re-evaluates the sync check box and raises SelectedPumpChanged.
 * Without a sync property the check box is just unchecked and disabled.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
	public class PumpSelectorController
	{
		/// <summary>
		/// Only syncWithPumpSymbol may be null; a null there leaves the sync check box without a
		/// controller, as handled in InitSyncWithPumpCheckBox.
		/// </summary>
		public PumpSelectorController(IEditorComponent component,
                                      IStringProperty selectedPumpSymbol,
                                      ComboBox selectedPumpComboBox,
                                      INumericProperty syncWithPumpSymbol,
                                      CheckBox snycWithPumpCheckBox)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            if (selectedPumpSymbol == null)
                throw new ArgumentNullException("selectedPumpSymbol");
            if (selectedPumpComboBox == null)
                throw new ArgumentNullException("selectedPumpComboBox");
            if (snycWithPumpCheckBox == null)
                throw new ArgumentNullException("snycWithPumpCheckBox");
            m_SelectedPumpSymbol = selectedPumpSymbol;
            m_SelectedPumpComboBox = selectedPumpComboBox;
            m_SyncWithPumpSymbol = syncWithPumpSymbol;
            m_SyncWithPumpCheckBox = snycWithPumpCheckBox;
            // The controllers are created on this child component, not on the passed one, so page
            // events, edit mode and the pump subsystem are all taken from it.
            m_Component = component.CreateComponent(null, "PumpSelector");
            component.Children.Add(m_Component);
            m_Component.PageEnterEvent += new EventHandler<PageEnterArgs>(m_Component_PageEnterEvent);
            // Pump combo box
            InitConnectedPumpComboBox();
            // Runs after the combo box setup; until it creates the sync controller,
            // EnableSyncWithPumpCheckBox has nothing to act on.
            InitSyncWithPumpCheckBox();
        }

        /// <summary>
        /// Returns the currently selected pump, in case no one existing - null.
        /// </summary>
        /// <returns>The first found pump for the currently selected.</returns>
        public IPumpDescription GetSelectedPump()
        {
            // No bound value yet means no selection.
            if (m_SelectedPumpController.SymbolValue == null)
                return null;
            // Trim drops surrounding blanks from the stored name; the comparison with device names
            // is exact and case sensitive, the first matching pump wins, and null comes back if
            // none matches.
            string selectedPump = m_SelectedPumpController.SymbolValue.BindingValue.Trim();
            return (from pump in m_Component.SystemComponent.PumpSubsystem.Pumps
                    where selectedPump.Equals(pump.DeviceSymbol.Name,
                                              StringComparison.InvariantCulture)
                    select pump).FirstOrDefault();
        }

        /// <summary>
        /// False when nothing is selected or the stored name matches no pump.
        /// </summary>
        private bool IsSelectedPumpSynchronizable()
        {
            IPumpDescription pump = GetSelectedPump();
            if (pump == null)
                return false;
            return pump.IsSynchronizable;
        }

        void m_Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Entering the page always refreshes whether the check box is enabled, but writes the
            // sync value only in update-all mode.
            EnableSyncWithPumpCheckBox(m_Component.EditMethod.Mode == EditMode.UpdateAll);
        }

        #region Member

        IEditorComponent m_Component;

        IStringProperty m_SelectedPumpSymbol;
        ComboBox m_SelectedPumpComboBox;
        PropertyStepTextController m_SelectedPumpController;

        INumericProperty m_SyncWithPumpSymbol;
        CheckBox m_SyncWithPumpCheckBox;
        PropertyStepCheckBoxController m_SyncWithPumpController;

        #endregion

        #region Event

        /// <summary>
        /// Is fired when the connected pump (property) is changed.
        /// </summary>
        public event EventHandler<EventArgs> SelectedPumpChanged;

        #endregion

        #region Pump selector comboBox

        void InitConnectedPumpComboBox()
        {
            // The connected handler is attached before the combo box is filled, so it can rely on
            // the entries once the property value is initialized.
            m_SelectedPumpController = new PropertyStepTextController(m_Component, m_SelectedPumpComboBox, m_SelectedPumpSymbol);
            // Is called after the value is initialized.
            m_SelectedPumpController.PropertyStepConnected += new EventHandler<EventArgs>(m_SelectedPumpController_PropertyStepConnected);
            foreach (IPumpDescription pumpInfo in m_Component.SystemComponent.PumpSubsystem.Pumps)
            {
                m_SelectedPumpComboBox.Items.Add(new ComboBoxEntry(pumpInfo.DeviceSymbol));
                // After any add the count is at least one, so the first pump stays selected and
                // its name shown; with no pumps the combo box stays empty and unselected.
                if (m_SelectedPumpComboBox.Items.Count > 0)
                {
                    m_SelectedPumpComboBox.SelectedIndex = 0;
                    m_SelectedPumpComboBox.Text = m_SelectedPumpComboBox.Items[0].ToString();
                }
            }
        }

        /// <summary>
        /// In update-all mode the stored name is matched case-insensitively against the entries; if
        /// none matches, a default pump is selected and its name written back to the property. In
        /// every mode the value-change handler is attached afterwards.
        /// </summary>
        void m_SelectedPumpController_PropertyStepConnected(object sender, EventArgs e)
        {
            if (m_Component.EditMethod.Mode == EditMode.UpdateAll)
            {
                string currentPump = m_SelectedPumpController.SymbolValue.BindingValue;
                ComboBoxEntry comboBoxEntry = m_SelectedPumpComboBox.Items.OfType<ComboBoxEntry>()
                                                .FirstOrDefault(entry => entry.DeviceSymbol.Name.Equals(
                                                        currentPump, StringComparison.InvariantCultureIgnoreCase));
                if (comboBoxEntry != null)
                {
                    m_SelectedPumpComboBox.SelectedItem = comboBoxEntry;
                }
                else
                {
                    comboBoxEntry = GetDefaultComboBoxEntry();
                    if (comboBoxEntry != null)
                    {
                        m_SelectedPumpComboBox.SelectedItem = comboBoxEntry;
                        m_SelectedPumpController.SymbolValue.BindingValue = comboBoxEntry.ToString();
                    }
                }
            }
            // Must be the clever spot, but note the property changes later on!
            // (only by setting it's value...) because the step is relative to start...!
            m_SelectedPumpController.SymbolValue.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SymbolValue_PropertyChanged);
        }

        /// <summary>
        /// Returns null for an empty list, otherwise the first entry IsRightPump accepts, otherwise
        /// the first entry.
        /// </summary>
        private ComboBoxEntry GetDefaultComboBoxEntry()
        {
            var comBoxEntries = m_SelectedPumpComboBox.Items.OfType<ComboBoxEntry>();
            if (!comBoxEntries.Any())
                return null;
            // Find a defined default pump
            ComboBoxEntry result = comBoxEntries.FirstOrDefault(entry => IsRightPump(entry.DeviceSymbol));
            if (result != null)
                return result;
            // take the first pump as default
            return comBoxEntries.First();
        }

        /// <summary>
        /// A pump with a numeric Location child is the default only when Location is 0. Without
        /// that child the pump must sit at index 1 among the flow devices of a dual pump module,
        /// e.g. a module with flow children A and B makes B the default.
        /// </summary>
        bool IsRightPump(IDevice flowUnit)
        {
            var location = flowUnit.Child("Location") as INumericProperty;
            if (location != null)
                return location.Value == 0;            
            return GetPumpIndex(flowUnit) == 1;
        }

        /// <summary>
        /// Position of the pump among its parent's flow devices, or -1 when the parent is no dual
        /// pump module or the pump is not found among them.
        /// </summary>
        int GetPumpIndex(IDevice flowUnit)
        {
            var dualPumpModule = flowUnit.Parent as IDevice;
            if (dualPumpModule != null && IsDualPumpModule(dualPumpModule))
            {
                return dualPumpModule.Children
                    .Where(child => GenericPump.IsFlowDevice(child))
                    .ToList().IndexOf(flowUnit);
            }
            return -1;
        }

        /// <summary>
        /// A module counts as dual only if it has a numeric ModelVariant child whose value is 4;
        /// without that child the answer is false.
        /// </summary>
        bool IsDualPumpModule(IDevice pumpModule)
        {
            var modelVariant = pumpModule.Child("ModelVariant") as INumericProperty;
            if (modelVariant != null)
                return modelVariant.Value == 4;
            return false;
        }

        void SymbolValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to Value matter; other property names are ignored.
            if (e.PropertyName == "Value")
            {
                // the user can check this checkbox now!
                EnableSyncWithPumpCheckBox(true);
                // append selected pump info
                if (SelectedPumpChanged != null)
                    SelectedPumpChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// In the case of a single pump method.
        /// </summary>
        void InitSyncWithPumpCheckBox()
        {
            if (m_SyncWithPumpSymbol != null)
            {
                m_SyncWithPumpController = new PropertyStepCheckBoxController(m_Component, m_SyncWithPumpCheckBox, m_SyncWithPumpSymbol);
            }
            else
            {
                // hide sync checkbox in the case of a single pump system
                m_SyncWithPumpCheckBox.Checked = false;
                m_SyncWithPumpCheckBox.Enabled = false;
            }
        }

        /// <summary>
        /// Does nothing without a sync controller. The check box is enabled only for a
        /// synchronizable selected pump; when removeStep is true the sync value is also set to 1 or
        /// 0 to match, so choosing a pump that cannot synchronize also clears the sync value.
        /// </summary>
        void EnableSyncWithPumpCheckBox(bool removeStep)
        {
            if (m_SyncWithPumpController != null)
            {
                bool enableSyncWithPump = IsSelectedPumpSynchronizable();
                m_SyncWithPumpCheckBox.Enabled = enableSyncWithPump;
                if (removeStep)
                    (m_SyncWithPumpController.SymbolValue as INumericSymbolValue).Value = (enableSyncWithPump) ? 1 : 0;
            }
        }
        
        #endregion

        #region Local Classes
        /// <summary>
        /// For containing device symbol, and in order to display the devicename to the user.
        /// </summary>
        private class ComboBoxEntry
        {
            /// <summary>
            /// Keeps the device so entries can be compared by device name while the combo box shows
            /// that name.
            /// </summary>
            public ComboBoxEntry(IDevice deviceSymbol)
            {
                this.DeviceSymbol = deviceSymbol;
            }

            public IDevice DeviceSymbol { get; private set; }

            /// <summary>
            /// ToString is overwritten to be compatible with other controls.
            /// </summary>
            /// <returns>The device name.</returns>
            public override string ToString()
            {
                // The entry's text is the device name, which is also what gets written into the
                // pump property when a default is chosen.
                return DeviceSymbol.Name;
            }
        }
        #endregion

    }
}
