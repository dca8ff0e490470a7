namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    using System;
    using System.Windows.Forms;

    using BrimerelFisher.CommonCore.Element.Simulation;
    using BrimerelFisher.CommonCore.Element.Utilities;
    using BrimerelFisher.CommonCore.ElementFormsControls.Properties;

    /// <summary>
    /// Control used to provide adducts.
    /// It has controls for choosing the identity of the adduct and the concentration of 
    /// a particular adduct.
    /// </summary>
    public partial class AdductControl : UserControl
    {
        #region Fields (1) 

        /// <summary>
        /// Holds a clone of the data last passed to Initialize, or defaults from
        /// InitializeControlValues. ReturnData builds its result from the widgets, not from this
        /// field.
        /// </summary>
        private AdductControlData _adductControlData;

        /// <summary>
        /// Host callback. ReturnData invokes it only when it has been set.
        /// </summary>
        private AdductData _adduct;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="AdductControl"/> class.
        /// </summary>
        public AdductControl()
        {
            this.InitializeComponent();
            // Must run after InitializeComponent, because it selects items in the combo boxes that
            // method fills.
            this.InitializeControlValues();
        }

        #endregion Constructors 
 
        #region Properties (1) 

        /// <summary>
        /// Gets or sets the adduct.
        /// This is declared used to have callbacks to the parent after a change has been made.
        /// </summary>
        /// <value>The adduct.</value>
        public AdductData Adduct
        {
            get 
            { 
                return this._adduct; 
            }
            set
            {
                this._adduct = value;
            }
        }

        #endregion Properties 

        #region Methods (13) 

        // Private Methods (8) 
 
        /// <summary>
        /// Initializes the control values.
        /// </summary>
        private void InitializeControlValues()
        {
            this._adductControlData = new AdductControlData();

            this.comboIdentity.SelectedIndex = 0;
            // Index 0 maps to Concentration.One in Initialize, which matches the AdductControlData
            // default.
            this.comboConcentration.SelectedIndex = 0;
            // Brings the enabled state in line with the check box, because its change handler has
            // not run for the initial state.
            this.EnableControls();
        }
 
        /// <summary>
        /// Initializes the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>True if succeeded, else False</returns>
        public bool Initialize(AdductControlData data)
        {
            // The clone keeps later changes to the caller's object from reaching this control. A
            // null argument throws here.
            AdductControlData elementData = data.Clone() as AdductControlData;
            bool result = true;

            this._adductControlData = elementData;

            this.comboIdentity.SelectedItem = this._adductControlData.Identity;

            // These indices assume the concentration items are ordered One, Low, High, 100%.
            // ReturnData maps back by comparing text with resource strings, so the item list, this
            // switch and those strings must stay in step.
            switch (this._adductControlData.Concentration)
            {
                case Concentration.One:
                    this.comboConcentration.SelectedIndex = 0;
                    break;
                case Concentration.Low:
                    this.comboConcentration.SelectedIndex = 1;
                    break;
                case Concentration.High:
                    this.comboConcentration.SelectedIndex = 2;
                    break;
                case Concentration.HundredPercent:
                    this.comboConcentration.SelectedIndex = 3;
                    break;
                default:
                    // An undefined enum value throws after the stored data and the identity
                    // selection have already been replaced.
                    throw new ArgumentOutOfRangeException();
            }

            this.useAdductsCheckBox.Checked = this._adductControlData.UseAdducts;

            // CheckedChanged fires only when the value changes, so this call covers the case where
            // UseAdducts equals the current state.
            this.EnableControls();

            return result;
        }
 
        /// <summary>
        /// Enables the controls.
        /// </summary>
        private void EnableControls()
        {
            this.comboIdentity.Enabled = this.useAdductsCheckBox.Checked;
            this.comboConcentration.Enabled = this.useAdductsCheckBox.Checked;
            this.labelIdentity.Enabled = this.useAdductsCheckBox.Checked;
            this.labelConcentration.Enabled = this.useAdductsCheckBox.Checked;
        }
 
        /// <summary>
        /// Returns the data.
        /// </summary>
        /// <returns>AdductControlData.</returns>
        public AdductControlData ReturnData()
        {
            Concentration concentration;
            // Text that matches none of the three resource strings, including an empty selection,
            // falls through to High.
            if (this.comboConcentration.Text == Resources.AdductControl_ReturnData_One)
            {
                concentration = Concentration.One;
            }
            else if (this.comboConcentration.Text == Resources.AdductControl_ReturnData__100_)
            {
                concentration = Concentration.HundredPercent;
            }
            else if (this.comboConcentration.Text == Resources.AdductControl_ReturnData_Low)
            {
                concentration = Concentration.Low;
            }
            else
            {
                concentration = Concentration.High;
            }

            AdductControlData data;

            data = new AdductControlData
            {
                Identity = this.comboIdentity.Text,
                Concentration = concentration,
                UseAdducts = this.useAdductsCheckBox.Checked
            };

            // The host receives its own copy, so the host and the caller never share the returned
            // instance.
            if (this._adduct != null)
            {
                // set the adduct in the parent.
                this.Adduct(new AdductControlData(data));
            }

            return data;
        }

        /// <summary>
        /// Handles the MouseLeave event of the comboIdentity control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboIdentity_MouseLeave(object sender, EventArgs e)
        {
            // Clearing the text on leave means the tooltip appears only while the pointer is over
            // the combo.
            this.toolTipIdentity.SetToolTip(this.comboIdentity, string.Empty);
        }

        /// <summary>
        /// Handles the MouseLeave event of the comboConcentration control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboConcentration_MouseLeave(object sender, EventArgs e)
        {
            this.toolTipConcentration.SetToolTip(this.comboConcentration, string.Empty);
        }
 
        /// <summary>
        /// Handles the MouseEnter event of the comboIdentity control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboIdentity_MouseEnter(object sender, EventArgs e)
        {
            // The text is set on enter and cleared on leave, so the tooltip appears only while the
            // pointer is over the combo.
            this.toolTipIdentity.SetToolTip(this.comboIdentity, Properties.Resources.AdductIdentityTooltip);
        }

        /// <summary>
        /// Handles the MouseEnter event of the comboConcentration control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboConcentration_MouseEnter(object sender, EventArgs e)
        {
            this.toolTipConcentration.SetToolTip(this.comboConcentration, Properties.Resources.AdductConcentrationTooltip);
        }

        /// <summary>
        /// Handles the CheckedChanged event of the useAdductsCheckBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void useAdductsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls();
        }

        #endregion Methods 
    }
  
    /// <summary>
    /// Handles the adduct configuration changes.
    /// </summary>
    /// <param name="data">The data.</param>
    public delegate void AdductData(AdductControlData data);
}
