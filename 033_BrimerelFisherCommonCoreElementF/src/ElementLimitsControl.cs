/*
 * Keeps the charge, RDB range, mass tolerance and its unit, and nitrogen rule for the elemental
 * composition limits in the designer's boxes, moving them to and from an ElementLimitsControlData.
 * Initialize copies a data object into the boxes and GetData builds a new one from them, so the
 * two must map combo indexes the same way. OnValidating stops a minimum RDB above the maximum, and
 * GetData runs that check through Validate before it copies the RDB pair.
 */
namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using BrimerelFisher.CommonCore.Data.Business;

    /// <summary>
    /// Control for managing and displaying Element Limits (Charge, RDB, etc...)
    /// </summary>
    public partial class ElementLimitsControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElementLimitsControl"/> class.
        /// </summary>
        public ElementLimitsControl()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, since it writes into the boxes that call creates.
            this.InitiliazeControlValues();
        }         

        /// <summary>
        /// override of the validating method to enforce min being less than max
        /// </summary>
        /// <param name="e">cancel event args</param>
        protected override void OnValidating(CancelEventArgs e)
        {
            // Equal values pass, so min 5 and max 5 is accepted, while min 5.5 and max 5 sets the
            // error.
            if (this.minNumericUpDown.Value > this.maxNumericUpDown.Value)
            {
                this.errorProvider1.SetIconAlignment(this.RDBEquivalentLabel, ErrorIconAlignment.MiddleRight);
                string errorMessage = "Max must be larger than Min";
                this.errorProvider1.SetError(this.RDBEquivalentLabel, errorMessage);
                // Marks validation as failed, so Validate in GetData returns false.
                e.Cancel = true;
            }
            else
            {
                // An empty message removes the error icon left by an earlier failure.
                this.errorProvider1.SetError(this.RDBEquivalentLabel, string.Empty);
            }

            base.OnValidating(e);
        }

        /// <summary>
        /// Initiliazes the control values.
        /// </summary>
        private void InitiliazeControlValues()
        {
            // Loads the data-class defaults into the boxes: RDB -1 to 100, charge 1, 100 Mmu and Even.
            this.Initialize(new ElementLimitsControlData());            
        }

        /// <summary>
        /// Passes in existing Work Item.
        /// </summary>
        /// <param name="elementLimitsControlData">The element limits control data.</param>
        /// <returns><c>true</c> if the specified element limits control data is initialized; otherwise, <c>false</c>.</returns>
        public bool Initialize(ElementLimitsControlData elementLimitsControlData)
        {
            bool returnValue = false;
            // On null nothing is changed and false is returned.
            if (elementLimitsControlData != null)
            {
                // NumericUpDown throws ArgumentOutOfRangeException for a value outside its bounds:
                // -500 to 500 for both RDB boxes and 0 to 1000 for mass tolerance.
                this.minNumericUpDown.Value = (decimal)elementLimitsControlData.MinimumRingDouble;
                this.maxNumericUpDown.Value = (decimal)elementLimitsControlData.MaximumRingDouble;
                this.massToleranceNumericUpDown.Value = (decimal)elementLimitsControlData.MassTolerance;
                // Combo order is Even at 0, None at 1, Odd at 2; GetData reverses this, so None
                // goes to index 1 and comes back as None.
                switch (elementLimitsControlData.NitrogenRule)
                {
                    case NitrogenRule.Even:
                        this.nitrogenRulecomboBox.SelectedIndex = 0;
                        break;
                    case NitrogenRule.Odd:
                        this.nitrogenRulecomboBox.SelectedIndex = 2;
                        break;
                    case NitrogenRule.None:
                        this.nitrogenRulecomboBox.SelectedIndex = 1;
                        break;
                    default:
                        // The RDB and tolerance boxes are already updated when an unknown rule
                        // throws here.
                        throw new ArgumentOutOfRangeException();
                }

                switch (elementLimitsControlData.ToleranceMode)
                {
                    // Combo order is Amu, Mmu, Ppm at indexes 0 to 2, matching the switch in
                    // GetData.
                    case ToleranceMode.Amu:
                        this.massToleranceComboBox.SelectedIndex = 0;
                        break;
                    case ToleranceMode.Mmu:
                        this.massToleranceComboBox.SelectedIndex = 1;
                        break;
                    case ToleranceMode.Ppm:
                        this.massToleranceComboBox.SelectedIndex = 2;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }                             
               
                returnValue = true;
                // The charge box allows -99 to 99, so a charge outside that range throws after
                // true was already chosen.
                this.chargeNumericUpDown.Value = elementLimitsControlData.ChargeState;
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the composition formula.
        /// </summary>
        /// <returns>Structure containing updated formula</returns>
        public ElementLimitsControlData GetData()
        {
            ElementLimitsControlData elementLimitsControl = new ElementLimitsControlData();
                     
            // If validation fails, min and max keep the data-class defaults of -1 and 100 rather
            // than the box values.
            if (this.Validate())
            {
                elementLimitsControl.MinimumRingDouble = (double)this.minNumericUpDown.Value;
                elementLimitsControl.MaximumRingDouble = (double)this.maxNumericUpDown.Value;
            }

            elementLimitsControl.MassTolerance = (double)this.massToleranceNumericUpDown.Value;
            // No default branch: with nothing selected (index -1) the rule stays at the
            // constructor's Even.
            switch (this.nitrogenRulecomboBox.SelectedIndex)
            {
                case 2:
                    elementLimitsControl.NitrogenRule = NitrogenRule.Odd;
                    break;
                case 0:
                    elementLimitsControl.NitrogenRule = NitrogenRule.Even;
                    break;
                case 1:
                    elementLimitsControl.NitrogenRule = NitrogenRule.None;
                    break;
            }

            // Likewise an unselected box leaves the tolerance mode at the default Mmu.
            switch (this.massToleranceComboBox.SelectedIndex)
            {
                case 0:
                    elementLimitsControl.ToleranceMode = ToleranceMode.Amu;
                    break;
                case 1:
                    elementLimitsControl.ToleranceMode = ToleranceMode.Mmu;
                    break;
                case 2:
                    elementLimitsControl.ToleranceMode = ToleranceMode.Ppm;
                    break;
            }                       
            elementLimitsControl.ChargeState = (int)this.chargeNumericUpDown.Value;
            return elementLimitsControl;
        }
    }
}
