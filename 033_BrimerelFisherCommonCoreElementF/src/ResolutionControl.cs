/*
 * A Windows Forms user control for choosing how mass resolution is expressed: as parts per
 * million, as resolving power, or as a width in daltons, together with the valley definition it is
 * measured at. A ResolutionControlData instance held in _resolutionControlData is the working
 * copy. Initialize replaces it with a clone of the caller's data and pushes its numbers, style and
 * valley into the controls. The radio-button and combo-box handlers write the user's choices back
 * into that copy and enable only the numeric box of the chosen style. GetData reads the three
 * boxes, plus the stored style and valley, into a new object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using BrimerelFisher.CommonCore.Data.Business;
using BrimerelFisher.CommonCore.Element;

namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    /// <summary>
    /// The resolution control.
    /// </summary>
    public class ResolutionControl : UserControl
    {
        #region Fields

        /// <summary>
        /// The designer components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The valley label.
        /// </summary>
        private System.Windows.Forms.Label Valleylabel;

        /// <summary>
        /// The measure at box.
        /// </summary>
        private System.Windows.Forms.ComboBox measureAtBox;

        /// <summary>
        /// The ppm button.
        /// </summary>
        private System.Windows.Forms.RadioButton ppmButton;

        /// <summary>
        /// The resolving power button.
        /// </summary>
        private System.Windows.Forms.RadioButton resolvingPowerButton;

        /// <summary>
        /// The daltons button.
        /// </summary>
        private System.Windows.Forms.RadioButton daltonsButton;

        /// <summary>
        /// The daltons numeric up down.
        /// </summary>
        private System.Windows.Forms.NumericUpDown daltonsNumericUpDown;

        /// <summary>
        /// The resolving power numeric up down.
        /// </summary>
        private System.Windows.Forms.NumericUpDown resolvingPowerNumericUpDown1;

        /// <summary>
        /// The ppm numeric up down.
        /// </summary>
        private System.Windows.Forms.NumericUpDown ppmNumericUpDown;

        /// <summary>
        /// The _resolution control data.
        /// </summary>
        private ResolutionControlData _resolutionControlData = new ResolutionControlData();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResolutionControl"/> class.
        /// </summary>
        public ResolutionControl()
        {
            // Creates every child control and wires their event handlers, so it has to run before
            // anything below touches a field; until it runs those fields are null.
            InitializeComponent();

            InitializeControlValues();  // initializes values and state in the control
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets ResData.
        /// </summary>
        public ResolutionData ResData { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The initialize control values.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "decision to handle/log exceptions centrally by design, not by developer coding"),
         SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "refactoring unlikely to improve readability given the complexity of the code and tests already in place")]
        private void InitializeControlValues()
        {
            // maps data from _resolutionControlData to controls
            SetStyleButtons();
            // Enables the radio buttons, the combo box and its label, plus the numeric box of
            // whichever button SetStyleButtons has just checked. Boxes of unchecked styles are
            // left as the designer created them.
            UpdateResolutionControlState(true);
            SetValleyChoice();
        }

        /// <summary>
        /// The set valley choice.
        /// </summary>
        private void SetValleyChoice()
        {
            // Maps the stored valley definition to a combo-box index; if MeasureAt matches neither
            // case, the selection stays unchanged. Changing SelectedIndex raises
            // measureAtBox_SelectedIndexChanged, and that handler reads the item text back, so
            // index 1 must be the item whose text is "10% Valley" for TenPercent to survive the
            // round trip.
            switch (_resolutionControlData.MeasureAt)
            {
                case ValleyDefinition.TenPercent:
                    measureAtBox.SelectedIndex = 1;
                    break;
                case ValleyDefinition.HalfHeight:
                    measureAtBox.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// The set style buttons.
        /// </summary>
        private void SetStyleButtons()
        {
            // Checking a radio button raises its CheckedChanged handler, which records the style
            // and enables the matching numeric box. With the default AutoCheck, buttons in the
            // same container uncheck each other, and each button that is cleared disables its own
            // box. A style matching no case leaves the buttons as they were.
            switch (_resolutionControlData.ResStyle)
            {
                case ResolutionStyle.PartsPerMillion:
                    ppmButton.Checked = true;
                    break;
                case ResolutionStyle.ResolvingPower:
                    resolvingPowerButton.Checked = true;
                    break;
                case ResolutionStyle.Dalton:
                    daltonsButton.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Sets the enabled/disabled state of this control.
        /// </summary>
        /// <param name="state"></param>
        public void UpdateResolutionControlState(bool state)
        {
            daltonsButton.Enabled = state;
            resolvingPowerButton.Enabled = state;
            measureAtBox.Enabled = state;
            Valleylabel.Enabled = state;
            ppmButton.Enabled = state;
            // Enabling turns on only the box of the checked style and does not switch the other
            // two boxes off, while disabling turns all three boxes off at once.
            if (state)	// if the state is true then set below
            {
                if (daltonsButton.Checked)
                {
                    daltonsNumericUpDown.Enabled = true;
                }
                if (resolvingPowerButton.Checked)
                {
                    resolvingPowerNumericUpDown1.Enabled = true;
                }
                if (ppmButton.Checked)
                {
                    ppmNumericUpDown.Enabled = true;
                }
            }
            else
            {
                daltonsNumericUpDown.Enabled = false;
                resolvingPowerNumericUpDown1.Enabled = false;
                ppmNumericUpDown.Enabled = false;
            }
        }

        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <returns>
        /// Return initialization successful true/false.
        /// </returns>
        public bool Initialize(ResolutionControlData data)
        {
            // Works on a copy, so edits made in the control do not reach the caller's object; the
            // caller gets them only through GetData. A null data throws here, before any control
            // changes.
            _resolutionControlData = data.Clone() as ResolutionControlData;

            // Each value must fall within its box's range, or assigning Value throws
            // ArgumentOutOfRangeException. The daltons box has a minimum of 0.00001, resolving
            // power runs from 10 to 1000000, and ppm from 1 to 1000000. For example, a Dalton of 0
            // fails this line.
            daltonsNumericUpDown.Value = Convert.ToDecimal(_resolutionControlData.Dalton);
            resolvingPowerNumericUpDown1.Value = Convert.ToDecimal(_resolutionControlData.ResolvingPower);
            ppmNumericUpDown.Value = Convert.ToDecimal(_resolutionControlData.PartsPerMillion);

            // Style and valley are applied after the numbers. Checking a button enables its box
            // through the CheckedChanged handler, but the enabled state set by
            // UpdateResolutionControlState is not reset here.
            SetStyleButtons();
            SetValleyChoice();

            // No path returns false; any failure surfaces as an exception from the lines above.
            return true;
        }

        /// <summary>
        /// Dialton radiobutton clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void daltonsButton_CheckedChanged(object sender, EventArgs e)
        {
            // Fires both when this button becomes checked and when checking another button clears
            // it, so the else branch disables the box in the second case. ResStyle is written only
            // when the button becomes checked.
            if (daltonsButton.Checked)
            {
                _resolutionControlData.ResStyle = ResolutionStyle.Dalton;
                daltonsNumericUpDown.Enabled = true;
            }
            else
                daltonsNumericUpDown.Enabled = false;
        }

        /// <summary>
        /// Resolving power radiobutton clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void resolvingPowerButton_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the daltons handler, for the resolving-power style and its box.
            if (resolvingPowerButton.Checked)
            {
                _resolutionControlData.ResStyle = ResolutionStyle.ResolvingPower;
                resolvingPowerNumericUpDown1.Enabled = true;
            }
            else
                resolvingPowerNumericUpDown1.Enabled = false;
        }

        /// <summary>
        /// Ppm radiobutton clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ppmButton_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the daltons handler, for the parts-per-million style and its box.
            if (ppmButton.Checked)
            {
                _resolutionControlData.ResStyle = ResolutionStyle.PartsPerMillion;
                ppmNumericUpDown.Enabled = true;
            }
            else
                ppmNumericUpDown.Enabled = false;
        }

        /// <summary>
        /// MeasureAt valley clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void measureAtBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Compares the displayed item text rather than the index, so any text other than
            // exactly "10% Valley", including no selection at all, maps to HalfHeight.
            _resolutionControlData.MeasureAt = measureAtBox.Text == "10% Valley"
                                                   ? ValleyDefinition.TenPercent
                                                   : ValleyDefinition.HalfHeight;
        }

        /// <summary>
        /// This only returns the data in the control.
        /// </summary>
        /// <returns>
        /// Returns the data from the controls.
        /// </returns>
        public ResolutionControlData GetData()
        {
            // Builds a new object on each call, so the caller can keep or change it without
            // touching the control's working copy. All three numbers are read from the boxes, even
            // for styles that are not selected. Style and valley come from the working copy kept
            // up to date by the event handlers. The ppm decimal is cast to int, dropping any
            // fraction, e.g. 12.0 becomes 12.
            var retVal = new ResolutionControlData
                             {
                                 Dalton = Convert.ToDouble(daltonsNumericUpDown.Value),
                                 ResolvingPower = Convert.ToDouble(resolvingPowerNumericUpDown1.Value),
                                 PartsPerMillion = (int)ppmNumericUpDown.Value,
                                 ResStyle = _resolutionControlData.ResStyle,
                                 MeasureAt = _resolutionControlData.MeasureAt
                             };
            return retVal;
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal: the components container is released only on an explicit
            // Dispose call (disposing true), not from a finalizer. The base control then releases
            // its children and handle.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The initialize component.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess",
            Justification = "designer generated code"),
        SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules",
            "SA1118:ParameterMustNotSpanMultipleLines", Justification = "designer generated code"), SuppressMessage(
            "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification =
                "No reasonable benefit from reducing complexity here - this is designer generated initialization only and unlikely to have development/maintainance costs")]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ResolutionControl));
            this.Valleylabel = new System.Windows.Forms.Label();
            this.measureAtBox = new System.Windows.Forms.ComboBox();
            this.ppmButton = new System.Windows.Forms.RadioButton();
            this.resolvingPowerButton = new System.Windows.Forms.RadioButton();
            this.daltonsButton = new System.Windows.Forms.RadioButton();
            this.daltonsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.resolvingPowerNumericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.ppmNumericUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.daltonsNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resolvingPowerNumericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // Valleylabel
            // 
            resources.ApplyResources(this.Valleylabel, "Valleylabel");
            this.Valleylabel.Name = "Valleylabel";
            // 
            // measureAtBox
            // 
            this.measureAtBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.measureAtBox.FormattingEnabled = true;
            this.measureAtBox.Items.AddRange(new object[] {
            resources.GetString("measureAtBox.Items"),
            resources.GetString("measureAtBox.Items1")});
            resources.ApplyResources(this.measureAtBox, "measureAtBox");
            this.measureAtBox.Name = "measureAtBox";
            this.measureAtBox.SelectedIndexChanged += new System.EventHandler(this.measureAtBox_SelectedIndexChanged);
            // 
            // ppmButton
            // 
            resources.ApplyResources(this.ppmButton, "ppmButton");
            this.ppmButton.Name = "ppmButton";
            this.ppmButton.TabStop = true;
            this.ppmButton.UseVisualStyleBackColor = true;
            this.ppmButton.CheckedChanged += new System.EventHandler(this.ppmButton_CheckedChanged);
            // 
            // resolvingPowerButton
            // 
            resources.ApplyResources(this.resolvingPowerButton, "resolvingPowerButton");
            this.resolvingPowerButton.Name = "resolvingPowerButton";
            this.resolvingPowerButton.TabStop = true;
            this.resolvingPowerButton.UseVisualStyleBackColor = true;
            this.resolvingPowerButton.CheckedChanged += new System.EventHandler(this.resolvingPowerButton_CheckedChanged);
            // 
            // daltonsButton
            // 
            resources.ApplyResources(this.daltonsButton, "daltonsButton");
            this.daltonsButton.Name = "daltonsButton";
            this.daltonsButton.TabStop = true;
            this.daltonsButton.UseVisualStyleBackColor = true;
            this.daltonsButton.CheckedChanged += new System.EventHandler(this.daltonsButton_CheckedChanged);
            // 
            // daltonsNumericUpDown
            // 
            this.daltonsNumericUpDown.DecimalPlaces = 5;
            this.daltonsNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            resources.ApplyResources(this.daltonsNumericUpDown, "daltonsNumericUpDown");
            this.daltonsNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.daltonsNumericUpDown.Name = "daltonsNumericUpDown";
            this.daltonsNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // resolvingPowerNumericUpDown1
            // 
            resources.ApplyResources(this.resolvingPowerNumericUpDown1, "resolvingPowerNumericUpDown1");
            this.resolvingPowerNumericUpDown1.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.resolvingPowerNumericUpDown1.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.resolvingPowerNumericUpDown1.Name = "resolvingPowerNumericUpDown1";
            this.resolvingPowerNumericUpDown1.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // ppmNumericUpDown
            // 
            resources.ApplyResources(this.ppmNumericUpDown, "ppmNumericUpDown");
            this.ppmNumericUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.ppmNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ppmNumericUpDown.Name = "ppmNumericUpDown";
            this.ppmNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // ResolutionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ppmNumericUpDown);
            this.Controls.Add(this.resolvingPowerNumericUpDown1);
            this.Controls.Add(this.daltonsNumericUpDown);
            this.Controls.Add(this.daltonsButton);
            this.Controls.Add(this.resolvingPowerButton);
            this.Controls.Add(this.Valleylabel);
            this.Controls.Add(this.measureAtBox);
            this.Controls.Add(this.ppmButton);
            this.Name = "ResolutionControl";
            ((System.ComponentModel.ISupportInitialize)(this.daltonsNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resolvingPowerNumericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();


        }
        #endregion
    }

    #region Class to set and get element isotope data - ResolutionControlData

    /// <summary>
    /// The resolution control data.
    /// </summary>
    public class ResolutionControlData : ICloneable
    {
        #region Constants

        /// <summary>
        /// The resolving.
        /// </summary>
        private const double RESOLVING = 50.0;

        /// <summary>
        /// The ppm.
        /// </summary>
        private const int PPM = 50000;

        #endregion

        #region Fields

        /// <summary>
        /// The _dalton.
        /// </summary>
        private double _dalton;

        /// <summary>
        /// The _resolving power.
        /// </summary>
        private double _resolvingPower;

        /// <summary>
        /// The _ppm.
        /// </summary>
        private int _ppm;

        /// <summary>
        ///The _resolution style.
        /// </summary>
        private ResolutionStyle _resStyle;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResolutionControlData"/> class.
        /// </summary>
        public ResolutionControlData()
        {
            // Only resolving power and ppm get non-zero defaults, 50 and 50000. Dalton stays 0,
            // and ResStyle and MeasureAt take their enums' default values.
            _resolvingPower = RESOLVING;
            _ppm = PPM;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResolutionControlData"/> class.
        /// </summary>
        /// <param name="objResolutionControlData">
        /// The obj resolution control data.
        /// </param>
        public ResolutionControlData(ResolutionControlData objResolutionControlData)
        {
            // A null argument leaves every field at its type default, so Dalton, ResolvingPower
            // and PartsPerMillion are all 0. Unlike the parameterless constructor, this one does
            // not apply the 50 and 50000 defaults.
            if (objResolutionControlData != null)
            {
                _dalton = objResolutionControlData.Dalton;
                _resolvingPower = objResolutionControlData.ResolvingPower;
                _ppm = objResolutionControlData.PartsPerMillion;
                _resStyle = objResolutionControlData.ResStyle;
                MeasureAt = objResolutionControlData.MeasureAt;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Dalton.
        /// </summary>
        public double Dalton
        {
            get
            {
                return _dalton;
            }

            set
            {
                _dalton = value;
            }
        }

        /// <summary>
        /// Gets or sets ResolvingPower.
        /// </summary>
        public double ResolvingPower
        {
            get
            {
                return _resolvingPower;
            }

            set
            {
                _resolvingPower = value;
            }
        }

        /// <summary>
        /// Gets or sets PartsPerMillion.
        /// </summary>
        public int PartsPerMillion
        {
            get
            {
                return _ppm;
            }

            set
            {
                _ppm = value;
            }
        }

        /// <summary>
        /// Gets or sets ResStyle.
        /// </summary>
        public ResolutionStyle ResStyle
        {
            get
            {
                return _resStyle;
            }

            set
            {
                _resStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets MeasureAt.
        /// </summary>
        public ValleyDefinition MeasureAt { get; set; }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>
        /// The clone.
        /// </returns>
        public object Clone()
        {
            // Starts from the parameterless constructor and then overwrites all five values, so
            // none of its defaults survive into the clone. Every member is a double, an int or an
            // enum, so the clone shares no state with the source and later edits to either object
            // stay separate.
            var clone = new ResolutionControlData();

            clone._dalton = _dalton;
            clone._resolvingPower = _resolvingPower;
            clone._ppm = _ppm;
            clone.MeasureAt = MeasureAt;
            clone._resStyle = _resStyle;
            return clone;
        }
        #endregion

    }

    #endregion
}
