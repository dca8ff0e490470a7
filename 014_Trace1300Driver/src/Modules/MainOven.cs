/*
 * Builds and runs the main oven module of the GC driver. Init creates a dual device through
 * SymbolFactory and attaches status readouts, oven settings, maintenance commands and an oven
 * temperature ramp child module to it. It also collects the writable settings in
 * m_SharedProperties. When two instruments share the device, OnComparePrograms and ComparePrograms
 * check the sharable setting, sample types, program times and those shared settings, using the
 * sequence arguments that the sequence start, change and end handlers keep per instrument ID.
 * Incoming status flows through OnNewGcStatus and UpdateProperties into the properties and on to
 * the temperature module, with the last status kept behind a lock; maintenance commands and
 * properties are checked in preflight handlers before the driver's maintenance log methods are
 * called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;

using CmHelpers;

using GcUtils.Modules;
using GcUtils.ConfigurationHelper;

using Trace1300.Driver.Utils;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Modules
{
    using CmSymbols = Mivotor.Chromeleon.Symbols;
    /// <summary>
    /// Main oven module derived from TraceModule; it owns the device object that every property and
    /// command created in Init is attached to.
    /// </summary>
    internal class MainOven : TraceModule
    {
        #region members

        /// <summary>
        /// Set in Init right after the device is created; every Create helper reads DDK from it, so
        /// they all have to run after that assignment.
        /// </summary>
        private IDriverInfo m_DriverInfo;
        /// <summary>
        /// Guards only m_CurrentGcState, through the CurrentStatus property.
        /// </summary>
        private readonly object m_LockObject = new object();
        /// <summary>
        /// Its GcConfig is copied into m_GcConfig in the constructor, and its OnComparePrograms is
        /// handed to the device factory in Init.
        /// </summary>
        private readonly GcMain /*non-null*/ m_GcMain;
        /// <summary>
        /// Created in Init and null until then; DDKDevice returns it as is.
        /// </summary>
        private CmSymbols.IDevice m_Device;
        private readonly Trace1300Utils.TraceOvenConfig m_OvenConfig;
        /// <summary>
        /// Read throughout Init for the entry-level flag, hydrogen sensor presence, pressure unit
        /// and operation mode, and by ComparePrograms for the front and back timebase vector IDs.
        /// </summary>
        private readonly Trace1300Utils.Trace1300Config m_GcConfig;

        /// <summary>
        /// Last status passed to OnNewGcStatus; it is read and written only through CurrentStatus,
        /// so the detailed-state comparison always sees the previous update.
        /// </summary>
        private GcStatus m_CurrentGcState;
        /// <summary>
        /// Built at the end of Init; until then ChildModules falls back to the base list. It holds
        /// the temperature module when one was created and stays empty otherwise.
        /// </summary>
        private List<IGcModule> m_MyChildModules; //These will be in ChildModules too
        /// <summary>
        /// Read/write properties whose values ComparePrograms requires to match between the two run
        /// contexts; filled in Init and CreateTemperatureModule, skipping any property that came
        /// back null.
        /// </summary>
        private readonly List<CmSymbols.IProperty> m_SharedProperties = new List<CmSymbols.IProperty>();

        /// <summary>
        /// The three digital I/O wrappers share one status parameter object; m_H2Sense stays null
        /// unless the config reports a hydrogen sensor.
        /// </summary>
        private SpecialDigiIoProperty m_AcVoltageDesign;
        /// <summary>
        /// Its PropertyChanged event drives GeneralAlarmCodeChanged, which mirrors each code into
        /// the m_GeneralAlarm text.
        /// </summary>
        private IntegerPropertyEx m_GeneralAlarmCode;
        private SpecialDigiIoProperty m_DoorStatus;
        private SpecialDigiIoProperty m_H2Sense;

        /// <summary>
        /// Updated and logged by OnNewGcStatus only when the incoming state differs from the stored
        /// value.
        /// </summary>
        private CmSymbols.IIntProperty m_GcState;
        private CmSymbols.IDoubleProperty m_ElapsedRunTime;
        private CmSymbols.IDoubleProperty m_RemainingRunTime;
        private CmSymbols.IStringProperty m_OperationMode;
        private CmSymbols.IStringProperty m_GeneralAlarm;
        private CmSymbols.IStringProperty m_RampPosition;
        private CmSymbols.IStringProperty m_DetailedStatus;

        /// <summary>
        /// Per-run flag whose preflight handler copies the chosen value into the run context.
        /// </summary>
        private CmSymbols.IIntProperty m_SendParametersOnlyProperty;
        /// <summary>
        /// Value type for SendParametersOnly; 1 sets the run context's SendParametersOnly to true,
        /// and any other value sets it to false.
        /// </summary>
        private enum EnabledDisabled
        {
            Disabled = 0,
            Enabled = 1
        };
        /// <summary>
        /// Kept so OnPreflightMaintenanceCommands can tell the two clear commands apart from
        /// GetMaintenanceItems and validate only their Index parameter.
        /// </summary>
        private CmSymbols.ICommand m_ClearCustomMaintenanceLogCmd;
        private CmSymbols.ICommand m_ClearStandardMaintenanceLogCmd;
        /// <summary>
        /// Compared by reference in OnPreflightMaintenanceProperties, so the string checks apply
        /// only to this property.
        /// </summary>
        private CmSymbols.IStringProperty m_CustomMaintenanceEntry;

        /// <summary>
        /// Null when the oven config has no temperature config; otherwise created and initialized
        /// by CreateTemperatureModule.
        /// </summary>
        private OvenTemperatureRampModule m_TemperatureModule;

        /// <summary>
        /// Index meaning all entries. It is added as the named value Any on both clear commands and
        /// passed to the driver when no Index parameter value object is found; 0xFF is 255.
        /// </summary>
        private const int DeleteAnyValue = 0xFF;

        /// <summary>
        /// Sequence arguments keyed by instrument ID, added on sequence start and removed on
        /// sequence end; ComparePrograms looks at it only when exactly two entries exist.
        /// </summary>
        private readonly Dictionary<int, CmSymbols.SequencePreflightEventArgs>
            m_SequenceInfo = new Dictionary<int, CmSymbols.SequencePreflightEventArgs>();
        #endregion

        #region ctor
        /// <summary>
        /// Stores the oven config and the main GC object; no property, command or device exists
        /// until Init runs.
        /// </summary>
        internal MainOven(Trace1300Utils.TraceOvenConfig ovenCfg, GcMain gcMain)
            : base(ovenCfg, gcMain != null ? gcMain.GcConfig : null, PropertyHelpText.HID_GC)
        {
            m_GcMain = gcMain;
            m_GcConfig = gcMain.GcConfig;
            m_OvenConfig = ovenCfg;
        }

        #endregion

        #region Override of TraceModule

        /// <summary>
        /// Compare the timebase programs of the 2 vectors.   They may differ when using a dual oven.
        /// </summary>
        /// <param name="args">The event args</param>
        public override bool OnComparePrograms(CmSymbols.CompareProgramEventHandlerArgs args)
        {
            // The cast yields null for a plain device, which ends the comparison with false before
            // any property is checked.
            CmSymbols.IGCDualDevice dualDevice = m_Device as CmSymbols.IGCDualDevice;
            if (dualDevice == null)
            {
                //Not a Dual Device
                return false;
            }

            // Check whether sharable is on
            if (!PreflightHelper.CompareSharable(dualDevice.SharableProperty, args))
            {
                // Sharable is not on, so give a warning to indicate that the device will not be sharable during the run
                if (m_Device != null)
                {
                    // A failed CompareSharable check on the sharable property ends here with a
                    // warning and false, so the two runs are not treated as sharable.
                    m_Device.AuditMessage(CmSymbols.AuditLevel.Warning, ErrorMessages.WarnSharableNotSetToOn);
                }
                return false;
            }

            // Reached only for a dual device whose sharable check passed; the detailed checks are
            // in ComparePrograms.
            return ComparePrograms(args);
        }

        /// <summary>
        /// Order matters: base.Init runs first, then the device is created, then m_DriverInfo is
        /// stored, because every Create helper below reads m_DriverInfo.DDK and m_Device. If the
        /// factory returns null, no properties are created and the child-module merges still run,
        /// over an empty list.
        /// </summary>
        public override void Init(IDriverInfo driverInfo, CmSymbols.IDevice owner)
        {
            try
            {
                // Initialize the properties of all child modules
                base.Init(driverInfo, owner);

                // General define for the subsystem  (Mivotor.Chromeleon.Symbols.ModuleTypeBase)
                m_Device = Trace1300.Driver.Utils.SymbolFactory.CreateDualDevice(driverInfo.DDK, m_OvenConfig, m_GcConfig, null, m_GcMain.OnComparePrograms);
                m_DriverInfo = driverInfo;

                if (m_Device != null)
                {
                    m_Device.ImmediateNotReady = true;
                    m_Device.AuditLevel = CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status;

                    // subscribe event handlers 
                    m_Device.OnBatchPreflightBegin += OnBatchPreflightBegin;
                    // The sequence start, end and change handlers keep m_SequenceInfo in step with
                    // each instrument's running sequence for ComparePrograms.
                    m_Device.OnSequenceStart += OnSequenceStart;
                    m_Device.OnSequenceEnd += OnSequenceEnd;
                    m_Device.OnSequenceChange += OnSequenceChange;

                    // Read-only properties for the status pane
                    CreateSendParametersOnlyProperty();
                    // The model number text depends only on IsEntryLevelGc, and its length also
                    // sets the property's maximum length.
                    CreateModelNoProperty();
                    // Firmware, serial and date readouts get placeholder defaults and maximum
                    // lengths of 8, 12 and 20 characters, all at file and status audit level.
                    CreateStringProperty("FirmwareVersion", new Main_FirmwareVersion(), "Demo", 8, false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, false);
                    CreateStringProperty("TouchPanelVersion", new Main_HMIFirmwareVersion(), "Demo", 8, false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, false);
                    CreateStringProperty("OvenFirmwareVersion", new Oven_FirmwareVersion(), "Demo", 8, false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, false);
                    CreateStringProperty("SerialNo", new Config_MainUnitSerialNumber(), "Demo123", 12, false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, false);
                    CreateStringProperty("SerialNoHmi", new Config_HMISerialNumber(), "Demo123", 12, false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, false);
                    CreateStringProperty("SerialNoElectronics", new Config_ElectronicsSerialNumber(), "Demo123", 12, false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, false);
                    // The manufacture date default is today's date, written in the current
                    // culture's short date format.
                    CreateStringProperty("ManufactureDate", new Config_ManufactureDate(), DateTime.Now.ToShortDateString(), 20, false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, false);
                    CreateH2SensorPresentProperty();
                    CreateNetworkStringProperties();
                    CreateOperationModeProperty();
                    CreateGeneralAlarmProperty();
                    CreateNotReadyCauseProperty();
                    CreateGcStatusProperty();
                    CreateDetailedStatusProperty();
                    // Alarm code limited to 0..500; the change handler is attached right after
                    // creation, so every later value change refreshes the alarm text.
                    m_GeneralAlarmCode = CreateIntProperty("AlarmCode", new Main_AlarmCodeEnl(), 0,
                        new PropertyConfig { LowerLimit = 0.0, UpperLimit = 500.0 },
                        false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status);
                    m_GeneralAlarmCode.PropertyChanged += GeneralAlarmCodeChanged;
                    // The upper limit 2147483645 sits two below Int32.MaxValue (2147483647).
                    CreateIntProperty("TotalRuns", new Main_TotalRuns(), 0,
                        new PropertyConfig { LowerLimit = 0.0, UpperLimit = 2147483645.0 },
                        false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status);
                    CreateNetworkIntProperties();
                    CreateDigitalIoProperties();
                    // Must run before the child-module list is built at the end of Init, because
                    // it creates the ramp module that becomes the only child and adds its nominal,
                    // controller and upper-limit properties to m_SharedProperties.
                    CreateTemperatureModule();
                    // Ramp position starts as Initial and is then overwritten from every status
                    // update.
                    CreateRampPositionProperty();

                    //
                    // Read/write Oven properties
                    // (will become sharable after that -> just 1 property subscribing for the method parameter)
                    //

                    // Post Run temperature controller and configurable target temperature
                    //
                    if (m_OvenConfig != null && m_OvenConfig.TemperatureConfig != null)
                    {
                        // The on/off controller is created first so the target temperature below
                        // can be tied to its parameter.
                        IntegerPropertyEx PostRunTempCtrl = CreateCtrlProperty("PostRunTempCtrl",
                            new OvenMethod_PostRunTemperatureOn(GcUtils.Defines.OnOff.Off),
                            new OvenMethod_PostRunTemperatureOn(GcUtils.Defines.OnOff.Off));
                        if (PostRunTempCtrl != null && PostRunTempCtrl.CmProperty != null)
                        {
                            // Raised to calibration and method auditing and listed as shared, so a
                            // dual device compares it between both runs.
                            PostRunTempCtrl.CmProperty.AuditLevel = CmSymbols.AuditLevel.Calibration | CmSymbols.AuditLevel.Method;
                            m_SharedProperties.Add(PostRunTempCtrl.CmProperty);
                        }
                        // Ctrl property is a control for the target setpoint, or controller is disabled if target temp = ambient
                        DoublePropertyEx PostRunTemp = CreateDoubleProperty("PostRunTemperature", new OvenMethod_PostRunTemperature(CmHelpers.UnitConversion.PhysUnitEnum.Celsius),
                            m_OvenConfig.TemperatureConfig.LowerLimit,
                            new PropertyConfig
                            {
                                LowerLimit = m_OvenConfig.TemperatureConfig.LowerLimit,
                                UpperLimit = m_OvenConfig.TemperatureConfig.UpperLimit,
                                Digits = 2,
                                UserDefinedUnit = UnitConversion.PhysUnitEnum.Celsius,
                                DeviceUnit = UnitConversion.PhysUnitEnum.Kelvin
                            },
                            true, CmSymbols.AuditLevel.Calibration | CmSymbols.AuditLevel.Method);
                        if (PostRunTemp != null && PostRunTemp.CmProperty != null)
                        {
                            if (PostRunTempCtrl != null)
                            {
                                // Ties the temperature's controller parameter to the on/off
                                // parameter; the as-cast yields null if that parameter is not an
                                // OnOffParam.
                                PostRunTemp.MethodControllerParameter =
                                    PostRunTempCtrl.MethodParameter as OnOffParam;
                            }
                            m_SharedProperties.Add(PostRunTemp.CmProperty);
                        }
                    }
                    else
                    {
                        // Without a temperature config neither post-run temperature property
                        // exists, and only this audit message records it.
                        m_GcMain.ReportAuditMessage(CmSymbols.AuditLevel.Calibration | CmSymbols.AuditLevel.Method, "TemperatureConfig is null");
                    }// Post Run Time in minutes
                    // The boolean argument is true for every setting added to m_SharedProperties
                    // and false for the status readouts; limits and unit come from
                    // m_OvenConfig.Timeout like the other minute-based times.
                    DoublePropertyEx PostRunTime = CreateDoubleProperty("PostRunTime",
                        new OvenMethod_PostRunTime(CmHelpers.UnitConversion.PhysUnitEnum.Minutes), 0.0, // minTimeout = 0 minute 
                        m_OvenConfig.Timeout, true, CmSymbols.AuditLevel.Calibration | CmSymbols.AuditLevel.Method);
                    if (PostRunTime != null && PostRunTime.CmProperty != null)
                        m_SharedProperties.Add(PostRunTime.CmProperty);


                    // Cryocooler status and threshold
                    if ((m_OvenConfig.HasCryogenics) && !m_GcConfig.IsEntryLevelGc)
                    {
                        // Cryo properties exist only when the oven has cryogenics and the GC is
                        // not entry level; the threshold is tied to this enable control in the
                        // same way as the post-run temperature.
                        IntegerPropertyEx CryoCtrl = CreateCtrlProperty("CryoCtrl",
                            new Config_OvenCryogenicsEnable(),
                            new Config_OvenCryogenicsEnable());
                        if (CryoCtrl != null && CryoCtrl.CmProperty != null)
                        {
                            m_SharedProperties.Add(CryoCtrl.CmProperty);
                        }
                        // The threshold's default equals the lower limit of CryoThresholdConfig,
                        // which also supplies its range.
                        DoublePropertyEx StartCryo = CreateDoubleProperty("StartCryo", new Config_OvenCryogenicsThreshold(CmHelpers.UnitConversion.PhysUnitEnum.Celsius),
                            m_OvenConfig.CryoThresholdConfig.LowerLimit,
                            m_OvenConfig.CryoThresholdConfig,
                            true, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status);
                        if (StartCryo != null && StartCryo.CmProperty != null)
                        {
                            if (CryoCtrl != null)
                            {
                                StartCryo.MethodControllerParameter =
                                    CryoCtrl.MethodParameter as OnOffParam;
                            }
                            m_SharedProperties.Add(StartCryo.CmProperty);
                        }

                        //Cryo Time in minutes
                        DoublePropertyEx CryoTimeout = CreateDoubleProperty("CryoTimeout",
                            new Config_OvenCryoTimeout(CmHelpers.UnitConversion.PhysUnitEnum.Minutes), 0.0, // minTimeout = 0 minute 
                            m_OvenConfig.Timeout, true, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status);
                        if (CryoTimeout != null && CryoTimeout.CmProperty != null)
                            m_SharedProperties.Add(CryoTimeout.CmProperty);

                        //Cryo Gas type
                        CreateEnumProperty<GcUtils.Defines.CryoGasType>("CryoGasType", new Config_OvenCryogenicsGasType(), GcUtils.Defines.CryoGasType.Unknown,
                                false, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status);
                    }

                    // Modes: AutoPrepRun and AutoStart (Ready)
                    // Writing either one of those two AUTOMATICALLY also writes the other one.
                    // 
                    // - AutoPrepRun: after inject
                    // - AutoStart: after power up
                    // 
                    // GcMain.OnPreflightGcMethod has the details of that interdependency,
                    // automatically writes one of the settings if the other one 
                    // is overwritten by an independent global method setting.
                    IntegerPropertyEx AutoPrepRun =
                        CreateEnumProperty<GcUtils.Defines.OnOff>("AutoPrepRun", new Config_OvenAutoPrepRunEnable(),
                            GcUtils.Defines.OnOff.Off, true,
                            GcCfg.EnableAutoStart ? CmSymbols.AuditLevel.Status : CmSymbols.AuditLevel.Calibration | CmSymbols.AuditLevel.Method);
                    // With EnableAutoStart set, both AutoPrepRun and AutoStart are audited at
                    // status level; otherwise they get calibration and method level like the other
                    // method settings.
                    if (AutoPrepRun != null && AutoPrepRun.CmProperty != null)
                        m_SharedProperties.Add(AutoPrepRun.CmProperty);

                    IntegerPropertyEx AutoStart =
                     CreateEnumProperty<GcUtils.Defines.OnOff>("AutoStart", new Config_OvenAutoStartOvenEnable(),
                         GcUtils.Defines.OnOff.Off, true, GcCfg.EnableAutoStart ? CmSymbols.AuditLevel.Status : CmSymbols.AuditLevel.Calibration | CmSymbols.AuditLevel.Method);
                    if (AutoStart != null && AutoStart.CmProperty != null)
                        m_SharedProperties.Add(AutoStart.CmProperty);

                    // Inject timeout in minutes
                    DoublePropertyEx PrepRunTimeout = CreateDoubleProperty("PrepRunTimeout", new Config_OvenPrepRunTimeout(CmHelpers.UnitConversion.PhysUnitEnum.Minutes), 10.0, m_OvenConfig.Timeout, true, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status);
                    // The prep run timeout defaults to 10 minutes within the Timeout range.
                    if (PrepRunTimeout != null && PrepRunTimeout.CmProperty != null)
                        m_SharedProperties.Add(PrepRunTimeout.CmProperty);

                    // Elapsed and remaining run time
                    CreateRunTimeProperties();

                    // Equilibration time in minutes
                    DoublePropertyEx EquilibrationTime = CreateDoubleProperty("EquilibrationTime", new Config_OvenEquilibrationTime(CmHelpers.UnitConversion.PhysUnitEnum.Minutes), 0.3, m_OvenConfig.Timeout, true, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status);
                    // Equilibration defaults to 0.3 minutes, which is 18 seconds.
                    if (EquilibrationTime != null && EquilibrationTime.CmProperty != null)
                        m_SharedProperties.Add(EquilibrationTime.CmProperty);

                    // Ready delay time in minutes
                    DoublePropertyEx ReadyDelay = CreateDoubleProperty("ReadyDelay", new Config_OvenReadyDelay(CmHelpers.UnitConversion.PhysUnitEnum.Minutes), 0.0, m_OvenConfig.ReadyDelayTime, true, CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status);
                    // The ready delay is bounded by its own ReadyDelayTime config instead of
                    // Timeout, and defaults to 0.
                    if (ReadyDelay != null && ReadyDelay.CmProperty != null)
                        m_SharedProperties.Add(ReadyDelay.CmProperty);

                    //AmbientPressure
                    CreateDoubleProperty("AmbientPressure",
                        new Main_AmbientPressure(CmHelpers.UnitConversion.PhysUnitEnum.hPa),
                        0.0,
                        new PropertyConfig
                        {
                            LowerLimit = 0.0,
                            UpperLimit = 200.0,
                            UserDefinedUnit = (m_GcConfig != null) ? m_GcConfig.SelectedPressureUnit :
                                       CmHelpers.UnitConversion.PhysUnitEnum.hPa,
                            DeviceUnit = CmHelpers.UnitConversion.PhysUnitEnum.hPa,
                            Digits = 2
                        }, false, CmSymbols.AuditLevel.Status);

                    // Electronic cassette temperature
                    CreateDoubleProperty("ElectronicCassetteTemp",
                        new Main_ElectronicsTemperature(CmHelpers.UnitConversion.PhysUnitEnum.Celsius),
                        0.0,
                        new PropertyConfig
                        {
                            LowerLimit = 0.0,
                            UpperLimit = 200.0,
                            UserDefinedUnit = CmHelpers.UnitConversion.PhysUnitEnum.Celsius,
                            DeviceUnit = CmHelpers.UnitConversion.PhysUnitEnum.Kelvin,
                            Digits = 2
                        }, false, CmSymbols.AuditLevel.Status);

                    //OvenPowerLevel   
                    CreateDoubleProperty("OvenPowerLevel", new Oven_PowerLevelActual(),
                        0.0, //default
                        new PropertyConfig
                        {
                            LowerLimit = 0.0,
                            UpperLimit = 100.0,
                            UserDefinedUnit = CmHelpers.UnitConversion.PhysUnitEnum.Percent,
                            DeviceUnit = CmHelpers.UnitConversion.PhysUnitEnum.Percent,
                            Digits = 2
                        }, false, CmSymbols.AuditLevel.Status);

                    //OvenExhaustDoors                                   
                    CreateDoubleProperty("OvenExhaustDoors", new Oven_FlapPosition(),
                        0.0, //default
                        new PropertyConfig
                        {
                            LowerLimit = 0.0,
                            UpperLimit = 100.0,
                            UserDefinedUnit = CmHelpers.UnitConversion.PhysUnitEnum.Percent,
                            DeviceUnit = CmHelpers.UnitConversion.PhysUnitEnum.Percent,
                            Digits = 2
                        }, false, CmSymbols.AuditLevel.Status);

                    // General AC Voltage.
                    CreateDoubleProperty("GeneralAcVoltage", new Main_ACMainVoltage(CmHelpers.UnitConversion.PhysUnitEnum.Volt), 0.0,
                        new PropertyConfig
                        {
                            LowerLimit = 0.0,
                            UpperLimit = 500.0,
                            UserDefinedUnit = CmHelpers.UnitConversion.PhysUnitEnum.Volt,
                            DeviceUnit = CmHelpers.UnitConversion.PhysUnitEnum.Volt,
                            Digits = 2
                        }, false, CmSymbols.AuditLevel.Status);

                    // Maintenance code log
                    CreateMaintenanceCommands();
                    // Both maintenance entry properties check m_DriverInfo and m_Device themselves
                    // and attach the preflight checks together with their set handlers.
                    CreateSetCustomMaintenanceLogEntryProperty();
                    CreateSetMaintenanceLogEntryProperty();
                }

                //
                // Get parameters from child modules
                // (must be done after all modules for that GC Module have been created.
                //
                m_MyChildModules = new List<IGcModule>();

                // Only the temperature module becomes a child; without it the list stays empty and
                // the three merges below add nothing.
                if (m_TemperatureModule != null)
                    m_MyChildModules.Add(m_TemperatureModule);

                // The merges must follow the list assignment, since each walks ChildModules, which
                // returns m_MyChildModules once it is set.
                GetDynamicParametersFromChildModules();
                GetStaticParametersFromChildModules();
                GetWriteableParametersFromChildModules();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Always reports ready; no oven state is consulted.
        /// </summary>
        public override bool ReadyForInject()
        {
            return true;
        }

        /// <summary>
        /// Event handler for the CmHelpers.PreflightHelper.ComparePrograms method
        /// </summary>
        private bool ComparePrograms(CmSymbols.CompareProgramEventHandlerArgs args)
        {
            // Contexts 1 and 2 are the two sides of the comparison; a missing one rejects sharing
            // without a warning.
            CmSymbols.IRunContext gc1setting = args.RunContext(1);
            CmSymbols.IRunContext gc2setting = args.RunContext(2);
            if (gc1setting == null || gc2setting == null)
            {
                //This is a error situation, this event should contain both run contexts
                return false;
            }
            // Reference equality: the same context on both sides leaves nothing to compare.
            if (gc1setting == gc2setting)
            {
                //We are comparing twice the same device, no reason to make the checks
                return true;
            }



            // With 2 gc in a sequence being compared, ensure both gcs aren't timebase programs (manual mode)
            if (m_SequenceInfo.Count == 2 && gc1setting.IsPreExecCheck)
            {
                // Looks up both sequences by the front and back timebase vector IDs from the
                // config, relying on the two stored instrument IDs being exactly those values,
                // since the Dictionary indexer throws KeyNotFoundException for any other key.
                CmSymbols.ISamplePreflight vector1 = m_SequenceInfo[(int)m_GcConfig.FrontTimebaseVector].SequencePreflight.RunningSample;
                CmSymbols.ISamplePreflight vector2 = m_SequenceInfo[(int)m_GcConfig.BackTimebaseVector].SequencePreflight.RunningSample;

                // A missing running sample on either side rejects sharing without a warning.
                if (vector1 == null || vector2 == null)
                {
                    return false;
                }

                // True only when exactly one sample is a timebase. A timebase paired with a
                // non-timebase satisfies both clauses, two timebases fail the first clause, and
                // two non-timebase samples fail the second.
                if ((vector1.SampleType != CmSymbols.SampleType.Timebase || vector2.SampleType != CmSymbols.SampleType.Timebase) &&
                    (vector1.SampleType == CmSymbols.SampleType.Timebase || vector2.SampleType == CmSymbols.SampleType.Timebase))
                {
                    if (m_Device != null)
                    {
                        //the devices are not sharable, this is a warning indicating that 
                        //a timebase program must be used in both GCs or in the other hand, none of them
                        m_Device.AuditMessage(CmSymbols.AuditLevel.Warning, ErrorMessages.WarningSampleTypeDoNotMatch);
                    }
                    return false;
                }
            }

            //Check ProgramTime
            if (Math.Abs(gc1setting.ProgramTime.Minutes - gc2setting.ProgramTime.Minutes) >= (Math.Pow(10, -3))) //tolerance of 60/1000 =0.06sec
            {
                // Timebase is the actually important parameter, but we don't have masks.
                // Yet the run times must be compared anyway, otherwise GCs don't know when to inject.
                if (m_Device != null)
                {
                    //the devices are not sharable, this is a warning indicating that 
                    //the equilibration time is overwritten, user could update the equilibrations of secondary runtimes
                    m_Device.AuditMessage(CmSymbols.AuditLevel.Warning, ErrorMessages.WarningRunTimeDoesNotMatch);
                }
                // Program times whose Minutes values differ by 0.001 or more reject sharing after
                // the warning; a difference of 0.002 fails, and one of 0.0005 passes.
                return false;
            }

            // Last check: every shared property collected in Init and CreateTemperatureModule must
            // match between the two contexts, as decided by PreflightHelper.CompareSharable.
            return CmHelpers.PreflightHelper.CompareSharable(m_SharedProperties.ToArray(), args);
        }

        /// <summary>
        /// Alarm Code change handler.   Display an audit message with the description of the alarm whenever the code is changed.
        /// </summary>
        void GeneralAlarmCodeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The alarm text is refreshed for every non-null code, including 0; a result-level
            // audit entry is written only for nonzero codes.
            if (m_GeneralAlarmCode != null && m_GeneralAlarmCode.CmProperty != null)
            {
                if (m_GeneralAlarmCode.CmProperty.Value != null)
                {
                    // The property gets the plain text from GetText, while the audit message below
                    // uses the localized text.
                    m_GeneralAlarm.Update(AlarmCodeList.GetText(m_GeneralAlarmCode.CmProperty.Value.Value));

                    if (m_GeneralAlarmCode.CmProperty.Value.Value != 0) // 0= No alarm
                    {
                        m_Device.AuditMessage(CmSymbols.AuditLevel.Result, AlarmCodeList.GetLocalizedText(m_GeneralAlarmCode.CmProperty.Value.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected standard maintenance item to the maintenance log.
        /// </summary>
        /// <param name="args">The property event args.</param>
        private void OnSetStandardMaintenanceLogEntry(CmSymbols.SetPropertyEventArgs args)
        {
            // Does nothing when the main GC or its driver is missing, and nothing for non-integer
            // event args.
            if (m_GcMain != null && m_GcMain.Driver != null)
            {
                CmSymbols.SetIntPropertyEventArgs intArgs = args as CmSymbols.SetIntPropertyEventArgs;
                if (intArgs != null)
                {
                    // Enum.IsDefined receives the boxed int value. Only defined MaintenanceItem
                    // values go to the driver, and on success the property itself is not updated
                    // here; any other value just updates the property.
                    if (intArgs.NewValue.HasValue &&
                            Enum.IsDefined(typeof(MaintenanceItem), intArgs.NewValue))
                    {
                        if (!m_GcMain.Driver.SetMaintenanceItem((MaintenanceItem)intArgs.NewValue.Value))
                        {
                            // A driver refusal leaves only this audit message.
                            m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.FailedToWriteLogEntry);
                        }
                    }
                    else
                    {
                        // Not a known maintenance item, just update the property
                        UpdateIntegerProperty(intArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Appends the custom maintenance item.
        /// </summary>
        private void OnSetCustomMaintenanceLogEntry(CmSymbols.SetPropertyEventArgs args)
        {
            if (m_GcMain != null && m_GcMain.Driver != null)
            {
                CmSymbols.SetStringPropertyEventArgs strArgs = args as CmSymbols.SetStringPropertyEventArgs;
                if (strArgs != null)
                {
                    string strError;

                    // Need to append since this may go to multiple devices -- the driver will only save the first one sent.
                    if (!m_GcMain.Driver.AppendCustomMaintenanceItem(strArgs.NewValue, out strError))
                    {
                        // On failure the generic message is written first, then the driver's own
                        // error text if it returned one.
                        m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.FailedToWriteLogEntry);
                        if (!String.IsNullOrEmpty(strError))  // Display underlying error
                        {
                            m_Device.AuditMessage(CmSymbols.AuditLevel.Result, strError);
                        }
                    }
                    else
                    {
                        // The property shows the new text only after the driver accepted it.
                        UpdateStringProperty(strArgs);
                    }
                }
            }
        }

        /// <summary>
        /// With no Index value object, DeleteAnyValue (255) is sent; an object whose Value is null
        /// sends nothing, which matches the missing-index message from preflight. For example,
        /// Index 3 clears entry 3, and Any sends 255.
        /// </summary>
        private void OnClearCustomMaintenanceLog(CmSymbols.CommandEventArgs args)
        {
            if (m_GcMain != null && m_GcMain.Driver != null)
            {
                CmSymbols.IIntParameterValue intParam = args.ParameterValue(args.Command.FindParameter("Index")) as CmSymbols.IIntParameterValue;
                // Skips the driver call when an Index parameter object exists but carries no
                // value.
                if (intParam == null || intParam.Value != null)
                {
                    if (!m_GcMain.Driver.ClearCustomMaintenanceLog(intParam != null ? intParam.Value.Value : DeleteAnyValue))
                    {
                        m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.FailedToRemoveCustomMaintenanceLogEntries);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the custom clear, but against the standard log and with its own failure
        /// message.
        /// </summary>
        private void OnClearStandardMaintenanceLog(CmSymbols.CommandEventArgs args)
        {
            if (m_GcMain != null && m_GcMain.Driver != null)
            {
                CmSymbols.IIntParameterValue intParam = args.ParameterValue(args.Command.FindParameter("Index")) as CmSymbols.IIntParameterValue;
                if (intParam == null || intParam.Value != null)
                {
                    if (!m_GcMain.Driver.ClearStandardMaintenanceLog(intParam != null ? intParam.Value.Value : DeleteAnyValue))
                    {
                        m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.FailedToRemoveStandardMaintenanceLogEntries);
                    }
                }
            }
        }

        /// <summary>
        /// Lists each log entry as a status audit line, or writes one no-messages line for an empty
        /// array; a null array on success produces no output.
        /// </summary>
        private void OnGetMaintenanceItems(CmSymbols.CommandEventArgs args)
        {
            if (m_GcMain != null && m_GcMain.Driver != null)
            {
                MaintenanceLogEntry[] items;
                if (!m_GcMain.Driver.GetMaintenanceLog(out items))
                {
                    m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.FailedToGetMaintenanceLogEntries);
                }
                else
                {
                    if (items != null)
                    {
                        if (items.Length == 0)
                        {
                            m_Device.AuditMessage(CmSymbols.AuditLevel.Status, MaintenanceMessages.NoMessages);
                        }
                        else
                        {
                            foreach (MaintenanceLogEntry mi in items)
                            {
                                m_Device.AuditMessage(CmSymbols.AuditLevel.Status, mi.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs in preflight, so each run context records its own choice; a null new value,
        /// non-integer args or a missing TraceRunContext leave the context unchanged.
        /// </summary>
        void OnSendParametersOnlyPreflightSetProperty(CmSymbols.SetPropertyEventArgs args)
        {
            TraceRunContext runContext = args.RunContext.CustomData as TraceRunContext;
            CmSymbols.SetIntPropertyEventArgs SetIntegerArgs = args as CmSymbols.SetIntPropertyEventArgs;
            if (SetIntegerArgs != null && runContext != null)
            {
                if (SetIntegerArgs.NewValue != null)
                {
                    //this will be mostly for the auditing
                    runContext.SendParametersOnly = SetIntegerArgs.NewValue.Value == (int)EnabledDisabled.Enabled;
                }
            }
        }
        #endregion

        #region Misc Event Handlers

        /// <summary>
        /// Checks run in order: demo mode, then sample runs, then the clear commands' Index value.
        /// Each failed check writes a result-level audit message, and the first two return at once.
        /// </summary>
        private void OnPreflightMaintenanceCommands(CmSymbols.CommandEventArgs args)
        {
            // Disable maintenance commands while in demo mode
            if (Driver != null && Driver.IsDemoModeActive)
            {
                m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.CommandNotSupportedInDemoMode);
                return;
            }
            // Disable manual-only commands in auto mode
            if (args.RunContext.IsSample)
            {
                m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.OnlyManualModeIsAllowedForCommand);
                return;
            }
            // Validate parameters
            if (args.Command == m_ClearCustomMaintenanceLogCmd || args.Command == m_ClearStandardMaintenanceLogCmd)
            {
                // Only an Index object with a null value is flagged; an absent object passes, and
                // the command handler then clears with DeleteAnyValue.
                CmSymbols.IIntParameterValue intParam = args.ParameterValue(args.Command.FindParameter("Index")) as CmSymbols.IIntParameterValue;
                if (intParam != null)
                {
                    if (intParam.Value == null)
                    {
                        m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.MaintenanceIndexMissing);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same demo and sample checks as the commands; only the custom entry gets string
        /// validation, so the standard entry passes once the first two checks succeed.
        /// </summary>
        private void OnPreflightMaintenanceProperties(CmSymbols.SetPropertyEventArgs args)
        {
            // Disable maintenance commands while in demo mode
            if (Driver != null && Driver.IsDemoModeActive)
            {
                m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.CommandNotSupportedInDemoMode);
                return;
            }

            // Disable manual-only commands in auto mode
            if (args.RunContext.IsSample)
            {
                m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.OnlyManualModeIsAllowedForCommand);
                return;
            }
            // Validate parameters
            if (args.Property == m_CustomMaintenanceEntry)
            {
                // Validate input string
                CmSymbols.SetStringPropertyEventArgs strArgs = args as CmSymbols.SetStringPropertyEventArgs;
                // Checks run in order: empty, then longer than 64 characters (the maximum length
                // set at creation), then UTF-8 encoding. A 70-character entry gets the
                // too-many-chars message formatted with 70.
                if (strArgs == null || String.IsNullOrEmpty(strArgs.NewValue))
                {
                    m_Device.AuditMessage(CmSymbols.AuditLevel.Result, ErrorMessages.CustomLogEntryCannotBeEmpty);
                }
                else if (strArgs.NewValue.Length > 64)
                {
                    m_Device.AuditMessage(CmSymbols.AuditLevel.Result, String.Format(ErrorMessages.CustomLogEntryTooManyChars, strArgs.NewValue.Length));
                }
                else
                {
                    try
                    {
                        // The bytes are discarded; the call only serves to surface an
                        // EncoderFallbackException and report the character it names.
                        Encoding.UTF8.GetBytes(strArgs.NewValue);
                    }
                    catch (EncoderFallbackException encex)
                    {
                        m_Device.AuditMessage(CmSymbols.AuditLevel.Result, String.Format(ErrorMessages.InvalidCharactersInCustomLogEntry, encex.CharUnknown));
                    }
                }
            }
        }
        #endregion

        #region Sequence Event Handlers
        /// <summary>
        /// Replaces the stored arguments only when the old sequence's instrument ID is already
        /// tracked; the new arguments are stored under that old ID.
        /// </summary>
        private void OnSequenceChange(CmSymbols.SequencePreflightEventArgs oldSequenceArgs, CmSymbols.SequencePreflightEventArgs newSequenceArgs)
        {
            if (m_SequenceInfo.ContainsKey((int)oldSequenceArgs.SequencePreflight.InstrumentID))
            {
                m_SequenceInfo[(int)oldSequenceArgs.SequencePreflight.InstrumentID] = newSequenceArgs;
            }

        }

        /// <summary>
        /// Removing the entry keeps a finished instrument from counting toward ComparePrograms'
        /// two-entry check.
        /// </summary>
        private void OnSequenceEnd(CmSymbols.SequencePreflightEventArgs args)
        {
            if (m_SequenceInfo.ContainsKey((int)args.SequencePreflight.InstrumentID))
            {
                m_SequenceInfo.Remove((int)args.SequencePreflight.InstrumentID);
            }
        }

        /// <summary>
        /// A repeated start for an ID already tracked keeps the first arguments.
        /// </summary>
        private void OnSequenceStart(CmSymbols.SequencePreflightEventArgs args)
        {
            if (!m_SequenceInfo.ContainsKey((int)args.SequencePreflight.InstrumentID))
            {
                m_SequenceInfo.Add((int)args.SequencePreflight.InstrumentID, args);
            }
        }
        #endregion

        #region Batch Preflight Event Handlers
        /// <summary>
        /// Requests updates for every batch preflight that reaches this device with non-null
        /// arguments.
        /// </summary>
        private void OnBatchPreflightBegin(CmSymbols.BatchPreflightEventArgs args)
        {
            if (args != null && args.BatchPreflight != null)
            {
                args.BatchPreflight.UpdatesWanted = true;
            }
        }
        #endregion

        #region Misc Public methods

        /// <summary>
        /// The base handles the generic parameter lists first; this override then refreshes the
        /// digital I/O readouts and passes the same list to the temperature module.
        /// </summary>
        public override void UpdateProperties(IList<IParam> parameters, UpdateSource source)
        {
            base.UpdateProperties(parameters, source);

            //
            // Synchronize strongly-typed static properties with the Parameter list.
            // Strongly-typed properties must have been prepared for this in Init() !
            //
            if (parameters != null && parameters.Count > 0
                && m_DoorStatus != null)
            {
                foreach (IParam item in parameters)
                {
                    // All three digital I/O wrappers read fields of the same status parameter, so
                    // a match on the door status parameter refreshes them together.
                    if (m_DoorStatus.DirectControlParameter == item)
                    {
                        int? oldValue = m_DoorStatus.CmProperty.Value;
                        m_DoorStatus.UpdateCmPropertyValue(item, source);
                        int? newValue = m_DoorStatus.CmProperty.Value;
                        // Door status is logged only when its value actually changed, not on every
                        // update.
                        if (oldValue != newValue)
                            m_DoorStatus.CmProperty.LogValue();

                        m_AcVoltageDesign.UpdateCmPropertyValue(item, source);
                        if (m_H2Sense != null)
                            m_H2Sense.UpdateCmPropertyValue(item, source);
                    }
                }
            }

            // Called even when the list is null or empty; the module receives the same arguments.
            if (m_TemperatureModule != null)
                m_TemperatureModule.UpdateProperties(parameters, source);
        }

        /// <summary>
        /// Adds nothing beyond the base parameters and returns the base result.
        /// </summary>
        public override bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext rc)
        {
            if (!base.GetMethodParameters(methodParameters, rc))
                return false;

            return true;
        }


        /// <summary>
        /// Process new status data from the ConnectionDelegate.
        /// Update all strongly-typed properties, and call extended modules.
        /// </summary>
        public override void OnNewGcStatus(GcStatus update)
        {
            // Each part of the status is applied only when its validity flag is set; run times,
            // not-ready cause and ramp position are applied without a check.
            if (update.IsGcStateValid)
            {
                int i = System.Convert.ToInt32(update.GcState);
                // Comparing an int with the nullable stored value is true while nothing is stored,
                // so the first valid state is always written and logged.
                if (i != m_GcState.Value)
                {
                    m_GcState.Update(new int?(i));
                    m_GcState.LogValue();
                }
            }

            if (update.IsGcDetailedStateValid)
            {
                // The previous status is null until the first update is stored, so the first
                // update never writes a sub-state audit entry.
                GcStatus prevStatus = CurrentStatus;
                if (prevStatus != null && (prevStatus.GcDetailedState != update.GcDetailedState))
                {
                    m_Device.AuditMessage(CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, GcSubState.GetLocalizedSubStateString(update.GcDetailedState));
                }
                // The property gets the plain sub-state text, while the audit entry above uses the
                // localized text.
                m_DetailedStatus.Update(GcSubState.GetSubStateString(update.GcDetailedState));
            }

            //Always update run time regardless of state
            m_RemainingRunTime.Update(update.RemainingTime);
            m_ElapsedRunTime.Update(update.ElapsedTime);

            //Always update whatever value from gc as it only contain possible valids values
            UpdateNotReadyCause(update.OvenNotReadyCause);
            // Stored last, after the child module has seen the update, so the next call compares
            // against this one.
            m_RampPosition.Update(update.OvenRampPosition);

            //
            // Call child modules (child temperature ramp module is handled as processor)
            //
            if (m_TemperatureModule != null)
                m_TemperatureModule.OnNewGcStatus(update);

            //Store current state for future use
            CurrentStatus = update;
        }

        /// <summary>
        /// Fills the base cache first, then the temperature module's entries.
        /// </summary>
        public override void PopulateParameterCacheforDemoMode(ParameterCache parameters)
        {
            base.PopulateParameterCacheforDemoMode(parameters);

            //populate temperature module
            m_TemperatureModule.PopulateParameterCacheforDemoMode(parameters);
        }
        #endregion
        #region Misc prop

        /// <summary>
        /// Null before Init, or when the device factory returned null.
        /// </summary>
        public override CmSymbols.IDevice DDKDevice
        {
            get
            {
                return m_Device;
            }
        }

        public override IEnumerable<IGcModule> ChildModules
        {
            get
            {
                // Before Init builds m_MyChildModules, callers see the base list.
                return (m_MyChildModules != null) ? m_MyChildModules : base.ChildModules;
            }
        }
        #endregion

        #region Creation - MainOven only

        /// <summary>
        /// Creates the SendParametersOnly property.
        /// </summary>
        private void CreateSendParametersOnlyProperty()
        {
            // An int property typed by EnabledDisabled, starting at 0 (Disabled); its preflight
            // handler carries the choice into each run context.
            m_SendParametersOnlyProperty = PropertyHelpers.CreateIntProperty(
                m_DriverInfo.DDK,
                m_Device,
                "SendParametersOnly",
                PropertyHelpers.GetHelpTextForSymbol("SendParametersOnly", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Calibration | CmSymbols.AuditLevel.Method,
                typeof(EnabledDisabled),
                true);
            m_SendParametersOnlyProperty.Update(0);
            m_SendParametersOnlyProperty.OnPreflightSetProperty += new CmSymbols.SetPropertyEventHandler(OnSendParametersOnlyPreflightSetProperty);
        }

        /// <summary>
        /// Creates the model number property.  Note that m_DriverInfo must be initialized before calling.
        /// </summary>
        private void CreateModelNoProperty()
        {
            // The model text's length doubles as the property's maximum length, so the value
            // always fits.
            string modelNoValue = (m_GcConfig.IsEntryLevelGc) ? "TRACE1300E" : "TRACE1300/1310";
            CmSymbols.IStringProperty prop = PropertyHelpers.CreateStringProperty(
                 m_DriverInfo.DDK,
                 m_Device,
                 "ModelNo",
                 PropertyHelpers.GetHelpTextForSymbol("ModelNo", PropertyHelpText.ResourceManager),
                 CmSymbols.AuditLevel.Status,
                 modelNoValue.Length, false);
            if (prop != null)
            {
                prop.Update(modelNoValue);
            }
        }

        /// <summary>
        /// Creates the general alarm property.
        /// </summary>
        private void CreateGeneralAlarmProperty()
        {
            // Up to 60 characters; its value is set only by GeneralAlarmCodeChanged.
            m_GeneralAlarm = PropertyHelpers.CreateStringProperty(
                 m_DriverInfo.DDK,
                 m_Device,
                 "GeneralAlarm",
                 PropertyHelpers.GetHelpTextForSymbol("GeneralAlarm", PropertyHelpText.ResourceManager),
                 CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status,
                 60, false);
        }

        /// <summary>
        /// Create a readonly property for displaying the current temperature ramp
        /// position as Initial, Hold or Ramping
        /// </summary>
        private void CreateRampPositionProperty()
        {
            // Up to 32 characters, starting as Initial until status updates arrive.
            m_RampPosition = PropertyHelpers.CreateStringProperty(
                m_DriverInfo.DDK,
                m_Device,
                "RampPosition",
                PropertyHelpers.GetHelpTextForSymbol("RampPosition", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status,
                32, false);
            if (m_RampPosition != null) { m_RampPosition.Update("Initial"); }
        }

        /// <summary>
        /// Create the networking string properties.
        /// </summary>
        private void CreateNetworkStringProperties()
        {
            // 
            // MacAddress: Read but not Write, 17 chars
            //
            CmSymbols.IStringProperty NetworkMacAddress = PropertyHelpers.CreateStringProperty(m_DriverInfo.DDK, /*owner*/m_Device,                            
                            /*symbol*/ "MACAddress",
                            PropertyHelpers.GetHelpTextForSymbol("MACAddress", PropertyHelpText.ResourceManager),
                            CmSymbols.AuditLevel.Status,
                            17, false);
            // Each network string pairs a DDK property with a parameter added to StaticParameters
            // and registers the wrapper in LutParamsStringProperties, keyed by that parameter
            // object; none of them has a writable flag.
            IParam NetworkMacAddressParam = new Main_MACAddress();
            StaticParameters.Add(NetworkMacAddressParam);
            StringPropertyEx NetworkMacAddressProperty = new StringPropertyEx(NetworkMacAddress, NetworkMacAddressParam);
            LutParamsStringProperties.Add(NetworkMacAddressParam, NetworkMacAddressProperty);

            // 
            // NetworkIpAddress: Read but not Write, 15 chars
            //
            CmSymbols.IStringProperty NetworkIpAddress = PropertyHelpers.CreateStringProperty(m_DriverInfo.DDK, /*owner*/m_Device,
                /*symbol*/ "IpAddress",
                PropertyHelpers.GetHelpTextForSymbol("IpAddress", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                15, false);
            IParam DeviceNetworkIpAddressGatewayParam = new Main_IPAddress();
            StaticParameters.Add(DeviceNetworkIpAddressGatewayParam);
            StringPropertyEx IpAddressGatewayProperty = new StringPropertyEx(NetworkIpAddress, DeviceNetworkIpAddressGatewayParam);
            LutParamsStringProperties.Add(DeviceNetworkIpAddressGatewayParam, IpAddressGatewayProperty);

            // 
            // NetworkSubnetMask: Read but not Write, 15 chars
            //
            CmSymbols.IStringProperty NetworkSubnetMask = PropertyHelpers.CreateStringProperty(m_DriverInfo.DDK, /*owner*/m_Device, "SubnetMask",
                               PropertyHelpers.GetHelpTextForSymbol("SubnetMask", PropertyHelpText.ResourceManager),
                               CmSymbols.AuditLevel.Status,
                               15, false);
            IParam NetworkSubnetMaskParam = new Main_SubnetMask();
            StaticParameters.Add(NetworkSubnetMaskParam);
            StringPropertyEx NetworkSubnetMaskProperty = new StringPropertyEx(NetworkSubnetMask, NetworkSubnetMaskParam);
            LutParamsStringProperties.Add(NetworkSubnetMaskParam, NetworkSubnetMaskProperty);

            // 
            // NetworkIpAddressGateway: Read but not Write, 15 chars
            //
            CmSymbols.IStringProperty NetworkIpAddressGateway = PropertyHelpers.CreateStringProperty(m_DriverInfo.DDK, /*owner*/m_Device,
                /*symbol*/ "IpAddressGateway",
                PropertyHelpers.GetHelpTextForSymbol("IpAddressGateway", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                15, false);
            IParam DeviceNetworkGatewayAddressParam = new Main_GatewayAddress();
            StaticParameters.Add(DeviceNetworkGatewayAddressParam);
            StringPropertyEx NetworkGatewayAddressProperty = new StringPropertyEx(NetworkIpAddressGateway, DeviceNetworkGatewayAddressParam);
            LutParamsStringProperties.Add(DeviceNetworkGatewayAddressParam, NetworkGatewayAddressProperty);
        }

        /// <summary>
        /// Creates the operation mode property.  Note that m_GcConfig must be initialized before calling.
        /// </summary>
        private void CreateOperationModeProperty()
        {
            // Exposed under the symbol SimulationMode with up to 10 characters.
            m_OperationMode = PropertyHelpers.CreateStringProperty(
             m_DriverInfo.DDK,
             m_Device,
             "SimulationMode",
             PropertyHelpers.GetHelpTextForSymbol("SimulationMode", PropertyHelpText.ResourceManager),
             CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status,
             10, false);

            // Only Off, Read and Write set a value; any other mode leaves the property without
            // one.
            switch (m_GcConfig.OperationMode)
            {
                case GcUtils.Defines.OperationMode.Off:
                    m_OperationMode.Update("Off");
                    break;
                case GcUtils.Defines.OperationMode.Read:
                    m_OperationMode.Update("Read");
                    break;
                case GcUtils.Defines.OperationMode.Write:
                    m_OperationMode.Update("Write");
                    break;
            }
        }

        /// <summary>
        /// Creates the custom maintenance property.  Note that m_DriverInfo must be
        /// initialized before calling.
        /// </summary>
        private void CreateSetCustomMaintenanceLogEntryProperty()
        {
            // Returns without creating anything if called before Init has set the device and
            // driver info.
            if (m_DriverInfo == null || m_Device == null)
                return;

            // Create string property
            m_CustomMaintenanceEntry = PropertyHelpers.CreateStringProperty(
                m_DriverInfo.DDK,
                m_Device,
                "CustomMaintenanceEntry",
                PropertyHelpers.GetHelpTextForSymbol("CustomMaintenanceEntry", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                64, true);
            // The preflight handler carries the validation and the set handler the driver write;
            // both are attached only when the property was created.
            if (m_CustomMaintenanceEntry != null)
            {
                m_CustomMaintenanceEntry.OnPreflightSetProperty += new CmSymbols.SetPropertyEventHandler(OnPreflightMaintenanceProperties);
                m_CustomMaintenanceEntry.OnSetProperty += new CmSymbols.SetPropertyEventHandler(OnSetCustomMaintenanceLogEntry);
            }
        }

        /// <summary>
        /// Creates the detailed status property
        /// </summary>
        private void CreateDetailedStatusProperty()
        {
            // Not created in demo mode
            if (m_GcMain != null && m_GcMain.IsRunningInDemoMode)
            {
                // In demo mode no property is created and m_DetailedStatus stays null.
                return;
            }

            m_DetailedStatus = PropertyHelpers.CreateStringProperty(
                m_DriverInfo.DDK,
                m_Device,
                "DetailedStatus",
                PropertyHelpers.GetHelpTextForSymbol("DetailedStatus", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status,
                45, false);
        }

        /// <summary>
        /// Creates the Gc status property
        /// </summary>
        private void CreateGcStatusProperty()
        {
            // readonly property that displays the current operation state
            m_GcState = PropertyHelpers.CreateIntProperty(
                m_DriverInfo.DDK,
                m_Device,
                "RunState",
                PropertyHelpers.GetHelpTextForSymbol("GcStatus", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status,
                typeof(Trace1300.Driver.Utils.GCState), false);
        }

        /// <summary>
        /// DDK method to create network int properties
        /// </summary>
        private void CreateNetworkIntProperties()
        {
            // 
            // TCP Port for CDS (Chromeleon Data Server)
            //
            CmSymbols.IIntProperty NetworkTcpPortCDS = PropertyHelpers.CreateIntProperty(m_DriverInfo.DDK, /*owner*/m_Device,
                /*symbol*/ "TcpPortCDS",
                PropertyHelpers.GetHelpTextForSymbol("TcpPortCDS", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                0, 65535, false);
            // Each port property accepts 0 to 65535; its parameter is set to 0 before wrapping,
            // and the wrapper is registered in LutParamsIntProperties under that parameter.
            IntegerParam NetworkTcpPortCDSParam = new Main_DataSystemPort();
            StaticParameters.Add(NetworkTcpPortCDSParam);
            NetworkTcpPortCDSParam.Value = 0; // hide it, 0 = undefined
            IntegerPropertyEx NetworkTcpPortCDSProperty = new IntegerPropertyEx(NetworkTcpPortCDS, NetworkTcpPortCDSParam);
            LutParamsIntProperties.Add(NetworkTcpPortCDSParam, NetworkTcpPortCDSProperty);

            // 
            // TCP Port for Telnet
            //
            CmSymbols.IIntProperty NetworkTcpPortTelnet = PropertyHelpers.CreateIntProperty(m_DriverInfo.DDK, /*owner*/m_Device,
                /*symbol*/ "TcpPortTelnet",
                PropertyHelpers.GetHelpTextForSymbol("TcpPortTelnet", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                0, 65535, false);
            IntegerParam NetworkTcpPortTelnetParam = new Main_TelnetPort();
            StaticParameters.Add(NetworkTcpPortTelnetParam);
            NetworkTcpPortTelnetParam.Value = 0; // hide it, 0 = undefined
            IntegerPropertyEx NetworkTcpPortTelnetProperty = new IntegerPropertyEx(NetworkTcpPortTelnet, NetworkTcpPortTelnetParam);
            LutParamsIntProperties.Add(NetworkTcpPortTelnetParam, NetworkTcpPortTelnetProperty);

            // 
            // TCP Port for Bootloader
            //
            CmSymbols.IIntProperty NetworkTcpPortBootloader = PropertyHelpers.CreateIntProperty(m_DriverInfo.DDK, /*owner*/m_Device,
                /*symbol*/ "TcpPortBootloader",
                PropertyHelpers.GetHelpTextForSymbol("TcpPortBootloader", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                0, 65535, false);
            IntegerParam NetworkTcpPortBootloaderParam = new Main_BootloaderPort();
            StaticParameters.Add(NetworkTcpPortBootloaderParam);
            NetworkTcpPortBootloaderParam.Value = 0; // hide it, 0 = undefined
            IntegerPropertyEx NetworkTcpPortBootloaderProperty = new IntegerPropertyEx(NetworkTcpPortBootloader, NetworkTcpPortBootloaderParam);
            LutParamsIntProperties.Add(NetworkTcpPortBootloaderParam, NetworkTcpPortBootloaderProperty);

        }

        /// <summary>
        /// Create the Digital Io properties
        /// </summary>
        private void CreateDigitalIoProperties()
        {
            //
            // DoorStatus, K_GC_DIGIO_IST, List of GcUtils.Defines.DoorStatus
            //
            CmSymbols.IIntProperty iDsProperty = PropertyHelpers.CreateIntProperty(m_DriverInfo.DDK, /*owner*/m_Device,
                /*symbol*/ "DoorStatus",
                PropertyHelpers.GetHelpTextForSymbol("DoorStatus", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status,
                typeof(GcUtils.Defines.DoorStatus), false);
            // One status parameter is created and added to DynamicParameters once; the three
            // wrappers below all reference it with different fields.
            Main_DigIOStatus Main_DigIOStatusParam = new Main_DigIOStatus();
            DynamicParameters.Add(Main_DigIOStatusParam);
            m_DoorStatus = new SpecialDigiIoProperty(iDsProperty, Main_DigIOStatusParam,
                DigiIoFields.DoorStatus);

            //
            // GeneralAcVoltageDesign, K_GC_DIGIO_UAC
            //
            iDsProperty = PropertyHelpers.CreateIntProperty(m_DriverInfo.DDK, /*owner*/m_Device,
                /*symbol*/ "AcVoltageDesign",
                PropertyHelpers.GetHelpTextForSymbol("GeneralAcVoltageDesign", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                0, 500, UnitConversionEx.PhysUnitLatin(CmHelpers.UnitConversion.PhysUnitEnum.Volt), false);
            // The AC voltage design readout is an integer range of 0 to 500 volts built on the
            // same status parameter.
            m_AcVoltageDesign = new SpecialDigiIoProperty(iDsProperty, Main_DigIOStatusParam,
                DigiIoFields.AcVoltageDesign);
            //
            // H2Sense, K_GC_DIGIO_IST, List of GcUtils.Defines.OnOff
            //
            if (m_GcConfig != null && m_GcConfig.HydrogenSensorInstalled)
            {
                iDsProperty = PropertyHelpers.CreateIntProperty(m_DriverInfo.DDK, /*owner*/m_Device,
                    /*symbol*/ "H2Sense",
                    PropertyHelpers.GetHelpTextForSymbol("H2Sense", PropertyHelpText.ResourceManager),
                    CmSymbols.AuditLevel.Status,
                    typeof(GcUtils.Defines.OnOff), false);
                m_H2Sense = new SpecialDigiIoProperty(iDsProperty, Main_DigIOStatusParam,
                    DigiIoFields.H2Sense);

            }
        }

        /// <summary>
        /// Creates the set maintenance log entry property.  Note that the m_Device and
        /// m_DriverInfo must be initialized
        /// </summary>
        private void CreateSetMaintenanceLogEntryProperty()
        {
            if (m_DriverInfo == null || m_Device == null)
                return;

            // Create property 
            CmSymbols.IIntProperty prop = PropertyHelpers.CreateIntProperty(
                m_DriverInfo.DDK,
                m_Device,
                "StandardMaintenanceEntry",
                PropertyHelpers.GetHelpTextForSymbol("StandardMaintenanceEntry", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                typeof(MaintenanceItem), true);
            // Enum-typed by MaintenanceItem; writes pass the preflight checks and then reach
            // OnSetStandardMaintenanceLogEntry.
            if (prop != null)
            {
                prop.OnPreflightSetProperty += new CmSymbols.SetPropertyEventHandler(OnPreflightMaintenanceProperties);
                prop.OnSetProperty += new CmSymbols.SetPropertyEventHandler(OnSetStandardMaintenanceLogEntry);
            }
        }

        /// <summary>
        /// Create the H2Sensor presence property. 
        /// </summary>
        private void CreateH2SensorPresentProperty()
        {
            // H2Sensor presence, K_GC_MAIN_STATUS, NotInstalledPresent. 
            CmSymbols.IIntProperty iProperty = PropertyHelpers.CreateIntProperty(m_DriverInfo.DDK, /*owner*/ m_Device,
                /*symbol*/ "H2Sensor",
                PropertyHelpers.GetHelpTextForSymbol("H2Sensor", PropertyHelpText.ResourceManager),
                CmSymbols.AuditLevel.Status,
                typeof(Trace1300.Driver.Utils.NotInstalledPresent), false);
            if (iProperty != null)
            {
                // Reflects configuration, not a measured value: 1 when the config reports a
                // hydrogen sensor, otherwise 0.
                iProperty.Update((m_GcConfig.HydrogenSensorInstalled) ? 1 : 0);
            }
        }

        /// <summary>
        /// Create the run time properties
        /// </summary>
        private void CreateRunTimeProperties()
        {
            // Both run time readouts take range, digits and unit from m_OvenConfig.Timeout and
            // start at 0; OnNewGcStatus overwrites them on every status.
            m_ElapsedRunTime = PropertyHelpers.CreateDoubleProperty(m_DriverInfo.DDK, m_Device, "ElapsedRunTime", "ElapsedRunTime",
                         CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, m_OvenConfig.Timeout.LowerLimit,
                         m_OvenConfig.Timeout.UpperLimit, m_OvenConfig.Timeout.Digits,
                         UnitConversionEx.PhysUnitLatin(m_OvenConfig.Timeout.UserDefinedUnit), false);
            m_ElapsedRunTime.Update(0.0);

            m_RemainingRunTime = PropertyHelpers.CreateDoubleProperty(m_DriverInfo.DDK, m_Device, "RemainingRunTime", "RemainingRunTime",
                         CmSymbols.AuditLevel.File | CmSymbols.AuditLevel.Status, m_OvenConfig.Timeout.LowerLimit,
                         m_OvenConfig.Timeout.UpperLimit, m_OvenConfig.Timeout.Digits,
                         UnitConversionEx.PhysUnitLatin(m_OvenConfig.Timeout.UserDefinedUnit), false);
            m_RemainingRunTime.Update(0.0);
        }

        /// <summary>
        /// Creates the temperature module classes.
        /// </summary>
        private void CreateTemperatureModule()
        {
            if (m_OvenConfig != null && m_OvenConfig.TemperatureConfig != null)
            {
                m_TemperatureModule = new OvenTemperatureRampModule(m_GcConfig, m_DriverInfo, m_Device);
                m_TemperatureModule.Init(m_DriverInfo, m_Device);
                // The module is initialized before these are read; its nominal, controller and
                // upper-limit properties join the compared set, so a dual device also requires
                // matching temperature settings.
                m_SharedProperties.Add(m_TemperatureModule.NominalProperty.CmProperty);
                m_SharedProperties.Add(m_TemperatureModule.Controller.CmProperty);
                m_SharedProperties.Add(m_TemperatureModule.UpperLimit.CmProperty);
            }
            else
            {
                if (m_Device != null)
                {
                    // Without a temperature config the error goes to the device audit, the DDK
                    // audit and the driver trace, and m_TemperatureModule stays null.
                    m_Device.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Result,
                       ErrorMessages.IncompleteConfiguration);
                }

                if (m_DriverInfo != null && m_DriverInfo.DDK != null)
                {
                    m_DriverInfo.DDK.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Result,
                       ErrorMessages.IncompleteConfiguration); // to file
                }
                if (m_DriverInfo != null)
                    m_DriverInfo.DumpWithTime("CfgTrace: MainOven.CreateTemperatureModule OvenCfg incomplete.");
            }
        }
        #endregion
        #region Get and Update the child modules parameter list
        /// <summary>
        /// Gets the dynamic parameters from child modules.
        /// </summary>
        private void GetDynamicParametersFromChildModules()
        {
            // Copies each child's dynamic parameter list into this module's list, skipping
            // children that are not ITrace1300Module or have a null list; a second call would add
            // the same entries again.
            if (ChildModules != null)
            {
                foreach (IGcModule module in ChildModules)
                {
                    ITrace1300Module childModule = module as ITrace1300Module;
                    if (childModule != null)
                    {
                        if (childModule.DynamicParameters != null)
                        {
                            DynamicParameters.AddRange(childModule.DynamicParameters);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the static parameters from child modules.
        /// </summary>
        private void GetStaticParametersFromChildModules()
        {
            // Same merge as for dynamic parameters, applied to the static lists.
            if (ChildModules != null)
            {
                foreach (IGcModule module in ChildModules)
                {
                    ITrace1300Module childModule = module as ITrace1300Module;
                    if (childModule != null)
                    {
                        if (childModule.StaticParameters != null)
                        {
                            StaticParameters.AddRange(childModule.StaticParameters);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the writeable parameters from child modules.
        /// </summary>
        private void GetWriteableParametersFromChildModules()
        {
            // Same merge again, for the writeable lists.
            if (ChildModules != null)
            {
                foreach (IGcModule module in ChildModules)
                {
                    ITrace1300Module childModule = module as ITrace1300Module;
                    if (childModule != null)
                    {
                        if (childModule.WriteableParameters != null)
                        {
                            WriteableParameters.AddRange(childModule.WriteableParameters);
                        }
                    }
                }
            }
        }
        #endregion

        #region Other private methods

        /// <summary>
        /// Create the Maintenance Commands. 
        /// </summary>
        private void CreateMaintenanceCommands()
        {
            // Creates three commands, each with the shared preflight check; only the two clear
            // commands get an Index parameter.
            if (m_Device == null)
                return;

            m_ClearCustomMaintenanceLogCmd = m_Device.CreateCommand("ClearCustomMaintenanceLog", PropertyHelpText.HID_ClearCustomMaintenanceLog);
            m_ClearCustomMaintenanceLogCmd.AuditLevel = CmSymbols.AuditLevel.Status;
            m_ClearCustomMaintenanceLogCmd.OnPreflightCommand += new CmSymbols.CommandEventHandler(OnPreflightMaintenanceCommands);
            m_ClearCustomMaintenanceLogCmd.OnCommand += new CmSymbols.CommandEventHandler(OnClearCustomMaintenanceLog);
            if (m_ClearCustomMaintenanceLogCmd != null && m_DriverInfo != null && m_DriverInfo.DDK != null)
            {
                // Custom log index range is 0..15, plus the named value Any for 255, which lies
                // outside that range.
                CmSymbols.ITypeInt itype = m_DriverInfo.DDK.CreateInt(0, 15);
                itype.AddNamedValue("Any", DeleteAnyValue);
                m_ClearCustomMaintenanceLogCmd.AddParameter("Index", PropertyHelpText.HID_MaintenanceIndexToDelete, itype);
            }

            m_ClearStandardMaintenanceLogCmd = m_Device.CreateCommand("ClearStandardMaintenanceLog", PropertyHelpText.HID_ClearStandardMaintenanceLog);
            m_ClearStandardMaintenanceLogCmd.AuditLevel = CmSymbols.AuditLevel.Status;
            m_ClearStandardMaintenanceLogCmd.OnPreflightCommand += new CmSymbols.CommandEventHandler(OnPreflightMaintenanceCommands);
            m_ClearStandardMaintenanceLogCmd.OnCommand += new CmSymbols.CommandEventHandler(OnClearStandardMaintenanceLog);
            if (m_ClearStandardMaintenanceLogCmd != null && m_DriverInfo != null && m_DriverInfo.DDK != null)
            {
                // The range is 0..255, but NamedValuesOnly below restricts input to Any and the
                // MaintenanceItem names.
                CmSymbols.ITypeInt itype = m_DriverInfo.DDK.CreateInt(0, DeleteAnyValue);
                itype.AddNamedValue("Any", DeleteAnyValue);
                Array maintenanceItemValues = Enum.GetValues(typeof(MaintenanceItem));
                string[] maintenanceItemNames = Enum.GetNames(typeof(MaintenanceItem));
                // Uses the shorter of the two lengths; for an enum both arrays have one entry per
                // named member in the same order, so each name is paired with its value by
                // position.
                int cnt = (maintenanceItemNames.Length > maintenanceItemValues.Length) ? maintenanceItemValues.Length : maintenanceItemNames.Length;
                try
                {
                    // If a conversion fails partway, the names added so far stay and the rest are
                    // dropped.
                    for (int i = 0; i < cnt; i++)
                    {
                        itype.AddNamedValue(maintenanceItemNames[i], Convert.ToInt32(maintenanceItemValues.GetValue(i)));
                    }
                }
                catch (Exception)
                {
                    // ignore, just don't allow names in this drastic case
                }

                // Set after all names are added, so only those names and Any can be chosen.
                itype.NamedValuesOnly = true;
                m_ClearStandardMaintenanceLogCmd.AddParameter("Index", PropertyHelpText.HID_MaintenanceIndexToDelete, itype);
            }

            // GetMaintenanceItems has no parameter and writes the log into the audit trail.
            CmSymbols.ICommand getMaintenanceItemsCmd = m_Device.CreateCommand("GetMaintenanceItems", PropertyHelpText.HID_GetMaintenanceItems);
            getMaintenanceItemsCmd.AuditLevel = CmSymbols.AuditLevel.Status;
            getMaintenanceItemsCmd.OnPreflightCommand += new CmSymbols.CommandEventHandler(OnPreflightMaintenanceCommands);
            getMaintenanceItemsCmd.OnCommand += new CmSymbols.CommandEventHandler(OnGetMaintenanceItems);
        }
        #endregion

        #region Private Props

        /// <summary>
        /// Thread-safe access to the current status
        /// </summary>
        private GcStatus CurrentStatus
        {
            get
            {
                GcStatus prev = null;
                // The lock covers only the field reference; OnNewGcStatus reads the previous value
                // and stores the new one in two separate locked steps.
                lock (m_LockObject)
                {
                    prev = m_CurrentGcState;
                }
                return prev;
            }
            set
            {
                lock (m_LockObject)
                {
                    m_CurrentGcState = value;
                }
            }
        }
        #endregion

        #region private util method

        /// <summary>
        /// Updates the integer property value.
        /// </summary>
        /// <param name="args">The <see cref="SetIntPropertyEventArgs"/> instance containing the event data.</param>
        private void UpdateIntegerProperty(CmSymbols.SetIntPropertyEventArgs args)
        {
            // Null args or a property of another type are ignored; otherwise the new value is
            // written as is, including null.
            if (args != null)
            {
                CmSymbols.IIntProperty intProp = args.Property as CmSymbols.IIntProperty;
                if (intProp != null)
                {
                    intProp.Update(args.NewValue);
                }
            }
        }

        /// <summary>
        /// Updates the string property value.
        /// </summary>
        /// <param name="args">The <see cref="SetStringPropertyEventArgs"/> instance containing the event data.</param>
        private void UpdateStringProperty(CmSymbols.SetStringPropertyEventArgs args)
        {
            // Same as the integer helper, for string properties.
            if (args != null)
            {
                CmSymbols.IStringProperty strProp = args.Property as CmSymbols.IStringProperty;
                if (strProp != null)
                {
                    strProp.Update(args.NewValue);
                }
            }
        }
    }

    #endregion

}
