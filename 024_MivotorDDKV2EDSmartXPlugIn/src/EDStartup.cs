/*
 * Builds the smart-startup settings tree and startup tasks for an electrochemical detector device,
 * and keeps them consistent as the user edits values. The constructor registers the device node
 * and calls CreateCommonComponents. That method adds cell, auto-zero, rate, rise-time, mode,
 * noise, drift and DC voltage entries, and reads the method's initial Mode step to set the mode.
 * Only when that mode is IntAmp does CreateIntAmpComponents add pH, waveform, eluent, temperature,
 * concentration and electrode entries. Change handlers then toggle node enablement, swap noise and
 * drift defaults, and queue waveform tasks whose voltage offset comes from CalculateOffset.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.CommonTasks.SmartXPlugIn;
using Mivotor.DDK.V2.ED.SmartXPlugIn.Properties;
using ISmartXPlugIn = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ISmartXPlugIn;
using Math = System.Math;

namespace Mivotor.DDK.V2.ED.SmartXPlugIn
{
    /// <summary>
    /// Keeps each created node in a field so the change handlers can read and enable it later;
    /// nodes for absent optional symbols stay null.
    /// </summary>
    internal class EDStartup
    {
        /// <summary>
        /// The Mode step value read from the base method is cast straight to this enum, so 1.0 maps
        /// to IntAmp and 2.0 to DcAmp.
        /// </summary>
        public enum EdMode { IntAmp = 1, DcAmp = 2, NotSet = 3 };
        /// <summary>
        /// Child path of the mode property under the device symbol.
        /// </summary>
        private static readonly string m_PropertyMode = "Mode";
		/// <summary>
		/// Compared with the mode node's BindingValue text; a match is treated as IntAmp when
		/// choosing limit defaults and when gating waveform tasks.
		/// </summary>
		private static readonly string m_PropertyIntAmp = "IntAmp";

		private static readonly string m_PropertyElectrode = "Electrode";
		private static readonly string m_PropertyEluent = "Eluent";
		private static readonly string m_PropertyDetectionTemperature = "DetectionTemperature";
		private static readonly string m_PropertyConcentration = "Concentration";
		/// <summary>
		/// Passed to each new WaveformTask; reset to 0 on every waveform or electrode change and
		/// recomputed only when the electrode value is 2.
		/// </summary>
		private double m_VoltageOffset;
		private readonly ISmartXSettings m_Settings;
        private readonly ISmartStartup m_SmartX;
        private readonly IStartupTaskCollection m_Tasks;
        private readonly ISymbol m_DeviceSymbol;
        /// <summary>
        /// Category under which every task in this class is added.
        /// </summary>
        private const  DeviceCategory m_Category = DeviceCategory.EDICD1;
        /// <summary>
        /// Selects detector channel devices that carry a Noise struct with an UpperLimit property;
        /// the result list is indexed by the channel index computed in CreateCommonComponents.
        /// </summary>
        private const string EDChannelXPath = "Device[Struct[@Name='Noise'][Property[@Name='UpperLimit']]]";
        /// <summary>
        /// The three model XPaths only decide whether the Mode property is read at all; a match on
        /// any one of them is enough.
        /// </summary>
        private const string IntegrionEDetXPath = "//Device[Property[@Name='ModelNo' and @Value='Integrion-ED']]";
        private const string EDetXPath3000or5000or6000 = "//Device[Property[@Name='ModelNo' and @Value='ED-3000' or @Value='ED-5000' or @Value='ED-6000']]";
        private const string TritonEDetXPath = "//Device[Property[@Name='ModelNo' and @Value='ICS-4000-ED']]";
        /// <summary>
        /// The DC pair is used as the noise and drift defaults when the mode binding is not IntAmp,
        /// the ED pair when it is.
        /// </summary>
        private const double DefaultDCNoiseLimit = 0.4;
        private const double DefaultDCDriftLimit = 16;
        private const double DefaultEDNoiseLimit = 2.4;
        private const double DefaultEDDriftLimit = 80;

        /// <summary>
        /// Initial defaults for the noise and drift nodes, equal to the DC limits until
        /// OnModeValuePropertyChanged replaces them.
        /// </summary>
        private readonly double DefaultNoiseLimit = DefaultDCNoiseLimit;
        private readonly double DefaultDriftLimit = DefaultDCDriftLimit;
        /// <summary>
        /// Starts as DcAmp, but CreateCommonComponents resets it to NotSet before reading the
        /// method, so it stays NotSet unless a matching model and a Mode step value are found.
        /// </summary>
        private EdMode m_MethodMode = EdMode.DcAmp;
        private ISmartXPropertyNode m_CellNode;
        private ISmartXPropertyNode m_DataCollectionNode;
        private ISmartXPropertyNode m_RiseTimeNode;
        private ISmartXPropertyNode m_NoiseNode;
        private ISmartXPropertyNode m_DriftNode;
        private ISmartXPropertyNode m_VoltageNode;
        private ISmartXPropertyNode m_ModeNode;
        private ISmartXPropertyNode m_pHUpperNode;
        private ISmartXPropertyNode m_pHLowerNode;
        private ISmartXPropertyNode m_WaveformNode;
        private ISmartXCategoryNode m_AutoZero;
        private ISmartXCategoryNode m_UseNoise;
        private ISmartXCategoryNode m_UseDrift;
        private ISmartXPropertyNode m_ElectrodeNode;
        private ISmartXPropertyNode m_EluentNode;
        private ISmartXPropertyNode m_DetectionTemperatureNode;

		private ISmartXPropertyNode m_ConcentrationNode;

        /// <summary>
        /// The device is registered first because every node is added under DeviceNode;
        /// CreateIntAmpComponents runs afterwards because it depends on the m_MethodMode value that
        /// CreateCommonComponents sets.
        /// </summary>
        public EDStartup(ISmartXPlugIn plugIn, ISymbol symbol)
        {
            m_DeviceSymbol = symbol;
            m_SmartX = plugIn.SmartStartup;
            m_Tasks = m_SmartX.Tasks;
            m_Settings = m_SmartX.Settings;

            // register ED as device
            DeviceNode = m_Settings.RegisterDevice(m_Category, symbol);

            CreateCommonComponents();
            if (m_MethodMode == EdMode.IntAmp)
            {
                CreateIntAmpComponents();
            }
        }

        /// <summary>
        /// Root node returned by RegisterDevice; its CanCreateSteps flag is part of every task
        /// condition built here.
        /// </summary>
        internal ISmartXDeviceNode DeviceNode { get; private set; }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void CreateCommonComponents()
        {
            // Any exception in this block stops further node creation and is swallowed, so nodes
            // that would have been created after the failing step stay null.
            try
            {
                INumericProperty nproperty;
                nproperty = m_DeviceSymbol.Child("CellControl") as INumericProperty;
				m_CellNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingCell);
                // The cell node follows the method value, and its changes drive enablement of the
                // detector components through OnCellValuePropertyChanged.
                m_CellNode.UseMethodValue = true;
                m_CellNode.Value.PropertyChanged += OnCellValuePropertyChanged;
            
                AddTask(m_CellNode);

            
                // The auto-zero category's Selected state gates AutoZeroTask, and its Enabled
                // state follows the cell value.
                m_AutoZero = m_Settings.CreateCategoryNode(new SettingsID(m_DeviceSymbol, "autoZero"),
                                                           Resources.StartupSettingAutoZero);
                m_AutoZero.SetSelectable(false);
                m_AutoZero.IsAdvancedSetting = false;
              
                DeviceNode.Children.Add(m_AutoZero);
                CreateAutoZeroTask();

                nproperty = m_DeviceSymbol.Child("Data_Collection_Rate") as INumericProperty;
                m_DataCollectionNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingDataCollectionRate);
                m_DataCollectionNode.UseMethodValue = true;
                AddTask(m_DataCollectionNode);

                nproperty = m_DeviceSymbol.Child("Rise_Time") as INumericProperty;
                m_RiseTimeNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingRiseTime);
                // Rise time takes the online value rather than the method value.
                m_RiseTimeNode.UseOnlineValue = true;
                AddTask(m_RiseTimeNode);

                var modelNoProperty = m_DeviceSymbol.Child("ModelNo") as IStringProperty;
                var integrionED = string.Equals(modelNoProperty.Value, "Integrion-ED");
                var tritonED = string.Equals(modelNoProperty.Value, "ICS-4000-ED");

                var integrionEDsymbols = m_DeviceSymbol.SelectSymbols(IntegrionEDetXPath);                
                var eDetsymbols = m_DeviceSymbol.SelectSymbols(EDetXPath3000or5000or6000);
                var tritonEDsymbols = m_DeviceSymbol.SelectSymbols(TritonEDetXPath);
                // With this reset, the DC voltage node is created only when the method explicitly
                // sets DcAmp.
                m_MethodMode = EdMode.NotSet;

                if ((integrionEDsymbols.Count > 0) || (eDetsymbols.Count > 0) || (tritonEDsymbols.Count > 0))
                {

                    INumericProperty modeProperty = m_DeviceSymbol.Child("Mode") as INumericProperty;
                    // Reads Mode from the last initial step of the base method; null means the
                    // method sets no mode, leaving NotSet.
                    double? modeValue = m_SmartX.PlugIn.BaseMethod.GetLastInitialPropertyStepValue(modeProperty);
                    if (modeValue != null)
                    {
                        // For example, a step value of 1.0 gives IntAmp and 2.0 gives DcAmp.
                        m_MethodMode = (EdMode)(int)modeValue.Value;

                        nproperty = m_DeviceSymbol.Child(m_PropertyMode) as INumericProperty;
                        m_ModeNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingMode);
                        m_ModeNode.UseMethodValue = true;
                        // Shown but disabled, the mode node mirrors the method; its changes switch
                        // the noise and drift defaults.
                        m_ModeNode.Enabled = false;
                        m_ModeNode.Value.PropertyChanged += OnModeValuePropertyChanged;
                        DeviceNode.Children.Add(m_ModeNode);

                        // This task's condition needs only CanCreateSteps, not the cell being on.
                        m_Tasks.Add(new PropertyTask(m_ModeNode,
                                                     SmartStartupStage.DuringDeviceInstall.ToString(),
                                                     () => DeviceNode.CanCreateSteps), DeviceCategory.EDICD1);
                    }
                }

                // Picks which channel of the EDChannelXPath result to use. Integrion-ED in IntAmp
                // gives 1, ICS-4000-ED in IntAmp gives 2, ICS-4000-ED in DcAmp gives 0, and every
                // other case gives 0. An index beyond the result count throws and ends the try
                // block.
                int iat = (((integrionED && (m_MethodMode == EdMode.IntAmp) ) ? 1 : 0));
                if ((tritonED && (m_MethodMode == EdMode.IntAmp) ))
                {
                    iat = 2;
                }
                else if ((tritonED && (m_MethodMode == EdMode.DcAmp) ))
                {
                    iat = 0;
                }
                var symbols = m_DeviceSymbol.SelectSymbols(EDChannelXPath);
                if (symbols.Count > 0)
                {
                    // Builds the channel's noise-limit path, the channel name followed by
                    // ".Noise.UpperLimit"; if that child is not numeric, no noise checkbox or node
                    // is made.
                    var symbolName = symbols[iat].Name + ".Noise.UpperLimit";

                    nproperty = m_DeviceSymbol.Child(symbolName) as INumericProperty;
                    if (nproperty != null)
                    {
                        // The selectable UseNoise checkbox toggles the noise limit node's Enabled
                        // state through OnUseNoiseSelectedChanged.
                        m_UseNoise = m_Settings.CreateCategoryNode(new SettingsID(m_DeviceSymbol, "UseNoise"), Resources.SettingUseNoise);
                        m_UseNoise.SetSelectable(true);
                        m_UseNoise.IsAdvancedSetting = false;
                        m_UseNoise.SelectedChanged += OnUseNoiseSelectedChanged;
                     
                        DeviceNode.Children.Add(m_UseNoise);

                        m_NoiseNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingNoiseLimit, DefaultNoiseLimit);
                        // Limit nodes start from DefaultNoiseLimit and DefaultDriftLimit rather
                        // than the method value.
                        m_NoiseNode.UseMethodValue = false;
                    
                        AddTask(m_NoiseNode);
                    }

                    symbolName = symbols[iat].Name + ".Drift.UpperLimit";

                    nproperty = m_DeviceSymbol.Child(symbolName) as INumericProperty;
                    if (nproperty != null)
                    {
                        // Mirrors the noise setup for the channel's drift limit.
                        m_UseDrift = m_Settings.CreateCategoryNode(new SettingsID(m_DeviceSymbol, "Usedrift"), Resources.SettingUseDrift);
                        m_UseDrift.SetSelectable(true);
                        m_UseDrift.IsAdvancedSetting = false;
                        m_UseDrift.SelectedChanged += OnUseDriftSelectedChanged;
                    
                        DeviceNode.Children.Add(m_UseDrift);

                        m_DriftNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingDriftLimit, DefaultDriftLimit);
                        m_DriftNode.UseMethodValue = false;

                        AddTask(m_DriftNode);
                    }


                    // The detector task and the equilibration wait task for the chosen channel run
                    // only when steps can be created and the cell value is exactly 1.
                    m_Tasks.Add(new EDTask(m_DeviceSymbol, symbols[iat].Name, () => DeviceNode.CanCreateSteps && (m_CellNode.ValueAsDouble == 1)),
                                DeviceCategory.EDICD1);

                    m_Tasks.Add(new SystemWaitTask(m_DeviceSymbol, symbols[iat].Name + ".Equilibration", () => DeviceNode.CanCreateSteps && (m_CellNode.ValueAsDouble == 1)),DeviceCategory.EDICD1);
                }
                // NotSet and IntAmp both skip the DC voltage node, so m_VoltageNode stays null in
                // those modes.
                if (m_MethodMode == EdMode.DcAmp)
                {
                    nproperty = m_DeviceSymbol.Child("DC_Voltage") as INumericProperty;
                    m_VoltageNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingDCVoltage);
                    m_VoltageNode.UseMethodValue = true;
                    AddTask(m_VoltageNode);
                }
            }
            catch (Exception )
            {
            }
        }

        private void OnUseNoiseSelectedChanged(object sender, EventArgs e)
        {
            // Copies the checkbox selection onto the noise limit node.
            m_NoiseNode.Enabled = m_UseNoise.Selected;
        }

        private void OnUseDriftSelectedChanged(object sender, EventArgs e)
        {
            // Copies the checkbox selection onto the drift limit node.
            m_DriftNode.Enabled = m_UseDrift.Selected;
        }

        private void CreateAutoZeroTask()
        {
            // Scheduled at the instrument-method-creation stage instead of device install, and
            // only while the auto-zero node is selected.
            var task = new AutoZeroTask(m_DeviceSymbol, null,
                                        () => DeviceNode.CanCreateSteps && m_AutoZero.Selected,
                                        SmartStartupStage.DuringInstrumentMethodCreation.ToString());
            m_Tasks.Add(task, DeviceCategory.EDICD1);
        }

        private void OnCellValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to changes of Value; a cell value of exactly 1 enables the rate,
            // rise-time, noise, drift and auto-zero nodes, and any other value disables them.
            if (e.PropertyName == "Value")
            {
                EnableEDComponents(m_CellNode.ValueAsDouble == 1);
                m_AutoZero.Enabled = m_CellNode.ValueAsDouble == 1;
            }
        }

        private void OnModeValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores the change unless the cell is on and both limit nodes exist; an IntAmp
            // binding sets defaults 2.4 and 80, anything else sets 0.4 and 16.
            if (e.PropertyName == "Value" && 
                ((m_CellNode.ValueAsDouble == 1) && (m_NoiseNode != null) &&  (m_DriftNode != null)))
            {
                if (m_ModeNode.Value.BindingValue == m_PropertyIntAmp)
                {
                    m_NoiseNode.DefaultValue = DefaultEDNoiseLimit;
                    m_DriftNode.DefaultValue = DefaultEDDriftLimit;
                }
                else
                {
                    m_NoiseNode.DefaultValue = DefaultDCNoiseLimit;
                    m_DriftNode.DefaultValue = DefaultDCDriftLimit;                    
                }
            }            
        }


        /// <summary>
        /// Each property here is optional, so a missing or non-numeric child leaves its node null.
        /// Eluent, temperature, concentration and electrode are created disabled and take method
        /// values, with defaults 0.0, 30.0, 10.0 and none; CalculateOffset reads the first three.
        /// </summary>
        private void CreateIntAmpComponents()
        {
            // pH -
            INumericProperty nproperty;
            nproperty = m_DeviceSymbol.Child("pH.LowerLimit") as INumericProperty;
            if (nproperty != null)
            {
                m_pHLowerNode = m_Settings.CreatePropertyNode(nproperty, Resources.pHLowerLimit);
                m_pHLowerNode.UseMethodValue = true;
                AddTask(m_pHLowerNode);
            }
            nproperty = m_DeviceSymbol.Child("pH.UpperLimit") as INumericProperty;
            if (nproperty != null)
            {
                m_pHUpperNode = m_Settings.CreatePropertyNode(nproperty, Resources.pHUpperLimit);
                m_pHUpperNode.UseMethodValue = true;
                AddTask(m_pHUpperNode);
            }

            IStringProperty stringProperty = m_DeviceSymbol.Child("WaveformName") as IStringProperty;
            if (stringProperty != null)
            {
				m_WaveformNode = m_Settings.CreatePropertyNode(stringProperty, Resources.WaveformName);
                m_WaveformNode.Value.PropertyChanged += OnFileNameChanged;
                // The waveform node has no SimplePropertyTask; its value changes queue a
                // WaveformTask through OnFileNameChanged instead.
                m_WaveformNode.Enabled = false;
                m_WaveformNode.UseMethodValue = true;
                DeviceNode.Children.Add(m_WaveformNode);
            }

            nproperty = m_DeviceSymbol.Child(m_PropertyEluent) as INumericProperty;
            if (nproperty != null)
            {
				m_EluentNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingEluent, 0.0);
                m_EluentNode.UseMethodValue = true;
                m_EluentNode.Enabled = false;
                DeviceNode.Children.Add(m_EluentNode);

                m_Tasks.Add(new PropertyTask(m_EluentNode,
                                                SmartStartupStage.DuringDeviceInstall.ToString(),
                                                () => DeviceNode.CanCreateSteps), DeviceCategory.EDICD1);
            }


            nproperty = m_DeviceSymbol.Child(m_PropertyDetectionTemperature) as INumericProperty;
            if (nproperty != null)
            {
				m_DetectionTemperatureNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingDetectionTemperature, 30.0);
                m_DetectionTemperatureNode.UseMethodValue = true;
                m_DetectionTemperatureNode.Enabled = false;
                DeviceNode.Children.Add(m_DetectionTemperatureNode);

                m_Tasks.Add(new PropertyTask(m_DetectionTemperatureNode,
                                             SmartStartupStage.DuringDeviceInstall.ToString(),
                                             () => DeviceNode.CanCreateSteps), DeviceCategory.EDICD1);
            }

			nproperty = m_DeviceSymbol.Child(m_PropertyConcentration) as INumericProperty;
			if (nproperty != null)
			{
				m_ConcentrationNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingConcentration, 10.0);
				m_ConcentrationNode.UseMethodValue = true;
				m_ConcentrationNode.Enabled = false;
				DeviceNode.Children.Add(m_ConcentrationNode);

				m_Tasks.Add(new PropertyTask(m_ConcentrationNode,
											 SmartStartupStage.DuringDeviceInstall.ToString(),
											 () => DeviceNode.CanCreateSteps), DeviceCategory.EDICD1);
			}

			nproperty = m_DeviceSymbol.Child(m_PropertyElectrode) as INumericProperty;
			if (nproperty != null)
			{
				m_ElectrodeNode = m_Settings.CreatePropertyNode(nproperty, Resources.StartupSettingElectrode);
				m_ElectrodeNode.UseMethodValue = true;
				m_ElectrodeNode.Enabled = false;
				DeviceNode.Children.Add(m_ElectrodeNode);

				// Electrode changes take the same path as waveform changes, so the offset is
				// recomputed for the current waveform.
				m_ElectrodeNode.Value.PropertyChanged += OnElectrodeChanged;

				m_Tasks.Add(new PropertyTask(m_ElectrodeNode,
											 SmartStartupStage.DuringDeviceInstall.ToString(),
											 () => DeviceNode.CanCreateSteps), DeviceCategory.EDICD1); 
			}

        }


		private void OnElectrodeChanged(object sender, PropertyChangedEventArgs e)
		{
			OnFileNameChanged(sender, e);
		}

        private void OnFileNameChanged(object sender, PropertyChangedEventArgs e)
		{
			// Resets the offset first, so a waveform change with any electrode value other than 2
			// queues a task with offset 0.
			m_VoltageOffset = 0.0;
            if (e.PropertyName == "Value")
            {
				if (m_ElectrodeNode != null)
				{
					// Only electrode value 2 gets a computed offset.
					if (m_ElectrodeNode.ValueAsDouble == 2)
					{
						CalculateOffset();
					}
				}
                // Adds a new WaveformTask on each Value change, carrying the waveform binding and
                // the current offset; it runs only when the mode binding is IntAmp and the cell
                // value is 1.
                m_Tasks.Add(new WaveformTask(m_DeviceSymbol, m_WaveformNode.Value.BindingValue,
                                                () => DeviceNode.CanCreateSteps &&
                                                    (m_ModeNode.Value.BindingValue == m_PropertyIntAmp) && (m_CellNode.ValueAsDouble == 1), m_VoltageOffset),
                                                m_Category);
            }
        }

        private void EnableEDComponents(bool enabled)
        {
            // The checkbox and limit nodes exist only when a channel symbol was found, hence the
            // null checks; the rate and rise-time nodes are created earlier in the same try block.
            if (m_UseDrift != null)
            {
                m_UseDrift.Enabled = enabled;
            }

            if (m_UseNoise != null)
            {
                m_UseNoise.Enabled = enabled;
            }

            m_DataCollectionNode.Enabled = enabled;
            m_RiseTimeNode.Enabled = enabled;

            if(m_NoiseNode != null)
                m_NoiseNode.Enabled = enabled;
            if(m_DriftNode != null)
                m_DriftNode.Enabled = enabled;
        }

        /// <summary>
        /// Places the node under the device and registers a SimplePropertyTask for it at the
        /// device-install stage.
        /// </summary>
        private void AddTask(ISmartXPropertyNode node)
        {
            DeviceNode.Children.Add(node);
            m_Tasks.Add(new SimplePropertyTask(node, SmartStartupStage.DuringDeviceInstall.ToString()), DeviceCategory.EDICD1); 
        }

		/// <summary>
		/// Derives a pH from the eluent type and concentration, then turns it into a voltage offset
		/// rounded to two decimals.
		/// </summary>
		private void CalculateOffset()
		{
			double detTemperature, concentration;
			detTemperature = (double)m_DetectionTemperatureNode.ValueAsDouble;
			concentration = (double)m_ConcentrationNode.ValueAsDouble;
			// Eluent 0 gives pH -log10(c/1000), otherwise 14 + log10(c/1000); for c = 10 these are
			// 2 and 12. A concentration of 0 makes Log10 return negative infinity, so the pH and
			// the offset become infinite.
			double pHValue = ((m_EluentNode.ValueAsDouble == 0) ? -Math.Log10(concentration/1000.0) : 14+Math.Log10(concentration/1000.0));
			// The temperature is converted to kelvin and scaled against 303.15, so the factor is 1
			// at 30. At 30 and pH 12 this gives (-60.677*12 - 149.18)/1000 = -0.877304; at pH 2 it
			// gives -0.270534.
			m_VoltageOffset = (-60.677 * (detTemperature + 273.15) / (303.15) * pHValue - 149.18) / 1000.0;
			// Math.Round with two digits rounds midpoints to even by default, so the examples
			// above become -0.88 and -0.27.
			m_VoltageOffset = Math.Round(m_VoltageOffset, 2);
		}
	}
}
