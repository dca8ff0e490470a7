/*
 * Provides a Windows Forms page for the instrument method editor where the user picks automatic
 * injection or manual injection and sets an inject duration. Automatic injection issues a
 * sample-load device command before the run; manual injection shows a prompt message. Initialize
 * finds the root symbol for device searches, hides the page unless the configuration qualifies,
 * and collects inject-valve commands and sample-load devices. On page enter the existing method
 * steps are read back into the controls and change handlers are attached; on page leave the
 * handlers are detached and only the changed parts of the method are removed and rewritten.
 * Validation checks both time boxes against their ranges, and the wizard-finish event writes all
 * script steps in one pass.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn
{
    public class InjectionOptionsPage : UserControl, IInitPage
    {
        /// <summary>
        /// Model numbers checked among the direct device children of the symbol table; if any of
        /// them is present, IsWithInternalInjector returns false and the page is hidden.
        /// </summary>
        private static readonly IReadOnlyList<string> m_InjectDevices_ModelNo = new List<string> { "AS-3000", "AS-HV", "AS-DV", "AS-AP", "RemoteInject", "URG-9000" };
        /// <summary>
        /// Model numbers checked among the direct device children of the valves owner; at least one
        /// must match for the page to show, and three of them must also pass the inject-valve check
        /// in FindDevice.
        /// </summary>
        private static readonly IReadOnlyList<string> m_Devices_ModelNo = new List<string> { "DC-3000", "DC-5000", "DC-6000", "ICS-600", "ICS-900", "Brimerel.IC.Easion", "ICS-1000", "ICS-1100", "ICS-1500", "ICS-1600", "ICS-2000", "ICS-2100", "ICS-4000", "Integrion", "Aquion", "Brimerel.IC.Inuvion.Valves" };
        /// <summary>
        /// Model numbers of a device that, when GetValvesOwner finds it, replaces the symbol table
        /// as the root for all later device and command searches.
        /// </summary>
        private static readonly IReadOnlyList<string> m_ValvesOwners_ModelNo = new List<string> { "Brimerel.IC.Inuvion.Module" };

        /// <summary>
        /// Names used both as property filters inside query strings and as child symbol names.
        /// </summary>
        private static class PropertyName
        {
            public static readonly string ModelNo			= "ModelNo";
			public static readonly string State				= "State";
        }

		private static class CommandName
		{
            /// <summary>
            /// Names a sample-load device's close command may have; lookups try them in list order
            /// and stop at the first one that resolves.
            /// </summary>
            public static readonly IReadOnlyList<string> Close = new List<string> { "Closed", "Close" };
            public static readonly string Message = "Message";
			public static class InjectValve
			{
				public static readonly string LoadPosition	    = "LoadPosition";
				public static readonly string InjectPosition    = "InjectPosition";
			}
			public static class DigitalOutput
			{
				/// <summary>
				/// Command names used when a device has no close command; the equilibration scan in
				/// CheckInjectModeInfo also accepts them.
				/// </summary>
				public static readonly IReadOnlyList<string> ZeroV = new List<string> {"0v"};
			}
		}

		private static class CommandParamName
		{
            public static readonly string Duration = "Duration";
        }

		/// <summary>
		/// Holds the display name, unit, allowed range and default for one numeric text box, and
		/// writes the default into the box when constructed; the range can later be replaced or
		/// narrowed through SetRange.
		/// </summary>
		private class PropertySettings
		{
			public readonly string DisplayName;
			public string UnitName { get; private set; }
			public double Min { get; private set; }
			public double Max { get; private set; }
			public readonly double Default;
			public readonly TextBox TextBox;

			public PropertySettings(string displayName, TextBox textBox, string unitName, double min, double max, double defaultValue)
			{
				// Rejects a negative minimum, an empty or inverted range, and a default outside
				// [min, max]; for example min 0.01, max 999, default 2.3 passes all four checks.
				if (min < 0)
					throw new System.ArgumentOutOfRangeException("min", "min must be > 0");
				if (min >= max)
					throw new System.ArgumentOutOfRangeException("min", "min must be < max");
				if (defaultValue < min)
					throw new System.ArgumentOutOfRangeException("defaultValue", "defaultValue must be >= min");
				if (defaultValue > max)
					throw new System.ArgumentOutOfRangeException("defaultValue", "defaultValue must be <= max");

				DisplayName = displayName;
				TextBox = textBox;
				UnitName = unitName;
				Min = min;
				Max = max;
				Default = defaultValue;
				TextBox.Text = GetDisplayText(Default);
			}

		    public static string GetDisplayText(double value)
		    {
		        // Formats with three decimals and the current culture's separators; for example
		        // 2.3 becomes "2.300" where the decimal separator is a dot.
		        return (value).ToString("N3");
		    }

		    /// <summary>
		    /// isFirstTime is not consulted here. A null or empty unit keeps the current one;
		    /// otherwise the latest non-empty unit replaces it.
		    /// </summary>
		    public void SetUnitName(bool isFirstTime, string unitName)
			{
				if (string.IsNullOrEmpty(unitName))
					return;

				UnitName = unitName;
			}

			/// <summary>
			/// An empty or inverted range is ignored. The first call replaces the constructor range
			/// outright, and later calls only narrow it. For example, a first call with 0–600 gives
			/// 0–600, a second with 1–100 gives 1–100, and a third with 0–1000 leaves 1–100.
			/// </summary>
			public void SetRange(bool isFirstTime, double min, double max)
			{
				if (min >= max)
					return;

				if (isFirstTime)
				{
					Min = min;
					Max = max;
					return;
				}

				if (Min < min)
					Min = min;
				if (Max > max)
					Max = max;
			}
		}

        /// <summary>
        /// Mode detected from the method on page enter; OnPageLeave compares it with the radio
        /// buttons to decide which steps to rewrite.
        /// </summary>
        private enum InjectionMode { Auto, Manual }

        /// <summary>
        /// Pre-injection time is edited in minutes but written to the command in seconds.
        /// </summary>
        private const double m_SecondsPerMinute = 60;

        /// <summary>
        /// Settings for the two time boxes, created in the constructor once InitializeComponent has
        /// created the text boxes.
        /// </summary>
        private readonly PropertySettings m_PreInjectionTime;
        private readonly PropertySettings m_InjectDurationTime;
        /// <summary>
        /// Devices one level below a child of the valves owner that carry a close or zero-volt
        /// command with a Duration parameter; their names fill the combo box in this order.
        /// </summary>
        private readonly List<IDevice> m_SampleLoadDevices = new List<IDevice>();
        /// <summary>
        /// Inject-position commands found two or three device levels below the valves owner; each
        /// one gets its own step at sample start.
        /// </summary>
        private readonly List<ICommand> m_InjectCommands = new List<ICommand>();

        /// <summary>
        /// Dirty flags set by the change handlers while the page is entered; OnPageLeave reads them
        /// so it rewrites only what changed.
        /// </summary>
        private bool m_MessageModified;
        private bool m_InjectDurationModified;
        private bool m_InjectiontTimeModified;
        private bool m_SampleLoadDeviceModified;

        private InjectionMode m_InjectMode;
        private IEditMethod m_EditMethod;
        private IPage m_Page;
        /// <summary>
        /// Root for device searches: the first valves-owner device found, or else the symbol table
        /// itself.
        /// </summary>
        private ISymbol m_ValvesOwner;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private RadioButton m_RadioButtonManual;
        private RadioButton m_RadioButtonAS40;
        private GroupBox groupBox2;
        private Label label4;
        private Label label3;
        private TextBox m_TextBoxPreInjectionTime;
        private ComboBox m_ComboBoxOutDevices;
        private Label label2;
        private Label label1;
        private Label label5;
        private Label label6;
        private TextBox m_TextBoxInjectDurationTime;
        private Label m_LabelMsg;
        private TextBox m_TextBoxMessage;


        public InjectionOptionsPage()
        {
            InitializeComponent();

            // InitializeComponent must run first because PropertySettings writes its default into
            // the text box it is given.
            m_PreInjectionTime = new PropertySettings(Properties.Resources.PreInjectionTime,
                                          m_TextBoxPreInjectionTime,
                                          Properties.Resources.MinutesUnitName,
                                          0.01, 999, 2.3);

			// The 0.01–59999 range and the unit are only starting values; InjectCommands_Add may
			// replace them from the inject commands' Duration parameter.
			m_InjectDurationTime = new PropertySettings(Properties.Resources.InjectDurationTime,
                                          m_TextBoxInjectDurationTime,
                                          Properties.Resources.Seconds,
                                          0.01, 59999, 30);
        }

        /// <summary>
        /// Called with the hosting page and method; it must run before any page event, because
        /// every handler reads m_Page and m_EditMethod.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            m_EditMethod = editMethod;

			(m_Page as Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IPageHelpSupport).TopicId = Chromeleon.Help.HelpTopicId.HID_dlg_pages_method_methodeditorinjectpage;

            // The valves owner must be known before the visibility check and both initializers,
            // since each of them searches below it.
            m_ValvesOwner = GetValvesOwner(m_EditMethod.SymbolTable);

            // When the configuration does not qualify, the page is hidden and no page events are
            // subscribed, so nothing here writes to the method.
            if (!IsWithInternalInjector(m_EditMethod.SymbolTable, m_ValvesOwner))
                m_Page.Visible = false;
            else
            {
                // Default prompt text; on page enter it is replaced by the stored message if the
                // method is in manual mode.
                m_TextBoxMessage.Text = Properties.Resources.ManualInjectMessage;
                InitializeInjectCommands();
                InitializeSampleLoadDevices();
                // The combo box is filled from m_SampleLoadDevices, so it must follow
                // InitializeSampleLoadDevices.
                InitializeComboBoxOutDevices();

                m_Page.Component.PageEnterEvent += OnPageEnter;
                m_Page.Component.PageLeaveEvent += OnPageLeave;
                m_Page.Component.PageValidationEvent += OnPageValidation;
                m_Page.Component.WizardFinishEvent += OnPageWizardFinish;
            }
        }

        /// <summary>
        /// Returns the first device that matches a valves-owner model number, or the symbol table
        /// itself when none matches.
        /// </summary>
        private static ISymbol GetValvesOwner(ISymbolTable symbolTable)
        {
	        ISymbol result = symbolTable;

	        foreach (var valvesOwner_ModelNo in m_ValvesOwners_ModelNo)
	        {
		        IDevice valvesOwner;
		        if (TryGetDeviceByModelNo(symbolTable, valvesOwner_ModelNo, out valvesOwner))
		        {
			        result = valvesOwner;
			        break;
		        }
	        }
			return result;
		}

		/// <summary>
		/// Succeeds only when a matching symbol exists and is a device.
		/// </summary>
		private static bool TryGetDeviceByModelNo(ISymbol rootSymbol, string value, out IDevice device)
        {
            device = null;
            ISymbol symbol;
            if (!TryGetSymbol(rootSymbol, PropertyName.ModelNo, value, out symbol))
                return false;

            device = symbol as IDevice;
            return (device != null);
        }

        /// <summary>
        /// Returns the first device anywhere below rootSymbol that has a property with the given
        /// name and value; a null root or an empty property name yields false.
        /// </summary>
        private static bool TryGetSymbol(ISymbol rootSymbol, string propertyName, string value, out ISymbol symbol)
        {
            symbol = null;

            if (rootSymbol == null)
                return false;

            if (string.IsNullOrEmpty(propertyName))
            {
                return false;
            }

            // For example, property ModelNo and value X give //Device[Property[@Name='ModelNo' and
            // @Value='X']].
            string expr = "//Device["
                + "Property[@" + "Name=" + "'" + propertyName + "'"
                + " and " + "@" + "Value=" + "'" + value + "']"
                + "]";

            symbol = rootSymbol.SelectSingleSymbol(expr);

            return (symbol != null);
        }

        private void InitializeSampleLoadDevices()
        {
            var cmdClose = new System.Text.StringBuilder();
            cmdClose.Append("Device/Device[Command[");
            var firstTime = true;
            foreach (var commandName in CommandName.Close)
            {
	            if (!firstTime)
		            cmdClose.Append("or ");
	            cmdClose.Append("@Name='" + commandName + "' ");
	            firstTime = false;
            }

            // Joins the two name lists with "or". The first-time flag is reset so that the first
            // name of the second list gets no extra "or".
            cmdClose.Append("or ");
            firstTime = true;
            foreach (var commandName in CommandName.DigitalOutput.ZeroV)
	            {
		            if (!firstTime)
			            cmdClose.Append("or ");
		            cmdClose.Append("@Name='" + commandName + "' ");
		            firstTime = false;
	            }

            // Trim drops the trailing space left after the last name before the predicate is
            // closed.
            var expr = cmdClose.ToString().Trim() + "]" +
                       "/Parameter" +
                       "[@" + "Name=" + "'" + CommandParamName.Duration + "'" +
                       "]" +
                       "]";
            var nodes = m_ValvesOwner.SelectSymbols(expr);

            if (nodes.Count > 0)
            {
                // Cast expects every match to be a device, which the Device step of the query
                // selects.
                var devices = nodes.Cast<IDevice>().ToList();
                m_SampleLoadDevices.AddRange(devices);
            }
        }

        /// <summary>
        /// Items hold plain device names, so the combo box text is what later lookups pass to
        /// GetSampleLoadDeviceSymbolName; the first device is preselected when there is one.
        /// </summary>
        private void InitializeComboBoxOutDevices()
        {
            foreach (var device in m_SampleLoadDevices)
            {
                m_ComboBoxOutDevices.Items.Add(device.Name);
            }

            if (m_ComboBoxOutDevices.Items.Count > 0)
                m_ComboBoxOutDevices.SelectedIndex = 0;
        }

        /// <summary>
        /// Checks the pre-injection time first and stops at its first failure, so only one error is
        /// reported and focused. Any exception is reported against the box being checked at that
        /// moment.
        /// </summary>
        private void OnPageValidation(object sender, Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.PageValidationArgs e)
        {
			var property = m_PreInjectionTime;
			try
			{
				string errText;
				if (!ValidateTime(property, out errText))
				{
					ValidationError(property.TextBox, errText, e);
					return;
				}

				property = m_InjectDurationTime;
				if (!ValidateTime(property, out errText))
					ValidationError(property.TextBox, errText, e);
			}
			catch (System.Exception ex)
			{
				ValidationError(property.TextBox, ex.Message, e);
			}
        }

        /// <summary>
        /// An empty message means no failure and is ignored; otherwise validation fails and the
        /// offending box gets focus.
        /// </summary>
        private static void ValidationError(TextBox textBox, string errText, Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.PageValidationArgs e)
        {
            if (string.IsNullOrEmpty(errText)) return;

            e.Fail(errText);
            textBox.Select();
            textBox.Focus();
        }

        /// <summary>
        /// Trims the box text in place, then rejects empty text, text that does not parse in the
        /// current culture, and values outside [Min, Max]. For example, with range 0.01–999, "0"
        /// fails the minimum check, "1000" fails the maximum check, and " 5 " becomes "5" and
        /// passes.
        /// </summary>
        private static bool ValidateTime(PropertySettings property, out string errText)
        {
            errText = null;
            if (property.TextBox.Text != null)
                property.TextBox.Text = property.TextBox.Text.Trim();
            if (string.IsNullOrEmpty(property.TextBox.Text))
            {
                errText = string.Format(Properties.Resources.Value_CannotBeEmpty, property.DisplayName);
                return false;
            }

            double val;
            if (!double.TryParse(property.TextBox.Text, out val))
            {
                errText = string.Format(Properties.Resources.Value_CannotConvertTextToNumber, property.DisplayName, property.TextBox.Text);
                return false;
            }

            if (val < property.Min)
            {
                errText = string.Format(Properties.Resources.Value_MustBeGreaterOrEqualToMin,
                    property.DisplayName, property.TextBox.Text, property.Min, property.UnitName);
                return false;
            }

            if (val > property.Max)
            {
                errText = string.Format(Properties.Resources.Value_MustBeLowerOrEqualToMax,
                    property.DisplayName, property.TextBox.Text, property.Max, property.UnitName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only in edit mode: loads the mode, pre-injection time, device and duration from the
        /// method, then attaches the change handlers, so these loads do not set the dirty flags.
        /// </summary>
        private void OnPageEnter(object sender, Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.PageEventArgs e)
        {
            if (m_EditMethod.Mode != EditMode.Edit)
                return;

            CheckInjectModeInfo();
            ReadInjectionDuration();

            m_TextBoxPreInjectionTime.TextChanged += OnTextBoxPreInjectionTime_Changed;
            m_TextBoxInjectDurationTime.TextChanged += OnTextBoxInjectDurationTime_Changed;
            m_TextBoxMessage.TextChanged += OnTextBoxMessage_Changed;
            m_ComboBoxOutDevices.SelectedIndexChanged += OnComboBoxOutDevices_SelectedIndexChanged;
        }

        /// <summary>
        /// Detaches the handlers, then compares the mode found on entry with the radio buttons. A
        /// switch to manual removes the equilibration close step and writes the message; a switch
        /// to auto removes the message and writes the close step; otherwise only edited parts are
        /// rewritten.
        /// </summary>
        private void OnPageLeave(object sender, Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.PageEventArgs e)
        {
            if (m_EditMethod.Mode != EditMode.Edit)
                return;

            m_TextBoxPreInjectionTime.TextChanged -= OnTextBoxPreInjectionTime_Changed;
            m_TextBoxInjectDurationTime.TextChanged -= OnTextBoxInjectDurationTime_Changed;
            m_TextBoxMessage.TextChanged -= OnTextBoxMessage_Changed;
            m_ComboBoxOutDevices.SelectedIndexChanged -= OnComboBoxOutDevices_SelectedIndexChanged;

            if (m_InjectMode == InjectionMode.Auto && m_RadioButtonManual.Checked)
            {
                RemoveSampleLoadDeviceCommandsFromEquilibration(m_ComboBoxOutDevices.Text);
                WriteManualInjectMessage();
                m_InjectMode = InjectionMode.Manual;
            }
            else if (m_InjectMode == InjectionMode.Manual && m_RadioButtonAS40.Checked)
            {
                RemoveManualInjectMessage();
                WriteCommandInjectDuration(m_ComboBoxOutDevices.Text);
            }
            else
            {
	            // The old close step and equilibration stage are removed before the new step is
	            // written, so changing the time or device does not leave two steps.
	            if (m_RadioButtonAS40.Checked && (m_InjectiontTimeModified || m_SampleLoadDeviceModified))
	            {
		            RemoveSampleLoadDeviceCommandsFromEquilibration(m_ComboBoxOutDevices.Text);
		            WriteCommandInjectDuration(m_ComboBoxOutDevices.Text);
		            m_InjectiontTimeModified = false;
	            }

                // The message is removed and inserted again so the sample start step carries the
                // edited text.
                if (m_RadioButtonManual.Checked && m_MessageModified)
                {
                    RemoveManualInjectMessage();
                    WriteManualInjectMessage();
                }
            }

            // Removes every InjectPosition step at sample start and every State step in the
            // detector init stage, then writes fresh ones for all inject commands with the new
            // duration.
            if (m_InjectDurationModified)
            {
                RemoveSymbolStepFromStage(CommandName.InjectValve.InjectPosition,
                                             SeparationMethodStage.MethodStartSample, false);
                RemoveSymbolStepFromStage(PropertyName.State,
                                             SeparationMethodStage.MethodInit2Detector, false);
                WriteCommandInjectPosition();
                m_InjectDurationModified = false;
            }
        }

        /// <summary>
        /// Writes the mode step and all inject-position steps in one pass; unlike OnPageLeave, it
        /// removes nothing first.
        /// </summary>
        private void OnPageWizardFinish(object sender, System.EventArgs e)
        {
            WriteInstrumentMethodScripts();
        }

        /// <summary>
        /// True only when no direct child of the symbol table has a model number from
        /// m_InjectDevices_ModelNo, and at least one qualifying device sits directly under the
        /// valves owner.
        /// </summary>
        private static bool IsWithInternalInjector(ISymbolTable symbolTable, ISymbol valvesOwner)
        {
            if (FindDevice(symbolTable, m_InjectDevices_ModelNo))
                return false;
			if (!FindDevice(valvesOwner, m_Devices_ModelNo))
				return false;

            return true;
        }

        /// <summary>
        /// Returns true at the first direct device child whose string ModelNo is in the list.
        /// Children without that property are skipped, and three listed model numbers also need an
        /// InjectPosition command one device level below.
        /// </summary>
        private static bool FindDevice(ISymbol valvesOwner, IReadOnlyList<string> devicesModelNo)
        {
            foreach (ISymbol symbol in valvesOwner.ChildrenOfType(SymbolType.Device))
            {
				var modelNoProperty = symbol.Child(PropertyName.ModelNo) as IStringProperty;
	            if (modelNoProperty == null)
		            continue;
				var modelNo = modelNoProperty.Value;

	            if (!devicesModelNo.Contains(modelNo))
					continue;

	            // 'ValvesOwnder' is either >all devices< OR >some devices<.
                // Based on devices of type >some devices<, find them out and
	            // verify if each device has 'InjectPosition' command. If not,
	            // then it may be an ICS-4000 or DP device.

	            if (modelNo == "DC-3000" || modelNo == "DC-5000" || modelNo == "DC-6000")
	            {
                    // The parent of the ModelNo property is the device symbol being checked, so
                    // its name is used in the inject-valve path.
                    var deviceName = modelNoProperty.Parent?.Name;
                    if (!HaveInjectValve(valvesOwner, deviceName))
                        continue;
                }

                return true;
            }
            return false;
        }

        private static bool HaveInjectValve(ISymbol valvesOwner, string deviceName)
        {
            var path = "Device[" + "@" + "Name" + "='" + deviceName + "']"
                    + "/" + "Device"
                    + "/" + "Command" + "[" + "@" + "Name" + "="
                    + "'" + CommandName.InjectValve.InjectPosition + "']";

            return (valvesOwner.SelectSingleSymbol(path) != null);
        }

        /// <summary>
        /// Detects the mode from the method. It is auto when the first equilibration time step
        /// holds a close or zero-volt command of a known sample-load device. Otherwise it is manual
        /// when a Message step exists at sample start; if neither is found, the radio buttons keep
        /// their state.
        /// </summary>
        private void CheckInjectModeInfo()
        {
            var timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.MethodEndEquilibration, false);
            if (timeStep != null)
            {
                foreach (ISymbolStep symbolStep in timeStep.SymbolSteps)
                {
                    var symbolName = symbolStep.Symbol.Name;

                    if (CommandName.Close.Any(cmdName => cmdName == symbolName) ||
                        CommandName.DigitalOutput.ZeroV.Any(cmdName => cmdName == symbolName))
                    {
                        var stepCommand = symbolStep as ICommandStep;
                        if (stepCommand != null)
                        {
                            // Strips the command name and then the top parent from the symbol
                            // path; for example A.B.C.Close yields B.C.
                            var deviceName = symbolStep.Symbol.Path.Substring(0, symbolStep.Symbol.Path.LastIndexOf('.'));
                            var firstDotPos = deviceName.IndexOf('.');
                            if (firstDotPos > 0)
                            {
                                // remove top parent
                                deviceName = deviceName.Substring(firstDotPos + 1, deviceName.Length - firstDotPos - 1);
                            }

                            var result = m_SampleLoadDevices.Any(device => device.Name == deviceName);
                            if (!result)
                            {
                                // If B.C matches no device name, only the last segment C is tried.
                                var dotPos = deviceName.LastIndexOf('.');
                                if (dotPos >= 0)
                                {
                                    deviceName = deviceName.Substring(dotPos + 1); // remove parent : ICS-4000, DP and so on

                                    result = m_SampleLoadDevices.Any(device => device.Name == deviceName);
                                }
                            }
                            if (result)
                            {
                                // The first parameter holds the pre-injection time in seconds, as
                                // WriteCommandInjectDuration writes it.
                                var preInjectionTimeSeconds = stepCommand.Parameters[0].BindingValue;
                                SetAutoInjectMode(preInjectionTimeSeconds, deviceName);
                                return;
                            }
                        }
                    }
                }
            }

            // Uses a full-path match, so any step at sample start whose path contains Message
            // counts.
            var messageCmd = GetSymbolStepFromStage(CommandName.Message, SeparationMethodStage.MethodStartSample, true) as ICommandStep;
            if (messageCmd != null)
            {
                SetManualInjectMode();
            }
        }

        /// <summary>
        /// Converts the stored seconds to minutes with invariant culture, for example "150" to 2.5,
        /// shown as "2.500". The device name loses everything up to its first dot before it is put
        /// into the combo box.
        /// </summary>
        private void SetAutoInjectMode(string preInjectionTime_Seconds, string sampleLoadDeviceName)
        {
            m_InjectMode = InjectionMode.Auto;
            m_RadioButtonAS40.Checked = true;

            var preInjectionTime_Minutes = double.Parse(preInjectionTime_Seconds, CultureInfo.InvariantCulture) / m_SecondsPerMinute;
            m_TextBoxPreInjectionTime.Text = PropertySettings.GetDisplayText(preInjectionTime_Minutes);

            var name = sampleLoadDeviceName.Substring(sampleLoadDeviceName.IndexOf('.') + 1);
            m_ComboBoxOutDevices.Text = name;
        }

        private void SetManualInjectMode()
        {
            m_InjectMode = InjectionMode.Manual;
            m_RadioButtonManual.Checked = true;
            ReadManualInjectMessage();
        }

        /// <summary>
        /// Copies the first parameter of the InjectPosition step at sample start, matched by exact
        /// name, into the duration box as it stands.
        /// </summary>
        private void ReadInjectionDuration()
        {
            var styleStep = GetSymbolStepFromStage(CommandName.InjectValve.InjectPosition, SeparationMethodStage.MethodStartSample, false) as ICommandStep;
            if (styleStep != null)
                m_TextBoxInjectDurationTime.Text = styleStep.Parameters[0].BindingValue;
        }

        private void ReadManualInjectMessage()
        {
            var styleStep = GetSymbolStepFromStage(CommandName.Message, SeparationMethodStage.MethodStartSample, true) as ICommandStep;
            if (styleStep != null)
                m_TextBoxMessage.Text = styleStep.Parameters[0].BindingValue;
        }

        /// <summary>
        /// Removes only the first matching Message step at sample start.
        /// </summary>
        private void RemoveManualInjectMessage()
        {
            var symbolStep = GetSymbolStepFromStage(CommandName.Message, SeparationMethodStage.MethodStartSample, true) as ICommandStep;
            if (symbolStep != null)
                symbolStep.Remove();
        }

        /// <summary>
        /// Scans the grandchildren of the valves owner for an InjectPosition command; when a
        /// grandchild has none, it looks one level further down.
        /// </summary>
        private void InitializeInjectCommands()
        {
            foreach (ISymbol childDevice in m_ValvesOwner.ChildrenOfType(SymbolType.Device))
            {
                foreach (ISymbol grandChildDevice in childDevice.ChildrenOfType(SymbolType.Device))
                {
                    var command = grandChildDevice.Child(CommandName.InjectValve.InjectPosition) as ICommand;
                    if (command != null)
                    {
                        InjectCommands_Add(command);
                    }
                    else
                    {
                        GetSubdeviceInjectCommands(grandChildDevice);
                    }
                }
            }
        }

        private void GetSubdeviceInjectCommands(ISymbol symbol)
        {
            foreach (ISymbol childSymbol in symbol.ChildrenOfType(SymbolType.Device))
            {
                var command = childSymbol.Child(CommandName.InjectValve.InjectPosition) as ICommand;
                if (command != null)
                {
                    InjectCommands_Add(command);
                }
            }
        }

        /// <summary>
        /// The first command sets the duration range and later commands only narrow it; the unit
        /// follows the last command that supplies one.
        /// </summary>
        private void InjectCommands_Add(ICommand command)
        {
            m_InjectCommands.Add(command);

            // Note: InjectCommands are expected to have the same range + unit,
            // for the Duration column... use the 1st command for setting this
            var isFirstTime = m_InjectCommands.Count == 1;

            var duration = GetNumericParameter(command, CommandParamName.Duration);
            if (duration == null) return;

            var dataType = duration.DataType;
            if (dataType == null) return;   // Never happens, but better check, as we will dereference !

            var unitName = dataType.DefaultUnit;
            if (!string.IsNullOrEmpty(unitName))
            {
                m_InjectDurationTime.SetUnitName(isFirstTime, unitName);
            }

            var range = dataType.Range;
            if (range != null)
            {
                var min = range.Minimum;
                var max = range.Maximum;
                m_InjectDurationTime.SetRange(isFirstTime, min, max);
            }
        }

        /// <summary>
        /// Null when the parameter is missing or is not numeric.
        /// </summary>
        private static INumericParameter GetNumericParameter(ICommand command, string paramName)
        {
            IParameter param = command.FindParameter(paramName);
            if (param == null) return null;

            return param as INumericParameter;
        }

        /// <summary>
        /// Writes the message for manual mode or the close step for auto mode, then the
        /// inject-position steps for both modes.
        /// </summary>
        private void WriteInstrumentMethodScripts()
        {
            if (m_RadioButtonManual.Checked)
                WriteManualInjectMessage();
            else
                WriteCommandInjectDuration(m_ComboBoxOutDevices.Text);

            WriteCommandInjectPosition();
        }

        /// <summary>
        /// Creates a step from the top-level Message symbol, parses the box text (empty allowed)
        /// into its first parameter, and inserts the step first in the sample start time step.
        /// </summary>
        private void WriteManualInjectMessage()
        {
            var startRunTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.MethodStartSample, true);

            var messageCmd = m_Page.Component.CreateStep(m_EditMethod.SymbolTable.Child(CommandName.Message)) as ICommandStep;
            messageCmd.Parameters[0].ValueExpression.Parse(m_TextBoxMessage.Text, ExpressionParseOptions.AllowEmpty);

            startRunTimeStep.SymbolSteps.Insert(0, messageCmd);
        }

        /// <summary>
        /// Resolves the device's close command and its first existing zero-volt command. It then
        /// removes the first such step from each equilibration time step, and finally removes the
        /// equilibration stage itself.
        /// </summary>
        private void RemoveSampleLoadDeviceCommandsFromEquilibration(string device)
        {
            var stage = m_EditMethod.Stages.GetStage(SeparationMethodStage.MethodEndEquilibration, true);

            var closeOperation = GetSampleLoadDeviceCommandCloseName(device);
            var close = string.IsNullOrEmpty(closeOperation) ? null : m_Page.Component.Symbol.Child(closeOperation);
            ISymbol zeroV = null;

            foreach (var zeroVOperation in CommandName.DigitalOutput.ZeroV)
            {
	            var zeroVSymbolName = GetSampleLoadDeviceSymbolName(device, zeroVOperation);
	            if (string.IsNullOrEmpty(zeroVSymbolName)) continue;

	            zeroV = m_Page.Component.Symbol.Child(zeroVSymbolName);
	            if (zeroV != null) break;
	        }

            foreach (var timeStep in stage.TimeSteps)
            {
                var symbolStep = timeStep.SymbolSteps.FirstOrDefault(step => step.Symbol == close || step.Symbol == zeroV);
                symbolStep?.Remove();
            }

            m_EditMethod.Stages.RemoveStage(SeparationMethodStage.MethodEndEquilibration);
        }

        /// <summary>
        /// Prefers the close command and falls back to the zero-volt commands; nothing is written
        /// when none resolves.
        /// </summary>
        private void WriteCommandInjectDuration(string device)
        {
            var closeOperation = GetSampleLoadDeviceCommandCloseName(device);
            var close = string.IsNullOrEmpty(closeOperation) ? null : m_EditMethod.SymbolTable.Child(closeOperation) as ICommand;

            if (close == null)
            {
	            foreach (var zeroVOperation in CommandName.DigitalOutput.ZeroV)
	            {
		            var zeroVSymbolName = GetSampleLoadDeviceSymbolName(device, zeroVOperation);
		            if (string.IsNullOrEmpty(zeroVSymbolName)) continue;
		            close = m_EditMethod.SymbolTable.Child(zeroVSymbolName) as ICommand;
		            if (close != null) break;
	            }

				if (close == null)
		            return;
	        }

			var stepCommand = m_Page.Component.CreateStep(close) as ICommandStep;
            if (stepCommand == null)
                return;

            // Minutes are parsed in the current culture, as in validation, and written in seconds
            // with invariant culture; for example 2.5 becomes "150" and the step is placed at -2.5
            // minutes.
            var preInjectionTime_Minutes = double.Parse(m_TextBoxPreInjectionTime.Text);
            var preInjectionTime_Seconds = preInjectionTime_Minutes * m_SecondsPerMinute;
            stepCommand.Parameters[0].ValueExpression.Parse(preInjectionTime_Seconds.ToString(CultureInfo.InvariantCulture), ExpressionParseOptions.None);

            // Convert PreInjectionTime to negative number, because Chromeleon App cannot accept the time, if > method run
            if (preInjectionTime_Minutes > 0)
                preInjectionTime_Minutes *= -1;

            m_EditMethod.GetOrCreateTimeStep(MethodTime.FromMinutes(preInjectionTime_Minutes)).SymbolSteps.Add(stepCommand);
        }

        /// <summary>
        /// For each collected command, writes a State=LoadPosition init step and an InjectPosition
        /// step carrying the duration text. Any exception ends the loop without a message, and
        /// steps already added stay in place.
        /// </summary>
        private void WriteCommandInjectPosition()
        {
            try
            {
                ITimeStep startRunTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.MethodStartSample, true);
                foreach (var command in m_InjectCommands)
                {
                    var injectCommand = m_Page.Component.CreateStep(command) as ICommandStep;
                    WritePropertyLoadPosition(command.Path);
                    injectCommand.Parameters[0].ValueExpression.Parse(m_TextBoxInjectDurationTime.Text, ExpressionParseOptions.ThrowException);
                    startRunTimeStep.SymbolSteps.Add(injectCommand);
                }
            }
            catch (System.Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Builds the State sibling of the command path, for example A.B.InjectPosition gives
        /// A.B.State, and inserts a step setting it to LoadPosition at the start of the detector
        /// init stage.
        /// </summary>
        private void WritePropertyLoadPosition(string path)
        {
            try
            {
                var initRunDocTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.MethodInit2Detector, false);

                var loadState = path.Substring(0, path.LastIndexOf('.') + 1) + PropertyName.State;
                var propertyInitState = m_Page.Component.CreateStep(m_EditMethod.SymbolTable.Child(loadState)) as IPropertyStep;
                if (propertyInitState != null)
                {
                    propertyInitState.ValueExpression.Parse(CommandName.InjectValve.LoadPosition, ExpressionParseOptions.None);
                    initRunDocTimeStep.SymbolSteps.Insert(0, propertyInitState);
                }
            }
            catch (System.Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Repeats the lookup until nothing matches, so every matching step in the stage's first
        /// time step is removed.
        /// </summary>
        private void RemoveSymbolStepFromStage(string symbolPath, SeparationMethodStage stage, bool checkFullPath)
        {
            ISymbolStep symbolStep;
            while ((symbolStep = GetSymbolStepFromStage(symbolPath, stage, checkFullPath)) != null)
            {
                symbolStep.Remove();
            }
        }

        /// <summary>
        /// Searches only the first time step of the stage. With checkFullPath, a substring of the
        /// path matches; otherwise the symbol name must be equal.
        /// </summary>
        private ISymbolStep GetSymbolStepFromStage(string symbolName, SeparationMethodStage stage, bool checkFullPath)
        {
            var timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(stage, false);
            if (timeStep == null)
                return null;
            foreach (ISymbolStep symbolStep in timeStep.SymbolSteps)
            {
                if ((checkFullPath) && (symbolStep.Symbol.Path.Contains(symbolName)))
                    return symbolStep;

                if ((!checkFullPath) && (symbolStep.Symbol.Name == symbolName))
                    return symbolStep;
            }

            return null;
        }

        /// <summary>
        /// Returns the device path, a dot and the symbol name for the first device with that name,
        /// or an empty string when none matches.
        /// </summary>
        private string GetSampleLoadDeviceSymbolName(string deviceName, string symbolName)
        {
            var closeOpertion = string.Empty;
            foreach (var device in this.m_SampleLoadDevices)
            {
                if (device.Name == deviceName)
                {
                    closeOpertion = device.Path + "." + symbolName;
                    break;
                }
            }
            return closeOpertion;
        }

        /// <summary>
        /// Null unless one of the close names resolves under the page component's symbol to a
        /// command.
        /// </summary>
        private string GetSampleLoadDeviceCommandCloseName(string device)
        {
            string result = null;

            foreach (var closeName in CommandName.Close)
			{
				var symbolName = GetSampleLoadDeviceSymbolName(device, closeName);
				if (string.IsNullOrEmpty(symbolName)) continue;

	            var symbol = m_Page.Component.Symbol.Child(symbolName);
				if (symbol == null) continue;
				if (symbol as ICommand == null) continue;

	            result = symbolName;
		        break;
            }

			return result;
        }

        /// <summary>
        /// Wired in the designer for both radio buttons, so it also runs when code sets them; it
        /// toggles which controls are editable and marks the method modified.
        /// </summary>
        private void OnInjectionTypeChanged(object sender, System.EventArgs e)
        {
            m_ComboBoxOutDevices.Enabled = m_RadioButtonAS40.Checked;
            m_TextBoxPreInjectionTime.Enabled = m_RadioButtonAS40.Checked;
            m_TextBoxMessage.Enabled = m_RadioButtonManual.Checked;
            m_EditMethod.SetModified();
        }

        /// <summary>
        /// This handler and the next three set their dirty flag only while the page is entered,
        /// because OnPageEnter attaches them and OnPageLeave detaches them.
        /// </summary>
        private void OnTextBoxMessage_Changed(object sender, System.EventArgs e)
        {
            m_MessageModified = true;
            m_EditMethod.SetModified();
        }

		private void OnTextBoxPreInjectionTime_Changed(object sender, System.EventArgs e)
		{
			m_InjectiontTimeModified = true;
			m_EditMethod.SetModified();
		}

		private void OnTextBoxInjectDurationTime_Changed(object sender, System.EventArgs e)
		{
            m_InjectDurationModified = true;
            m_EditMethod.SetModified();
		}

		private void OnComboBoxOutDevices_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_SampleLoadDeviceModified = true;
			m_EditMethod.SetModified();
		}

        /// <summary>
        /// Disposes designer components when disposing, then defers to the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the AS40 radio starts checked, so a method with no detected mode starts
        /// in auto mode.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(InjectionOptionsPage));
            this.groupBox1 = new GroupBox();
            this.m_LabelMsg = new Label();
            this.m_TextBoxMessage = new TextBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.m_TextBoxPreInjectionTime = new TextBox();
            this.m_ComboBoxOutDevices = new ComboBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.m_RadioButtonManual = new RadioButton();
            this.m_RadioButtonAS40 = new RadioButton();
            this.groupBox2 = new GroupBox();
            this.m_TextBoxInjectDurationTime = new TextBox();
            this.label6 = new Label();
            this.label5 = new Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.m_LabelMsg);
            this.groupBox1.Controls.Add(this.m_TextBoxMessage);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_TextBoxPreInjectionTime);
            this.groupBox1.Controls.Add(this.m_ComboBoxOutDevices);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_RadioButtonManual);
            this.groupBox1.Controls.Add(this.m_RadioButtonAS40);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            //
            // m_LabelMsg
            //
            resources.ApplyResources(this.m_LabelMsg, "m_LabelMsg");
            this.m_LabelMsg.Name = "m_LabelMsg";
            //
            // m_TextBoxMessage
            //
            this.m_TextBoxMessage.AcceptsReturn = true;
            resources.ApplyResources(this.m_TextBoxMessage, "m_TextBoxMessage");
            this.m_TextBoxMessage.Name = "m_TextBoxMessage";
            //
            // label4
            //
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            //
            // label3
            //
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            //
            // m_TextBoxPreInjectionTime
            //
            resources.ApplyResources(this.m_TextBoxPreInjectionTime, "m_TextBoxPreInjectionTime");
            this.m_TextBoxPreInjectionTime.Name = "m_TextBoxPreInjectionTime";
            //
            // m_ComboBoxOutDevices
            //
            this.m_ComboBoxOutDevices.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_ComboBoxOutDevices.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxOutDevices, "m_ComboBoxOutDevices");
            this.m_ComboBoxOutDevices.Name = "m_ComboBoxOutDevices";
            //
            // label2
            //
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            //
            // m_RadioButtonManual
            //
            resources.ApplyResources(this.m_RadioButtonManual, "m_RadioButtonManual");
            this.m_RadioButtonManual.Name = "m_RadioButtonManual";
            this.m_RadioButtonManual.TabStop = true;
            this.m_RadioButtonManual.UseVisualStyleBackColor = true;
            this.m_RadioButtonManual.CheckedChanged += new System.EventHandler(this.OnInjectionTypeChanged);
            //
            // m_RadioButtonAS40
            //
            resources.ApplyResources(this.m_RadioButtonAS40, "m_RadioButtonAS40");
            this.m_RadioButtonAS40.Checked = true;
            this.m_RadioButtonAS40.Name = "m_RadioButtonAS40";
            this.m_RadioButtonAS40.TabStop = true;
            this.m_RadioButtonAS40.UseVisualStyleBackColor = true;
            this.m_RadioButtonAS40.CheckedChanged += new System.EventHandler(this.OnInjectionTypeChanged);
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.m_TextBoxInjectDurationTime);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label5);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            //
            // m_TextBoxInjectDurationTime
            //
            resources.ApplyResources(this.m_TextBoxInjectDurationTime, "m_TextBoxInjectDurationTime");
            this.m_TextBoxInjectDurationTime.Name = "m_TextBoxInjectDurationTime";
            //
            // label6
            //
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            //
            // label5
            //
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            //
            // InjectionOptionsPage
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "InjectionOptionsPage";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
	}
}
