namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    using System;
    using System.Windows.Forms;

    using BrimerelFisher.CommonCore.ElementFormsControls.Properties;

    /// <summary>
    /// Defines a control foe entering charge distribution data.
    /// </summary>
    public partial class ChargeDistributionControl : UserControl
    {
        #region Fields (1) 
        /// <summary>
        /// Host callback. ReturnData invokes it only when it has been set.
        /// </summary>
        private ChargeDistributionData m_ChargeDistributionData;
        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Initializes a new instance of the <see cref="ChargeDistributionControl"/> class.
        /// </summary>
        public ChargeDistributionControl()
        {
            this.InitializeComponent();
            this.InitializeControlValues();
        }
        #endregion Constructors 
 
        #region Properties (1) 
        /// <summary>
        /// Gets or sets the charge data.
        /// </summary>
        /// <value>The charge data.</value>
        public ChargeDistributionData ChargeData
        {
            get
            {
                return this.m_ChargeDistributionData;
            }
            set
            {
                this.m_ChargeDistributionData = value;
            }
        }

        #endregion Properties 

        #region Methods (6) 

        // Private Methods (1) 
 
        /// <summary>
        /// Handles the Leave event of the numericUpDownMostAbundant control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void numericUpDownMostAbundant_Leave(object sender, EventArgs e)
        {
        }
 
        /// <summary>
        /// Initializes the control values.
        /// </summary>
        private void InitializeControlValues()
        {
            // The defaults are MostAbundant 1 and HalfWidth 0, both inside the spinner ranges.
            this.Initialize(new ChargeDistributionControlData());
        }
 
        /// <summary>
        /// Initializes the specified charge distribution control data.
        /// </summary>
        /// <param name="chargeDistributionControlData">The charge distribution control data.</param>
        public void Initialize(ChargeDistributionControlData chargeDistributionControlData)
        {
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum and Maximum.
            // The data setters keep MostAbundant within -99 to 99 and HalfWidth within 0 to 99,
            // which match the designer bounds. A null argument throws.
            this.numericUpDownMostAbundant.Value = chargeDistributionControlData.MostAbundant;
            this.numericUpDownHalfWidth.Value = chargeDistributionControlData.HalfWidth;
        }
 
        /// <summary>
        /// Returns the data.
        /// </summary>
        /// <returns>ChargeDistributionControlData.</returns>
        public ChargeDistributionControlData ReturnData()
        {
            // The casts drop any fractional part. The spinner bounds keep both results inside the
            // data setters' ranges, so neither assignment is ignored.
            var data = new ChargeDistributionControlData
            {
                MostAbundant = (int)this.numericUpDownMostAbundant.Value,
                HalfWidth = (int)this.numericUpDownHalfWidth.Value
            };

            if (this.m_ChargeDistributionData != null)
            {
                // Passes a copy so the host and the caller never share the returned instance.
                this.ChargeData(new ChargeDistributionControlData(data));
            }

            return data;
        }
 
        /// <summary>
        /// Handles the Enter event of the numericUpDownMostAbundant control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void numericUpDownMostAbundant_Enter(object sender, EventArgs e)
        {
            // The tooltip text is assigned on focus rather than at construction. Later entries
            // only reassign the same text.
            this.toolTipMostAbundant.SetToolTip(this.numericUpDownMostAbundant, Resources.MostAbundantTooltip);
        }

        /// <summary>
        /// Handles the Enter event of the numericUpDownHalfWidth control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void numericUpDownHalfWidth_Enter(object sender, EventArgs e)
        {
            this.toolTipHalfWidth.SetToolTip(this.numericUpDownHalfWidth, Resources.HalfWidthTooltip);
        }
        #endregion Methods 
    }

    /// <summary>
    /// Handles the charge data.
    /// </summary>
    /// <param name="data">The data.</param>
    public delegate void ChargeDistributionData(ChargeDistributionControlData data);
}
