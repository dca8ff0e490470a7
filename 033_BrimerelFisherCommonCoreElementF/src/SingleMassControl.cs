/*
 * A Windows Forms user control that takes one mass from an editable combo box and a result limit
 * from a numeric box, and reads each value back through a property only when the property is asked
 * for. The constructor builds the child controls first and then sets the limit to the default of
 * 10 from SingleMassControlData. When focus leaves the combo box, the typed mass is kept as a
 * dropdown entry. The element limits and a CalculatedIsotopeList delegate are only stored here,
 * for callers to set and read.
 */
using System;
using System.Windows.Forms;

namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    public class SingleMassControl : UserControl
    {
        private SingleMassControlData m_objSingleMassControlData;
        private ElementLimitsControlData m_objElementLimitsControlData;
        private Label labelMass;
        private System.ComponentModel.IContainer components;
        private ComboBox comboBoxMass;
        private Label LabelMaxResults;
        private NumericUpDown maxResultsNumericUpDown;
        private CalculatedIsotopeList m_CalculatedIsotopes;
        /// <summary>
        /// Holds the last mass that parsed successfully; it is returned unchanged when the box is
        /// empty or its text is not numeric.
        /// </summary>
        private double mass = 12.0;

        public SingleMassControl()
        {

            // This must run first, because it creates the child controls that
            // InitializeControlValues writes to.
            InitializeComponent();
            InitializeControlValues();
        }

        private void InitializeControlValues()
        {
            m_objSingleMassControlData = new SingleMassControlData();
            // Replaces the designer start value of 1 with the data object's default of 10.
            maxResultsNumericUpDown.Value = m_objSingleMassControlData.MaximumResults;
            Initialize(m_objElementLimitsControlData);
        }

        /// <summary>
        /// Stores the limits reference and returns false in every case.
        /// </summary>
        public bool Initialize(ElementLimitsControlData elementLimitsControlData)
        {
            bool blnExitVal = false;
            m_objElementLimitsControlData = elementLimitsControlData;
           

            return blnExitVal;
        }

        public double Mass
        {
            get
            {
                // Parsing uses the current culture, so under a comma-decimal culture the text
                // "13,5" becomes 13.5, and that value also replaces the stored mass for later
                // reads.
                if (!string.IsNullOrEmpty(comboBoxMass.Text))
                {
                    try
                    {
                        mass = Convert.ToDouble(comboBoxMass.Text, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    catch (FormatException)
                    {
                        // On non-numeric text the user is shown a message, and the previous mass
                        // is returned, which is 12.0 before any valid entry.
                        MessageBox.Show("Please enter a numeric value for \"Mass\"");
                    }
                }
                return mass;
            }
        }

        public int MaxResults
        {
            get
            {
                // The box's range of 1 to 400 always fits in a 16-bit integer, and the result is
                // widened to int.
                return Convert.ToInt16(maxResultsNumericUpDown.Text, System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Holds a delegate that takes a Composition; this control only stores it and never calls
        /// it.
        /// </summary>
        public CalculatedIsotopeList CalculatedIsotopes
        {
            get
            {
                return m_CalculatedIsotopes;
            }
            set
            {
                m_CalculatedIsotopes = value;
            }
        }

        public void UpdateElementListData(ElementLimitsControlData elementLimitsControlData)
        {
            m_objElementLimitsControlData = elementLimitsControlData;
        }

        #region Windows Form Designer generated code

        private void comboBoxMass_Leave(object sender, EventArgs e)
        {
            // The trimmed text is compared, so "12" and " 12 " count as one entry and are added
            // once.
            if (comboBoxMass.Items.Contains(comboBoxMass.Text.Trim()) == false)
            {
                comboBoxMass.Items.Add(comboBoxMass.Text.Trim());
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, not during finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text and positions come from the resource file, and the numeric box is limited to 1
        /// through 400 with a start value of 1; each int array gives the low, middle and high parts
        /// and the flags of a decimal, so {400,0,0,0} is 400.
        /// </summary>
        private void InitializeComponent()
        {
	    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrimerelFisher.CommonCore.ElementFormsControls.SingleMassControl));
            this.labelMass = new System.Windows.Forms.Label();
            this.comboBoxMass = new System.Windows.Forms.ComboBox();
            this.LabelMaxResults = new System.Windows.Forms.Label();
            this.maxResultsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.maxResultsNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // labelMass
            // 
            resources.ApplyResources(this.labelMass, "labelMass");
            this.labelMass.Name = "labelMass";
            // 
            // comboBoxMass
            // 
            this.comboBoxMass.FormatString = "\"F2\"";
            this.comboBoxMass.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxMass, "comboBoxMass");
            this.comboBoxMass.Name = "comboBoxMass";
            this.comboBoxMass.Leave += new System.EventHandler(this.comboBoxMass_Leave);
            // 
            // LabelMaxResults
            // 
            resources.ApplyResources(this.LabelMaxResults, "LabelMaxResults");
            this.LabelMaxResults.Name = "LabelMaxResults";
            // 
            // maxResultsNumericUpDown
            // 
            resources.ApplyResources(this.maxResultsNumericUpDown, "maxResultsNumericUpDown");
            this.maxResultsNumericUpDown.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.maxResultsNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.maxResultsNumericUpDown.Name = "maxResultsNumericUpDown";
            this.maxResultsNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // SingleMassControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.maxResultsNumericUpDown);
            this.Controls.Add(this.LabelMaxResults);
            this.Controls.Add(this.comboBoxMass);
            this.Controls.Add(this.labelMass);
            this.Name = "SingleMassControl";
            ((System.ComponentModel.ISupportInitialize)(this.maxResultsNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    #region Delegates

    /// <summary>
    /// Delegate as used in the FormulaControlData.
    /// </summary>
    /// <param name="data"></param>
    public delegate void DelegateFormula(FormulaControlData data);

    /// <summary>
    /// Delegate as used in the ResolutionControlData.
    /// </summary>
    /// <param name="data"></param>
    public delegate void ResolutionData(ResolutionControlData data);

    /// <summary>
    /// Delegate as used in the OutputControlData
    /// </summary>
    /// <param name="data"></param>
    public delegate void DelegateOutput(OutputControlData data);

    /// <summary>
    /// Delegate as used in the ResolutionControlData
    /// </summary>
    /// <param name="enable"></param>
    public delegate void EnableResolution(bool enable);

    /// <summary>
    /// Delegate as used in the SingleMassControl -class. Used to identify calculated isotopes.
    /// </summary>
    /// <param name="data"></param>
    public delegate void CalculatedIsotopeList(BrimerelFisher.CommonCore.Element.Composition data);

    #endregion Delegates
}
