/*
 * Turns column settings, inlet method settings and the measured NC8, NC9 and NC10 retention times
 * into a theoretical void time, an extrapolated void time, a corrected column diameter and length,
 * and the flow and pressure that would move NC10 to a target retention time. Each numeric text box
 * is wrapped in a ValueInfo that keeps its value in internal units, converts it to display units
 * through a UnitInfo, clamps it to a range, and formats both the box and its range label. The host
 * calls SetConfiguration and SetMethod before the form is shown. OnLoad then refreshes the
 * controls and runs PerformCalculation, and later edits to boxes, check boxes or combo boxes lead
 * back through UpdateControls and PerformCalculation. The m_Initializing counter makes the guarded
 * handlers skip events raised while code itself writes to controls.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

#endregion Using Statements

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
	public partial class RetentionTimeAlignmentTool : Form
	{
        /// <summary>
        /// Converts between a value's internal unit and its display unit. The displayed number is
        /// the internal value times Factor, shown with Digits decimals and followed by the Unit
        /// string. For example, with Factor 0.01 an internal column length of 3000 is shown as
        /// 30.000.
        /// </summary>
        private class UnitInfo
		{
			public double Factor { get; set; }
			public string Unit { get; set; }
			/// <summary>
			/// Digits also sets two tolerances: SetValueFromControl ignores edits smaller than
			/// 10^-Digits, and ValidateControl accepts values up to 10^-(Digits+1) past a range
			/// bound.
			/// </summary>
			public int Digits { get; set; }
		}

		/// <summary>
		/// Binds one text box, its caption label and its range label to a value held in internal
		/// units, with Min and Max also in internal units. Value changes only through SetValue or
		/// SetRawValue, and both of these clamp the value and rewrite the box text.
		/// </summary>
		private class ValueInfo
		{
			/// <summary>
			/// The control references are assigned once in SetupValue and can be read only inside
			/// this class.
			/// </summary>
			public Label Label { private get; set; }

			public TextBox Control { private get; set; }
			public Label RangeLabel { private get; set; }

			public double Min { get; set; }
			public double Max { get; set; }

            public UnitInfo Unit { get; set; }

            public double Value
            {
                get; private set;
            }

			/// <summary>
			/// A read-only box holds a computed result, so its label shows only the unit. An
			/// editable box shows its range converted to display units through the RangeFormat
			/// resource. The form sets ReadOnly before it refreshes the labels, so a label switches
			/// form when the read-only state changes.
			/// </summary>
			public string FormatRange()
			{
				string text;
				if (Control.ReadOnly)
				{
					text = Unit.Unit;
				}
				else
				{
					string format = string.Format("F{0}", Unit.Digits);
                    text = string.Format(Properties.Resources.RangeFormat, (Min * Unit.Factor).ToString(format, CultureInfo.CurrentCulture), (Max * Unit.Factor).ToString(format, CultureInfo.CurrentCulture), Unit.Unit);
                }
				return text;
			}

			private string FormatValue(double value)
			{
				string format = string.Format("F{0}", Unit.Digits);
                return (value * Unit.Factor).ToString(format, CultureInfo.CurrentCulture);
			}

			/// <summary>
			/// Takes a value in display units and divides it by Factor to get internal units. For
			/// example, a 0.25 mm diameter with Factor 10 is stored as 0.025.
			/// </summary>
			public void SetValue(double value)
			{
				SetRawValue(value/Unit.Factor);
			}

			/// <summary>
			/// Takes internal units and clamps to [Min, Max] before storing the value and rewriting
			/// the box text. Result boxes get bounds of double.MinValue and double.MaxValue divided
			/// by their factor, so ordinary results pass unclamped. A NaN fails both comparisons
			/// and is stored as it is.
			/// </summary>
			public void SetRawValue(double value)
			{
				if (value < Min)
				{
					value = Min;
				}
				if (value > Max)
				{
					value = Max;
				}
				Value = value;
				Control.Text = FormatValue(Value);
			}

			/// <summary>
			/// Commits the typed text, parsed with the current culture, and reports whether it
			/// differs from the stored value by at least one display step. With Digits 3 and a
			/// displayed 30.000, typing 30.0004 differs by 0.0004: the old value is kept, the text
			/// is reformatted to 30.000, and false is returned. Typing 30.5 with Factor 0.01 stores
			/// 3050 and returns true.
			/// </summary>
			public bool SetValueFromControl()
			{
				bool changed = false;
				double val = double.Parse(Control.Text);
				if (Math.Abs(Value * Unit.Factor - val) >= Math.Pow(10,-Unit.Digits))
				{
					SetValue(val);
					changed = true;
				}
				else
				{
					SetRawValue(Value);
				}
				return changed;
			}

			/// <summary>
			/// Re-renders from the stored value. This is how a pressure follows a change of
			/// pressure unit: the internal value stays the same and only the shared factor changes.
			/// </summary>
			public void UpdateControls()
			{
				Control.Text = FormatValue(Value);
				RangeLabel.Text = FormatRange();
			}

			/// <summary>
			/// Write-only switches that show, hide, enable or disable the caption, the box and the
			/// range label together.
			/// </summary>
			public bool Visible
			{
				set
				{
					Label.Visible = value;
					Control.Visible = value;
					RangeLabel.Visible = value;
				}
			}

			public bool Enabled
			{
				set
				{
					Label.Enabled = value;
					Control.Enabled = value;
					RangeLabel.Enabled = value;
				}
			}
		}

		/// <summary>
		/// One ValueInfo per numeric box, created in SetupUnitsAndRanges. The constructor must run
		/// that setup before InitializeAllFields, because InitializeAllFields writes through these
		/// fields.
		/// </summary>
		private ValueInfo m_ColumnLength;
		private ValueInfo m_ColumnDiameter;
		private ValueInfo m_FilmThickness;
		private ValueInfo m_PrecolumnLength;
		private ValueInfo m_PrecolumnDiameter;
		private ValueInfo m_Flow;
		private ValueInfo m_Pressure;
		private ValueInfo m_OvenTemperature;
		private ValueInfo m_MeasuredVoidTime;
		private ValueInfo m_MeasuredRetentionTimeNC8;
		private ValueInfo m_MeasuredRetentionTimeNC9;
		private ValueInfo m_MeasuredRetentionTimeNC10;
		private ValueInfo m_TargetRetentionTimeNC10;
		private ValueInfo m_ExtrapolatedVoidTime;
		private ValueInfo m_CalculatedFlow;
		private ValueInfo m_CalculatedPressure;
		private ValueInfo m_CorrectedColumnLength;
		private ValueInfo m_CorrectedColumnDiameter;
		private ValueInfo m_TheoreticalVoidTime;
		/// <summary>
		/// Shared by m_Pressure and m_CalculatedPressure. SetPressureunit changes this one instance
		/// in place, so both switch display unit at once while their internal values and bounds
		/// stay on the factor-1 scale.
		/// </summary>
		private UnitInfo m_PressureUnitInfo;
		private UnitInfo m_MilliMeters;
		private UnitInfo m_MillilitresPerMinute;
		private UnitInfo m_Meters;
		private UnitInfo m_MicroMeters;
		private UnitInfo m_Celcius;
		private UnitInfo m_Minutes;
		/// <summary>
		/// A nesting counter rather than a flag. Each method that writes to controls raises it
		/// inside a try and lowers it in finally, so nested calls, such as PerformCalculation
		/// inside OnComboBoxChanged, keep it positive until the outermost call ends. The guarded
		/// handlers return early while it is positive.
		/// </summary>
		private int m_Initializing;
		/// <summary>
		/// Mirrors of the four combo boxes, cast to and from SelectedIndex. Each enum's member
		/// order must therefore match the item order of its combo.
		/// </summary>
		private GasType m_GasType;
		private PressureUnit m_PressureUnit;
		private Mode m_FlowMode;
		private Method m_Method;

		/// <summary>
		/// Maps each numeric text box to its ValueInfo, so the shared event handlers can find the
		/// value behind a sender. A single ErrorProvider shows the icons for all boxes.
		/// </summary>
		private readonly Dictionary<Control, ValueInfo> m_Values = new Dictionary<Control, ValueInfo>();
		private readonly ErrorProvider m_ErrorProvider = new ErrorProvider();
        /// <summary>
        /// These flags only take effect when UpdateControls runs. SetConfiguration and SetMethod
        /// set them to true unless DebugMode is on.
        /// </summary>
        public bool ConfigurationReadOnly { get; set; }
        public bool MethodReadOnly { get; set; }

		/// <summary>
		/// Wires the handlers, builds the ValueInfo table and loads default values, all while the
		/// counter is raised.
		/// </summary>
		public RetentionTimeAlignmentTool()
        {
			m_Initializing++;
			try
			{
				InitializeComponent();
                Load += OnLoad;
                HelpRequested += OnHelpRequested;

                comboBoxCarrierGas.SelectedIndexChanged += OnComboBoxChanged;
                comboBoxCarrierGas.KeyDown += OnComboBoxKeyDown;
                comboBoxPressureUnits.SelectedIndexChanged += OnComboBoxChanged;
                comboBoxPressureUnits.KeyDown += OnComboBoxKeyDown;
                comboBoxFlowMode.SelectedIndexChanged += OnComboBoxChanged;
                comboBoxFlowMode.KeyDown += OnComboBoxKeyDown;
                comboBoxVoidTimeDeterminationMethod.SelectedIndexChanged += OnComboBoxChanged;

                checkBoxPrecolumnInstalled.CheckedChanged += OnCheckChanged;
                checkBoxVacuumCompensation.CheckedChanged += OnCheckChanged;

                buttonHelp.Click += OnButtonHelpClick;

                SetupUnitsAndRanges();

                InitializeAllFields();
                // InitializeAllFields went through SetConfiguration and SetMethod, which set these
                // flags outside DebugMode. Clearing them here leaves a form with no host settings
                // editable.
                ConfigurationReadOnly = MethodReadOnly = false;
            }
			finally
			{
				m_Initializing--;
			}
        }


		/// <summary>
		/// Loads the column settings in each field's display units, clamped by SetValue. The
		/// pressure unit is applied before the combo index is set, and the raised counter makes
		/// OnComboBoxChanged ignore these index changes. The controls are redrawn only later, by
		/// OnLoad or another UpdateControls call.
		/// </summary>
		public void SetConfiguration(GasType gasType, PressureUnit pressureUnit, double columnLength, double columnDiameter, double filmThickness, bool precolumn, double precolumnLength, double precolumnDiameter)
		{
			try
			{
				m_Initializing++;
                comboBoxCarrierGas.SelectedIndex = (int)(m_GasType = gasType);
                SetPressureunit(pressureUnit);
                comboBoxPressureUnits.SelectedIndex = (int)(m_PressureUnit = pressureUnit);
                m_ColumnLength.SetValue(columnLength);
				m_ColumnDiameter.SetValue(columnDiameter);
				m_FilmThickness.SetValue(filmThickness);
                checkBoxPrecolumnInstalled.Checked = precolumn;
                m_PrecolumnLength.SetValue(precolumnLength);
				m_PrecolumnDiameter.SetValue(precolumnDiameter);
				if(!RetentionTimeAlignmentTool.DebugMode){
				ConfigurationReadOnly = true;
				}

            }
			finally
			{
				m_Initializing--;
			}
		}

		/// <summary>
		/// flowOrPressure is in the flow display unit or the current pressure unit. Only the field
		/// matching flowMode is written; the other keeps its previous value.
		/// </summary>
		public void SetMethod(Mode flowMode, double flowOrPressure, int ovenTemperature, bool vacuumCompensation)
		{
			try
			{
				m_Initializing++;
				comboBoxFlowMode.SelectedIndex = (int)(m_FlowMode = flowMode);
				if (flowMode == Mode.Flow)
				{
					m_Flow.SetValue(flowOrPressure);
				}
				else
				{
					m_Pressure.SetValue(flowOrPressure);
				}
				m_OvenTemperature.SetValue(ovenTemperature);
				checkBoxVacuumCompensation.Checked = vacuumCompensation;
				if(! DebugMode) {
				MethodReadOnly = true;
				}
			}
			finally
			{
				m_Initializing--;
			}
		}

        /// <summary>
        /// Escape on a drop-down closes the form. This handler is attached to three of the four
        /// combos, not to the void time method combo.
        /// </summary>
        private void OnComboBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// The reset button is visible only in DebugMode, where SetConfiguration and SetMethod
        /// leave the read-only flags alone, so a reset restores the defaults without locking
        /// fields. UpdateControls runs here without the counter raised, so its text rewrites reach
        /// OnControlTextChanged and revalidate each box.
        /// </summary>
        private void OnButtonResetClick(object sender, EventArgs e) {
            InitializeAllFields();
            UpdateControls();
            PerformCalculation();
        }

        /// <summary>
        /// F1 and the help button both open the same topic through OpenHelp.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OpenHelp();
        }

        private void OnButtonHelpClick(object sender, EventArgs e)
        {
            OpenHelp();
        }
        
        /// <summary>
        /// Cancelling keeps focus in the box until its text parses and lies in range. As a result,
        /// SetValueFromControl in the Validated handler is reached only with text that has already
        /// parsed here.
        /// </summary>
        private void OnControlValidating(object sender, CancelEventArgs e)
        {
            var textBox = (TextBox)sender;
            e.Cancel = !ValidateControl(textBox);
		}

		/// <summary>
		/// After a box loses focus with acceptable text, commits the text and recalculates only
		/// when the stored value changed by at least one display step.
		/// </summary>
		private void OnControlValidated(object sender, EventArgs e)
		{
			if (m_Initializing > 0)
			{
				return;
			}
			try
			{
				m_Initializing++;
                var textBox = sender as TextBox;
                if (textBox != null && m_Values.ContainsKey(textBox))
                {
                    if (m_Values[textBox].SetValueFromControl())
                    {
                        PerformCalculation();
                    }
                }
			}
			finally
			{
				m_Initializing--;
			}
		}

		/// <summary>
		/// Validates as the user types, so error icons appear at once. The result is ignored here;
		/// blocking focus is left to OnControlValidating.
		/// </summary>
		private void OnControlTextChanged(object sender, EventArgs e)
		{
			if (m_Initializing > 0)
			{
				return;
			}
			ValidateControl(sender as TextBox);
		}

		/// <summary>
		/// Runs after the host has called SetConfiguration and SetMethod. The first UpdateControls
		/// therefore applies the host's read-only flags, and the first calculation uses the host's
		/// values.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			try
			{
				m_Initializing++;

                UpdateControls();
                PerformCalculation();
            }
			finally
			{
				m_Initializing--;
			}
		}

        /// <summary>
        /// A click on a check box whose group is read-only is undone by toggling it back. That
        /// toggle raises CheckedChanged again, which returns at once because the counter is raised,
        /// and the early return still runs the finally block.
        /// </summary>
        private void OnCheckChanged(object sender, EventArgs e)
		{
			if (m_Initializing > 0)
			{
				return;
            }
			try
			{
		        m_Initializing++;
		        if (sender == checkBoxPrecolumnInstalled && ConfigurationReadOnly)
		        {
                    checkBoxPrecolumnInstalled.Checked = !checkBoxPrecolumnInstalled.Checked;
                    return;
                } else if (sender == checkBoxVacuumCompensation && MethodReadOnly)
		        {
                    checkBoxVacuumCompensation.Checked = !checkBoxVacuumCompensation.Checked;
                    return;
                }
                UpdateControls();
                PerformCalculation();
            }
			finally
			{
				m_Initializing--;
			}
		}

		/// <summary>
		/// Re-reads all four combos on any change, so one handler serves them all. Only a
		/// pressure-unit change calls SetPressureunit, after which UpdateControls shows the
		/// pressures in the new unit without changing them. A method change calls ValidateControl
		/// with no box, which only re-checks the NC order errors and the OK button for the new
		/// method.
		/// </summary>
		private void OnComboBoxChanged(object sender, EventArgs e)
		{
			if (m_Initializing > 0)
			{
				return;
			}
			try
			{
				m_Initializing++;
                if( comboBoxPressureUnits.SelectedIndex != (int)m_PressureUnit)
                {
                    SetPressureunit((PressureUnit)comboBoxPressureUnits.SelectedIndex);
                }
                m_GasType = (GasType)comboBoxCarrierGas.SelectedIndex;
				m_FlowMode = (Mode)comboBoxFlowMode.SelectedIndex;
			    m_Method = (Method) comboBoxVoidTimeDeterminationMethod.SelectedIndex;
			    if (sender == comboBoxVoidTimeDeterminationMethod)
                {
                    ValidateControl(null);
                }
                UpdateControls();
                PerformCalculation();
            }
			finally
			{
				m_Initializing--;
			}
		}

        /// <summary>
        /// SetMethod runs twice so that both the pressure field (70) and the flow field (1) get
        /// defaults. The second call leaves the form in flow mode.
        /// </summary>
        private void InitializeAllFields()
        {
            SetConfiguration(GasType.He, PressureUnit.kPa, 30, 0.25, 0.25, false, 2, 0.53f);
            SetMethod(Mode.Pressure, 70, 50, false);
            SetMethod(Mode.Flow, 1, 50, false);
            InitVoidTimeAndRetentionTimeValues();
        }

        private void SetError(Control control, string error)
        {
            m_ErrorProvider.SetError(control, error);
        }

        /// <summary>
        /// Opens the retention time alignment topic through the HelpManager, with this form as
        /// owner.
        /// </summary>
        private void OpenHelp()
        {
            var helpManager = new Chromeleon.Help.HelpManager();
            helpManager.DisplayTopicId(this, Chromeleon.Help.HelpTopics.MethodEditorRetentionTimeAlignment);
        }

        /// <summary>
        /// Returns whether the given box's own text parses and lies in range. The NC order checks
        /// affect only error icons and the OK button. textBox may be null, in which case only the
        /// order checks run.
        /// </summary>
        private bool ValidateControl(TextBox textBox)
        {
            bool result = false;
            // In extrapolated mode the stored NC values are the baseline, except for the box being
            // edited. That box's value comes from its parsed text below, and it stays null if the
            // text is invalid. In measured mode all three start null, so at most the edited one is
            // known and no order rule can fire.
            double? nc8 = (m_Method != Method.Measured && textBox!= textBoxMeasuredRetentionTimeNC8)? m_MeasuredRetentionTimeNC8.Value : default(double?);
            double? nc9 = (m_Method != Method.Measured && textBox!=textBoxMeasuredRetentionTimeNC9) ? m_MeasuredRetentionTimeNC9.Value : default(double?);
            double? nc10 = (m_Method != Method.Measured && textBox!=textBoxMeasuredRetentionTimeNC10) ? m_MeasuredRetentionTimeNC10.Value : default(double?);
            if (textBox != null && m_Values.ContainsKey(textBox))
            {
                var info = m_Values[textBox];
                double value;
                if (double.TryParse(textBox.Text, out value))
                {
                    double min = info.Min * info.Unit.Factor;
                    double max = info.Max * info.Unit.Factor;
                    // Bounds are compared in display units with a tolerance of a tenth of a
                    // display step. This way text equal to a rounded bound is accepted even when
                    // the converted bound differs in its last bits.
                    if ((value >= min || Math.Abs(value - min) < Math.Pow(10, -(info.Unit.Digits + 1))) && (value <= max || Math.Abs(value - max) < Math.Pow(10, -(info.Unit.Digits + 1))))
                    {
                        // A valid NC value does not clear its icon here; the order checks below
                        // set that icon.
                        if (textBox == textBoxMeasuredRetentionTimeNC8)
                        {
                            nc8 = value;
                        }
                        else if (textBox == textBoxMeasuredRetentionTimeNC9)
                        {
                            nc9 = value;
                        }
                        else if (textBox == textBoxMeasuredRetentionTimeNC10)
                        {
                            nc10 = value;
                        }
                        else
                        {
                            SetError(textBox, null);
                        }
                        result = true;
                    }
                    else
                    {
                        SetError(textBox, string.Format(Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.ValueOutOfRange, info.FormatRange()));
                    }
                }
                else
                {
                    SetError(textBox, Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.EnterValidValue);
                }
            }

            // Each flag marks the box that gets the order error: changed21 on NC8, changed32 on
            // NC9, changed31 on NC10. The rules require NC8 < NC9 < NC10, a growing gap (NC10 −
            // NC9 > NC9 − NC8) and NC8·NC10 > NC9². The last two keep the denominator and the
            // numerator of the void time extrapolation in PerformCalculation positive for the
            // unshifted times.
            bool changed21 = false, changed32 = false, changed31 = false;
            if (nc10 != null && nc9 != null && nc10 <= nc9)
            {
                changed31 = changed32 = true;
            }
            if (nc9 != null && nc8 != null && nc9 <= nc8)
            {
                changed21 = changed32 = true;
            }
            // The defaults 3, 5 and 9 pass, with gaps of 2 and 4 and 27 > 25. Setting NC10 to 7
            // gives gaps of 2 and 2 and 21 ≤ 25, so all three boxes get the error.
            if (nc8 != null && nc9 != null && nc10 != null)
            {
                if (nc10.Value - nc9.Value <= nc9.Value - nc8.Value)
                {
                    changed21 = changed32 = changed31 = true;
                }
                if (nc8.Value * nc10.Value <= Math.Pow(nc9.Value, 2))
                {
                    changed21 = changed32 = changed31 = true;
                }
            }
            var str = Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.CongruenceVerificationError;
            // Outside measured mode, a box whose own text failed is null here, so the parse or
            // range error set above is kept; in measured mode only NC10 is shown, and its own
            // error is kept likewise.
            if (nc8 != null || m_Method == Method.Measured)
            {
                SetError(textBoxMeasuredRetentionTimeNC8, changed21 ? str : string.Empty);
            }
            if (nc9 != null || m_Method == Method.Measured)
            {
                SetError(textBoxMeasuredRetentionTimeNC9, changed32 ? str : string.Empty);
            }
            if (nc10 != null || (m_Method == Method.Measured && textBox != textBoxMeasuredRetentionTimeNC10))
            {
                SetError(textBoxMeasuredRetentionTimeNC10, changed31 ? str : string.Empty);
            }
            // In measured mode, where NC8 and NC9 are hidden, order errors never disable OK.
            buttonOk.Enabled = m_Method == Method.Measured || (!changed21 && !changed32 && !changed31);
            return result;
        }

        /// <summary>
        /// Changes the shared m_PressureUnitInfo in place. A value outside the three cases keeps
        /// the previous settings. kPa is the factor-1 internal unit, and bar and psi show four
        /// decimals.
        /// </summary>
        private void SetPressureunit(PressureUnit pressureUnit)
        {
            m_PressureUnit = pressureUnit;
            switch (m_PressureUnit)
            {
                case PressureUnit.kPa:
                    m_PressureUnitInfo.Factor = 1;
                    m_PressureUnitInfo.Digits = 3;
                    m_PressureUnitInfo.Unit = Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.kPa;
                    break;
                case PressureUnit.bar:
                    m_PressureUnitInfo.Factor = 0.0099999997764825821f;
                    m_PressureUnitInfo.Digits = 4;
                    m_PressureUnitInfo.Unit = Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.bar;
                    break;
                case PressureUnit.psi:
                    m_PressureUnitInfo.Factor = 0.14503769576549530;
                    m_PressureUnitInfo.Digits = 4;
                    m_PressureUnitInfo.Unit = Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.psi;
                    break;
            }
        }

        /// <summary>
        /// Applies the method, flow mode, precolumn and read-only state to visibility and
        /// editability, then re-renders every ValueInfo. NC10 and the target stay visible in both
        /// methods because the target calculation always uses NC10. ReadOnly must be set before the
        /// loop, since FormatRange chooses between unit and range from it.
        /// </summary>
        private void UpdateControls()
		{
            m_MeasuredVoidTime.Visible = (m_Method == Method.Measured);
            m_MeasuredRetentionTimeNC8.Visible = (m_Method == Method.Extrapolated);
            m_MeasuredRetentionTimeNC9.Visible = (m_Method == Method.Extrapolated);
            m_ExtrapolatedVoidTime.Visible = (m_Method == Method.Extrapolated);
            m_PrecolumnLength.Enabled = (checkBoxPrecolumnInstalled.Checked);
            m_PrecolumnDiameter.Enabled = (checkBoxPrecolumnInstalled.Checked);
            m_Flow.Visible = (m_FlowMode == Mode.Flow);
            m_Pressure.Visible = (m_FlowMode == Mode.Pressure);

            SetComboReadOnly(comboBoxCarrierGas , ConfigurationReadOnly);
            SetComboReadOnly(comboBoxPressureUnits , ConfigurationReadOnly);
            checkBoxPrecolumnInstalled.Enabled = (!ConfigurationReadOnly);
            textBoxColumnLength.ReadOnly = textBoxColumnDiameter.ReadOnly = textBoxFilmThickness.ReadOnly = textBoxPrecolumnLength.ReadOnly = textBoxPrecolumnInternalDiameter.ReadOnly = ConfigurationReadOnly;

            textBoxFlow.ReadOnly = textBoxPressure.ReadOnly = textBoxOvenTemperature.ReadOnly = MethodReadOnly;
            checkBoxVacuumCompensation.Enabled = (!MethodReadOnly);
            SetComboReadOnly(comboBoxFlowMode, MethodReadOnly);

            // The corrected diameter and length are computed in every mode but shown only in
            // DebugMode.
            m_CorrectedColumnDiameter.Visible = DebugMode;
            m_CorrectedColumnLength.Visible = DebugMode;

            // The caption of each calculated output switches to its InfoOnly resource when the
            // flow mode does not match that output.
            labelCalculatedFlow.Text = m_FlowMode == Mode.Flow ? Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.InletLabels.CalculatedFlow : Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.InletLabels.CalculatedFlowInfoOnly;
            labelCalculatedPressure.Text = m_FlowMode == Mode.Pressure ? Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.InletLabels.CalculatedPressure : Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.InletLabels.CalculatedPressureInfoOnly;

            groupBoxColumnInformation.Text = ConfigurationReadOnly ? Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.ColumnInformationRO : Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.ColumnInformation;
            groupBoxMethodInformation.Text = MethodReadOnly ? Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.MethodInformationRO : Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.MethodInformation;

            foreach (var info in m_Values.Values)
            {
                info.UpdateControls();
            }

            buttonReset.Visible = DebugMode; // this is only for testing
        }

        /// <summary>
        /// Simple style gives the combo a child edit window. EnumChildWindows visits each child
        /// window, and each one gets EM_SETREADONLY with wParam 1 to lock or 0 to unlock. Returning
        /// false on a zero handle stops the enumeration, and reading Handle creates the native
        /// window if it does not exist yet.
        /// </summary>
        private void SetComboReadOnly(ComboBox comboBox, bool readOnly)
        {
            comboBox.DropDownStyle = readOnly? ComboBoxStyle.Simple : ComboBoxStyle.DropDownList;
            NativeMethods.EnumChildWindows(comboBox.Handle, (hwnd, param) =>
            {
                if (hwnd != IntPtr.Zero)
                {
                    IntPtr wparam = (readOnly) ? new IntPtr(1) : new IntPtr(0);

                    NativeMethods.SendMessage(hwnd, NativeMethods.EM_SETREADONLY, wparam, IntPtr.Zero);

                    return true;
                }
                else
                {
                    return false;
                }
            }, IntPtr.Zero);   
        }

		/// <summary>
		/// Defaults for the retention inputs, with measured mode selected. NC10 and the target
		/// start equal, so the target void time equals the current void time.
		/// </summary>
		private void InitVoidTimeAndRetentionTimeValues()
		{
            comboBoxVoidTimeDeterminationMethod.SelectedIndex = (int)(m_Method = Method.Measured);
            m_MeasuredVoidTime.SetValue(1.25);
			m_MeasuredRetentionTimeNC8.SetValue(3);
			m_MeasuredRetentionTimeNC9.SetValue(5);
			m_MeasuredRetentionTimeNC10.SetValue(9);
			m_TargetRetentionTimeNC10.SetValue(9);
		}

		#region Units and Ranges

        /// <summary>
        /// Ranges are given here in display units and divided by each unit's factor inside
        /// SetupValue. For example, column length 0.01–100 with Factor 0.01 becomes 1–10000
        /// internally, and film thickness 0–100 with Factor 10000 becomes 0–0.01.
        /// </summary>
        private void SetupUnitsAndRanges()
        {
            m_PressureUnitInfo = new UnitInfo { Digits = 3, Factor = 1, Unit = DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.kPa };
            m_MilliMeters = new UnitInfo { Digits = 3, Factor = 10, Unit = DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.mm };
            m_MillilitresPerMinute = new UnitInfo { Digits = 3, Factor = 1, Unit = DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.mlmin };
            m_Meters = new UnitInfo { Digits = 3, Factor = 0.01, Unit = DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.m };
            m_MicroMeters = new UnitInfo { Digits = 2, Factor = 10000, Unit = DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.μm };
            m_Minutes = new UnitInfo { Digits = 3, Factor = 1, Unit = DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.min };
            m_Celcius = new UnitInfo { Digits = 0, Factor = 1, Unit = DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.C };

            m_ColumnLength = SetupValue(textBoxColumnLength, 0.01, 100, labelRangeColumnLength, m_Meters, labelColumnLength);
            m_ColumnDiameter = SetupValue(textBoxColumnDiameter, 0.001, 1, labelRangeColumnDiameter, m_MilliMeters, labelColumnDiameter);
            m_FilmThickness = SetupValue(textBoxFilmThickness, 0.0, 100, labelRangeFilmThickness, m_MicroMeters, labelFilmThickness);
            m_PrecolumnLength = SetupValue(textBoxPrecolumnLength, 0.01, 100, labelRangePrecolumnLength, m_Meters, labelPrecolumnLength);
            m_PrecolumnDiameter = SetupValue(textBoxPrecolumnInternalDiameter, 0.001, 1, labelRangePrecolumnInternalDiameter, m_MilliMeters, labelPrecolumnInternalDiameter);
            m_Flow = SetupValue(textBoxFlow, 0.001, 100, labelRangeFlow, m_MillilitresPerMinute, labelFlow);
            m_Pressure = SetupValue(textBoxPressure, 5, 1000, labelRangePressure, m_PressureUnitInfo, labelPressure);
            m_OvenTemperature = SetupValue(textBoxOvenTemperature, 0, 500, labelRangeOvenTemperature, m_Celcius, labelOvenTemperature);
            m_MeasuredVoidTime = SetupValue(textBoxMeasuredVoidTime, 0.001, 1000, labelRangeMeasuredVoidTime, m_Minutes, labelMeasuredVoidTime);
            // Result boxes get the widest double range, so clamping does not limit them. Because
            // the boxes are read-only, their labels show only the unit.
            m_ExtrapolatedVoidTime = SetupValue(textBoxExtrapolatedVoidTime, double.MinValue, double.MaxValue, labelUnitExtrapolatedVoidTime, m_Minutes, labelExtrapolatedVoidTime);
            m_MeasuredRetentionTimeNC8 = SetupValue(textBoxMeasuredRetentionTimeNC8, 0.001, 1000, labelRangeMeasuredRetentionTimeNC8, m_Minutes, labelMeasuredRetentionTimeNC8);
            m_MeasuredRetentionTimeNC9 = SetupValue(textBoxMeasuredRetentionTimeNC9, 0.001, 1000, labelRangeMeasuredRetentionTimeNC9, m_Minutes, labelMeasuredRetentionTimeNC9);
            m_MeasuredRetentionTimeNC10 = SetupValue(textBoxMeasuredRetentionTimeNC10, 0.001, 1000, labelRangeMeasuredRetentionTimeNC10, m_Minutes, labelMeasuredRetentionTimeNC10);
            m_TargetRetentionTimeNC10 = SetupValue(textBoxTargetRetentionTimeNC10, 0.001, 1000, labelRangeTargetRetentionTimeNC10, m_Minutes, labelTargetRetentionTimeNC10);
            m_CalculatedFlow = SetupValue(textBoxCalculatedFlow, double.MinValue, double.MaxValue, labelUnitCalculatedFlow, m_MillilitresPerMinute, labelCalculatedFlow);
            m_CalculatedPressure = SetupValue(textBoxCalculatedPressure, double.MinValue, double.MaxValue, labelUnitCalculatedPressure, m_PressureUnitInfo, labelCalculatedPressure);
            m_CorrectedColumnLength = SetupValue(textBoxCorrectedColumnLength, double.MinValue, double.MaxValue, labelUnitCorrectedColumnLength, m_Meters, labelCorrectedColumnLength);
            m_CorrectedColumnDiameter = SetupValue(textBoxCorrectedColumnInternalDiameter, double.MinValue, double.MaxValue, labelUnitCorrectedColumnInternalDiameter, m_MilliMeters, labelCorrectedColumnInternalDiameter);
            m_TheoreticalVoidTime = SetupValue(textBoxTheoreticalVoidTime, double.MinValue, double.MaxValue, labelUnitTheoreticalVoidTime, m_Minutes, labelTheoreticalVoidTime);

        }

        /// <summary>
        /// Registers one box. It converts the display range to internal units and adds the box to
        /// m_Values, where Dictionary.Add throws if the same box is registered twice. It then
        /// writes the first range label and hooks the three text box events.
        /// </summary>
        private ValueInfo SetupValue(TextBox control, double min, double max, Label rangeLabel, UnitInfo unitInfo, Label label)
		{
			var valueInfo = new ValueInfo { Control = control, Min = min/unitInfo.Factor, Max = max/unitInfo.Factor, Unit = unitInfo, RangeLabel = rangeLabel, Label = label };
			m_Values.Add(control, valueInfo);
            control.TextChanged += OnControlTextChanged;
			rangeLabel.Text = valueInfo.FormatRange();
			control.Validated += OnControlValidated;
			control.Validating += OnControlValidating;
			return valueInfo;
		}

		#endregion

		/// <summary>
		/// Computes all six outputs from the stored internal values in one pass, with the counter
		/// raised so that writing the outputs triggers no validation. i counts the outputs already
		/// written, in the order of the outputs array. If a step throws, the catch uses i to tell
		/// finished outputs from failed ones.
		/// </summary>
		private void PerformCalculation()
		{
			TextBox[] outputs =
			{
				textBoxTheoreticalVoidTime, textBoxExtrapolatedVoidTime,
				textBoxCorrectedColumnInternalDiameter, textBoxCorrectedColumnLength,
				textBoxCalculatedPressure, textBoxCalculatedFlow
			};
			int i = 0;
			try
            {
                m_Initializing++;
                // pressureAtOutlet is both the outlet pressure and the offset added to the entered
                // pressure. Vacuum compensation replaces only its outlet role, with 1E-6.
                double pressureAtOutlet = 101.33d;
                // The oven temperature is offset by 273.15 before it enters the temperature powers
                // below.
                double ovenTemp = m_OvenTemperature.Value + 273.15;
				// Inner diameter is the column diameter minus twice the film thickness, both in
				// internal units. With the defaults: 0.025 − 2 × 0.000025 = 0.02495.
				double innerDiameter = m_ColumnDiameter.Value - (m_FilmThickness.Value * 2);
				double columnResistance = 256.0 * Viscosity * m_ColumnLength.Value * 1.0133E6;
				columnResistance /= Math.PI * Math.Pow(innerDiameter, 4) * Math.Pow(293.15d, 1.667);
				double columnFactor = columnResistance / 6E9;
				double precolumnFactor = 0.0d;
				// Precolumn resistance uses the same form with its own length and diameter and no
				// film subtraction. It stays 0 when no precolumn is installed.
				if (checkBoxPrecolumnInstalled.Checked)
				{
					precolumnFactor = 256.0 * Viscosity * m_PrecolumnLength.Value * 1.0133E6 / (Math.PI * Math.Pow(m_PrecolumnDiameter.Value, 4) * Math.Pow(293.15d, 1.667)) / (6 * Math.Pow(10, 9));
				}

				double outletPressure = checkBoxVacuumCompensation.Checked ? 1E-6 : pressureAtOutlet;
				// Both directions are computed over the combined resistance: flow from the entered
				// pressure, and pressure from the entered flow. The flow mode picks which one
				// feeds usedFlow and inletPressure.
				double flowFromPressure = (Math.Pow(m_Pressure.Value + pressureAtOutlet, 2) - Math.Pow(outletPressure, 2)) / ((columnFactor + precolumnFactor) * Math.Pow(ovenTemp, 1.667));
				double pressureFromFlow = Math.Sqrt((columnFactor + precolumnFactor) * m_Flow.Value * Math.Pow(ovenTemp, 1.667) + Math.Pow(outletPressure, 2)) - pressureAtOutlet;
				double usedFlow = m_FlowMode == Mode.Flow ? m_Flow.Value : flowFromPressure;

				// Uses only columnFactor, so with a precolumn this is the pressure between the
				// precolumn and the column.
				double columnInletPressure = Math.Sqrt(columnFactor * usedFlow * Math.Pow(ovenTemp, 1.667) + Math.Pow(outletPressure, 2));
				// gamma depends only on the ratio P of column inlet to outlet pressure, as
				// 1.5(P²−1)/(P³−1). It tends to 1 as P approaches 1.
				double gamma = 1.5 * ((Math.Pow(columnInletPressure / outletPressure, 2) - 1) / (Math.Pow(columnInletPressure / outletPressure, 3) - 1));
				double velocity = gamma * (4 * usedFlow * ovenTemp * pressureAtOutlet) / (17589 * outletPressure * Math.PI * Math.Pow(innerDiameter, 2));
				// Column length over velocity, divided by 60. The precolumn time is added below.
				double theoreticalVoidTime = m_ColumnLength.Value / (velocity * 60);

				double inletPressure = (m_FlowMode == Mode.Pressure ? m_Pressure.Value : pressureFromFlow) + pressureAtOutlet;
				double gammaPrecolumn = checkBoxPrecolumnInstalled.Checked ? 1.5 * (Math.Pow(inletPressure / columnInletPressure, 2) - 1) / (Math.Pow(inletPressure / columnInletPressure, 3) - 1) : 1;
				double precolumnVelocity = gammaPrecolumn * (4 * usedFlow * ovenTemp * pressureAtOutlet) / (17589 * columnInletPressure * Math.PI * Math.Pow(m_PrecolumnDiameter.Value, 2));
				double precolumnVoidTime = checkBoxPrecolumnInstalled.Checked ? m_PrecolumnLength.Value / (precolumnVelocity * 60) : 0;
				theoreticalVoidTime += precolumnVoidTime;
				m_TheoreticalVoidTime.SetRawValue(theoreticalVoidTime);
				i = 1;

				// Retention times are shifted by the precolumn time so the extrapolation works on
				// column-only times. With no precolumn and NC times 3, 5 and 9, the void time is
				// (27 − 25) / (9 − 10 + 3) = 1. The displayed value adds the precolumn time back.
				double nc8 = m_MeasuredRetentionTimeNC8.Value - precolumnVoidTime;
				double nc9 = m_MeasuredRetentionTimeNC9.Value - precolumnVoidTime;
				double nc10 = m_MeasuredRetentionTimeNC10.Value - precolumnVoidTime;
				double voidTime = (nc8 * nc10 - Math.Pow(nc9, 2)) / (nc10 - 2 * nc9 + nc8);
				m_ExtrapolatedVoidTime.SetRawValue(voidTime + precolumnVoidTime);
				i = 2;
				// In measured mode the extrapolated value is still shown, but the measured time
				// replaces it from here on. The floor of 0.1 keeps the later divisions and roots
				// away from zero or negative void times.
				if (m_Method == Method.Measured)
				{
					voidTime = m_MeasuredVoidTime.Value - precolumnVoidTime;
				}
				voidTime = Math.Max(voidTime, 0.1);

				// The corrected inner diameter is the sixth root of diameterTerm over
				// lengthPerDiameter4 squared.
				double diameterTerm = 60 * gamma * voidTime / 64 * ((Math.Pow(columnInletPressure, 2) - Math.Pow(outletPressure, 2)) / outletPressure) * (10000 / Viscosity) * Math.Pow(293.15 / ovenTemp, 0.667);
				// Algebraically this equals column length divided by innerDiameter⁴. The corrected
				// length d⁴ × (L / d₀⁴) therefore keeps the configured flow resistance while
				// matching the void time.
				double lengthPerDiameter4 = Math.PI * columnResistance * Math.Pow(293.15, 1.667) / (256.0 * Viscosity * 1.0133E6);
				double correctedInnerDiameter = Math.Pow(diameterTerm / Math.Pow(lengthPerDiameter4, 2), 1.0 / 6.0);
				// The displayed diameter adds back twice the film thickness, mirroring how
				// innerDiameter was derived.
				m_CorrectedColumnDiameter.SetRawValue(correctedInnerDiameter + 2 * m_FilmThickness.Value);
				i = 3;
				double correctedLength = Math.Pow(correctedInnerDiameter, 4) * lengthPerDiameter4;
				m_CorrectedColumnLength.SetRawValue(correctedLength);
				i = 4;

				// Scales the void time by the target NC10 over the measured NC10, both without
				// precolumn time. The flow at that velocity through the corrected column is the
				// starting point for the loop.
				double targetVoidTime = (m_TargetRetentionTimeNC10.Value - precolumnVoidTime) * voidTime / nc10;
				double targetVelocity = correctedLength / (targetVoidTime * 60);
				double precolumnVoidTimeCorr = precolumnVoidTime;
				double gammaPrecolumnCorr = checkBoxPrecolumnInstalled.Checked ? gammaPrecolumn : 1;
				double gammaCorr = gamma;
				double flow = 60 * (targetVelocity * Math.PI * Math.Pow(correctedInnerDiameter, 2) * 293.15 * outletPressure) / (4 * gamma * ovenTemp * pressureAtOutlet);
				double columnInletPressureCorr = Math.Sqrt(Math.Max(columnFactor * flow * Math.Pow(ovenTemp, 1.667) + Math.Pow(outletPressure, 2), 0));
				double inletPressureCorr = Math.Sqrt(Math.Max((columnFactor + precolumnFactor) * flow * Math.Pow(ovenTemp, 1.667) + Math.Pow(outletPressure, 2), 0));
				//following set of equations run iteratively until the result converges.
				for (int iterations = 0; iterations < 15; iterations++)
				{
					// Runs a fixed 15 passes with no convergence test. Each pass recomputes the
					// flow from the current precolumn time and gamma, then the pressures, the
					// precolumn velocity, the precolumn time and both gammas. The precolumn
					// velocity reads the column inlet pressure from the previous pass, because it
					// is computed before that pressure is updated. Without a precolumn, the
					// precolumn time stays 0 and only gammaCorr changes between passes.
					double velocityCorr = correctedLength * nc10 / ((m_TargetRetentionTimeNC10.Value - precolumnVoidTimeCorr) * voidTime * 60);
					flow = 60 * (velocityCorr * Math.PI * Math.Pow(correctedInnerDiameter, 2) * 293.15 * outletPressure) / (4 * gammaCorr * ovenTemp * 101.33);
					inletPressureCorr = Math.Sqrt(Math.Max((columnFactor + precolumnFactor) * flow * Math.Pow(ovenTemp, 1.667) + Math.Pow(outletPressure, 2), 0));
					double precolumnVelocityCorr = gammaPrecolumnCorr * (4 * flow * ovenTemp * pressureAtOutlet) / (17589 * columnInletPressureCorr * Math.PI * Math.Pow(m_PrecolumnDiameter.Value, 2));
					columnInletPressureCorr = Math.Sqrt(Math.Max(columnFactor * flow * Math.Pow(ovenTemp, 1.667) + Math.Pow(outletPressure, 2), 0));
					precolumnVoidTimeCorr = checkBoxPrecolumnInstalled.Checked ? m_PrecolumnLength.Value / (precolumnVelocityCorr * 60) : 0;
					gammaCorr = 1.5 * (Math.Pow(columnInletPressureCorr / outletPressure, 2) - 1) / (Math.Pow(columnInletPressureCorr / outletPressure, 3) - 1);
					gammaPrecolumnCorr = checkBoxPrecolumnInstalled.Checked ? 1.5 * (Math.Pow(inletPressureCorr / columnInletPressureCorr, 2) - 1) / (Math.Pow(inletPressureCorr / columnInletPressureCorr, 3) - 1) : 1;
				}
				// Stored as the combined inlet pressure minus pressureAtOutlet, on the factor-1
				// pressure scale.
				m_CalculatedPressure.SetRawValue(inletPressureCorr - pressureAtOutlet);
				i = 5;
				m_CalculatedFlow.SetRawValue(flow);
				i = 6;
			}
			catch (Exception)
			{
				// If the extrapolation throws after i became 1, the theoretical void time gets a
				// cleared icon and the other five outputs show CalculationError.
				for (int j = 0; j < outputs.Length; j++)
				{
					SetError(outputs[j], j < i ? string.Empty : Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources.CalculationError);
				}
			}
			finally
			{
				m_Initializing--;
			}
		}

        /// <summary>
        /// Enum ordinals are used directly as combo indices, in both directions.
        /// </summary>
        public enum GasType
		{
			He,
			H2,
			N2,
			Ar,
		}

		public enum PressureUnit
        {
            kPa,
            psi,
            bar
        };

        public enum Mode
		{
            Flow,
            Pressure
        };

        public enum Method
        {
            Measured,
            Extrapolated
        }

        /// <summary>
        /// The flow unit factor is 1, so the internal value equals the displayed one.
        /// </summary>
        public double CalculatedFlow
        {
            get { return m_CalculatedFlow.Value; }
        }

        /// <summary>
        /// Returns the pressure in the selected unit. For example, an internal 150 with psi
        /// selected gives about 21.76.
        /// </summary>
        public double CalculatedPressure
        {
            get { return m_CalculatedPressure.Value * m_CalculatedPressure.Unit.Factor; }
        }

        /// <summary>
        /// A per-gas constant used in every resistance and diameter term. A gas value outside the
        /// four cases gives 0.
        /// </summary>
        private double Viscosity
        {
            get
            {
                var viscosityFactor = 0.0d;

                switch (m_GasType)
                {
                    case GasType.He:
                        viscosityFactor = 0.0001973;
                        break;
                    case GasType.H2:
                        viscosityFactor = 0.00008792;
                        break;
                    case GasType.N2:
                        viscosityFactor = 0.0001757;
                        break;
                    case GasType.Ar:
                        viscosityFactor = 0.0002259f;
                        break;
                }
                
                return viscosityFactor;
            }
        }

        /// <summary>
        /// Set once per process from whether the environment variable is non-empty. When set, it
        /// stops SetConfiguration and SetMethod from locking fields and shows the reset button and
        /// the corrected column outputs.
        /// </summary>
        public static bool DebugMode { get; private set; }

        static RetentionTimeAlignmentTool()
        {
            DebugMode = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ChromeleonRetentionTimeAlignment"));
        }
    }
}
