/*
 * Drives a Trace1300 gas chromatograph by building a module object for each used component the
 * configuration allows: main oven, inlets, columns, detectors, auxiliary heaters, carriers and
 * columns, relays and valves, and the timed-events method module. It also registers the main
 * device's commands and its preflight and broadcast handlers. Connect and Disconnect walk that
 * module list to connect each module, switch its constraint controllers and start or stop
 * parameter polling. Status and parameter updates from the driver go under m_Lock to the
 * StateMachine and to every module, and set the Ready property and the PrepRun key. Run handling
 * goes from OnPreflightBegin through OnComparePrograms, OnPreflightEnd and
 * OnTransferPreflightToRun to OnBroadcast, which counts ZeroCross broadcasts before starting the
 * GC run and, in shared two-timebase mode, records handled broadcasts so each pair is acted on
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using CmHelpers;
using CmHelpers.ConstraintController;
using GcUtils.Modules;
using GcUtils.Defines;
using Trace1300Utils;
using GcUtils.ConfigurationHelper;
using Trace1300.Driver.Utils;
using Trace1300.Driver.Modules;
using Trace1300.Driver.Properties;
using Trace1300.Driver.MethodParameters;

namespace Trace1300.Driver
{
    /// <summary>
    /// Represents the main module of Trace1300.
    /// This class creates other modules and creates commands.
    /// Front Ends only use this class.
    /// </summary>
    internal class GcMain : IDisposable
    {

        #region Fields

        /// <summary>
        /// Object used for locking critical code regions.
        /// </summary>
        private readonly Object m_Lock = new Object();

        /// <summary>
        /// The Trace1300 configuration.
        /// </summary>
        private readonly Trace1300Config m_Configuration;

        /// <summary>
        /// The Info About the Driver
        /// </summary>
        private readonly IDriverInfo m_DriverInfo;

        /// <summary>
        /// The Trace1300 driver.
        /// </summary>
        private readonly Driver m_Driver;
        /// <summary>
        /// Every module in creation order. Connect, Disconnect, status and property updates,
        /// preflight checks and Dispose all walk this list in this order. The timed-events method
        /// module is appended last, after all modules that receive it in their constructors.
        /// </summary>
        private readonly List<ITrace1300Module> m_Modules;
        /// <summary>
        /// The main oven module; its DDK device is the main device that all other modules are
        /// initialised under and that owns the ready property, the commands and the event handlers.
        /// </summary>
        private MainOven m_MainOven;
        /// <summary>
        /// The timed-events method module, passed to detectors, auxiliary carriers and timed event
        /// modules when they are built, so it must exist before any of them is created.
        /// </summary>
        private TimedEventsMethodModule m_TimedEventsMethod;
        /// <summary>
        /// Channels currently registered for data acquisition, each mapped to true if it was
        /// registered under manual control. Accessed only under m_Lock.
        /// </summary>
        private readonly Dictionary<IChannel, bool> m_ActiveChannels;

        /// <summary>
        /// Contains the number of failed status updates. When this number exceeds a defined maximum an abort is triggered.
        /// </summary>
        private int m_FailedStatusUpdates;

        /// <summary>
        /// The time of the last failed status update.
        /// </summary>
        private DateTime m_LastFailedUpdateTimeStamp;

        /// <summary>
        /// The number of failed status updates that will trigger an abort.
        /// </summary>
        private const int MaxFailedStatusUpdates = 20;

        #region Commands

        /// <summary>
        /// Reboot command of the main device; its preflight and run handlers check the GC state and
        /// set m_RebootOngoing.
        /// </summary>
        private ICommand m_GcReboot;
        /// <summary>
        /// Command that cools down only the modules the user selected, as collected by
        /// GetMaintenanceCoolDownList.
        /// </summary>
        private ICommand m_CoolAllModulesDownCommand;

        #endregion

        /// <summary>
        /// Contains the current ready state.
        /// </summary>
        private IIntProperty m_Ready;

        /// <summary>
        /// Contains the current state machine for modeling the state of the Trace1300.
        /// </summary>
        private readonly StateMachine m_StateMachine;

        /// <summary>
        /// Id of front instrument.
        /// </summary>
        private InstrumentID? m_FrontInstrumentId;

        /// <summary>
        /// Id of back instrument.
        /// </summary>
        private InstrumentID? m_BackInstrumentId;

        /// <summary>
        /// True if the last audit message reported by the driver was an abort.
        /// </summary>
        private bool m_AbortIssuedByDriver;

        /// <summary>
        /// Set to true after a reboot has been initiated.
        /// </summary>
        private bool m_RebootOngoing;

        /// <summary>
        /// Set to true if a sample is running in CM.
        /// </summary>
        private bool m_CmSampleHasStarted;

        /// <summary>
        /// Tells if Gc has been started manually. Used to avoid multiple audits in this case.
        /// </summary>
        private bool m_GcStartedManuallyLogged;

        /// <summary>
        /// Contains the information which non zero BroadCast was handled within a timebase (GC Timebase).
        /// </summary>
        private readonly Dictionary<Broadcast, bool> m_BroadCastWasHandledDictionary;

        /// <summary>
        /// Zero BC for PrepRun: 1 if GC is running alone in one timebase; 2 if GC is running in both timebases.
        /// </summary>
        private int? m_ZeroCrossedBroadcastsUntilStartGC;

        #endregion

        #region Properties

        /// <summary>
        /// True if the GC should send parameters only.
        /// This means that the elapsed time reset
        /// should not send a KF 1 to the GC.
        /// </summary>
        internal Boolean SendParametersOnly { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="config">See property help for details.</param>
        /// <param name="driver">Trace1300 driver.</param>
        internal GcMain(Trace1300Config config, Driver driver)
        {

            // The driver is stored twice, as IDriverInfo for module initialisation and as Driver
            // for device operations.
            m_Configuration = config;
            m_DriverInfo = driver;
            m_Driver = driver;
            // The collections must exist before the Create methods below, which add to them.
            m_Modules = new List<ITrace1300Module>();
            m_ActiveChannels = new Dictionary<IChannel, bool>();
            m_BroadCastWasHandledDictionary = new Dictionary<Broadcast, bool>();

            // The main oven must be created first: it sets the driver's DDKMainDevice and
            // MainDevice, which the cool down commands and every later module Init call use as
            // their owner device.
            CreateMainOvenModule();
            CreateCoolDownCommands();
            CreateInletModules();
            CreateColumnModules();
            // Created before detectors, auxiliary carriers and timed event modules because their
            // constructors take TimedEventsMethod; it is only added to m_Modules below, after all
            // others.
            CreateTimedEventsMethodModule();
            CreateDetectorModules();
            CreateAuxiliaryTemperatureModules();
            CreateAuxiliaryCarrierModules();
            CreateAuxiliaryColumnModules();
            CreateTimeEventsModules();

            m_Modules.Add(m_TimedEventsMethod);

            // Each timebase vector is reduced to its lowest set instrument bit. Shared mode
            // compares these two ids against RunningInstrument and the run context instrument.
            m_BackInstrumentId = GetInstrumentId(config.BackTimebaseVector);
            m_FrontInstrumentId = GetInstrumentId(config.FrontTimebaseVector);

            // Handlers are attached before the state machine exists. They only touch
            // m_StateMachine once the DDK raises preflight or broadcast events, which happens
            // after construction finishes.
            AttachToEvents();
            m_StateMachine = new StateMachine(this);
        }

        /// <summary>
        /// Connects the main module and all its child modules.
        /// </summary>
        internal void Connect()
        {
            // Clears reboot flag, failure count, state machine, active channels and handled
            // broadcasts and sets Ready to 1 before any module is connected.
            ResetInternalState();

            foreach (ITrace1300Module module in m_Modules)
            {
                // Constraint controllers are activated only for modules whose Connect returned
                // true; a module that fails to connect keeps its controllers inactive.
                if (module != null && module.Connect() == true)
                {
                    try
                    {
                        // Collects the controllers of the module and, depth first, of all its
                        // child modules, so nested modules are activated in the same pass.
                        IEnumerable<IConstraintController> listOfConstraintContollers = GetConstraintControllersRecursively(module);

                        if (listOfConstraintContollers != null)
                        {
                            foreach (IConstraintController constraintController in listOfConstraintContollers)
                            {
                                constraintController.Activate();
                            }
                        }
                    }
                    catch (NotImplementedException)
                    {
                        // Every module may implement this functionallity or not
                    }
                    catch (Exception ex)
                    {
                        // Any other exception from one module becomes a warning audit, and the
                        // loop goes on with the next module so one failing controller does not
                        // stop the connect.
                        ReportAuditMessage(AuditLevel.Warning, ex.Message);
                    }
                }
            }
            // Acquisition is stopped before polling is started and data pointers are reset
            // afterwards, so leftover acquisition from an earlier session does not mix with the
            // new status and parameter reads.
            if (this.Driver != null)
            {
                this.Driver.StopAcquisition();
            }
            // Reads all static, dynamic and writeable parameters once synchronously and then
            // queues the repeating dynamic-parameter and status requests.
            StartAcquiringUpdates();
            if (this.Driver != null)
            {
                this.Driver.ResetDataPointers();
            }
            // Run last, after all modules are connected and have received their first parameter
            // values.
            m_TimedEventsMethod.RefreshUnsupportedEvents();
        }

        /// <summary>
        /// Disconnects from the Trace1300.
        /// </summary>
        internal void Disconnect()
        {
            // Every non-null module is disconnected, even if deactivating its constraint
            // controllers threw.
            foreach (ITrace1300Module module in m_Modules)
            {
                if (module != null)
                {
                    try
                    {
                        // Same depth-first collection as in Connect; controllers are deactivated
                        // before the module disconnects.
                        IEnumerable<IConstraintController> listOfConstraintContollers = GetConstraintControllersRecursively(module);

                        if (listOfConstraintContollers != null)
                        {
                            foreach (IConstraintController constraintController in listOfConstraintContollers)
                            {
                                constraintController.Deactivate();
                            }
                        }
                    }
                    catch (NotImplementedException)
                    {
                       // Every module may implement this functionallity or not
                    }
                    catch (Exception ex)
                    {
                        ReportAuditMessage(AuditLevel.Warning, ex.Message);
                    }
                    // Called outside the try block, so it runs after both the success path and a
                    // caught exception.
                    module.Disconnect();
                }
            }
            // Reset after all modules are disconnected, so a later Connect starts with no active
            // channels, no handled broadcasts and a zero failure count.
            ResetInternalState();
        }

        /// <summary>
        /// Gets the device of the main module.
        /// </summary>
        internal IDevice MainDevice
        {
            get
            {
                // Null when the main oven was not created or has no DDK device; callers test
                // MainDevice for null before registering commands or writing audits.
                if (m_MainOven == null || m_MainOven.DDKDevice == null)
                    return null;
                else
                    return m_MainOven.DDKDevice;
            }
        }

        /// <summary>
        /// Gets the Trace1300 driver.
        /// </summary>
        internal Driver Driver
        {
            get { return m_Driver; }
        }

        /// <summary>
        /// Gets the Trace1300 configuration.
        /// </summary>
        internal Trace1300Config GcConfig
        {
            get { return m_Configuration; }
        }

        /// <summary>
        /// Gets a list of modules.
        /// </summary>
        internal IList<ITrace1300Module> Modules
        {
            get
            {
                return m_Modules;
            }
        }

        /// <summary>
        /// Gets the current GC state machine.
        /// </summary>
        internal StateMachine GCStateMachine
        {
            get
            {
                return m_StateMachine;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Registers or unregisters a channel for data acquisition.
        /// </summary>
        /// <param name="channel">Channel to change.</param>
        /// <param name="register">True if the channel should be registered otherwise false.</param>
        /// <param name="manualAcquisition">True if the channel is under manual control otherwise false.</param>
         
        internal void RegisterChannelForDataAcquisition(IChannel channel, bool register, bool manualAcquisition)
        {
            // A null channel is ignored, for registration and unregistration alike.
            if (channel == null)
            {
                return;
            }

            // m_ActiveChannels is shared with the status and broadcast paths, so each change is
            // made under m_Lock.
            lock (m_Lock)
            {
                // Registering a channel that is already present does nothing; its first manual
                // flag is kept.
                if (register && !m_ActiveChannels.ContainsKey(channel))
                {
                    // Detector channels are set up and acquisition started only when the first
                    // manual channel arrives while no channel is active. A later manual channel,
                    // or a manual one added after a non-manual one, does not repeat this.
                    if (manualAcquisition && m_ActiveChannels.Count == 0)
                    {
                        PrepareAllChannelsForManualDataAcquisition();
                    }
                    m_ActiveChannels.Add(channel, manualAcquisition);
                }

                // Unregistering a channel that was never registered does nothing.
                if (!register && m_ActiveChannels.ContainsKey(channel))
                {
                    Boolean manControl = m_ActiveChannels[channel];
                    m_ActiveChannels.Remove(channel);
                    // Acquisition is stopped only when the removed channel was manual and it was
                    // the last active channel. Removing a non-manual channel never stops
                    // acquisition. Example: channels A (manual) and B (manual); removing A keeps
                    // acquisition, removing B then stops it.
                    if (manControl)
                    {
                        if (m_ActiveChannels.Count == 0)
                        {
                            this.Driver.StopAcquisition();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns the state of GC data acquisition, i.e. whether GC data acquisition
        /// has already been started (via Run or RestartAcquisition). 
        /// </summary>
        internal bool IsGcAlreadyAcquiring
        {
            get
            {
                // True as soon as one detector module reports IsAcquiring; with no detector
                // modules the result is false.
                foreach (BaseDetectorModule detector in GetDetectorModules)
                {
                    if (detector != null && detector.IsAcquiring)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the GC is running in demo mode.
        /// </summary>
        internal bool IsRunningInDemoMode
        {
            get
            {
                // Without a driver the GC is treated as not in demo mode.
                if (m_Driver == null)
                {
                    return false;
                }

                return m_Driver.IsDemoModeActive;
            }
        }

        #region Shared Mode

        /// <summary>
        /// Returns true if the instance is shared and the GC actually running in both timebases.
        /// </summary>
        internal bool IsRunningShared
        {
            get
            {
                // True only when both timebase ids exist, differ, and both bits are set in
                // RunningInstrument. Example: front id 1 and back id 2 with RunningInstrument
                // holding both gives true; after the back timebase's bit is cleared on its
                // MethodEnd it gives false.
                return m_FrontInstrumentId != null &&
                       ((RunningInstrument & m_FrontInstrumentId.Value) != 0) &&
                       m_BackInstrumentId != null &&
                       ((RunningInstrument & m_BackInstrumentId.Value) != 0) &&
                       (m_FrontInstrumentId.Value != m_BackInstrumentId.Value);
            }
        }

        /// <summary>
        /// Returns the instrumentID of the instrument that currently controls the GC; only relevant for shared mode
        /// </summary>
        internal InstrumentID RunningInstrument { get; private set; }
        #endregion

        #region Module creation

        /// <summary>
        /// Creates the main oven module together with the ready property and the main commands.
        /// </summary>
        private void CreateMainOvenModule()
        {
            // The oven receives this object so it can call back into the main module.
            m_MainOven = new MainOven(m_Configuration.OvenConfig, this);
            m_MainOven.Driver = m_Driver;
            m_Modules.Add(m_MainOven);
            // Initialised with the DDK main device from the driver info; the oven's own DDK device
            // is then handed back to the driver so later modules and commands use it.
            m_MainOven.Init(m_DriverInfo, m_DriverInfo.DDKMainDevice);
            m_Driver.DDKMainDevice = m_MainOven.DDKDevice;

            // Ready, reboot and run-log items are created on MainDevice, so they need the oven's
            // device set just above.
            CreateReadyProperty();
            CreateRebootCommand();
            CreateRunLogCommand();
        }

        /// <summary>
        /// Creates the modules of all used inlets.
        /// </summary>
        private void CreateInletModules()
        {
            // Without a configuration or inlet list no inlet module is created.
            if (m_Configuration == null || m_Configuration.InstalledInletConfigs == null)
            {
                return;
            }

            // Only non-null configurations marked as used are turned into modules.
            foreach (InletConfig inletConfig in m_Configuration.InstalledInletConfigs.FindAll(config => config != null && config.IsUsed))
            {
                TraceBaseInletModule inlet = null;

                switch (inletConfig.Type)
                {
                    case InletType.SSL:
                        inlet = new SSL(inletConfig, this);
                        break;
                    // A PTV inlet is created only on a GC that is not entry level; on an
                    // entry-level GC the configuration is skipped.
                    case InletType.PTV:
                        if (!m_Configuration.IsEntryLevelGc)
                        {
                            inlet = new PTV(inletConfig, this);
                        }
                        break;
                }

                // Inlet types without a case here leave inlet null and are silently skipped.
                if (inlet != null)
                {
                    inlet.Driver = m_Driver;
                    // Initialised under MainDevice, which CreateMainOvenModule has set.
                    inlet.Init(m_DriverInfo, MainDevice);
                    m_Modules.Add(inlet);
                }
            }
        }

        /// <summary>
        /// Creates the modules of all used columns.
        /// </summary>
        private void CreateColumnModules()
        {
            if (m_Configuration == null || m_Configuration.InstalledColumnConfigs == null)
            {
                return;
            }

            foreach (ColumnConfig columnConfig in m_Configuration.InstalledColumnConfigs.FindAll(config => config != null && config.IsUsed))
            {
                // the column is named after the inlet at the same location
                InletConfig inletConfig = m_Configuration.InstalledInletConfigs.Find(inlet => inlet.Location == columnConfig.Location);
                // Only Location.Front gives a front column; every other location is treated as a
                // back column.
                ColumnType columnType = columnConfig.Location == Location.Front ? ColumnType.Front : ColumnType.Back;
                string inletName = inletConfig != null ? inletConfig.ModuleName : string.Empty;

                Column column = new Column(columnConfig, this, columnType, inletName);
                column.Driver = m_Driver;
                column.Init(m_DriverInfo, MainDevice);
                m_Modules.Add(column);
            }
        }

        /// <summary>
        /// Creates the modules of all used detectors.
        /// </summary>
        private void CreateDetectorModules()
        {
            if (m_Configuration == null || m_Configuration.InstalledDetectorConfigs == null)
            {
                return;
            }

            // Only non-null, used detector configurations become modules. Each detector gets the
            // timed-events method module, which must already exist.
            foreach (DetectorConfig detectorConfig in m_Configuration.InstalledDetectorConfigs.FindAll(config => config != null && config.IsUsed))
            {
                TraceBaseDetectorModule detector = null;

                switch (detectorConfig.Type)
                {
                    case DetectorType.FID:
                        detector = new FID(detectorConfig, this, TimedEventsMethod);
                        break;
                    case DetectorType.ECD:
                        detector = new ECD(detectorConfig, this, TimedEventsMethod);
                        break;
                    case DetectorType.NPD:
                        detector = new NPD(detectorConfig, this, TimedEventsMethod);
                        break;
                    case DetectorType.FPD:
                        detector = new FPD(detectorConfig, this, TimedEventsMethod);
                        break;
                    case DetectorType.TCD:
                        detector = new TCD(detectorConfig, this, TimedEventsMethod);
                        break;
                    case DetectorType.PDD:
                        // PDD and GDI detectors are created only on a GC that is not entry level.
                        if (!m_Configuration.IsEntryLevelGc)
                        {
                            detector = new PDD(detectorConfig, this, TimedEventsMethod);
                        }
                        break;
                    case DetectorType.GDI:
                        if (!m_Configuration.IsEntryLevelGc)
                        {
                            detector = new GDI(detectorConfig, this, TimedEventsMethod);
                        }
                        break;
                    case DetectorType.Generic:
                        detector = new GenericDetector(detectorConfig, this, TimedEventsMethod);
                        break;
                }

                // An unknown type or a type excluded for entry level leaves detector null, and no
                // module is added.
                if (detector != null)
                {
                    detector.Driver = m_Driver;
                    detector.Init(m_DriverInfo, MainDevice);
                    m_Modules.Add(detector);
                }
            }
        }

        /// <summary>
        /// Creates the auxiliary heater modules of the GC and of the valve oven.
        /// </summary>
        private void CreateAuxiliaryTemperatureModules()
        {
            if (m_Configuration != null && m_Configuration.InstalledAuxTempConfigs != null)
            {
                // GC auxiliary heaters that are used and have a heater type other than None; the
                // false argument separates these from the valve oven heaters created below.
                foreach (Trace1300AuxTemperatureConfig auxConfig in m_Configuration.InstalledAuxTempConfigs.FindAll(aux => aux.IsUsed && aux.AuxHeaterType != AuxHeater.None))
                {
                    AuxiliaryHeaterModule heater = new AuxiliaryHeaterModule(auxConfig, m_Configuration, false);
                    heater.Driver = m_Driver;
                    heater.Init(m_DriverInfo, m_MainOven.DDKDevice);
                    m_Modules.Add(heater);
                }
            }

            // Valve oven heaters are added only on GCs that are not entry level; they are created
            // with true as the third argument.
            if (!m_Configuration.IsEntryLevelGc && m_Configuration != null && m_Configuration.ValveOvenConfig != null && m_Configuration.ValveOvenConfig.InstalledAuxTempConfigs != null)
            {
                foreach (Trace1300AuxTemperatureConfig auxConfig in m_Configuration.ValveOvenConfig.InstalledAuxTempConfigs.FindAll(aux => aux.IsUsed && aux.AuxHeaterType != AuxHeater.None))
                {
                    AuxiliaryHeaterModule heater = new AuxiliaryHeaterModule(auxConfig, m_Configuration, true);
                    heater.Driver = m_Driver;
                    heater.Init(m_DriverInfo, m_MainOven.DDKDevice);
                    m_Modules.Add(heater);
                }
            }
        }

        /// <summary>
        /// Creates a carrier module for every used pressure channel of the auxiliary modules.
        /// </summary>
        private void CreateAuxiliaryCarrierModules()
        {
            if (m_Configuration == null || m_Configuration.InstalledAuxModuleConfigs == null)
            {
                return;
            }

            // Each used auxiliary module may give up to three carrier modules, one per used
            // pressure channel.
            foreach (AuxModuleConfig auxConfig in m_Configuration.InstalledAuxModuleConfigs.FindAll(aux => aux.IsUsed))
            {
                // entry level GCs support only the first auxiliary module
                if (m_Configuration.IsEntryLevelGc && auxConfig.Index != 0)
                {
                    continue;
                }

                if (auxConfig == null)
                {
                    continue;
                }

                // The three pressure channels are handled alike; unused or missing ones are
                // skipped.
                var pressureConfigs = new[] { auxConfig.AuxPressure1, auxConfig.AuxPressure2, auxConfig.AuxPressure3 };

                foreach (var pressureConfig in pressureConfigs)
                {
                    if (pressureConfig != null && pressureConfig.IsUsed)
                    {
                        // The carrier receives both the whole auxiliary module configuration and
                        // the one pressure channel it controls.
                        AuxiliaryCarrierModule carrier = new AuxiliaryCarrierModule(auxConfig, m_Configuration, pressureConfig, TimedEventsMethod, this);
                        carrier.Driver = m_Driver;
                        carrier.Init(m_DriverInfo, m_MainOven.DDKDevice);
                        m_Modules.Add(carrier);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a column module for every used auxiliary column with a used pressure channel.
        /// </summary>
        private void CreateAuxiliaryColumnModules()
        {
            // Entry-level GCs get no auxiliary column modules at all.
            if (m_Configuration.IsEntryLevelGc)
            {
                return;
            }

            if (m_Configuration == null || m_Configuration.InstalledAuxModuleConfigs == null)
            {
                return;
            }

            foreach (AuxModuleConfig auxConfig in m_Configuration.InstalledAuxModuleConfigs.FindAll(aux => aux.IsUsed))
            {
                if (auxConfig == null)
                {
                    continue;
                }

                // Column i is paired with pressure channel i. Example: AuxColumn2 is only used
                // when AuxPressure2 is also present and used.
                var columnConfigs = new[] { auxConfig.AuxColumn1, auxConfig.AuxColumn2, auxConfig.AuxColumn3 };
                var pressureConfigs = new[] { auxConfig.AuxPressure1, auxConfig.AuxPressure2, auxConfig.AuxPressure3 };

                for (int index = 0; index < columnConfigs.Length; index++)
                {
                    var columnConfig = columnConfigs[index];
                    var pressureConfig = pressureConfigs[index];

                    if (columnConfig != null && columnConfig.IsUsed && pressureConfig != null && pressureConfig.IsUsed)
                    {
                        // The auxiliary column is given the module name of its paired pressure
                        // channel.
                        AuxiliaryColumnModule auxColumn = new AuxiliaryColumnModule(auxConfig, columnConfig, this, pressureConfig.ModuleName);
                        auxColumn.Driver = m_Driver;
                        auxColumn.Init(m_DriverInfo, m_MainOven.DDKDevice);
                        m_Modules.Add(auxColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the timed event modules for relays and valves.
        /// </summary>
        private void CreateTimeEventsModules()
        {
            // Relays of the GC itself are created on every GC type, including entry level.
            if (m_Configuration.InstalledRelayConfigs != null)
            {
                foreach (RelayConfig relayConfig in m_Configuration.InstalledRelayConfigs.FindAll(relay => relay.IsUsed))
                {
                    TimedEventModule relay = new TimedEventModule(relayConfig, m_Driver, m_Configuration, EventModuleType.Event, TimedEventsMethod);
                    relay.Driver = m_Driver;
                    relay.Init(m_DriverInfo, m_MainOven.DDKDevice);
                    m_Modules.Add(relay);
                }
            }

            // Valve and valve oven relay modules are created only on GCs that are not entry level.
            if (m_Configuration.IsEntryLevelGc)
            {
                return;
            }

            // When the driver supports the valve configuration and the valve oven lists valves,
            // one module is created per used valve; otherwise the valve oven relays are used
            // instead.
            if (this.Driver.IsValveConfigSupported(m_Configuration) &&
                m_Configuration.ValveOvenConfig != null &&
                m_Configuration.ValveOvenConfig.IsUsed &&
                m_Configuration.ValveOvenConfig.InstalledValveConfigs != null &&
                m_Configuration.ValveOvenConfig.InstalledValveConfigs.Count > 0)
            {
                foreach (Trace1300ValveConfig valveConfig in m_Configuration.ValveOvenConfig.InstalledValveConfigs.FindAll(valve => valve.IsUsed))
                {
                    if (valveConfig == null)
                    {
                        continue;
                    }

                    EventModuleType moduleType;
                    // Only switching and sampling valves map to a module type; any other valve
                    // type skips its configuration.
                    switch (valveConfig.ValveType)
                    {
                        case ValveType.SwitchingValve:
                            moduleType = EventModuleType.SwitchingValve;
                            break;
                        case ValveType.SamplingValve:
                            moduleType = EventModuleType.SamplingValve;
                            break;
                        default:
                            continue;
                    }

                    TimedEventModule valve = new TimedEventModule(valveConfig, m_Driver, m_Configuration, moduleType, TimedEventsMethod);
                    valve.Driver = m_Driver;
                    valve.Init(m_DriverInfo, m_MainOven.DDKDevice);
                    m_Modules.Add(valve);
                }
            }
            else if (m_Configuration.ValveOvenConfig != null &&
                     m_Configuration.ValveOvenConfig.IsUsed &&
                     m_Configuration.ValveOvenConfig.InstalledRelayConfigs != null)
            {
                // Each used valve oven relay gives two modules that share the same relay
                // configuration, one of the switching-valve type and one of the sampling-valve
                // type.
                foreach (RelayConfig relayConfig in m_Configuration.ValveOvenConfig.InstalledRelayConfigs.FindAll(relay => relay.IsUsed))
                {
                    TimedEventModule switchingValve = new TimedEventModule(relayConfig, m_Driver, m_Configuration, EventModuleType.SwitchingValve, TimedEventsMethod);
                    switchingValve.Driver = m_Driver;
                    switchingValve.Init(m_DriverInfo, m_MainOven.DDKDevice);
                    m_Modules.Add(switchingValve);

                    TimedEventModule samplingValve = new TimedEventModule(relayConfig, m_Driver, m_Configuration, EventModuleType.SamplingValve, TimedEventsMethod);
                    samplingValve.Driver = m_Driver;
                    samplingValve.Init(m_DriverInfo, m_MainOven.DDKDevice);
                    m_Modules.Add(samplingValve);
                }
            }
        }

        /// <summary>
        /// Creates the module holding the timed events of the method.
        /// </summary>
        private void CreateTimedEventsMethodModule()
        {
            // Initialised with the DDK main device from the driver info, like the main oven; this
            // module is added to m_Modules only at the end of the constructor.
            m_TimedEventsMethod = new TimedEventsMethodModule(this);
            m_TimedEventsMethod.Driver = m_Driver;
            m_TimedEventsMethod.Init(m_DriverInfo, m_DriverInfo.DDKMainDevice);
        }

        /// <summary>
        /// Creates the standard ready property of the main device.
        /// </summary>
        private void CreateReadyProperty()
        {
            if (MainDevice != null)
            {
                // Ready is an integer from -1 to 1 with names for each value.
                ITypeInt readyType = m_DriverInfo.DDK.CreateInt(-1, 1);
                readyType.AddNamedValue("Unknown", -1);
                readyType.AddNamedValue("NotReady", 0);
                readyType.AddNamedValue("Ready", 1);

                m_Ready = MainDevice.CreateStandardProperty(StandardPropertyID.Ready, readyType);
                // Starts as 0, not ready, until status updates or a connect set it.
                m_Ready.Update(0);
            }
        }

        /// <summary>
        /// Creates the GC reboot command.
        /// </summary>
        private void CreateRebootCommand()
        {
            if (MainDevice != null)
            {
                // The reboot command is audited at daily level; its preflight handler checks demo
                // mode, run type and GC state.
                m_GcReboot = MainDevice.CreateCommand("GcReboot", PropertyHelpText.HID_GcReboot);
                if (m_GcReboot != null)
                {
                    m_GcReboot.AuditLevel = AuditLevel.Daily;
                    m_GcReboot.OnPreflightCommand += OnPreflightCommandReboot;
                    m_GcReboot.OnCommand += OnCommandReboot;
                }
            }
        }

        /// <summary>
        /// Creates the maintenance cool down and restore temperature commands.
        /// </summary>
        private void CreateCoolDownCommands()
        {
            // Uses the driver's DDKMainDevice, which CreateMainOvenModule has already set to the
            // oven device; without it no cooling command is created.
            if (m_Driver.DDKMainDevice == null)
            {
                return;
            }

            ICommand coolAllDownCommand = m_Driver.DDKMainDevice.CreateCommand("CoolAllDown", PropertyHelpText.HID_CoolAllDown);
            // All four cooling commands share OnPreflightCooling/RestoreTemperature style checks
            // and are audited at service level.
            coolAllDownCommand.AuditLevel = AuditLevel.Service;
            coolAllDownCommand.OnPreflightCommand += OnPreflightCoolingCommands;
            coolAllDownCommand.OnCommand += OnCoolAllDownCommand;

            ICommand coolMsDownCommand = m_Driver.DDKMainDevice.CreateCommand("CoolMsDown", PropertyHelpText.HID_CoolMsDown);
            coolMsDownCommand.AuditLevel = AuditLevel.Service;
            coolMsDownCommand.OnPreflightCommand += OnPreflightCoolingCommands;
            coolMsDownCommand.OnCommand += OnCoolMsDownCommand;

            // Kept in a field, unlike the other cooling commands.
            m_CoolAllModulesDownCommand = m_Driver.DDKMainDevice.CreateCommand("CoolSelectedModulesDown", PropertyHelpText.HID_CoolSelectedModulesDown);
            m_CoolAllModulesDownCommand.AuditLevel = AuditLevel.Service;
            m_CoolAllModulesDownCommand.OnPreflightCommand += OnPreflightCoolingCommands;
            m_CoolAllModulesDownCommand.OnCommand += OnCoolSelectedModulesDownCommand;

            // Restore temperature has its own preflight check, which requires a maintenance state
            // instead of a normal one.
            ICommand restoreTemperatureCommand = m_Driver.DDKMainDevice.CreateCommand("RestoreTemperature", PropertyHelpText.HID_StopCoolDown);
            restoreTemperatureCommand.AuditLevel = AuditLevel.Service;
            restoreTemperatureCommand.OnPreflightCommand += OnPreflightRestoreTemperatureCommand;
            restoreTemperatureCommand.OnCommand += OnRestoreTemperatureCommand;
        }

        /// <summary>
        /// Creates the command to get the run log.
        /// </summary>
        private void CreateRunLogCommand()
        {
            if (MainDevice != null)
            {
                // The run-log command is not given an audit level here.
                ICommand runLogCommand = MainDevice.CreateCommand("GetRunLog", PropertyHelpText.HID_GetRunLog);
                if (runLogCommand != null)
                {
                    runLogCommand.OnPreflightCommand += OnPreflightCommandGetRunLog;
                    runLogCommand.OnCommand += OnCommandGetRunLog;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the GC is configured for two different timebases.
        /// </summary>
        internal bool IsGcShared
        {
            get
            {
                // True when the front and back timebase vectors differ; this is about
                // configuration only, while IsRunningShared depends on what is actually running.
                return m_Configuration != null && m_Configuration.FrontTimebaseVector != m_Configuration.BackTimebaseVector;
            }
        }

        /// <summary>
        /// Gets the module holding the timed events of the method.
        /// </summary>
        private TimedEventsMethodModule TimedEventsMethod
        {
            get { return m_TimedEventsMethod; }
        }

        /// <summary>
        /// Attaches the handlers to the events of the main device.
        /// </summary>
        private void AttachToEvents()
        {
            // Without a main device no preflight or broadcast handler is attached, and the driver
            // receives no run events.
            if (MainDevice != null)
            {
                MainDevice.OnPreflightBegin += OnPreflightBegin;
                MainDevice.OnPreflightEnd += OnPreflightEnd;
                MainDevice.OnBroadcast += OnBroadcast;
                MainDevice.OnPreflightBroadcast += OnPreflightBroadcast;
                MainDevice.OnTransferPreflightToRun += OnTransferPreflightToRun;
            }
        }

        #endregion

        #region Status handling

        /// <summary>
        /// Called when a new GC status was read.
        /// </summary>
        /// <param name="gcStatus">The new status.</param>
        /// <param name="isValid">True if the status could be read.</param>
        internal void OnUpdateStatus(GcStatus gcStatus, bool isValid)
        {
            // Decided under the lock but acted on after it, so the PrepRun key is sent outside
            // m_Lock.
            bool needToSendPrepRun;

            lock (m_Lock)
            {
                // An invalid update is counted and ignored; the state machine and modules only see
                // valid statuses.
                if (!HandleFailedStatusUpdate(isValid))
                {
                    return;
                }

                // The state machine is updated before the modules so that NeedToSendPrepRun and
                // any module reading state see the new status.
                m_StateMachine.Update(gcStatus.GcState, gcStatus.IsAnyDetectorRunning);
                needToSendPrepRun = m_StateMachine.NeedToSendPrepRun();

                foreach (ITrace1300Module module in m_Modules)
                {
                    try
                    {
                        // Modules that do not handle status updates throw NotImplementedException,
                        // which is ignored; other exceptions are not caught here.
                        module.OnNewGcStatus(gcStatus);
                    }
                    catch (NotImplementedException)
                    {
                        // Every module may implement this functionallity or not
                    }
                }

                NotifyGcStartedManually(gcStatus.GcState);
            }

            // Ready is 1 when the GC reports Ready, or when only parameters are being sent and the
            // state machine is in StandBy; otherwise 0.
            int ready = (gcStatus.GcState == GCState.Ready ||
                         (SendParametersOnly && m_StateMachine.CurrentState == GCState.StandBy)) ? 1 : 0;

            // Ready is written and logged only when its value changes, so repeated equal statuses
            // produce no log entries.
            if (m_Ready.Value != ready)
            {
                m_Ready.Update(ready);
                m_Ready.LogValue();
            }

            // Sent after Ready was updated and outside the lock.
            if (needToSendPrepRun)
            {
                SendPrepRun();
            }
        }

        /// <summary>
        /// Called when new parameter values were read from the GC.
        /// </summary>
        internal void OnUpdateProperties(IList<IParam> updates, bool isValid, UpdateSource source)
        {
            // Invalid property reads are dropped without touching modules.
            if (!isValid)
            {
                return;
            }

            lock (m_Lock)
            {
                // Every module sees the whole update list and picks out its own parameters.
                foreach (ITrace1300Module module in m_Modules)
                {
                    module.UpdateProperties(updates, source);
                }
            }
        }

        /// <summary>
        /// Writes an audit message once when the GC was started via its keypad.
        /// </summary>
        private void NotifyGcStartedManually(GCState state)
        {
            // While a CM sample is running, the GC being in Run is expected and nothing is logged.
            if (m_CmSampleHasStarted)
            {
                return;
            }

            // Logged once per entry into Run; the flag is cleared again when the GC leaves Run, so
            // the next manual start is logged again.
            if (state == GCState.Run && !m_GcStartedManuallyLogged)
            {
                ReportAuditMessage(AuditLevel.Normal, ErrorMessages.InfoGcStartedViaKeypad);
                m_GcStartedManuallyLogged = true;
            }
            else if (state != GCState.Run)
            {
                m_GcStartedManuallyLogged = false;
            }
        }

        /// <summary>
        /// Counts failed status updates and disconnects when too many have failed.
        /// </summary>
        /// <returns>True if the status update is valid.</returns>
        private bool HandleFailedStatusUpdate(bool isValid)
        {
            if (!isValid)
            {
                // The timestamp of the last failure is used by valid updates to decide whether to
                // clear the count.
                m_LastFailedUpdateTimeStamp = DateTime.Now;
                // Each failure adds 2 while a valid update removes 1, so failures in a row or more
                // than every other update push the count up. Example: 10 failures in a row reach
                // 20 and trigger the abort.
                m_FailedStatusUpdates += 2;

                // The first failure after a clean count is written to the driver dump once.
                if (m_FailedStatusUpdates == 2 && this.Driver != null)
                {
                    this.Driver.DumpWithTime(ErrorMessages.FaildToGetStatusFromGc);
                }

                // The abort fires only on the update that lifts the count to or past 20 from
                // below; further failures after that do not abort or disconnect again.
                if (m_FailedStatusUpdates >= MaxFailedStatusUpdates && m_FailedStatusUpdates - 2 < MaxFailedStatusUpdates)
                {
                    ReportAuditMessage(AuditLevel.Abort, ErrorMessages.AbortDueToFailedUpdates);
                    this.Driver.ErrorDisconnect();
                }
            }
            else if (DateTime.Now.Subtract(m_LastFailedUpdateTimeStamp).TotalMinutes > 2)
            {
                m_FailedStatusUpdates = 0;
            }
            else if (m_FailedStatusUpdates > 0)
            {
                m_FailedStatusUpdates--;
            }

            return isValid;
        }

        /// <summary>
        /// Writes an audit message to the main device.
        /// </summary>
        internal void ReportAuditMessage(AuditLevel level, string message)
        {
            // Without a main device only errors and aborts reach the DDK; lower levels are
            // dropped.
            if (MainDevice != null)
            {
                MainDevice.AuditMessage(level, message);
            }
            else if (level == AuditLevel.Error || level == AuditLevel.Abort)
            {
                m_Driver.DDK.AuditMessage(level, message);
            }

            // Every message sent through this overload updates the flag, so a later non-abort
            // message clears it. OnBroadcast uses it to tell whether the abort came from this
            // driver.
            m_AbortIssuedByDriver = level == AuditLevel.Abort;
        }

        /// <summary>
        /// Writes an audit message to the given device.
        /// </summary>
        internal void ReportAuditMessage(AuditLevel level, string message, IDevice module)
        {
            if (module != null)
            {
                module.AuditMessage(level, message);
            }

            // Messages sent to a specific device always clear the flag.
            m_AbortIssuedByDriver = false;
        }

        /// <summary>
        /// Sends the prep run key to the GC and aborts the sample if this fails.
        /// </summary>
        private void SendPrepRun()
        {
            this.Driver.DumpWithTime("Send preprun to GC called");

            // A failed key press aborts the sample on the main device, or, without one, writes an
            // abort audit to the DDK.
            if (m_Driver != null && !m_Driver.SendKeyPress(KeyPress.PrepRun))
            {
                if (MainDevice != null)
                {
                    MainDevice.AbortSample(ErrorMessages.FailedToSendPrepRun);
                }
                else if (m_Driver.DDK != null)
                {
                    m_Driver.DDK.AuditMessage(AuditLevel.Abort, ErrorMessages.FailedToSendPrepRun);
                }
            }
            else
            {
                ReportAuditMessage(AuditLevel.Normal, Resources.AuditMessage_PrepRunSent);
            }
        }

        /// <summary>
        /// Resets the internal state after connect, disconnect or reboot.
        /// </summary>
        private void ResetInternalState()
        {
            // Used after connect, disconnect and successful reboot.
            m_RebootOngoing = false;
            m_FailedStatusUpdates = 0;
            m_StateMachine.Reset();

            if (m_ActiveChannels != null)
            {
                m_ActiveChannels.Clear();
            }

            // Ready is set to 1 here; status updates lower it again when the GC reports another
            // state.
            m_Ready.Update(1);
            // MinValue makes the next valid update see more than two minutes since a failure and
            // keep the count at 0.
            m_LastFailedUpdateTimeStamp = DateTime.MinValue;
            m_BroadCastWasHandledDictionary.Clear();
        }

        /// <summary>
        /// Checks whether the program holds a hold or stop broadcast after the zero cross.
        /// </summary>
        /// <returns>True if such a broadcast was found.</returns>
        private bool HasHoldBroadcast(IList<IProgramStep> pSteps)
        {
            if (pSteps == null)
            {
                return false;
            }

            // ErrorStop and HoldStop are only rejected after a ZeroCross has been seen; before it
            // they are allowed.
            bool zeroCrossFound = false;

            foreach (object step in pSteps)
            {
                IBroadcastStep broadcastStep = step as IBroadcastStep;
                if (broadcastStep == null)
                {
                    continue;
                }

                switch (broadcastStep.Broadcast)
                {
                    case Broadcast.ErrorStop:
                    case Broadcast.HoldStop:
                        if (zeroCrossFound)
                        {
                            // The error audit is written here, before returning true.
                            ReportAuditMessage(AuditLevel.Error, ErrorMessages.HoldStopNotAllowed);
                            return true;
                        }
                        break;
                    case Broadcast.ZeroCross:
                        zeroCrossFound = true;
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether a manual program only connects or disconnects the GC.
        /// </summary>
        private bool IsOnlyManualConnectDisconnect(IRunContext context)
        {
            if (!context.IsManual)
            {
                return false;
            }

            // The last relevant step decides the result: a Connected assignment or
            // Connect/Disconnect command sets it from whether its symbol belongs to this GC, latch
            // and sync steps leave it unchanged, and any other step sets it false. Example:
            // Connect on the GC then a sync step gives true; Connect then a property assignment
            // gives false.
            bool onlyConnectDisconnect = false;

            foreach (object step in context.ProgramSteps)
            {
                IPropertyAssignmentStep assignmentStep = step as IPropertyAssignmentStep;
                ICommandStep commandStep = step as ICommandStep;

                // The property name is compared exactly, culture invariant and case sensitive.
                if (assignmentStep != null &&
                    string.Compare(assignmentStep.Property.Name, "Connected", StringComparison.InvariantCulture) == 0)
                {
                    onlyConnectDisconnect = CheckIfSymbolBelongsToGc(assignmentStep.Property);
                }
                else if (commandStep != null &&
                         (string.Compare(commandStep.Command.Name, "Connect", StringComparison.InvariantCulture) == 0 ||
                          string.Compare(commandStep.Command.Name, "Disconnect", StringComparison.InvariantCulture) == 0))
                {
                    onlyConnectDisconnect = CheckIfSymbolBelongsToGc(commandStep.Command);
                }
                else if (!(step is ILatchStep) && !(step is ISyncStep))
                {
                    onlyConnectDisconnect = false;
                }
            }

            // An empty program gives false.
            return onlyConnectDisconnect;
        }

        /// <summary>
        /// Checks whether the program holds property assignments, ramps or commands.
        /// </summary>
        private bool HasProgramStepListGcSteps(IList<IProgramStep> pSteps)
        {
            if (pSteps == null)
            {
                return false;
            }

            foreach (object step in pSteps)
            {
                // Any property assignment, ramp or command step counts, whichever device it
                // belongs to.
                if (step is IPropertyAssignmentStep || step is IRampStep || step is ICommandStep)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Returns the inlet type for the given location.
        /// </summary>
        /// <param name="loc">Location of the inlet.</param>
        /// <returns>Inlet type of the module or Invalid if the inlet does not yet exist.</returns>
        internal InletType GetInletType(Location loc)
        {
            if (m_Modules != null)
            {
                // Only inlet modules are searched, and the first whose location equals loc exactly
                // is used.
                List<ITrace1300Module> modules = m_Modules.FindAll(elem =>
                                                   elem is BaseInletModule);

                if (modules != null)
                {
                    ITrace1300Module module = modules.Find(elem =>
                                                            elem.Location == loc);

                    if (module != null)
                    {
                        BaseInletModule inlet = module as BaseInletModule;

                        if (inlet != null)
                        {
                            if (inlet.InletConfig == null)
                            {
                                // An inlet module without configuration is reported as Invalid,
                                // the same as no inlet.
                                return InletType.Invalid;
                            }
                            return inlet.InletConfig.Type;
                        }
                    }
                }
            }

            return InletType.Invalid;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Converts a timebase vector to an instrument id.
        /// </summary>
        /// <param name="timebaseVector">Vector to convert.</param>
        /// <returns>The instrument id of the lowest timebase set, or null if none is set.</returns>
        private InstrumentID? GetInstrumentId(long timebaseVector)
        {
            // Returns the instrument for the lowest set bit among the first 16 bits. Example:
            // vector 6 has bits 2 and 4 set; bit 1 is clear, bit 2 matches, so InstrumentID2 is
            // returned. Higher bits and 0 give null.
            if ((timebaseVector & 1L) > 0)
            {
                return InstrumentID.InstrumentID1;
            }
            else if ((timebaseVector & 2L) > 0)
            {
                return InstrumentID.InstrumentID2;
            }
            else if ((timebaseVector & 4L) > 0)
            {
                return InstrumentID.InstrumentID3;
            }
            else if ((timebaseVector & 8L) > 0)
            {
                return InstrumentID.InstrumentID4;
            }
            else if ((timebaseVector & 16L) > 0)
            {
                return InstrumentID.InstrumentID5;
            }
            else if ((timebaseVector & 32L) > 0)
            {
                return InstrumentID.InstrumentID6;
            }
            else if ((timebaseVector & 64L) > 0)
            {
                return InstrumentID.InstrumentID7;
            }
            else if ((timebaseVector & 128L) > 0)
            {
                return InstrumentID.InstrumentID8;
            }
            else if ((timebaseVector & 256L) > 0)
            {
                return InstrumentID.InstrumentID9;
            }
            else if ((timebaseVector & 512L) > 0)
            {
                return InstrumentID.InstrumentID10;
            }
            else if ((timebaseVector & 1024L) > 0)
            {
                return InstrumentID.InstrumentID11;
            }
            else if ((timebaseVector & 2048L) > 0)
            {
                return InstrumentID.InstrumentID12;
            }
            else if ((timebaseVector & 4096L) > 0)
            {
                return InstrumentID.InstrumentID13;
            }
            else if ((timebaseVector & 8192L) > 0)
            {
                return InstrumentID.InstrumentID14;
            }
            else if ((timebaseVector & 16384L) > 0)
            {
                return InstrumentID.InstrumentID15;
            }
            else if ((timebaseVector & 32768L) > 0)
            {
                return InstrumentID.InstrumentID16;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Checks whether the module location is matching the preflight location which depends on the running instrument.
        /// </summary>
        /// <param name="moduleLocation">Module location</param>
        /// <param name="preflightLocation">Preflight location</param>
        /// <returns>Value indicating whether locations correspond</returns>
        private bool IsModuleLocationMatchingPreflightLocation(Location moduleLocation, Location preflightLocation)
        {
            // Location is used as a bit set: a module matches when it shares any bit with the
            // preflight location, and a Global module always matches. Example: a Back module
            // against Front | AuxRight shares no bit and is skipped.
            return (((moduleLocation & preflightLocation) != 0) || moduleLocation == Location.Global);
        }

        #endregion

        /// <summary>
        /// Checks whether the passed broadcast was already handled.
        /// </summary>
        /// <param name="broadcastType">Broadcast type</param>
        /// <returns>Returns false if broadcast for the timebase already exists in the list of handled broadcasts.</returns>
        private bool NeedToHandleBroadCast(Broadcast broadcastType)
        {
            // The dump is written before the lock so logging does not hold m_Lock.
            if (this.Driver != null)
                this.Driver.DumpWithTime("Checking for broadcast {0}.", broadcastType);

            lock (m_Lock)
            {
                // Outside shared running every broadcast is handled, and the dictionary is not
                // consulted.
                if (!IsRunningShared)
                {
                    return true;
                }

                // In shared running the first of a pair of equal broadcasts from the two timebases
                // finds no entry and is handled; the second finds the entry and is not.
                return !m_BroadCastWasHandledDictionary.ContainsKey(broadcastType);
            }
        }

        /// <summary>
        /// Registers the broadcast type is handled
        /// </summary>
        /// <param name="broadcastType"></param>
        private void AddHandledBroadCast(Broadcast broadcastType)
        {
            if (this.Driver != null)
                this.Driver.DumpWithTime("Adding broadcast {0}.", broadcastType);

            lock (m_Lock)
            {
                // Adding an already present type only rewrites true, so duplicates never throw.
                if (m_BroadCastWasHandledDictionary.ContainsKey(broadcastType))
                {
                    m_BroadCastWasHandledDictionary[broadcastType] = true;
                }
                else
                {
                    m_BroadCastWasHandledDictionary.Add(broadcastType, true);
                }
            }
        }

        /// <summary>
        /// Clears all Handled BroadCasts
        /// </summary>
        private void ClearHandledBroadCasts()
        {
            if (this.Driver != null)
                this.Driver.DumpWithTime("Trace1300 StateMachine new: clearing broadcasts");

            lock (m_Lock)
            {
                // Called at sample start and end and before a sample run, so broadcast pairs are
                // counted fresh for each run.
                m_BroadCastWasHandledDictionary.Clear();
            }
        }

        /// <summary>
        /// Removes the broadcast type from the handled broadcasts
        /// </summary>
        /// <param name="broadcastType"></param>
        private void ResetHandleBroadCast(Broadcast broadcastType)
        {
            if (this.Driver != null)
                this.Driver.DumpWithTime("Reseting broadcast {0}", broadcastType);

            lock (m_Lock)
            {
                // The handlers call this for the second broadcast of a pair, removing the entry so
                // the next pair starts clean.
                if (m_BroadCastWasHandledDictionary.ContainsKey(broadcastType))
                {
                    m_BroadCastWasHandledDictionary.Remove(broadcastType);
                }
            }
        }

        /// <summary>
        /// Returns whether a cool down command can be executed in the current GC state.
        /// </summary>
        /// <returns>True if the command can be executed, false otherwise.</returns>
        internal bool CanExecuteCoolDown()
        {
            // Cool down is allowed only in StandBy, Ready or NotReady; any running, maintenance or
            // other state refuses it.
            switch (m_StateMachine.CurrentState)
            {
                case GCState.StandBy:
                case GCState.Ready:
                case GCState.NotReady:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns whether a temperature restore command can be executed in the current GC state.
        /// </summary>
        /// <returns>True if the command can be executed, false otherwise.</returns>
        internal bool CanExecuteRestoreTemperature()
        {
            // Restore is allowed only while the GC is cooling for maintenance or ready for
            // maintenance.
            switch (m_StateMachine.CurrentState)
            {
                case GCState.ReadyForMaintenance:
                case GCState.CoolingForMaintenance:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Called when a sample was started
        /// </summary>
        /// <param name="pgmRunInMin">Program run time in minutes.</param>
        private void PrepareSampleRun(Double pgmRunInMin)
        {
            // If the GC cannot accept a download, the run is aborted and no broadcasts or data
            // pointers are reset.
            if (!m_StateMachine.IsGcReadyForDownload)
            {
                ReportAuditMessage(AuditLevel.Abort, ErrorMessages.NoActionWhileRunning);
                return;
            }

            // Handled broadcasts are cleared before the run, so the run's first ZeroCross and
            // MethodEnd are handled.
            ClearHandledBroadCasts();

            // cancel pending set/gets and make sure we read the first status pkg
            if (!this.Driver.ResetDataPointers())
            {
                ReportAuditMessage(AuditLevel.Abort, ErrorMessages.ResetDataPointersFailed);
            }

            // In demo mode the driver gets the program run time in minutes to prepare the
            // simulated run.
            if (this.Driver.IsDemoModeActive)
            {
                m_Driver.PrepareDemoRun(pgmRunInMin);
            }
        }

        /// <summary>
        /// Checks whether the symbol is owned, directly or indirectly, by the main device.
        /// </summary>
        private bool CheckIfSymbolBelongsToGc(ISymbol symbol)
        {
            // Only the owners are compared, not the symbol itself; the walk ends at the first
            // owner that is the main device, or at a symbol without owner.
            while (symbol != null && symbol.Owner != null)
            {
                // Compared as object references, so only the very main device instance counts.
                if ((object)symbol.Owner == MainDevice)
                {
                    return true;
                }
                symbol = symbol.Owner;
            }
            return false;
        }

        /// <summary>
        /// Returns the constraint controllers of the module and of its child modules.
        /// </summary>
        /// <returns>A list of constraint controllers using recursion.</returns>
        public static IEnumerable<IConstraintController> GetConstraintControllersRecursively(IGcModule module)
        {
            // The module's own controllers come first, then each child's list in child order,
            // depth first.
            List<IConstraintController> listOfConstraintContollers = new List<IConstraintController>(module.ConstraintControllers);

            foreach (IGcModule gcModule in module.ChildModules)
            {
                listOfConstraintContollers.AddRange(GetConstraintControllersRecursively(gcModule));
            }

            return listOfConstraintContollers;
        }

        /// <summary>
        /// Fills the maintenance cool down list based on the selection the user made in the GC module.
        /// </summary>
        internal MaintenanceCoolDownList GetMaintenanceCoolDownList()
        {
            MaintenanceCoolDownList list = new MaintenanceCoolDownList();

            foreach (ITrace1300Module module in this.Modules)
            {
                // Only modules that support cool down, are TraceModule instances and are selected
                // by the user add their entries.
                if (module.SupportsCoolDown == true)
                {
                    TraceModule traceModule = module as TraceModule;

                    if ((traceModule != null) && (traceModule.IsSelectedForCoolDown == true))
                    {
                        traceModule.FillCoolDownList(list);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// checks if all Columns can start leak check
        /// </summary>
        public bool AllColumnsLeakCheckStatusIsIdle()
        {
            bool isOk = true;
            // Only Column modules are tested; once one is not idle the rest are skipped. With no
            // column modules the result is true.
            foreach (ITrace1300Module module in m_Modules)
            {
                if (module is Column && isOk)
                {
                    isOk = ((module as Column).LeakCheckStatus == ColumnEvalLeakCheckStatus.Idle);
                }
            }
            return isOk;
        }


        /// <summary>
        /// checks if the action for ColumnEval Leak check is allowed
        /// </summary>
        public bool CheckAllColumnsIsColumnEvalLeakCheckActionAllowed(Column_ColumnEvalLeakCheckCtrl.Command evalLeakCheckCmd)
        {
            bool isOk = true;
            GCState gcState = m_StateMachine.CurrentState;
            foreach (ITrace1300Module module in m_Modules)
            {
                if (module is Column && isOk)
                {
                    Column column = module as Column;

                    // Only StartColumnEval and StopColumnEval are checked; any other command
                    // leaves the result true.
                    switch (evalLeakCheckCmd)
                    {
                        case Column_ColumnEvalLeakCheckCtrl.Command.StartColumnEval:
                        case Column_ColumnEvalLeakCheckCtrl.Command.StopColumnEval:
                            // Both commands need a GC state of StandBy, Ready, ReadyForMaintenance
                            // or NotReady and no column that is running a column evaluation,
                            // checking for leaks or preparing for a leak check.
                            switch (gcState)
                            {
                                case GCState.StandBy:
                                case GCState.Ready:
                                case GCState.ReadyForMaintenance:
                                case GCState.NotReady:
                                    {
                                        isOk = !(column.LeakCheckStatus == ColumnEvalLeakCheckStatus.ColumnEvalRunning ||
                                            column.LeakCheckStatus == ColumnEvalLeakCheckStatus.CheckingForLeaks ||
                                            column.LeakCheckStatus == ColumnEvalLeakCheckStatus.PreparingForLeakCheck);
                                        break;
                                    }
                                default:
                                    {
                                        isOk = false;
                                        break;
                                    }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return isOk;
        }


        /// <summary>
        /// Prepares the detector channels for data acquisition.
        /// </summary>
        private void PrepareAllChannelsForManualDataAcquisition()
        {
            // Data pointers are reset only when no detector is acquiring yet, so running
            // acquisition is not disturbed.
            if (!IsGcAlreadyAcquiring)
            {
                this.Driver.ResetDataPointers();
            }

            List<BaseDetectorModule> detectors = new List<BaseDetectorModule>(GetDetectorModules);

            // defines the detectors on the front & back location
            Boolean hasActiveChannelsOnLeftDetectorFrontLocation = detectors.Exists(delegate(BaseDetectorModule elem)
            {
                return (elem.Location == Location.Front || elem.Location == Location.Back);
            });

            // True if any detector sits at the left or right auxiliary location.
            Boolean hasActiveChannelsOnRightDetectorFrontLocation = detectors.Exists(delegate(BaseDetectorModule elem)
            {
                return (elem.Location == Location.AuxRight || elem.Location == Location.AuxLeft);
            });


            if (hasActiveChannelsOnLeftDetectorFrontLocation)
            {
                // Front and back detectors are mapped to detector data channels A and B, with the
                // third channel set to None.
                m_Driver.SetDataChannelDefinitions(Location.Front, DataChannelDefinition.DetectorA, DataChannelDefinition.DetectorB, DataChannelDefinition.None);
            }
            if (hasActiveChannelsOnRightDetectorFrontLocation)
            {
                m_Driver.SetDataChannelDefinitions(Location.AuxLeft, DataChannelDefinition.AuxDetectorRight, DataChannelDefinition.AuxDetectorLeft, DataChannelDefinition.None);
            }

            // only for manual data acquisition
            if (hasActiveChannelsOnLeftDetectorFrontLocation)
            {
                // Fixed sample rates are set only for manual acquisition; sample runs set rates
                // elsewhere.
                m_Driver.SetSampleRates(Location.Front, 10, 10, 0);
            }
            if (hasActiveChannelsOnRightDetectorFrontLocation)
            {
                m_Driver.SetSampleRates(Location.AuxRight, 10, 10, 0);
            }

            // Every detector module is switched for manual acquisition, whichever location group
            // was configured above.
            foreach (BaseDetectorModule detector in GetDetectorModules)
            {
                detector.SetDcrForManualAcquisition();
            }

            // Acquisition starts only after the channel definitions, sample rates and detector
            // settings are in place.
            this.Driver.StartAcquisition();
        }

        /// <summary>
        /// Gets an enumerable detector module
        /// </summary>
        private IEnumerable<BaseDetectorModule> GetDetectorModules
        {
            // The detectors are yielded lazily, so each enumeration walks the current module list
            // again.
            get
            {
                // check all detectors
                foreach (ITrace1300Module module in this.Modules) 
                {
                    BaseDetectorModule detector = module as BaseDetectorModule;
                    if (detector != null)
                    {
                        yield return detector;
                    }
                }
            }
        }

        #region State related

        /// <summary>
        /// Collects parameters from all modules, reads them once synchronously and then queues the
        /// repeating asynchronous requests. Called by Connect.
        /// </summary>
        private void StartAcquiringUpdates()
        {
            // The static list grows to hold every static, dynamic and writeable parameter, because
            // the first synchronous read covers all of them.
            List<IParam> staticParameters = new List<IParam>(100);
            List<IParam> dynamicParameters = new List<IParam>(100);
            List<IParam> writeableStaticParameters = new List<IParam>(100);

            foreach (ITrace1300Module module in m_Modules)
            {
                if (module != null)
                {
                    List<IParam> allParameters = module.StaticParameters;
                    if (allParameters != null)
                    {
                        staticParameters.AddRange(allParameters);
                    }

                    allParameters = module.DynamicParameters;
                    if (allParameters != null)
                    {
                        // Dynamic parameters go into both the one-off read list and the repeating
                        // dynamic list.
                        staticParameters.AddRange(allParameters);
                        dynamicParameters.AddRange(allParameters);
                    }

                    allParameters = module.WriteableParameters;
                    if (allParameters != null)
                    {
                        // Writeable parameters also go into the one-off read list and a separate
                        // writeable list for the repeating request.
                        staticParameters.AddRange(allParameters);
                        writeableStaticParameters.AddRange(allParameters);
                    }
                }
            }

            // Modules receive the first values with UpdateSource.Connect only when the synchronous
            // read succeeded; on failure they wait for the asynchronous updates.
            if (m_Driver.GetParameters(staticParameters))
            {
                // Performing the actual intial request
                foreach (ITrace1300Module module in m_Modules)
                {
                    if (module != null)
                    {
                        module.UpdateProperties(staticParameters, UpdateSource.Connect);
                    }
                }
            }

            // The dynamic parameters need to be updated asynchronously
            m_Driver.AddGetDynamicPropertyUpdatesRequest(dynamicParameters, writeableStaticParameters);
            // The status request is queued after the parameter request, and its results arrive
            // through OnUpdateStatus.
            m_Driver.AddGetStatusRequest();
        }

        /// <summary>
        /// restart after GC reboot
        /// </summary>
        internal void RestartAcquiringUpdates()
        {
            // Used after a reboot: no synchronous full read is made, only the repeating requests
            // are queued again.
            List<IParam> dynamicParameters = new List<IParam>(100);
            List<IParam> writeableStaticParameters = new List<IParam>(100);

            foreach (ITrace1300Module module in m_Modules)
            {
                if (module != null)
                {
                    List<IParam> allParameters = module.DynamicParameters;
                    if (allParameters != null)
                    {
                        dynamicParameters.AddRange(allParameters);
                    }

                    allParameters = module.WriteableParameters;
                    if (allParameters != null)
                    {
                        writeableStaticParameters.AddRange(allParameters);
                    }

                    // Restart the acquriisition for the detectors.
                    TraceBaseDetectorModule detectorModule = module as TraceBaseDetectorModule;
                    if (detectorModule != null)
                    {
                        // Detector modules restart their data acquisition while the parameter
                        // lists are collected.
                        detectorModule.RestartAcquiringData();
                    }
                }
            }

            // The dynamic parameters need to be updated asynchronously
            m_Driver.AddGetDynamicPropertyUpdatesRequest(dynamicParameters, writeableStaticParameters);
            m_Driver.AddGetStatusRequest();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called before a transfer to run.
        /// Used to handle sample downloads.
        /// </summary>
        /// <param name="args">Passed event args.</param>
        private void OnTransferPreflightToRun(PreflightEventArgs args)
        {
            Location preflightLocation;

            // Nothing is done when the driver is not connected or no event arguments arrive.
            if (!this.Driver.IsConnected || args == null)
            {
                return;
            }

            try
            {
                // Ready drops to 0 during the download; it is set back to 1 only if sending
                // parameters fails or an exception occurs.
                m_Ready.Update(0);

                // Note: the TransferedToRun flag is to ensure processing here only once in case of "dual" modes ...

                TraceRunContext context = args.RunContext.CustomData as TraceRunContext;
                // The default location before a dual context picks front or back.
                preflightLocation = Location.InstrumentOffline;

                // Only sample runs with a TraceRunContext change SendParametersOnly and the dual
                // mode flag of the state machine.
                if (args.RunContext.IsSample && context != null)
                {
                    SendParametersOnly = context.SendParametersOnly;
                    UpdateRunningInDualMode(context.Dual != null && context.Dual.Value);
                }

                if (this.Driver != null && context != null)
                {
                    // In a non-manual run the GC keypad is locked; OptionalKeypadUnlock is called
                    // on sample end and after an abort.
                    if (!args.RunContext.IsManual)
                    {
                         // we lock the keypad in remote mode.
                        this.Driver.ForceKeypadLocked(true);
                    }
                    // Disable Auto PrepRun and Auto Start

                    if (!args.RunContext.IsManual)
                    {
                        // if "dual" we check if already transfered (for the other one)
                        if (context.Dual == null || (!context.Dual.Value || (!context.TransferedToRun && context.Other != null && !context.Other.TransferedToRun)))
                        {
                            this.Driver.SendParameters(new List<IParam>()
                            {
                                new Config_OvenAutoStartOvenEnable(OnOff.Off), 
                                new Config_OvenAutoPrepRunEnable(OnOff.Off) 
                            });
                        }
                    }
                }
                // now setting location for calling 'SendParametersForModules'
                if (context != null) 
                {
                    // instrument specific parameters update: if "dual" -> more than one transfer to run called at the same time
                    if (context.Dual != null)
                    {
                        // In a dual context the matching instrument picks the location group whose
                        // modules get parameters; an instrument matching neither leaves the
                        // default location.
                        if (m_FrontInstrumentId != null && (int)args.RunContext.InstrumentID == (int)m_FrontInstrumentId.Value)
                        {
                            preflightLocation = Location.Front | Location.AuxRight;
                        }
                        else if (m_BackInstrumentId != null && (int)args.RunContext.InstrumentID == (int)m_BackInstrumentId.Value)
                        {
                            preflightLocation = Location.Back | Location.AuxLeft;
                        }
                    }
                }
                
                // Only modules whose location matches get their parameters; a failed send restores
                // Ready to 1 and skips all run preparation below.
                if (!m_Driver.SendParametersForModules(m_Modules.FindAll(m => IsModuleLocationMatchingPreflightLocation(m.Location, preflightLocation)), context))
                {
                    m_Ready.Update(1);
                    return;
                }
                // Special treatment for sample pre-flight:
                if (context != null)
                {
                    // Whether the program touches GC properties, ramps or commands decides if the
                    // state machine treats the GC as used in the run.
                    bool hasProgramStepListGcSteps = context.RunContext != null && HasProgramStepListGcSteps(context.RunContext.ProgramSteps);
                    if (args.RunContext.IsSample)
                    {
                        m_StateMachine.SetUsedForRun(hasProgramStepListGcSteps);
                    }

                    if (args.RunContext.IsSample && hasProgramStepListGcSteps)
                    {
                        // A new sample with GC steps clears any earlier abort state before its
                        // context is set.
                        m_StateMachine.IsInAbortState = false;

                        if (SendParametersOnly == true)
                        {
                            m_StateMachine.SetContext(StateMachine.Context.ParametersOnly);
                        }
                        else
                        {
                            m_StateMachine.SetContext(StateMachine.Context.Sample);
                        }

                        // just in "single" (not dual) mode ...
                        if (context.Dual == null || !context.Dual.Value)
                        {
                            if (this.Driver.OperationMode == OperationMode.Record)
                            {
                                this.Driver.PrepareToWriteDemoFile(context.Acquisition);
                            }
                            PrepareSampleRun(args.RunContext.ProgramTime.Minutes);
                        } // but in "dual" mode ...
                        else if (!context.TransferedToRun && context.Other != null && !context.Other.TransferedToRun)
                        {
                            // find and combine the data acquisition sources from both inlets
                            if (this.Driver.OperationMode == OperationMode.Record)
                            {
                                // Merges acquisition settings of both contexts channel by channel:
                                // each channel takes an entry where AcqOn is set, and where both
                                // are set the other context's entry, taken second, wins.
                                TraceRunContext.AcqInfo[] combinedAcquisition = new TraceRunContext.AcqInfo[GcConstants.DataChannelCount];

                                foreach (TraceRunContext.AcqInfo[] acqInfoArray in new TraceRunContext.AcqInfo[][] { context.Acquisition, context.Other.Acquisition })
                                {
                                    for (int acqInfoArrayIndex = 0; acqInfoArrayIndex < GcConstants.DataChannelCount; acqInfoArrayIndex++)
                                    {
                                        if (acqInfoArray[acqInfoArrayIndex].AcqOn)
                                        {
                                            combinedAcquisition[acqInfoArrayIndex] = acqInfoArray[acqInfoArrayIndex];
                                        }
                                    }
                                }

                                this.Driver.PrepareToWriteDemoFile(combinedAcquisition);
                            }

                            PrepareSampleRun(args.RunContext.ProgramTime.Minutes);
                        }
                    }
                    else if (args.RunContext.IsEmergency || args.RunContext.IsPowerFailure)
                    {
                        m_StateMachine.IsInAbortState = false;
                        m_StateMachine.SetContext(StateMachine.Context.Emergency);
                    }
                    else if (args.RunContext.IsStandAlone)
                    {
                        m_StateMachine.IsInAbortState = false;
                        m_StateMachine.SetContext(StateMachine.Context.Standalone);
                    }

                    // Marks this context as transferred so the second context of a dual pair skips
                    // the one-time steps above.
                    context.TransferedToRun = true;

                    if (!args.RunContext.IsManual)
                    {
                        // For a dual run both instrument bits are set, so IsRunningShared can
                        // become true.
                        RunningInstrument = (context.Dual == null || !context.Dual.Value) ? context.RunContext.InstrumentID : context.RunContext.InstrumentID | context.Other.RunContext.InstrumentID;
                        // Number of handled ZeroCross broadcasts needed before a MethodDownload
                        // broadcast starts the GC: 1 when running alone, 2 when both timebases
                        // run.
                        m_ZeroCrossedBroadcastsUntilStartGC = (IsRunningShared) ? 2 : 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during download becomes an error audit, is dumped with its stack
                // trace, and restores Ready to 1.
                ReportAuditMessage(AuditLevel.Error, String.Format(ErrorMessages.FailedToDownloadMethod, ex.Message));
                if (m_DriverInfo != null)
                {
                    m_DriverInfo.DumpWithTime("MainDevice_OnTransferPreflightToRun exception: {0} , stackTrace: {1}", ex.Message, ex.StackTrace);
                }
                m_Ready.Update(1);
            }
        }

        /// <summary>
        /// Called to check broadcasts
        /// </summary>
        private void OnPreflightBroadcast(BroadcastEventArgs args)
        {
            // Nothing is checked when the driver is disconnected, arguments are missing, or the
            // state machine allows broadcasts and no module is acquiring.
            if (!this.Driver.IsConnected || args == null ||
                (m_StateMachine.IsBroadCastAllowed && !m_Modules.Exists(elem => elem.IsAcquiring == true)))
            {
                return;
            }

            if (args.RunContext.IsManual)
            {
                // In manual runs ErrorStop and HoldStop are rejected with an error audit; other
                // broadcasts pass.
                switch (args.Broadcast)
                {
                    case Broadcast.ErrorStop:
                    case Broadcast.HoldStop:
                        {
                            ReportAuditMessage(AuditLevel.Error, ErrorMessages.HoldStopNotAllowed);
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Called when broadcasts are received.
        /// </summary>
        private void OnBroadcast(BroadcastEventArgs args)
        {
            if (!this.Driver.IsConnected || args == null)
            {
                return;
            }

            switch (args.Broadcast)
            {
                case Broadcast.SampleStart:
                    {
                        // Marks that CM started the sample, which stops the keypad start audit in
                        // NotifyGcStartedManually.
                        m_CmSampleHasStarted = true;
                        ClearHandledBroadCasts();
                        break;
                    }
                case Broadcast.SampleEnd:
                    {
                        SendParametersOnly = false;
                        this.Driver.OptionalKeypadUnlock();
                        m_CmSampleHasStarted = false;
                        // Clears only the ending instrument's bit, so in shared mode the other
                        // timebase stays marked as running.
                        RunningInstrument &= ~args.InstrumentID;
                        ClearHandledBroadCasts();
                        break;
                    }
                case Broadcast.MethodEnd:
                case Broadcast.Aborted: 
                    {
                        // MethodEnd and Aborted are acted on only for the first of a shared pair
                        // and only if the state machine is not already aborting; otherwise the
                        // handled entry is removed.
                        if (NeedToHandleBroadCast(args.Broadcast) && !m_StateMachine.IsInAbortState)
                        {
                            // When an abort ends one instrument while another is still running, a
                            // warning names both instruments.
                            if (args.Broadcast == Broadcast.Aborted && (RunningInstrument&~args.InstrumentID)!=0)
                            {
                                ReportAuditMessage(AuditLevel.Warning, string.Format(ErrorMessages.WarnSingleInstrumentCancelled,
                                                                                     m_Driver.DDK.GetInstrumentName(args.InstrumentID), 
                                                                                     m_Driver.DDK.GetInstrumentName(RunningInstrument & ~args.InstrumentID)));
                            }

                            // in shared mode the GC is only aborted when the first timebase has stopped running
                            if (IsRunningShared && args.Broadcast == Broadcast.MethodEnd)
                            {
                                // only stop GC if one timebase still running
                                RunningInstrument &= ~args.InstrumentID;
                                if (m_ZeroCrossedBroadcastsUntilStartGC != null && m_ZeroCrossedBroadcastsUntilStartGC>0)
                                {
                                    m_ZeroCrossedBroadcastsUntilStartGC--;
                                }
                            }
                            else if (((args.InstrumentID & RunningInstrument) != 0) || args.Broadcast == Broadcast.Aborted)
                            {
                                // clears possible pending abort for non-running GC:
                                m_ZeroCrossedBroadcastsUntilStartGC = null;
                                AddHandledBroadCast(args.Broadcast);
                                this.Driver.DumpWithTime("Trace1300 StateMachine new: abort handled: instrumentID: {0}",
                                                                args.RunContext != null ? args.RunContext.InstrumentID.ToString() : string.Empty);
                                // The abort state blocks further ZeroCross, MethodEnd and Aborted
                                // handling until a new run context clears it.
                                m_StateMachine.IsInAbortState = true;
                                this.Driver.SendKeyPress(KeyPress.Stop);
                                // Normal operation stops the run; any other operation mode only
                                // stops acquisition.
                                if (this.Driver.OperationMode == OperationMode.Normal)
                                {
                                    this.Driver.StopRun();
                                }
                                else
                                {
                                    this.Driver.StopAcquisition();
                                }
                                // If this driver did not raise the abort itself and another
                                // instrument still runs, an error audit asks for a repeated abort
                                // to stop the second timebase.
                                if (!m_AbortIssuedByDriver && (RunningInstrument & ~args.InstrumentID)!=0)
                                {
                                    ReportAuditMessage(AuditLevel.Error, ErrorMessages.RepeatAbortForStoppingSecondTimebase);
                                }
                                else
                                {
                                    m_AbortIssuedByDriver = false;
                                }

                                this.Driver.OptionalKeypadUnlock();
                            }
                        }
                        else
                        {
                            ResetHandleBroadCast(args.Broadcast);
                        }
                        // Reset for every MethodEnd and Aborted, handled or not.
                        m_CmSampleHasStarted = false;
                        break;
                    }
                case Broadcast.PreflightCheckResult:
                    {
                        if (this.Driver.IsConnected)
                            this.Driver.DumpWithTime("PreflightCheckResult {0}", args.Modality);
                        break;
                    }
                case Broadcast.MethodDownload:
                    {
                        // very first broadcast in a __single__ run, in a shared CM we need all three: MethodDownload, MethodStart, and the first ZeroCross

                        if (m_StateMachine != null && m_StateMachine.IsRunning || SendParametersOnly == true)
                        {
                            break;
                        }
                        if (m_ZeroCrossedBroadcastsUntilStartGC != null)
                        {
                            // The GC is started only once the ZeroCross counter has reached 0.
                            // Example: alone in one timebase the counter starts at 1, one handled
                            // ZeroCross lowers it to 0, and the next MethodDownload starts the run
                            // and clears the counter.
                            if (m_ZeroCrossedBroadcastsUntilStartGC == 0)
                            {
                                this.Driver.StartRun();
                                m_ZeroCrossedBroadcastsUntilStartGC = null;
                                ReportAuditMessage(AuditLevel.Information, Resources.AuditMessage_StartRun);
                                break;
                            }
                        }
                        else if (IsRunningInDemoMode)
                        {
                            this.Driver.StartRun();
                            break;
                        }
                        break;
                    }
                case Broadcast.ZeroCross:
                    {
                        // Only the first ZeroCross of a shared pair is handled, and none while
                        // aborting; the second removes the entry.
                        if (NeedToHandleBroadCast(args.Broadcast) && !m_StateMachine.IsInAbortState)
                        {
                            AddHandledBroadCast(args.Broadcast);
                            // The counter is lowered only while the state machine is not running,
                            // so ZeroCross broadcasts during a run do not change it.
                            if (!m_StateMachine.IsRunning)
                            {
                                if (m_ZeroCrossedBroadcastsUntilStartGC.HasValue)
                                {
                                    m_ZeroCrossedBroadcastsUntilStartGC--;
                                }
                            }
                            // Termination is delayed once, on the first handled ZeroCross of a run
                            // that uses the GC and sends more than parameters only.
                            if (MainDevice != null && !MainDevice.DelayTermination 
                                && !(SendParametersOnly == true)
                                && m_StateMachine.IsGcUsedDuringRun)
                            {
                                // set a very long time to ensure timeout is not triggered during run
                                MainDevice.TerminationTimeout = 1000000;
                                MainDevice.DelayTermination = true;
                            }
                        }
                        else
                        {
                            ResetHandleBroadCast(args.Broadcast);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Called after a preflight.
        /// </summary>
        /// <param name="args">Passed preflight event args.</param>
        private void OnPreflightEnd(PreflightEventArgs args)
        {
            bool isGcShared = false;

            // Shared mode is read from the sharable property of a dual device: the value in the
            // run context is preferred, and the property's current value is used when the context
            // has none. Only a value of 1 means shared.
            if (MainDevice as IGCDualDevice != null)
    	    {
                int? isSharableWithAlternate = PreflightHelper.GetPropertyValueAsInt(args.RunContext, 
                    (MainDevice as IGCDualDevice).SharableProperty );

                 if (isSharableWithAlternate == null || !isSharableWithAlternate.HasValue)
                 {
                     isSharableWithAlternate = (MainDevice as IGCDualDevice).SharableProperty.Value;
                 }

                if (isSharableWithAlternate!=null && isSharableWithAlternate.HasValue &&
                    isSharableWithAlternate.Value == 1)
                {
                    isGcShared = true;
                }
            }
            Location preflightLocation = Location.InstrumentOffline;

            // in the front timebase the location is Front | AuxDetectorRight
            // in the back timebase the location is Back | AuxDetectorLeft
            // in not shared mode it stays to be global
            if (isGcShared)
            {
                // In shared mode the run context instrument picks the location group whose modules
                // are checked; otherwise the default location is used.
                if (m_FrontInstrumentId != null && (int)args.RunContext.InstrumentID == (int)m_FrontInstrumentId.Value)
                {
                    preflightLocation = Location.Front | Location.AuxRight;
                }
                else if (m_BackInstrumentId != null && (int)args.RunContext.InstrumentID == (int)m_BackInstrumentId.Value)
                {
                    preflightLocation = Location.Back | Location.AuxLeft;
                }
            }

            if (args.RunContext.IsSemanticCheck)
            {
                // Program times of 1000 minutes or more give a warning; in shared mode times under
                // 0.02 minutes give a warning too.
                if (args.RunContext.ProgramTime.Minutes >= 1000)
                {
                    ReportAuditMessage(AuditLevel.Warning, ErrorMessages.MaxRuntimeExceeded);
                }
                else if (args.RunContext.ProgramTime.Minutes < 0.02 & isGcShared)
                    {
                        ReportAuditMessage(AuditLevel.Warning, ErrorMessages.MinRuntimeInSharedMode);
                    }

                // Hold and stop (included in pause and error stop) not allowed in simple semantic check
                if (HasHoldBroadcast(args.RunContext.ProgramSteps))
                {
                    return;
                }
                
                foreach (ITrace1300Module module in m_Modules)
                {
                    if (module != null && IsModuleLocationMatchingPreflightLocation(module.Location, preflightLocation))
                    {
                        // Each matching module checks the program against its own settings.
                        module.ExecuteSemanticCheck(args.RunContext);
                    }
                }
            }
            else if (args.RunContext.IsPreExecCheck || args.RunContext.IsReadyCheck)
            {
                // Runtime checks are skipped for manual programs that only connect or disconnect
                // the GC and for programs without GC steps.
                if (!IsOnlyManualConnectDisconnect(args.RunContext) && HasProgramStepListGcSteps(args.RunContext.ProgramSteps))
                {
                    if (args.RunContext.IsPreExecCheck)
                    {
                        // Refused when the GC is neither ready for download nor shared and the
                        // other instrument is not running this sample, or when a manual program
                        // runs while the GC is not ready for manual commands.
                        if (!(m_StateMachine.IsGcReadyForDownload || isGcShared) &&
                              !(InstrumentIsRunning(OtherInstrument(args.RunContext.InstrumentID)) && args.RunContext.IsSample) ||
                            args.RunContext.IsManual && !m_StateMachine.IsGcReadyForManualCommand)
                        {
                            ReportAuditMessage(AuditLevel.Warning, ErrorMessages.NoActionWhileRunning);
                            return;
                        }
                    }

                    foreach (ITrace1300Module module in m_Modules)
                    {
                        if (module != null && IsModuleLocationMatchingPreflightLocation(module.Location, preflightLocation))
                        {
                            // Check module constraints
                            module.ExecuteRunTimeChecks(args.RunContext);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the timebase id other than the given one. With missing or equal front and back
        /// ids, or an id matching neither, it returns 0.
        /// </summary>
        private InstrumentID OtherInstrument(InstrumentID instrumentID)
        {
            if (m_FrontInstrumentId != null && m_BackInstrumentId != null && m_FrontInstrumentId.Value != m_BackInstrumentId .Value)
            {
                if (instrumentID == m_FrontInstrumentId.Value)
                {
                    return m_BackInstrumentId.Value;
                }
                else if (instrumentID == m_BackInstrumentId.Value)
                {
                    return m_FrontInstrumentId.Value;
                }
            }
            return (InstrumentID)0;
        }

        private bool InstrumentIsRunning(InstrumentID instrumentID)
        {
            // True if any bit of the given id is set in RunningInstrument; an id of 0 is never
            // running.
            return (RunningInstrument&instrumentID) != (InstrumentID)0;
        }

        /// <summary>
        /// Called before preflight.
        /// </summary>
        /// <param name="args">Passed event args.</param>
        private void OnPreflightBegin(PreflightEventArgs args)
        {
            // Each preflight gets a fresh TraceRunContext in CustomData; OnComparePrograms and
            // OnTransferPreflightToRun read it back.
            TraceRunContext context = new TraceRunContext();
            context.RunContext = args.RunContext;
            args.RunContext.CustomData = context;
        }

        /// <summary>
        /// Cools down all modules for maintenance.
        /// </summary>
        private void OnCoolAllDownCommand(CommandEventArgs args)
        {
            // Every cool down entry is set, whatever the user selected in the modules.
            MaintenanceCoolDownList list = new MaintenanceCoolDownList();
            list.CoolInletFront = true;
            list.CoolInletBack = true;
            list.CoolDetectorFront = true;
            list.CoolDetectorBack = true;
            list.CoolMassSpec = true;
            list.CoolAuxControlXferLine1 = true;
            list.CoolAuxControlXferLine2 = true;
            list.CoolAuxDetectorRight = true;
            list.CoolAuxDetectorLeft = true;
            list.CoolValveOvenXLineA = true;
            list.CoolValveOvenXLineB = true;

            // A failed cool down writes an error audit.
            if (!this.Driver.CoolDownForMaintenance(list))
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.CoolingDownFailed);
            }
        }

        /// <summary>
        /// Cools down the mass spectrometer transfer line for maintenance.
        /// </summary>
        private void OnCoolMsDownCommand(CommandEventArgs args)
        {
            // Only the mass spectrometer entry is set.
            MaintenanceCoolDownList list = new MaintenanceCoolDownList();

            list.CoolMassSpec = true;

            if (!this.Driver.CoolDownForMaintenance(list))
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.CoolingDownFailed);
            }
        }

        /// <summary>
        /// Cools down the modules selected by the user for maintenance.
        /// </summary>
        private void OnCoolSelectedModulesDownCommand(CommandEventArgs args)
        {
            // Built from the user's selection in the modules, so an empty selection gives an empty
            // list.
            MaintenanceCoolDownList list = GetMaintenanceCoolDownList();

            if (!this.Driver.CoolDownForMaintenance(list))
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.CoolingDownFailed);
            }
        }

        /// <summary>
        /// Called to handle restore temperature command
        /// </summary>
        private void OnRestoreTemperatureCommand(CommandEventArgs args)
        {
            // A failed restore writes an error audit.
            if (!this.Driver.StopCoolDownAndRestoreTemperature())
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.RestoreTemperatureFailed);
            }
        }

        /// <summary>
        /// Called to check if a cool down command can be executed.
        /// </summary>
        private void OnPreflightCoolingCommands(CommandEventArgs args)
        {
            // Cooling commands are refused in demo mode, in sample runs, and in manual runs when
            // CanExecuteCoolDown is false.
            if (this.Driver != null && this.Driver.IsDemoModeActive)
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.CommandNotSupportedInDemoMode);
                return;
            }

            if (args.RunContext.IsSample)
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.OnlyManualModeIsAllowedForCommand);
            }
            else if (args.RunContext.IsManual)
            {
                if (!CanExecuteCoolDown())
                {
                    ReportAuditMessage(AuditLevel.Error, ErrorMessages.NoActionWhileRunning);
                }
            }
        }

        /// <summary>
        /// Called to check if a restore temperature command can be executed.
        /// </summary>
        private void OnPreflightRestoreTemperatureCommand(CommandEventArgs args)
        {
            // Restore is refused in demo mode, in sample runs, and in manual runs when the GC is
            // not in a maintenance state.
            if (this.Driver != null && this.Driver.IsDemoModeActive)
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.CommandNotSupportedInDemoMode);
                return;
            }

            if (args.RunContext.IsSample)
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.OnlyManualModeIsAllowedForCommand);
            }
            else if (args.RunContext.IsManual)
            {
                if (!CanExecuteRestoreTemperature())
                {
                    ReportAuditMessage(AuditLevel.Error, ErrorMessages.NoActionWhileRunning);
                }
            }
        }

        /// <summary>
        /// Called when the createPipeline is about to transfer two programs to the driver
        /// </summary>
        internal void OnComparePrograms(object sender, CompareProgramEventHandlerArgs args)
        {
            // Only two programs can be compared; with either context missing they are never equal.
            IRunContext runContext1 = args.RunContext(1);
            IRunContext runContext2 = args.RunContext(2);

            // we support only comparsions of two programs
            if (runContext1 == null || runContext2 == null)
            {
                // A program present alone at pre-execution check is marked as not dual, with no
                // partner.
                if (runContext1 != null && runContext1.IsPreExecCheck)
                {
                    TraceRunContext context1 = runContext1.CustomData as TraceRunContext;
                    context1.Dual = false;
                    context1.Other = null;
                }

                if (runContext2 != null && runContext2.IsPreExecCheck)
                {
                    TraceRunContext context2 = runContext2.CustomData as TraceRunContext;
                    context2.Dual = false;
                    context2.Other = null;
                }

                args.IsEqual = false;
                return;
            }

            TraceRunContext context1a = runContext1.CustomData as TraceRunContext;
            TraceRunContext context2a = runContext2.CustomData as TraceRunContext;

            // we check all modules
            if (this.Modules != null)
            {
                foreach (ITrace1300Module module in this.Modules)
                {
                    try
                    {
                        if (module != null)
                        {
                            // The first module that objects ends the comparison as not equal;
                            // modules that do not implement it are skipped.
                            if (!module.OnComparePrograms(args))
                            {
                                // this means the two programs are different,
                                // or the module did determine that the programs can't be run
                                // in a dual mode (eg. l-valve setup)
                                args.IsEqual = false;
                                // Dual links are cleared only when both programs are at
                                // pre-execution check.
                                if (runContext1.IsPreExecCheck && runContext2.IsPreExecCheck)
                                {
                                    context1a.Dual = false;
                                    context2a.Dual = false;
                                    context1a.Other = null;
                                    context2a.Other = null;
                                }
                                return;
                            }
                        }
                    }
                    catch (NotImplementedException)
                    {
                        // some modules may not implement this functionality, which is ok
                    }
                }
            }

            // it is allowed if all modules didn't object
            args.IsEqual = true;

            if (context1a != null && context2a != null)
            {
                if (runContext1.IsPreExecCheck && runContext2.IsPreExecCheck)
                {
                    // Both pre-execution contexts are marked dual and linked to each other, which
                    // lets OnTransferPreflightToRun do the one-time steps only for the first of
                    // the pair.
                    context1a.Dual = context2a.Dual = args.IsEqual;
                    context1a.Other = context2a;
                    context2a.Other = context1a;
                }
            }
        }

        /// <summary>
        /// Informs the state machine whether dual mode is active.
        /// </summary>
        /// <param name="isDualModeActive">
        /// True: dual mode, contra instrument is running in same program<br />
        /// False: contra instrument running in different program or in manual mode
        /// </param>
        private void UpdateRunningInDualMode(bool isDualModeActive)
        {
            // Tells the state machine whether the other instrument runs the same program.
            m_StateMachine.RunningDualMode(isDualModeActive);
        }


        /// <summary>
        /// Called when a reboot command has been called.
        /// </summary>
        /// <param name="args">Passed event args.</param>
        private void OnCommandReboot(CommandEventArgs args)
        {
            if (this.Driver != null)
            {
                // Set before the reboot call so the reboot preflight reports a reboot in progress;
                // cleared by OnGcRebootFinished or ResetInternalState.
                m_RebootOngoing = true;
                this.Driver.RebootGc();
            }
        }

        /// <summary>
        /// Called to check if a GC reboot command can be executed.
        /// </summary>
        private void OnPreflightCommandReboot(CommandEventArgs args)
        {
            if (this.Driver != null && this.Driver.IsDemoModeActive)
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.CommandNotSupportedInDemoMode);
                return;
            }                

            // Reboot is refused in demo mode and in sample runs; in manual runs it is refused
            // during column evaluation, prep run, run and post run.
            if (args.RunContext.IsSample)
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.OnlyManualModeIsAllowedForCommand);
                return;
            }
            else if (args.RunContext.IsManual)
            {
                GCState state = m_StateMachine.CurrentState;
                if (state == GCState.ColumnEvalRunning ||
                    state == GCState.Run ||
                    state == GCState.PrepRun ||
                    state == GCState.PostRun)
                {
                    ReportAuditMessage(AuditLevel.Error, ErrorMessages.NoActionWhileRunning);
                }
            }
            // Checked even after a state error, so both errors can be reported.
            if (m_RebootOngoing)
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.RebootIsOngoing);
            }
        }

        /// <summary>
        /// Called when the GC reboot has finished.
        /// </summary>
        internal void OnGcRebootFinished(bool connectionEstablished)
        {
            m_RebootOngoing = false;

            // On success the state is reset and polling restarted without a synchronous full read;
            // on failure an error is audited and the driver disconnects.
            if (connectionEstablished)
            {
                ResetInternalState();
                RestartAcquiringUpdates();
            }
            else
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.FailedToConnectToGcAfterReboot);
                m_Driver.ErrorDisconnect();
            }
        }

        /// <summary>
        /// Executes the get run log command.
        /// </summary>
        private void OnCommandGetRunLog(CommandEventArgs args)
        {
            if (this.Driver != null)
            {
                // The run log is requested from the driver; what is done with it is handled by the
                // driver.
                this.Driver.GetRunLog();
            }
        }

        /// <summary>
        /// Called to check if a command to get the run log command can be executed.
        /// </summary>
        private void OnPreflightCommandGetRunLog(CommandEventArgs args)
        {
            // The run log is only refused in demo mode.
            if (this.Driver != null && this.Driver.IsDemoModeActive)
            {
                ReportAuditMessage(AuditLevel.Error, ErrorMessages.CommandNotSupportedInDemoMode);
            }
        }
        #endregion

        #region Dispose related

        /// <summary>
        /// This method disposes all used objects.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer work is needed once disposed.
            GC.SuppressFinalize(this);
        }
      
        /// <summary>
        /// This method disposes all used objects.
        /// </summary>
        /// <param name="disposing">True to dispose, otherwise false.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Modules != null)
                {
                    foreach (ITrace1300Module module in m_Modules)
                    {
                        // Every module's properties are cleared before the event handlers are
                        // detached.
                        module.ClearProperties();
                    }
                }

                if (MainDevice != null)
                {
                    // Detaching here keeps the main device from calling into this object after
                    // disposal.
                    MainDevice.OnPreflightBegin -= OnPreflightBegin;
                    MainDevice.OnPreflightEnd -= OnPreflightEnd;
                    MainDevice.OnBroadcast -= OnBroadcast;
                    MainDevice.OnPreflightBroadcast -= OnPreflightBroadcast;
                    MainDevice.OnTransferPreflightToRun -= OnTransferPreflightToRun;
                }

                if (m_StateMachine != null)
                {
                    // The state machine is disposed last, after modules and handlers.
                    m_StateMachine.Dispose();
                }
            }
        }

        #endregion
    }
}
