/*
 * Registers an autosampler under a SmartStartup settings tree and adds startup tasks that write
 * instrument method steps. SmartStartup builds category and property nodes for syringe, wash and
 * temperature under one device node. It also adds WashTask, TemperatureTask and SimplePropertyTask
 * instances to the task collection. The tasks read node selection through closures, so they use
 * whatever is selected when steps are created. WashTask runs a fixed sequence: acquire exclusive
 * access, leave standby, set speeds, prime the syringe, wash, restore the speeds, then release
 * access.
 */
using System;
using Mivotor.ASAP.SmartXPlugIn.Properties;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using ISmartXPlugIn = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ISmartXPlugIn;
using MethodTime = Mivotor.Chromeleon.DDK.V2.Symbols.MethodTime;

namespace Mivotor.DDK.V2.ASAP.SmartXPlugIn
{
	/// <summary>
	/// The constructor sets up the nodes and tasks. Both creation methods read Settings,
	/// DeviceNode, Tasks and DeviceSymbol, so those must be assigned first.
	/// </summary>
	internal class SmartStartup
	{


		#region Fields
		/// <summary>
		/// Passed as the extra value when the ReadyTempDelta property node is created.
		/// </summary>
		private const double DefaultTemperatureDeltaNone = 0;
		private const DeviceCategory Category = DeviceCategory.Autosampler;

		private ISmartXCategoryNode m_TemperatureCategory;
		private ISmartXCategoryNode m_SyringeCategory;
		private ISmartXCategoryNode m_WashCategory;
		/// <summary>
		/// Scratch holder that is reassigned for each child symbol looked up in both creation
		/// methods. After construction it holds only the last lookup.
		/// </summary>
		private INumericProperty m_Property;
		private ISmartXPropertyNode m_TemperatureNominalNode;
		private ISmartXPropertyNode m_TemperatureLowerLimitNode;
		private ISmartXPropertyNode m_TemperatureUpperLimitNode;
		private ISmartXPropertyNode m_ReadyTempDeltaNode;
		private ISmartXPropertyNode m_SyringeNumberNode;
		#endregion

		#region Constructors
		/// <summary>
		/// The assignments come before CreateComponents and CreateTemperatureComponents because
		/// both methods read these properties. The device is registered under the Autosampler
		/// category.
		/// </summary>
		public SmartStartup(ISmartXPlugIn plugIn, ISymbol symbol)
		{

			DeviceSymbol = symbol;
			SmartX = plugIn.SmartStartup;
			Tasks = SmartX.Tasks;
			Settings = SmartX.Settings;
			DeviceNode = Settings.RegisterDevice(DeviceCategory.Autosampler, symbol);
			CreateComponents();
			CreateTemperatureComponents();

		}

		#endregion
		#region Properties
		/// <summary>
		/// Its CanCreateSteps value is part of every enabler closure handed to WashTask and
		/// TemperatureTask.
		/// </summary>
		internal ISmartXDeviceNode DeviceNode { get;private set; }


		#endregion
		#region Private Properties

		ISmartXSettings Settings
		{
			get;
			set;
		}

		ISmartStartup SmartX
		{
			get;
			set;
		}

		IStartupTaskCollection Tasks
		{
			get;
			set;
		}

		ISymbol DeviceSymbol
		{
			get;
			set;
		}
		#endregion

		#region Methods


		/// <summary>
		/// The syringe-number node is created only when the symbol has a numeric PrimeSyringeNumber
		/// child. Otherwise m_SyringeNumberNode stays null and is passed to WashTask as null.
		/// </summary>
		private void CreateComponents()
		{
			m_SyringeCategory = Settings.CreateCategoryNode(new SettingsID(DeviceSymbol, "Syringe"), Resources.CategorySyringe);
			m_SyringeCategory.SetSelectable(true);
			m_SyringeCategory.IsAdvancedSetting = false;
			DeviceNode.Children.Add(m_SyringeCategory);
			// property node
			m_Property = DeviceSymbol.Child("PrimeSyringeNumber") as INumericProperty;
			if (m_Property != null)
			{
				m_SyringeNumberNode = Settings.CreatePropertyNode(m_Property, Resources.SettingsNumber);
				m_SyringeNumberNode.IsAdvancedSetting = false;
				m_SyringeNumberNode.Enabled = true;
				m_SyringeNumberNode.UseOnlineValue = true;
				m_SyringeCategory.Children.Add(m_SyringeNumberNode);
			}

			m_WashCategory = Settings.CreateCategoryNode(new SettingsID(DeviceSymbol, "Wash"), Resources.CategoryWash);
			m_WashCategory.SetSelectable(true);
			m_WashCategory.IsAdvancedSetting = false;
			DeviceNode.Children.Add(m_WashCategory);

			// The first closure lets the task run when the device can create steps and either
			// category is selected. The other two closures decide which parts of the wash sequence
			// WashTask writes.
			Tasks.Add(new WashTask(
				DeviceSymbol, m_SyringeNumberNode,
				() => DeviceNode.CanCreateSteps && (m_SyringeCategory.Selected || m_WashCategory.Selected),
				() => m_SyringeCategory.Selected,
				() => m_WashCategory.Selected),
				DeviceCategory.Autosampler);
		}

		/// <summary>
		/// Nothing here is created unless Temperature.Nominal exists as a numeric property. In that
		/// case every temperature field stays null and no temperature task is added.
		/// </summary>
		private void CreateTemperatureComponents()
		{
			m_Property = DeviceSymbol.Child("Temperature.Nominal") as INumericProperty;
			if (m_Property != null)
			{
				m_TemperatureCategory = Settings.CreateCategoryNode(new SettingsID(DeviceSymbol, "UseTemperature"), Resources.CategoryTeperature);
				m_TemperatureCategory.SetSelectable(true);
				m_TemperatureCategory.IsAdvancedSetting = false;
				// Selecting or clearing the temperature category turns the four temperature
				// property nodes on or off together.
				m_TemperatureCategory.SelectedChanged += OnNodeSelectedChanged;
				DeviceNode.Children.Add(m_TemperatureCategory);

				Tasks.Add(new TemperatureTask(
					DeviceSymbol,
					() => DeviceNode.CanCreateSteps && m_TemperatureCategory.Selected),
					DeviceCategory.Autosampler);

				// The nominal node takes the method value, while the two limit nodes below take
				// the online value.
				m_TemperatureNominalNode = Settings.CreatePropertyNode(m_Property, Resources.SettingTemperatureNominal);
				m_TemperatureNominalNode.UseMethodValue = true;
				DeviceNode.Children.Add(m_TemperatureNominalNode);
				// Each property node gets its own SimplePropertyTask, keyed by the
				// RestoreMethodStages stage name as a string.
				Tasks.Add(new SimplePropertyTask(m_TemperatureNominalNode, SmartStartupStage.RestoreMethodStages.ToString()), DeviceCategory.Autosampler);

				m_Property = DeviceSymbol.Child("Temperature.LowerLimit") as INumericProperty;
				m_TemperatureLowerLimitNode = Settings.CreatePropertyNode(m_Property, Resources.SettingTemperatureLowerLimit);
				m_TemperatureLowerLimitNode.UseOnlineValue = true;
				DeviceNode.Children.Add(m_TemperatureLowerLimitNode);
				Tasks.Add(new SimplePropertyTask(m_TemperatureLowerLimitNode, SmartStartupStage.RestoreMethodStages.ToString()), DeviceCategory.Autosampler);

				m_Property = DeviceSymbol.Child("Temperature.UpperLimit") as INumericProperty;
				m_TemperatureUpperLimitNode = Settings.CreatePropertyNode(m_Property, Resources.SettingTemperatureUpperLimit);
				m_TemperatureUpperLimitNode.UseOnlineValue = true;
				DeviceNode.Children.Add(m_TemperatureUpperLimitNode);
				Tasks.Add(new SimplePropertyTask(m_TemperatureUpperLimitNode, SmartStartupStage.RestoreMethodStages.ToString()), DeviceCategory.Autosampler);

				m_Property = DeviceSymbol.Child("ReadyTempDelta") as INumericProperty;
				// Created with the default of 0 and with UseMethodValue off, unlike the nominal
				// node.
				m_ReadyTempDeltaNode = Settings.CreatePropertyNode(m_Property, Resources.StartupSettingReadyTempDelta, DefaultTemperatureDeltaNone);
				m_ReadyTempDeltaNode.UseMethodValue = false;
				DeviceNode.Children.Add(m_ReadyTempDeltaNode);
				Tasks.Add(new SimplePropertyTask(m_ReadyTempDeltaNode, SmartStartupStage.RestoreMethodStages.ToString()), DeviceCategory.Autosampler);
			}
		}

		/// <summary>
		/// All four nodes copy the category's Selected flag. For example, clearing the category
		/// disables the nominal value, both limits and the ready delta at once.
		/// </summary>
		private void OnNodeSelectedChanged(object sender, EventArgs e)
		{
			m_TemperatureNominalNode.Enabled = m_TemperatureCategory.Selected;
			m_TemperatureLowerLimitNode.Enabled = m_TemperatureCategory.Selected;
			m_TemperatureUpperLimitNode.Enabled = m_TemperatureCategory.Selected;
			m_ReadyTempDeltaNode.Enabled = m_TemperatureCategory.Selected;
		}
		#endregion

	}
	internal class TemperatureTask : ISmartXTask
	{
		readonly ISymbol m_DeviceSymbol = null;
		readonly Func<bool> m_Enabler = null;

		public TemperatureTask(
			ISymbol deviceSymbol,
			Func<bool> enabler)
		{
			// Only deviceSymbol is checked. A null enabler would throw only when CanCreateSteps is
			// read.
			if (deviceSymbol == null)
			{
				throw new ArgumentNullException("deviceSymbol");
			}

			m_DeviceSymbol = deviceSymbol;
			m_Enabler = enabler;
		}

		public bool CanCreateSteps
		{
			get
			{
				return m_Enabler();
			}
		}

		/// <summary>
		/// Sets TempCtrl to 1 at the first time step of the stage supplied in args. The step is
		/// skipped if the device has no numeric TempCtrl child.
		/// </summary>
		public void OnCreateSteps(SmartXCreateStepsArgs args)
		{
			IEditSmartXMethod m = args.Method;

			ITimeStep step = args.Stage.TimeSteps[0];
			INumericProperty p = m_DeviceSymbol.Child("TempCtrl") as INumericProperty;
			if (p != null)
			{
				m.AddPropertyStep(step, p, 1);
			}
		}

		public void OnDefineStages(SmartXDefineStageArgs args)
		{
			// Registers the RestoreMethodStages stage at 0 minutes.
			args.RegisterStage(SmartStartupStage.RestoreMethodStages, MethodTime.FromMinutes(0));
		}
	}
	class WashTask : ISmartXTask
	{
		// enablers.
		// control enabled states and visibility.
		Func<bool> Enabler
		{
			get;
			set;
		}
		// enablers.
		// control enabled states and visibility.
		Func<bool> WashEnabler
		{
			get;
			set;
		}

		/// <summary>
		/// True when the syringe category is selected. It gates the waste-speed steps and the
		/// priming steps.
		/// </summary>
		Func<bool> SyringeEnabler
		{
			get;
			set;
		}

		ISymbol DeviceSymbol
		{
			get;
			set;
		}
		/// <summary>
		/// Stays null when no syringe-number node exists. It is read only on the path where
		/// SyringeEnabler returns true.
		/// </summary>
		readonly ISmartXValueNode m_SettingsNode;
		/// <summary>
		/// Speeds set before priming and washing (33) and after them (4).
		/// </summary>
		const double PreWashSpeed = 33.0;
		const double PostWashSpeed = 4.0;

		public WashTask(
			ISymbol deviceSymbol,
			ISmartXPropertyNode settingsNode,
			Func<bool> enabler,
			Func<bool> syringeEnabler,
			Func<bool> washEnabler)
		{
			DeviceSymbol = deviceSymbol;
			Enabler = enabler;
			WashEnabler = washEnabler;
			SyringeEnabler = syringeEnabler;

			if (settingsNode != null)
			{
				m_SettingsNode = settingsNode;
			}
		}

		public bool CanCreateSteps
		{
			get
			{
				return Enabler();
			}
		}

		/// <summary>
		/// With both categories selected, the AcquireAccess step receives: AcquireExclusiveAccess,
		/// Standby 0, Wait for NoStandby, Delay 2, DispSpeed 33, WashSpeed 33, WasteSpeed 33,
		/// PrimeSyringeNumber, PrimeSyringe, Wait Ready, Wash, Wait Ready, DispSpeed 2, WashSpeed
		/// 4, WasteSpeed 4, Delay 2. ReleaseExclusiveAccess then goes to ReleaseAccess.
		/// </summary>
		public void OnCreateSteps(SmartXCreateStepsArgs args)
		{
			IEditSmartXMethod m = args.Method;
			ITimeStep tStep;
			INumericProperty p;

			tStep = args.Stage.TimeSteps[0];
			// Replaces the time step taken from args.Stage. Everything up to the release is added
			// to the AcquireAccess stage, whatever stage args supplies.
			tStep = args.Method.GetStartupStage(SmartStartupStage.AcquireAccess).TimeSteps[0];
			m.AddCommandStep(tStep, DeviceSymbol.Child("AcquireExclusiveAccess") as ICommand);

			p = DeviceSymbol.Child("Standby") as INumericProperty;
			if (p != null)
			{
				m.AddPropertyStep(tStep, p, 0);
			}

			// Builds the condition text "<device path>.Standby = NoStandby", which is passed as
			// the argument to the symbol table's Wait command.
			string notReadyPath = string.Format("{0}.{1}", DeviceSymbol.Path, "Standby = NoStandby");
			m.AddCommandStep(tStep, ((ISymbol)m.SymbolTable).Child("Wait") as ICommand, notReadyPath);
			m.AddCommandStep(tStep, ((ISymbol)m.SymbolTable).Child("Delay") as ICommand, "2");

			//
			// prime needle
			//
			if (WashEnabler())
			{
				// DispSpeed 33 nl/s
				p = DeviceSymbol.Child("DispSpeed") as INumericProperty;
				if (p != null)
				{
					m.AddPropertyStep(tStep, p, PreWashSpeed);
				}
			}

			// WashSpeed 33 nl/s
			p = DeviceSymbol.Child("WashSpeed") as INumericProperty;
			if (p != null)
			{
				m.AddPropertyStep(tStep, p, PreWashSpeed);
			}

			// Used as the Wait argument after PrimeSyringe and after Wash, so each command is
			// followed by a wait on the device's Ready property.
			string readyPath = DeviceSymbol.Path + ".Ready";
			if (SyringeEnabler())
			{
				// WasteSpeed 33 nl/s
				p = DeviceSymbol.Child("WasteSpeed") as INumericProperty;
				if (p != null)
				{
					m.AddPropertyStep(tStep, p, PreWashSpeed);
				}

				// Prime Syringe

				p = DeviceSymbol.Child("PrimeSyringeNumber") as INumericProperty;
				if (p != null)
				{
					// The syringe number comes from the settings node's current value, not from
					// the symbol.
					m.AddPropertyStep(tStep, p, m_SettingsNode.ValueAsDouble.Value);
				}


				m.AddCommandStep(tStep, DeviceSymbol.Child("PrimeSyringe") as ICommand);
				m.AddCommandStep(tStep, ((ISymbol)m.SymbolTable).Child("Wait") as ICommand, readyPath);
			}

			if (WashEnabler())
			{
				// Wash
				m.AddCommandStep(tStep, DeviceSymbol.Child("Wash") as ICommand);
				m.AddCommandStep(tStep, ((ISymbol)m.SymbolTable).Child("Wait") as ICommand, readyPath);

				//after wash
				// DispSpeed 
				p = DeviceSymbol.Child("DispSpeed") as INumericProperty;
				if (p != null)
				{
					// After washing, DispSpeed is set to 2, not to PostWashSpeed.
					m.AddPropertyStep(tStep, p, 2);
				}
			}
			// WashSpeed is returned to 4 in every case, just as it was always raised to 33
			// earlier.
			p = DeviceSymbol.Child("WashSpeed") as INumericProperty;
			if (p != null)
			{
				m.AddPropertyStep(tStep, p, PostWashSpeed);
			}

			if (SyringeEnabler())
			{
				// WasteSpeed 4 nl/s
				p = DeviceSymbol.Child("WasteSpeed") as INumericProperty;
				if (p != null)
				{
					m.AddPropertyStep(tStep, p, PostWashSpeed);
				}
			}
			m.AddCommandStep(tStep, ((ISymbol)m.SymbolTable).Child("Delay") as ICommand, "2");

			// release driver device to other accessors
			tStep = args.Method.GetStartupStage(SmartStartupStage.ReleaseAccess).TimeSteps[0];
			// The release goes to the first time step of the separate ReleaseAccess stage.
			m.AddCommandStep(tStep, DeviceSymbol.Child("ReleaseExclusiveAccess") as ICommand);
		}

		/// <summary>
		/// Both access stages are registered at 0 minutes so OnCreateSteps can look them up. The
		/// device's Ready property is added as a compare clause only when the common wait task and
		/// a numeric Ready child both exist.
		/// </summary>
		public void OnDefineStages(SmartXDefineStageArgs args)
		{
			args.RegisterStage(SmartStartupStage.AcquireAccess, MethodTime.FromMinutes(0));
			args.RegisterStage(SmartStartupStage.ReleaseAccess, MethodTime.FromMinutes(0));

			ICommonWaitTask task = args.SystemTasks.Find(SystemTaskId.CommonWait) as ICommonWaitTask;
			INumericProperty ready = DeviceSymbol.Child("Ready") as INumericProperty;
			if (task != null && ready != null)
			{
				task.AddCompareClause(ready);
			}
		}
	}
}
