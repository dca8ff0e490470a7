/*
 * Exposes a gradient pump as a device with properties in the host's instrument model and keeps
 * those properties and the pump hardware in step. Init creates the device and every property,
 * hooks the preflight, set and ramp handlers, and blanks the values. Connect then reads the pump's
 * current settings through the driver's CommWrapper, and Disconnect and Exit undo that. Set
 * handlers convert user units to pump units and write to the CommWrapper under the driver's
 * CommWrapperLock, while UpdateProperties copies each changed hardware status field back into the
 * properties. Ramp handlers only collect a start and an end gradient line in shared fields; OnSync
 * later fills in the quantities that were not ramped and sends both lines to the pump as a
 * gradient table.
 */
using Mivotor.Chromeleon.Symbols;
using CmSymbols;

using CmHelpers;
using Evnolio.Chromeleon.Fluspeed.Shared;
using Evnolio.Chromeleon.Fluspeed.Control.Properties;

using Evnolio.Rheos.Driver;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Evnolio.Chromeleon.Fluspeed.Control
{
    /// <summary>
    /// State passed between events lives in the fields below. Ramp handlers write the two gradient
    /// lines, the flags and the Ramp records, OnSync reads them and clears the flags, and OnLatch
    /// resets the lines. Preflight state is not kept here; it travels in each run context's custom
    /// data.
    /// </summary>
    class PumpDevice
    {
        /// <summary>
        /// Supplies the CommWrapper and its lock, the configuration with hardware capabilities, the
        /// Ddk used to create data types, and the flow-rate and pressure conversions; it is set
        /// once in the constructor.
        /// </summary>
        private readonly Driver _driver;
        /// <summary>
        /// Parent device passed to Init; CreateDevice creates the pump device on its instrument map
        /// and makes it the pump device's owner.
        /// </summary>
        private IDevice _owner;
        /// <summary>
        /// The two gradient lines OnSync sends. Each ramp handler sets _startLine.Time to 0 and
        /// _endLine.Time to the ramp duration in hundredths of a minute, and writes only its own
        /// quantity into both lines; OnSync fills every quantity that was not ramped.
        /// </summary>
        private GradientLine _startLine;
        private GradientLine _endLine;
        /// <summary>
        /// Set by any of the four ramp handlers and read by OnSync, which sends a gradient only
        /// while it is true and then clears it together with the four flags below.
        /// </summary>
        private bool _gradientDataCollected;
        /// <summary>
        /// Each flag marks that its quantity was ramped since the last OnSync, so OnSync keeps what
        /// the ramp handler wrote into the lines instead of replacing it with an interpolated
        /// value.
        /// </summary>
        private bool _flowRateRampSet;
        private bool _componentBRampSet;
        private bool _componentCRampSet;
        private bool _componentDRampSet;
        /// <summary>
        /// Retention time in minutes of the most recent set or ramp of flow or of components B to
        /// D; OnSync evaluates the stored ramps at this time for the start line and at this time
        /// plus the line length for the end line.
        /// </summary>
        private double _pgmTime;
        /// <summary>
        /// Helper created in CreateFlowHandler on the same flow handler; Connect and Disconnect
        /// pass through to it, and CreateMaxFlowRampProperty gives it the two ramp limit
        /// properties.
        /// </summary>
        private IFlowRampHandler _flowRampHandler;
        /// <summary>
        /// Last setting of each quantity in user units. A plain set stores a zero-duration ramp
        /// holding its value; a ramp stores its retention time, both end values and its duration,
        /// so Interpolate can give the value at any later time. Component A has no record here
        /// because RecalculateSolventProportions derives it.
        /// </summary>
        private Ramp _flowRateRamp = new Ramp();
        private Ramp _componentBRamp = new Ramp();
        private Ramp _componentCRamp = new Ramp();
        private Ramp _componentDRamp = new Ramp();

        #region Construction and Destruction
        /// <summary>
        /// Only the two sub-objects are built here, from the driver alone; they are attached to
        /// Device in Init through InitPressureChannel and InitPumpWellnessLeftBlockDevice and
        /// connected in Connect. No property of this class exists until Init has run.
        /// </summary>
        public PumpDevice(Driver driver)
        {
            _driver = driver;

            PressureChannel = new PressureChannel(driver);

            PumpWellnessLeftBlockDevice = new PumpWellnessLeftBlockDevice(driver);
        }
        #endregion

        #region Operations
        /// <summary>
        /// Order matters here. CreateDevice comes first because every other Create method adds to
        /// Device. CreateFlowHandler must precede CreateMaxFlowRampProperty, which hands its two
        /// properties to _flowRampHandler. ResetProperties needs every property to exist, and the
        /// sub-devices are initialised last with the finished Device.
        /// </summary>
        public void Init(IDevice owner)
        {
            _owner = owner;

            CreateDevice();

            CreatePressureStruct();
            CreateSolventCompressibilityProperty();
            CreateSealFrictionProperties();
            CreateRunTimeProperty();
            CreateReadyProperty();
            CreateFlowHandler();
            CreateMaxFlowRampProperty();

            CreateModelNoProperty();
            CreateModelVariantProperty();
            CreateSerialNoProperty();
            CreateCamPositionProperty();
            CreateStatusCodeProperty();
            CreateStatusDescriptionProperty();
            CreateErrorCodeProperty();
            CreateErrorDescriptionProperty();
            CreateCurveProperty();
            CreatePurgeProperty();
            CreatePurgeTimeProperty();
            CreatePurgeFlowProperty();
            CreateMixOffsetProperty();
            CreateTransferVolumeProperty();

            // Values stay blank from here until Connect reads the pump in InitProperties; the
            // model number and model variant were set during creation and ResetProperties leaves
            // them untouched.
            ResetProperties();

            InitPressureChannel();
            InitPumpWellnessLeftBlockDevice();
        }

        /// <summary>
        /// Only the two sub-devices have teardown steps here; the pump device's own properties and
        /// handlers are left as they are.
        /// </summary>
        public void Exit()
        {
            PressureChannel.Exit();

            PumpWellnessLeftBlockDevice.Exit();
        }

        /// <summary>
        /// PumpName is set before InitProperties so the CommWrapper works with the configured pump
        /// name while reading serial number, limits, flow, purge and ramp settings. The flow ramp
        /// handler is connected last, after the nominal flow has been read from the pump.
        /// </summary>
        public void Connect()
        {
            _driver.CommWrapper.PumpName = _driver.ConfigurationSettings.PumpDeviceName;

            InitProperties();

            PressureChannel.Connect();

            PumpWellnessLeftBlockDevice.Connect();

            _flowRampHandler.Connect();
        }

        /// <summary>
        /// The ramp handler and sub-devices are disconnected first. PumpName goes back to the fixed
        /// model-number value only when the connection has not been lost, the pump reports no
        /// standby and no error, so in any of those states the configured name stays in the
        /// CommWrapper.
        /// </summary>
        internal void Disconnect()
        {
            _flowRampHandler.Disconnect();

            PressureChannel.Disconnect();

            PumpWellnessLeftBlockDevice.Disconnect();

            if (!_driver.ConnectionLost && (_driver.CommWrapper.StandbyStatus.Code == StandbyStatusCode.NoStandby) && (_driver.CommWrapper.Error.Code == ErrorCode.NoError))
            {
                _driver.CommWrapper.PumpName = Definitions.ModelNoPropertyValue;
            }
        }

        /// <summary>
        /// Resets both gradient lines to the same default line with composition 100, 0, 0, 0, so
        /// ramp handlers that run after it do not build on the lines sent by the previous OnSync.
        /// </summary>
        private void OnLatch(RuntimeEventArgs args)
        {
            _startLine = new GradientLine(0, new SolventProportions(100, 0, 0, 0), 0, 100, 100, 0, 0);
            _endLine = new GradientLine(0, new SolventProportions(100, 0, 0, 0), 0, 100, 100, 0, 0);
        }

        /// <summary>
        /// Gives a ramp's value at a time in minutes by extending a straight line from its start. A
        /// zero duration, as every plain set handler stores, returns startValue at any time.
        /// Otherwise no clamping is done, so times before startTime or after startTime plus
        /// duration continue the line past the two values. Example: start 20, end 60, startTime 1,
        /// duration 4 gives a slope of 10 per minute; at time 3 the result is 20 + 10 × 2 = 40, and
        /// at time 7 it is 80.
        /// </summary>
        double Interpolate(Ramp ramp, double time)
        {
            if (ramp.duration == 0.0)
            {
                return ramp.startValue;
            }
            else
            {
                // The slope is per minute because startTime, duration and the times passed in are
                // all retention times in minutes.
                double slope = (ramp.endValue - ramp.startValue) / ramp.duration;
                double passedTime = time - ramp.startTime;
                return ramp.startValue + slope * passedTime;
            }
        }

        /// <summary>
        /// Sends the gradient collected by the ramp handlers, if any, as a two-line table and
        /// starts it on the pump. A quantity with no ramp since the last sync takes its values from
        /// its last Ramp record, at _pgmTime for the start line and at _pgmTime plus the line
        /// length for the end line, so a flow or component that is still inside an earlier ramp
        /// keeps following that ramp across the new line.
        /// </summary>
        private void OnSync(RuntimeEventArgs args)
        {
            if (_gradientDataCollected == true)
            {
                // Offset of the end line from the start line in minutes (the lines count the
                // hundredths of a minute UserToPumpGradientTime produces). Every ramp handler puts
                // the start line at 0, so this is the end line's time.
                double range = (_endLine.Time - _startLine.Time) / 100.0;
                // Flow is interpolated in user units and converted to pump units, matching what
                // OnSetFlowRateRamp writes. Example: a ramp started at 0 from 1 to 2 over 10 min,
                // with _pgmTime 4 and a range of 2, gives 1.4 for the start line and 1.6 for the
                // end line before conversion.
                if (_flowRateRampSet == false)
                {
                    _startLine.FlowRate = _driver.UserToPumpFlowRate(Interpolate(_flowRateRamp, _pgmTime));
                    _endLine.FlowRate = _driver.UserToPumpFlowRate(Interpolate(_flowRateRamp, _pgmTime + range));
                }
                // The compositions are edited as locals and stored back into the lines once all
                // three components are done.
                SolventProportions startProportions = _startLine.SolventProportions;
                SolventProportions endProportions = _endLine.SolventProportions;

                // The index keeps the component just written out of the rebalancing, so A and then
                // the remaining components take up the difference. Example: B last set to 30 by a
                // plain set returns 30 at both times, so B stays flat at 30 while another quantity
                // ramps.
                if (_componentBRampSet == false)
                {
                    startProportions.B = Interpolate(_componentBRamp, _pgmTime);
                    endProportions.B = Interpolate(_componentBRamp, _pgmTime + range);
                    RecalculateSolventProportions(ref startProportions, 1);
                    RecalculateSolventProportions(ref endProportions, 1);
                }
                // C is written after B has been rebalanced, and its own rebalancing, with index 2,
                // may again move A, B or D.
                if (_componentCRampSet == false)
                {
                    startProportions.C = Interpolate(_componentCRamp, _pgmTime);
                    endProportions.C = Interpolate(_componentCRamp, _pgmTime + range);
                    RecalculateSolventProportions(ref startProportions, 2);
                    RecalculateSolventProportions(ref endProportions, 2);
                }
                // D comes last with index 3, which never alters D, so a D that was not ramped ends
                // with exactly its interpolated value in both lines.
                if (_componentDRampSet == false)
                {
                    startProportions.D = Interpolate(_componentDRamp, _pgmTime);
                    endProportions.D = Interpolate(_componentDRamp, _pgmTime + range);
                    RecalculateSolventProportions(ref startProportions, 3);
                    RecalculateSolventProportions(ref endProportions, 3);
                }
                _startLine.SolventProportions = startProportions;
                _endLine.SolventProportions = endProportions;

                // Clearing the flags makes each collected gradient go out once; a later sync with
                // no new ramp sends nothing.
                _flowRateRampSet = false;
                _componentBRampSet = false;
                _componentCRampSet = false;
                _componentDRampSet = false;
                _gradientDataCollected = false;

                // Both debug messages show the lines as they go into the table, flow in pump units
                // and time in hundredths of a minute.
                Device.AuditMessage(AuditLevel.Debug, String.Format("Start line: Time: {0}, Flow Rate: {1}, A: {2}, B: {3}, C: {4}, D: {5}",
                        _startLine.Time, _startLine.FlowRate, _startLine.SolventProportions.A, _startLine.SolventProportions.B, _startLine.SolventProportions.C, _startLine.SolventProportions.D));
                Device.AuditMessage(AuditLevel.Debug, String.Format("End line: Time: {0}, Flow Rate: {1}, A: {2}, B: {3}, C: {4}, D: {5}",
                        _endLine.Time, _endLine.FlowRate, _endLine.SolventProportions.A, _endLine.SolventProportions.B, _endLine.SolventProportions.C, _endLine.SolventProportions.D));

                GradientTable table = new GradientTable();
                table.FinalizingMode = FinalizingMode.FirstLine;
                table.Add(_startLine);
                table.Add(_endLine);

                // Loading the table and starting it happen inside one lock, so no other
                // CommWrapper call can come between them. A failure in either is audited as an
                // error with the exception text at debug level; the flags have already been
                // cleared, so the gradient is not retried on the next sync.
                try
                {
                    lock (_driver.CommWrapperLock)
                    {
                        _driver.CommWrapper.SetGradientTable(table);
                        _driver.CommWrapper.StartGradient();

                        Device.AuditMessage(AuditLevel.Debug, String.Format("Starting ramp step at {0}", DateTime.Now.Ticks));
                    }
                }
                catch (Exception exception)
                {
                    Device.AuditMessage(AuditLevel.Error, Resources.FailedStartGradient);
                    Device.AuditMessage(AuditLevel.Debug, exception.Message);
                }
            }
        }

        /// <summary>
        /// Maps run broadcasts to pump commands: HOLD pauses the gradient, StopFlow pauses the
        /// pump, CONTINUE resumes both, and Begin and Done resend the flow setting when the pump
        /// runs isocratically. Other broadcasts do nothing. Any exception not handled inside a case
        /// reaches the outer catch and is audited only as a warning.
        /// </summary>
        private void OnBroadcast(BroadcastEventArgs args)
        { 
            try
            {
                switch (args.Broadcast)
                {
                    case Broadcast.HOLD:
                        {
                            lock (_driver.CommWrapperLock)
                            {
                                _driver.CommWrapper.PauseGradient();
                            }
                            break;
                        }
                    case Broadcast.CONTINUE:
                        {
                            // Gradient and pump are resumed in separate try blocks, so a rejected
                            // gradient resume does not keep the pump from resuming. Only
                            // CommWrapperException is caught in them; anything else goes to the
                            // outer catch and skips the remaining steps.
                            try
                            {
                                lock (_driver.CommWrapperLock)
                                {
                                    _driver.CommWrapper.ResumeGradient();
                                }
                            }
                            catch (CommWrapperException exception)
                            {
                                // Exception thrown when pump's DcIsolationMode is set to 'MULTI'
                                Device.AuditMessage(AuditLevel.Debug, exception.Message);
                            }
                            try
                            {
                                lock (_driver.CommWrapperLock)
                                {
                                    _driver.CommWrapper.ResumePump();
                                }
                            }
                            catch (CommWrapperException exception)
                            {
                                // Exception thrown when pump's DcIsolationMode is set to 'MULTI'
                                Device.AuditMessage(AuditLevel.Debug, exception.Message);
                            }
                            break;
                        }
                    case Broadcast.StopFlow:
                        {
                            lock (_driver.CommWrapperLock)
                            {
                                _driver.CommWrapper.PausePump();
                            }
                            break;
                        }
                    case Broadcast.Begin:
                    case Broadcast.Done:
                        {
                            // If the error state cannot be read, the handler returns without
                            // touching the flow setting.
                            Error error;
                            try
                            {
                                lock (_driver.CommWrapperLock)
                                {
                                    error = _driver.CommWrapper.Error;
                                }
                            }
                            catch (Exception)
                            {
                                return;
                            }

                            // The flow is resent only when the pump has no error of error
                            // severity, and only when its status has the isocratic bit set and the
                            // gradient bit clear, so a running gradient is not replaced here by a
                            // single flow value.
                            if (error.Severity != Error.ErrorSeverity.Error)
                            {
                                try
                                {
                                    Status status = _driver.CommWrapper.Status;
                                    if (((status.Code & StatusCode.Isocratic) != 0) && ((status.Code & StatusCode.Gradient) == 0))
                                    {
                                        // CDS3575: Internal value of flow setting out of sync after local front panel operation
                                        double flowRate;

                                        // Reading and writing back inside one lock keeps other
                                        // CommWrapper calls from landing in between; the same pump
                                        // value is then shown as the nominal flow, converted to
                                        // user units.
                                        lock (_driver.CommWrapperLock)
                                        {
                                            flowRate = _driver.CommWrapper.FlowRate;
                                            _driver.CommWrapper.FlowRate = flowRate;
                                        }
                                        FlowHandler.FlowNominalProperty.Update(_driver.PumpToUserFlowRate(flowRate));
                                    }
                                }
                                catch (CommWrapperException exception)
                                {
                                    Device.AuditMessage(AuditLevel.Warning, exception.Message);
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Warning, exception.Message);
            }
        }

        /// <summary>
        /// The pump side is always bar; the user side is whatever unit PressureProperty carries.
        /// With MPa as the user unit, 400 bar → 40 MPa.
        /// </summary>
        internal double PumpToUserPressure(double pumpPressure)
        {
            UnitConversion unitConversion = new UnitConversion();
            // The user unit is looked up by name from PressureProperty's data type, which
            // CreatePressureStruct set to the configured pressure units, so this conversion needs
            // PressureProperty to exist.
            UnitConversion.PhysUnitEnum userUnit = unitConversion.PhysUnitFindLatin(PressureProperty.DataType.Unit);
            return unitConversion.PhysUnitConvert(UnitConversion.PhysUnitEnum.Bar, userUnit, pumpPressure);
        }

        /// <summary>
        /// Inverse of PumpToUserPressure: 40 MPa → 400 bar. The pre-set handlers compare its result
        /// with the hardware maximum in bar.
        /// </summary>
        internal double UserToPumpPressure(double userPressure)
        {
            UnitConversion unitConversion = new UnitConversion();
            UnitConversion.PhysUnitEnum userUnit = unitConversion.PhysUnitFindLatin(PressureProperty.DataType.Unit);
            return unitConversion.PhysUnitConvert(userUnit, UnitConversion.PhysUnitEnum.Bar, userPressure);
        }
        
        /// <summary>
        /// Converts minutes to the hundredths of a minute used as gradient line times: 2.5 min
        /// gives 250. Convert.ToUInt16 rounds to the nearest whole number with halves to even, and
        /// throws OverflowException below 0 or above 65535, that is for more than 655.35 minutes;
        /// the ramp handlers catch that and audit it as an error.
        /// </summary>
        internal ushort UserToPumpGradientTime(double userTime)
        {
            return (Convert.ToUInt16(userTime * 100));
        }
        
        /// <summary>
        /// Divides by 60 and scales by 100 before a 16-bit conversion, so 90 becomes 150, and
        /// results above 65535 throw OverflowException even though the return type is uint.
        /// PumpToUserPurgeTime undoes the conversion.
        /// </summary>
        internal uint UserToPumpPurgeTime(double userTime)
        {
            return (Convert.ToUInt16(userTime / 60.0 * 100));
        }
        
        /// <summary>
        /// Inverse of UserToPumpPurgeTime: 150 gives 1.5 × 60 = 90. InitProperties casts the result
        /// to int, dropping any fraction.
        /// </summary>
        internal double PumpToUserPurgeTime(uint userTime)
        {
            return ((userTime) / 100.0) * 60.0;
        }

        /// <summary>
        /// Set by CreateDevice in Init and null before that; every property, handler and audit
        /// message in this class goes through it.
        /// </summary>
        public IDevice Device { get; private set; }
        /// <summary>
        /// Creates the pump device on the owner's instrument under the configured pump device name,
        /// with the owner set as its parent. All latch, sync, broadcast and preflight events of the
        /// device are routed to the handlers of this class here, so they can fire only after Init.
        /// </summary>
        private void CreateDevice()
        {
            Device = _driver.Ddk.CreateDeviceOnInstrument(_driver.ConfigurationSettings.PumpDeviceName, Definitions.PumpDeviceHelpText, _owner.InstrumentMap);

            IAttributeDefinition attributeDefinition = Device as IAttributeDefinition;
            if (attributeDefinition != null)
            {
                // Reached only when the device object implements IAttributeDefinition; otherwise
                // no attribute is added and creation continues.
                attributeDefinition.AddSmall(772, '\0');
            }

            Device.SetOwner(_owner);

            Device.AuditLevel = Definitions.PumpDeviceAuditLevel;
            Device.OnLatch += new RuntimeEventHandler(OnLatch);
            Device.OnSync += new RuntimeEventHandler(OnSync);
            Device.OnBroadcast += new BroadcastEventHandler(OnBroadcast);
            Device.OnPreflightSync += new PreflightEventHandler(OnPreflightSync);
            Device.OnPreflightBegin += new PreflightEventHandler(OnPreflightBegin);
            Device.OnBatchPreflightEnd += new BatchPreflightEventHandler(OnBatchPreflightEnd);
        }

        public IStruct PressureStruct { get; private set; }
        public IDoubleProperty PressureProperty { get; private set; }
        public IDoubleProperty PressureLowerLimitProperty { get; private set; }
        public IDoubleProperty PressureUpperLimitProperty { get; private set; }
        /// <summary>
        /// The pressure range runs from 0 to the hardware's maximum pressure converted to user
        /// units, with a digit count chosen by the driver. One data type object is shared by the
        /// reading and both limits, so all three have the same range, precision and unit. The
        /// reading is made the struct's default get property.
        /// </summary>
        private void CreatePressureStruct()
        {
            double pumpModelMaxPressure = _driver.PumpToUserPressure(_driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure);
            int digitCount = _driver.GetPressurePropertyDigitCount();
            ITypeDouble pressureDataType = _driver.Ddk.CreateDouble(0, pumpModelMaxPressure, digitCount);
            pressureDataType.Unit = _driver.ConfigurationSettings.PressureUnits;

            PressureStruct = Device.CreateStruct(Definitions.PressureStructName, Definitions.PressureStructHelpText);

            PressureProperty = PressureStruct.CreateStandardProperty(StandardPropertyID.Pressure, pressureDataType);
            PressureProperty.HelpText = Definitions.PressurePropertyHelpText;

            // Only the two limits get preflight and set handlers; the pressure reading itself is
            // filled by UpdateProperties.
            PressureLowerLimitProperty = PressureStruct.CreateStandardProperty(StandardPropertyID.PressureLowerLimit, pressureDataType);
            PressureLowerLimitProperty.HelpText = Definitions.PressureLowerLimitPropertyHelpText;
            PressureLowerLimitProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPressureLowerLimit);
            PressureLowerLimitProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPressureLowerLimit);

            PressureUpperLimitProperty = PressureStruct.CreateStandardProperty(StandardPropertyID.PressureUpperLimit, pressureDataType);
            PressureUpperLimitProperty.HelpText = Definitions.PressureUpperLimitPropertyHelpText;
            PressureUpperLimitProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPressureUpperLimit);
            PressureUpperLimitProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPressureUpperLimit);

            PressureStruct.DefaultGetProperty = PressureProperty;
        }

        /// <summary>
        /// Upper limit in user units for preflight checks: the property's value when it has one,
        /// otherwise the hardware maximum. Before Connect the property is null, so the maximum is
        /// used.
        /// </summary>
        internal double PressureCurrentUpperLimit
        {
            get
            {
                if (PressureUpperLimitProperty.Value.HasValue)
                {
                    return PressureUpperLimitProperty.Value.Value;
                }
                else
                {
                    return _driver.PumpToUserPressure(_driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure);
                }
            }
        }

        /// <summary>
        /// Lower limit in user units for preflight checks, 0 when the property holds no value.
        /// </summary>
        internal double PressureCurrentLowerLimit
        {
            get
            {
                if (PressureLowerLimitProperty.Value.HasValue)
                {
                    return PressureLowerLimitProperty.Value.Value;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Attaches a FlowHandlerRunContext to a run context the first time this handler sees it;
        /// custom data of any other type is replaced. Slot 1 of it gets a PreflightFlowUnit, in
        /// which the pressure limit handlers track limit changes through the program being checked.
        /// </summary>
        private void OnPreflightBegin(PreflightEventArgs args)
        {
            if (args.RunContext != null)
            {
                FlowHandlerRunContext runContext = args.RunContext.CustomData as FlowHandlerRunContext;
                if (runContext == null)
                {
                    // One slot per flow component, four as created in CreateFlowHandler; only slot
                    // 1 is used in this class.
                    runContext = new FlowHandlerRunContext(FlowHandler.ComponentProperties.Length);
                    args.RunContext.CustomData = runContext;

                    PreflightFlowUnit unit = new PreflightFlowUnit();

                    // The device's current limits are seeded only for a pre-execution check or a
                    // manual ready check; in other checks the unit keeps whatever values
                    // PreflightFlowUnit starts with.
                    if (args.RunContext.IsPreExecCheck || (args.RunContext.IsReadyCheck && args.RunContext.IsManual))
                    {
                        unit.currentUpperPressLimit = PressureCurrentUpperLimit;
                        unit.currentLowerPressLimit = PressureCurrentLowerLimit;
                    }

                    runContext.SetCustomData(1, unit); 
                }
            }
        }

        /// <summary>
        /// Returns slot 1 of a FlowHandlerRunContext, or null for any other object including null;
        /// callers cast the result with as, so they also get null when the slot holds something
        /// else.
        /// </summary>
        private object GetFlowHandlerCustomPreflightData(object blob)
        {
            FlowHandlerRunContext fhBlob = blob as FlowHandlerRunContext;
            if (fhBlob != null)
            {
                return fhBlob.CustomData(1);
            }

            return null;
        }

        /// <summary>
        /// Compares the two remembered limits only when exactly one of the two set flags is true
        /// and both limits have values; once both flags are true, the set handlers compare on each
        /// change instead. Example: a pre-execution check seeds the upper limit with 300 and the
        /// program sets only the lower limit to 350, so 350 &gt; 300 is reported and
        /// issuedPressureError is set, which makes OnBatchPreflightEnd skip this entry.
        /// </summary>
        private void OnPreflightSync(PreflightEventArgs args)
        {
            PreflightFlowUnit unit = GetFlowHandlerCustomPreflightData(args.RunContext.CustomData) as PreflightFlowUnit;
            if (unit != null)
            {
                if (unit.lowerLimitSetThisTimeStamp != unit.upperLimitSetThisTimeStamp)
                {
                    if (unit.currentLowerPressLimit != null && unit.currentUpperPressLimit != null)
                    {
                        if (unit.currentLowerPressLimit.Value > unit.currentUpperPressLimit.Value)
                        {
                            string auditMessage = string.Format(Resources.Pf_Err_Pressure_UpperLimit_Smaller_Lower_Limit,
                                                             unit.currentUpperPressLimit.Value, unit.currentLowerPressLimit.Value,
                                                             _driver.ConfigurationSettings.PressureUnits);

                            Device.AuditMessage(AuditLevel.Error, auditMessage);
                            unit.issuedPressureError = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replays the pressure limit assignments of the batch entries in order, starting from the
        /// device's current limits, and checks the pair at every latch step. Limits carry over from
        /// one entry into the next, at most one error is reported per batch, and entries without a
        /// unit or already marked with a pressure error are skipped and contribute no limit
        /// changes. Example: with current limits 0 and 400, entry 1 sets only the lower limit to
        /// 300 and entry 2 only the upper limit to 200, so entry 2's next latch reports 200 &lt;
        /// 300.
        /// </summary>
        private void OnBatchPreflightEnd(BatchPreflightEventArgs args)
        {
            int batchEntryCounter = 0;
            double currentLower = PressureCurrentLowerLimit;
            double currentUpper = PressureCurrentUpperLimit;
            bool issuedBatchPressError = false;

            foreach (IBatchEntryPreflight batchEntry in args.BatchPreflight.Entries)
            {
                batchEntryCounter++;

                if (batchEntry != null)
                {
                    if (batchEntry.RunContext != null)
                    {
                        PreflightFlowUnit unit = GetFlowHandlerCustomPreflightData(batchEntry.RunContext.CustomData) as PreflightFlowUnit;
                        if (batchEntry.RunContext != null)
                        {
                            if (unit != null)
                            {
                                if (!issuedBatchPressError)
                                {
                                    if (!unit.issuedPressureError)
                                    {
                                        foreach (IProgramStep step in batchEntry.RunContext.ProgramSteps)
                                        {
                                            IPropertyAssignmentStep propertyAssignmentStep = step as IPropertyAssignmentStep;
                                            ILatchStep latch = step as ILatchStep;

                                            // An assignment of either limit property moves the
                                            // running value; an assignment without a value leaves
                                            // it unchanged.
                                            if (propertyAssignmentStep != null &&
                                                propertyAssignmentStep.Property == PressureUpperLimitProperty)
                                            {
                                                IDoublePropertyValue propVal = propertyAssignmentStep.Value as IDoublePropertyValue;
                                                if (propVal.Value != null)
                                                {
                                                    currentUpper = propVal.Value.Value;
                                                }
                                            }
                                            else if (propertyAssignmentStep != null &&
                                                     propertyAssignmentStep.Property == PressureLowerLimitProperty)
                                            {
                                                IDoublePropertyValue propVal = propertyAssignmentStep.Value as IDoublePropertyValue;
                                                if (propVal.Value != null)
                                                {
                                                    currentLower = propVal.Value.Value;
                                                }
                                            }

                                            else if (latch != null)
                                            {
                                                // Checks happen only at latch steps, so an inverted
                                                // pair that is put right before the next latch is
                                                // not reported.
                                                if (!issuedBatchPressError && (currentUpper < currentLower))
                                                {
                                                    string auditMessage = string.Format(Resources.Pf_Err_Pressure_UpperLimit_Smaller_Lower_Limit,
                                                                                     currentUpper, currentLower,
                                                                                     _driver.ConfigurationSettings.PressureUnits);

                                                    Device.AuditMessage(AuditLevel.Error, auditMessage);
                                                    issuedBatchPressError = true;
                                                }
                                            }
                                        }

                                    }                                    
                                }                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does two separate checks. First, when preflight state exists, it records the new upper
        /// limit and, once the lower limit has also been set through the program, reports an upper
        /// limit below the lower one. Second, it converts the value to bar and reports a negative
        /// result or one above the hardware maximum by MaxPressureRoundingError or more. Problems
        /// become error audit messages, not exceptions to the caller, because the try block catches
        /// its own throws.
        /// </summary>
        private void OnPreflightSetPressureUpperLimit(SetPropertyEventArgs args)
        {
            if (args != null)
            {
                if (args.RunContext != null)
                {
                    SetDoublePropertyEventArgs propertyArgs = args as SetDoublePropertyEventArgs;

                    PreflightFlowUnit unit = GetFlowHandlerCustomPreflightData(args.RunContext.CustomData) as PreflightFlowUnit;

                    if (unit != null)
                    {
                        if (propertyArgs != null)
                        {
                            if (propertyArgs.NewValue != null)
                            {
                                unit.currentUpperPressLimit = (double)propertyArgs.NewValue;
                                unit.upperLimitSetThisTimeStamp = true;

                                // currentLowerPressLimit holds a value whenever
                                // lowerLimitSetThisTimeStamp is true, because the lower limit
                                // handler sets both together from a non-null value.
                                if (unit.upperLimitSetThisTimeStamp && unit.lowerLimitSetThisTimeStamp)
                                {
                                    if (unit.currentLowerPressLimit.Value > unit.currentUpperPressLimit.Value)
                                    {
                                        string auditMessage = string.Format(Resources.Pf_Err_Pressure_UpperLimit_Smaller_Lower_Limit,
                                                                         unit.currentUpperPressLimit.Value, unit.currentLowerPressLimit.Value,
                                                                         _driver.ConfigurationSettings.PressureUnits);

                                        Device.AuditMessage(AuditLevel.Error, auditMessage);
                                        unit.issuedPressureError = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (!(args is SetDoublePropertyEventArgs))
                {
                    // Throwing here only turns a missing or non-double value into an audited error
                    // with the NoValue text; the catch below ends the handler.
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                double value = doublePropertyEventArgs.NewValue.Value;
                double pumpValue = UserToPumpPressure(value);
                if (pumpValue < 0)
                {
                    throw new ArgumentOutOfRangeException(Resources.UpperPressureLimitOutOfRange);
                }

                // error is the overshoot above the hardware maximum in bar. An overshoot smaller
                // than MaxPressureRoundingError passes, because OnSetPressureUpperLimit snaps it
                // to the maximum. Example: with a 400 bar maximum, a value whose conversion gives
                // a little over 400 but within the tolerance is accepted and later written as
                // exactly 400.
                double error = pumpValue - _driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure;
                if ((error > 0) && (error >= Definitions.MaxPressureRoundingError))
                {
                    throw new ArgumentOutOfRangeException(Resources.UpperPressureLimitOutOfRange);
                }
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Writes the new upper limit to the pump while keeping the pump's current minimum, then
        /// shows the value actually written, converted back to user units. Apart from the snap
        /// below, no range check is done here; range errors are reported by the preflight handler.
        /// </summary>
        private void OnSetPressureUpperLimit(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (!(args is SetDoublePropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                double value = (double)doublePropertyEventArgs.NewValue;
                double pumpValue = UserToPumpPressure(value);

                double error = pumpValue - _driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure;
                // A value that lies above the hardware maximum only by less than the rounding
                // tolerance is sent as exactly the maximum.
                if ((error > 0) && (error < Definitions.MaxPressureRoundingError))
                {
                    pumpValue = _driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure;
                }

                // Reading the current minimum and writing the new pair inside one lock keeps a
                // concurrent lower-limit write from being lost between the read and the write.
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.PressureLimits = new PressureLimits(_driver.CommWrapper.PressureLimits.Minimum, pumpValue);
                }

                // The property shows the snapped value, so after a snap it can differ slightly
                // from what was entered.
                PressureUpperLimitProperty.Update(PumpToUserPressure(pumpValue));
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Mirror of OnPreflightSetPressureUpperLimit for the lower limit. Its range check is also
        /// against the hardware maximum, not against the upper limit; the comparison with the upper
        /// limit happens only through the preflight unit, here and in OnPreflightSync.
        /// </summary>
        private void OnPreflightSetPressureLowerLimit(SetPropertyEventArgs args)
        {
            if (args != null)
            {
                if (args.RunContext != null)
                {
                    SetDoublePropertyEventArgs propertyArgs = args as SetDoublePropertyEventArgs;

                    PreflightFlowUnit unit = GetFlowHandlerCustomPreflightData(args.RunContext.CustomData) as PreflightFlowUnit;

                    if (propertyArgs != null)
                    {
                        if (unit != null)
                        {
                            if (propertyArgs.NewValue != null)
                            {
                                unit.currentLowerPressLimit = propertyArgs.NewValue;
                                unit.lowerLimitSetThisTimeStamp = true;

                                if (unit.upperLimitSetThisTimeStamp && unit.lowerLimitSetThisTimeStamp)
                                {
                                    // currentUpperPressLimit holds a value here because the upper
                                    // limit handler sets it, from a non-null value, together with
                                    // its flag.
                                    if (unit.currentUpperPressLimit.Value < unit.currentLowerPressLimit.Value)
                                    {
                                        string auditMessage = string.Format(Resources.Pf_Err_Pressure_UpperLimit_Smaller_Lower_Limit,
                                                                         unit.currentUpperPressLimit.Value, unit.currentLowerPressLimit.Value,
                                                                         _driver.ConfigurationSettings.PressureUnits);
                                        Device.AuditMessage(AuditLevel.Error, auditMessage);
                                        unit.issuedPressureError = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (!(args is SetDoublePropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                double value = doublePropertyEventArgs.NewValue.Value;
                double pumpValue = UserToPumpPressure(value);
                if (pumpValue < 0)
                {
                    throw new ArgumentOutOfRangeException(Resources.LowerPressureLimitOutOfRange);
                }

                double error = pumpValue - _driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure;
                if ((error > 0) && (error >= Definitions.MaxPressureRoundingError))
                {
                    throw new ArgumentOutOfRangeException(Resources.LowerPressureLimitOutOfRange);
                }
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Mirror of OnSetPressureUpperLimit: after the same snap of a small overshoot to the
        /// hardware maximum, the value becomes the pump's minimum while the pump's current maximum
        /// is kept, both inside one lock.
        /// </summary>
        private void OnSetPressureLowerLimit(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (!(args is SetDoublePropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                double value = (double)doublePropertyEventArgs.NewValue;
                double pumpValue = UserToPumpPressure(value);

                double error = pumpValue - _driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure;
                if ((error > 0) && (error < Definitions.MaxPressureRoundingError))
                {
                    pumpValue = _driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure;
                }

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.PressureLimits = new PressureLimits(pumpValue, _driver.CommWrapper.PressureLimits.Maximum);
                }

                PressureLowerLimitProperty.Update(PumpToUserPressure(pumpValue));
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message); 
            }
        }

        public IDoubleProperty SolventCompressibilityProperty { get; private set; }
        /// <summary>
        /// Range, precision and unit come from Definitions; no set handler is attached, and
        /// UpdateProperties stores the pump's reading without conversion.
        /// </summary>
        private void CreateSolventCompressibilityProperty()
        {
            ITypeDouble type = _driver.Ddk.CreateDouble(Definitions.SolventCompressibilityPropertyMinValue, Definitions.SolventCompressibilityPropertyMaxValue, Definitions.SolventCompressibilityPropertyDigitCount);
            type.Unit = Definitions.SolventCompressibilityPropertyUnit;

            SolventCompressibilityProperty = Device.CreateProperty(Definitions.SolventCompressibilityPropertyName, Definitions.SolventCompressibilityPropertyHelpText, type);
            SolventCompressibilityProperty.AuditLevel = Definitions.SolventCompressibilityPropertyAuditLevel;
        }

        public IDoubleProperty SealFrictionBufferPiston1Property { get; private set; }
        public IDoubleProperty SealFrictionBufferPiston2Property { get; private set; }
        public IDoubleProperty SealFrictionWorkPiston1Property { get; private set; }
        public IDoubleProperty SealFrictionWorkPiston2Property { get; private set; }
        /// <summary>
        /// The four seal friction values share one data type whose unit is the configured pressure
        /// unit, and UpdateProperties converts each pump reading with PumpToUserPressure before
        /// storing it.
        /// </summary>
        private void CreateSealFrictionProperties()
        {
            ITypeDouble type = _driver.Ddk.CreateDouble(Definitions.SealFrictionPropertyMinValue, Definitions.SealFrictionPropertyMaxValue, Definitions.SealFrictionPropertyDigitCount);
            type.Unit = _driver.ConfigurationSettings.PressureUnits;

            SealFrictionWorkPiston1Property = Device.CreateProperty(Definitions.SealFrictionWorkPiston1PropertyName, Definitions.SealFrictionWorkPiston1PropertyHelpText, type);
            SealFrictionWorkPiston1Property.AuditLevel = Definitions.SealFrictionPropertyAuditLevel;
            SealFrictionWorkPiston2Property = Device.CreateProperty(Definitions.SealFrictionWorkPiston2PropertyName, Definitions.SealFrictionWorkPiston2PropertyHelpText, type);
            SealFrictionWorkPiston2Property.AuditLevel = Definitions.SealFrictionPropertyAuditLevel;

            SealFrictionBufferPiston1Property = Device.CreateProperty(Definitions.SealFrictionBufferPiston1PropertyName, Definitions.SealFrictionBufferPiston1PropertyHelpText, type);
            SealFrictionBufferPiston1Property.AuditLevel = Definitions.SealFrictionPropertyAuditLevel;
            SealFrictionBufferPiston2Property = Device.CreateProperty(Definitions.SealFrictionBufferPiston2PropertyName, Definitions.SealFrictionBufferPiston2PropertyHelpText, type);
            SealFrictionBufferPiston2Property.AuditLevel = Definitions.SealFrictionPropertyAuditLevel;
        }

        public IDoubleProperty RunTimeProperty { get; private set; }
        /// <summary>
        /// Holds the pump's run time in minutes, taken from HardwareStatus.RunTime.TotalMinutes in
        /// UpdateProperties.
        /// </summary>
        private void CreateRunTimeProperty()
        {
            ITypeDouble type = _driver.Ddk.CreateDouble(0, Definitions.RunTimePropertyMaxValue, Definitions.RunTimeDigitCount);
            type.Unit = Definitions.RunTimePropertyUnit;

            RunTimeProperty = Device.CreateProperty(Definitions.RunTimePropertyName, Definitions.RunTimePropertyHelpText, type);
            RunTimeProperty.AuditLevel = Definitions.RunTimePropertyAuditLevel;
        }

        public IIntProperty ReadyProperty { get; private set; }
        /// <summary>
        /// Two named values from Definitions; UpdateProperties writes Convert.ToInt32 of the test
        /// for NoError, so 1 when the pump has no error and 0 otherwise.
        /// </summary>
        private void CreateReadyProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.ReadyPropertyMinValue, Definitions.ReadyPropertyMaxValue);
            type.AddNamedValue(Definitions.ReadyPropertyNamedValueNotReady, Definitions.ReadyPropertyValueNotReady);
            type.AddNamedValue(Definitions.ReadyPropertyNamedValueReady, Definitions.ReadyPropertyValueReady);

            ReadyProperty = Device.CreateStandardProperty(StandardPropertyID.Ready, type);
            ReadyProperty.AuditLevel = Definitions.ReadyPropertyAuditLevel;
        }

        public IFlowHandler FlowHandler { get; private set; }
        /// <summary>
        /// Creates a four-component flow handler whose nominal flow ranges from 0 to the hardware
        /// maximum in user units, names the four solvents from configuration, and hooks preflight,
        /// set and ramp handlers on the nominal flow and on components B, C and D. Component A,
        /// index 0, gets no handlers; RecalculateSolventProportions sets it as the remainder.
        /// </summary>
        private void CreateFlowHandler()
        {
            double pumpModelMaxFlowRate = _driver.PumpToUserFlowRate(_driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedFlowRate);
            ITypeDouble nominalFlowRateDataType = _driver.Ddk.CreateDouble(0, pumpModelMaxFlowRate, Definitions.FlowPropertyDigitCount);
            nominalFlowRateDataType.Unit = Definitions.FlowPropertyUnit;

            FlowHandler = Device.CreateFlowHandler(nominalFlowRateDataType, 4, Definitions.SolventProportionPropertyDigitCount);
            FlowHandler.FlowNominalProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetFlowRate);
            FlowHandler.FlowNominalProperty.OnSetProperty += new SetPropertyEventHandler(OnSetFlowRate);
            FlowHandler.FlowNominalProperty.OnPreflightSetRamp += new SetRampEventHandler(OnPreflightSetFlowRateRamp);
            FlowHandler.FlowNominalProperty.OnSetRamp += new SetRampEventHandler(OnSetFlowRateRamp);

            FlowHandler.EquateProperties[0].Update(_driver.ConfigurationSettings.SolventAName);
            FlowHandler.EquateProperties[1].Update(_driver.ConfigurationSettings.SolventBName);
            FlowHandler.EquateProperties[2].Update(_driver.ConfigurationSettings.SolventCName);
            FlowHandler.EquateProperties[3].Update(_driver.ConfigurationSettings.SolventDName);

            FlowHandler.ComponentProperties[1].OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetComponentB);
            FlowHandler.ComponentProperties[1].OnSetProperty += new SetPropertyEventHandler(OnSetComponentB);
            FlowHandler.ComponentProperties[1].OnPreflightSetRamp += new SetRampEventHandler(OnPreflightSetComponentBRamp);
            FlowHandler.ComponentProperties[1].OnSetRamp += new SetRampEventHandler(OnSetComponentBRamp);

            FlowHandler.ComponentProperties[2].OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetComponentC);
            FlowHandler.ComponentProperties[2].OnSetProperty += new SetPropertyEventHandler(OnSetComponentC);
            FlowHandler.ComponentProperties[2].OnPreflightSetRamp += new SetRampEventHandler(OnPreflightSetComponentCRamp);
            FlowHandler.ComponentProperties[2].OnSetRamp += new SetRampEventHandler(OnSetComponentCRamp);

            FlowHandler.ComponentProperties[3].OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetComponentD);
            FlowHandler.ComponentProperties[3].OnSetProperty += new SetPropertyEventHandler(OnSetComponentD);
            FlowHandler.ComponentProperties[3].OnPreflightSetRamp += new SetRampEventHandler(OnPreflightSetComponentDRamp);
            FlowHandler.ComponentProperties[3].OnSetRamp += new SetRampEventHandler(OnSetComponentDRamp);


            // The helper ramp handler works on the same flow handler with four components; its
            // FlowValuesUpdated event feeds the nominal flow property, and its ramp limit
            // properties are assigned later in CreateMaxFlowRampProperty.
            _flowRampHandler = CmHelpers.FlowRampHandler.CreateFlowRampHandler(FlowHandler, 4, 0);
            _flowRampHandler.UpdateFlowNominal = true;
            _flowRampHandler.FlowValuesUpdated += new CmHelpers.FlowUpdatedEventHandler(_flowRampHandler_FlowValuesUpdated);
            _flowRampHandler.CurveProperty = CurveProperty;
        }

        /// <summary>
        /// Duration and limits are both rounded to two decimals before comparing, so 0.004 min
        /// counts as 0.00. A duration over MaxSupportedGradientLineTime throws, and the caller
        /// audits it as an error. A duration below MinSupportedGradientLineTimeResolution only
        /// produces an informational message, and only when start and end differ; a ramp whose
        /// start equals its end gets no message.
        /// </summary>
        private void CheckRampDuration(double userDuration, double start, double end)
        {
            if (Math.Round(userDuration, 2) > Math.Round(Definitions.MaxSupportedGradientLineTime, 2))
            {
                throw new ArgumentOutOfRangeException(string.Format(Resources.RampStepDurationTooLongFormat, userDuration, Definitions.MaxSupportedGradientLineTime));
            }

            if ((Math.Round(userDuration, 2) < Math.Round(Definitions.MinSupportedGradientLineTimeResolution, 2)) && (start != end))
            {
                Device.AuditMessage(AuditLevel.Message, string.Format(Resources.RampStepDurationTooShortFormat, userDuration, Definitions.MinSupportedGradientLineTimeResolution));
            }
        }

        /// <summary>
        /// Works in pump units. Zero is accepted even though it lies below the hardware minimum;
        /// any other value must lie between the minimum and the maximum inclusive, and anything
        /// outside throws. Example: with a minimum of 0.05, 0 passes, 0.01 fails and 0.05 passes.
        /// </summary>
        private void CheckFlowRate(double pumpFlowRate)
        {
            if ((pumpFlowRate < 0) || (pumpFlowRate > _driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedFlowRate))
            {
                throw new ArgumentOutOfRangeException(Resources.FlowRateOutOfRange);
            }

            if ((pumpFlowRate > 0) && (pumpFlowRate < _driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MinSupportedFlowRate))
            {
                throw new ArgumentOutOfRangeException(Resources.FlowRateOutOfRange);
            }
        }

        /// <summary>
        /// Proportions are percentages, and both 0 and 100 are accepted.
        /// </summary>
        private static void CheckSolventProportion(double solventProportion)
        {
            if ((solventProportion < 0) || (solventProportion > 100))
            {
                throw new ArgumentOutOfRangeException(Resources.SolventProportionOutOfRange);
            }
        }

        /// <summary>
        /// Shared preflight check for plain sets of B, C and D: a double value must be present and
        /// lie within 0 to 100. Failures are audited as errors here and nothing reaches the caller.
        /// The sum with the other components is not checked, since the set handler rebalances it.
        /// </summary>
        private void CheckSolventProportionArguments(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (!(args is SetDoublePropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                CheckSolventProportion(doublePropertyEventArgs.NewValue.Value);
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Preflight check for component ramps: both ends must be present and within 0 to 100, and
        /// the duration must pass CheckRampDuration. As in the plain check, failures become error
        /// audit messages.
        /// </summary>
        private void CheckSolventProportionRampArguments(SetRampEventArgs args)
        {
            try
            {
                SetDoubleRampEventArgs rampEventArgs = args as SetDoubleRampEventArgs;
                if (!(args is SetDoubleRampEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (rampEventArgs.StartValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (rampEventArgs.EndValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                // check start value
                double start = rampEventArgs.StartValue.Value;
                CheckSolventProportion(start);

                // check end value
                double end = rampEventArgs.EndValue.Value;
                CheckSolventProportion(end);

                double userDuration = rampEventArgs.Duration.Minutes;
                CheckRampDuration(userDuration, start, end);

            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Restores a sum of 100 after one component has changed by pouring the difference into the
        /// others in the order A, B, C, D, each clamped to 0..100, skipping the component named by
        /// index (1 for B, 2 for C, 3 for D). It stops at the first component that can take the
        /// whole remainder. A is always tried first and gets no audit message, while touching B, C
        /// or D emits a message that the eluent changed. Example: A 70, B 30 with B set to 50 gives
        /// rest −20, and A becomes 50.
        /// </summary>
        private void RecalculateSolventProportions(ref SolventProportions solventProportions, int index)
        {
            // rest is the distance of the sum from 100: positive when components must grow,
            // negative when they must shrink.
            double rest = 100 - (solventProportions.D + solventProportions.C + solventProportions.B + solventProportions.A);

            //eluentA
            if (solventProportions.A + rest > 100)
            {
                rest -= (100 - solventProportions.A);
                solventProportions.A = 100;
            }
            else if (solventProportions.A + rest < 0)
            {
                rest += solventProportions.A;
                solventProportions.A = 0;
            }
            else
            {
                solventProportions.A += rest;
                return;
            }

            //eluentB
            if (index != 1)
            {
                if (solventProportions.B + rest > 100)
                {
                    rest -= (100 - solventProportions.B);
                    solventProportions.B = 100;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentBChanged);
                }
                else if (solventProportions.B + rest < 0)
                {
                    rest += solventProportions.B;
                    solventProportions.B = 0;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentBChanged);
                }
                else
                {
                    solventProportions.B += rest;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentBChanged);
                    return;
                }
            }

            //eluentC
            if (index != 2)
            {
                if (solventProportions.C + rest > 100)
                {
                    rest -= (100 - solventProportions.C);
                    solventProportions.C = 100;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentCChanged);
                }
                else if (solventProportions.C + rest < 0)
                {
                    rest += solventProportions.C;
                    solventProportions.C = 0;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentCChanged);
                }
                else
                {
                    solventProportions.C += rest;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentCChanged);
                    return;
                }
            }

            //eluentD
            if (index != 3)
            {
                // Being last, the D branch does not update rest in its clamped cases.
                if (solventProportions.D + rest > 100)
                {
                    solventProportions.D = 100;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentDChanged);
                }
                else if (solventProportions.D + rest < 0)
                {
                    solventProportions.D = 0;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentDChanged);
                }
                else
                {
                    solventProportions.D += rest;
                    Device.AuditMessage(AuditLevel.Message, Resources.EluentDChanged);
                    return;
                }
            }
        }

        /// <summary>
        /// Checks a requested flow after converting it to pump units. Unlike the set handler, a
        /// missing or non-double value is passed over here without a message.
        /// </summary>
        private void OnPreflightSetFlowRate(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (doublePropertyEventArgs != null)
                {
                    if (doublePropertyEventArgs.NewValue != null)
                    {
                        double value = (double)doublePropertyEventArgs.NewValue;
                        double pumpValue = _driver.UserToPumpFlowRate(value);
                        CheckFlowRate(pumpValue);
                    }
                }
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Writes a fixed flow to the pump and records it as a zero-duration ramp at the current
        /// retention time, so a later OnSync in which flow is not ramped keeps this flow on both
        /// gradient lines. The property is updated with the requested user value, not read back
        /// from the pump.
        /// </summary>
        private void OnSetFlowRate(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (doublePropertyEventArgs == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }
                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                double value = (double)doublePropertyEventArgs.NewValue;
                lock (_driver.CommWrapperLock)
                {
                    double pumpValue = _driver.UserToPumpFlowRate(value);
                    _driver.CommWrapper.FlowRate = pumpValue;
                }

                FlowHandler.FlowNominalProperty.Update(value);
                // _pgmTime moves to this set's retention time even though no gradient is
                // collected, so the next OnSync interpolates the other quantities at the most
                // recent programmed time.
                _pgmTime = args.RetentionTime.Minutes;
                _flowRateRamp.startTime = args.RetentionTime.Minutes;
                _flowRateRamp.startValue = (double)doublePropertyEventArgs.NewValue;
                _flowRateRamp.endValue = (double)doublePropertyEventArgs.NewValue;
                _flowRateRamp.duration = 0;
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Checks both ends of a flow ramp against the pump's range in pump units and the duration,
        /// in user minutes, against the gradient line limits. Missing values are reported with the
        /// preflight-specific resource text.
        /// </summary>
        private void OnPreflightSetFlowRateRamp(SetRampEventArgs args)
        {
            try
            {
                SetDoubleRampEventArgs rampEventArgs = args as SetDoubleRampEventArgs;
                if (!(args is SetDoubleRampEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValueInPreflight); 
                }

                if (rampEventArgs.StartValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValueInPreflight);
                }

                if (rampEventArgs.EndValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValueInPreflight); 
                }

                double userDuration = rampEventArgs.Duration.Minutes;

                // check start value
                double start = (double)rampEventArgs.StartValue;
                double pumpStart = _driver.UserToPumpFlowRate(start);
                CheckFlowRate(pumpStart);

                // check end value
                double end = (double)rampEventArgs.EndValue;
                double pumpEnd = _driver.UserToPumpFlowRate(end);
                CheckFlowRate(pumpEnd); 

                CheckRampDuration(userDuration, start, end);
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Does not talk to the pump. It writes the ramp's flows, in pump units, into the two
        /// gradient lines, sets the lines' times and raises the flags that make OnSync send them.
        /// The Ramp record keeps user units and the unraised duration, so later interpolation
        /// follows the ramp as programmed. Example: 0.5 to 1.5 over 2 min at retention time 3 gives
        /// an end line time of 200 and a record starting at 3 with duration 2.
        /// </summary>
        private void OnSetFlowRateRamp(SetRampEventArgs args)
        {
            try
            {
                SetDoubleRampEventArgs rampEventArgs = args as SetDoubleRampEventArgs;
                if (rampEventArgs == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }
                if (rampEventArgs.StartValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }
                if (rampEventArgs.EndValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                double start = rampEventArgs.StartValue.Value;
                double pumpStart = _driver.UserToPumpFlowRate(start);
                _startLine.FlowRate = pumpStart;

                double end = rampEventArgs.EndValue.Value;
                double pumpEnd = _driver.UserToPumpFlowRate(end);
                _endLine.FlowRate = pumpEnd;

                double userDuration = rampEventArgs.Duration.Minutes;
                // A positive duration shorter than MinSupportedGradientLineTimeResolution is
                // raised to it before conversion; zero stays zero, which puts both lines at time
                // 0.
                if ((userDuration > 0) && (userDuration < Definitions.MinSupportedGradientLineTimeResolution))
                {
                    userDuration = Definitions.MinSupportedGradientLineTimeResolution;
                }

                _startLine.Time = 0;
                _endLine.Time = UserToPumpGradientTime(userDuration);

                _gradientDataCollected = true;
                _flowRateRampSet = true;
                _pgmTime = args.RetentionTime.Minutes;
                _flowRateRamp.startTime = args.RetentionTime.Minutes;
                _flowRateRamp.startValue = rampEventArgs.StartValue.Value;
                _flowRateRamp.endValue = rampEventArgs.EndValue.Value;
                _flowRateRamp.duration = rampEventArgs.Duration.Minutes;

            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Only presence and range of the value are checked; the other components are rebalanced at
        /// run time by OnSetComponentB.
        /// </summary>
        private void OnPreflightSetComponentB(SetPropertyEventArgs args)
        {
            CheckSolventProportionArguments(args);
        }

        /// <summary>
        /// Sets component B on the pump at once: the pump's current composition is read, B
        /// replaced, the rest rebalanced with B kept, and the result written back, all inside one
        /// lock so no other composition write can land in between. Example: a pump at 70/30/0/0
        /// with B set to 50 becomes 50/50/0/0. The value is also stored as a zero-duration ramp for
        /// OnSync.
        /// </summary>
        private void OnSetComponentB(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (doublePropertyEventArgs == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }
                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                lock (_driver.CommWrapperLock)
                {
                    SolventProportions currentProportions = _driver.CommWrapper.SolventProportions;
                    currentProportions.B = (double)doublePropertyEventArgs.NewValue;
                    RecalculateSolventProportions(ref currentProportions, 1);
                    _driver.CommWrapper.SolventProportions = currentProportions;
                }
                _pgmTime = args.RetentionTime.Minutes;
                _componentBRamp.startTime = args.RetentionTime.Minutes;
                _componentBRamp.startValue = (double)doublePropertyEventArgs.NewValue;
                _componentBRamp.endValue = (double)doublePropertyEventArgs.NewValue;
                _componentBRamp.duration = 0;
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        private void OnPreflightSetComponentBRamp(SetRampEventArgs args)
        {
            CheckSolventProportionRampArguments(args);
        }

        /// <summary>
        /// Puts the ramp's start and end values for B into the two gradient lines, rebalancing each
        /// line with B kept, and marks B as ramped for OnSync. Unlike the flow ramp handler, the
        /// duration is converted as given, with no minimum. When several ramps are handled before
        /// one OnSync, each writes _endLine.Time, so the last one handled sets the line length.
        /// </summary>
        private void OnSetComponentBRamp(SetRampEventArgs args)
        {
            try
            {
                SetDoubleRampEventArgs rampEventArgs = args as SetDoubleRampEventArgs;
                if (rampEventArgs == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }
                if (rampEventArgs.StartValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }
                if (rampEventArgs.EndValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                // Each line is rebalanced from the composition it already holds, so ramps of
                // several components before the same sync build on each other's values in the
                // lines.
                SolventProportions startSolventProportions = _startLine.SolventProportions;
                startSolventProportions.B = (double)rampEventArgs.StartValue;
                RecalculateSolventProportions(ref startSolventProportions, 1);
                _startLine.SolventProportions = startSolventProportions;

                SolventProportions endSolventProportions = _endLine.SolventProportions;
                endSolventProportions.B = (double)rampEventArgs.EndValue;
                RecalculateSolventProportions(ref endSolventProportions, 1);
                _endLine.SolventProportions = endSolventProportions;

                _startLine.Time = 0;
                _endLine.Time = UserToPumpGradientTime(rampEventArgs.Duration.Minutes);
                _gradientDataCollected = true;
                _componentBRampSet = true;
                _pgmTime = args.RetentionTime.Minutes;
                _componentBRamp.startTime = args.RetentionTime.Minutes;
                _componentBRamp.startValue = (double)rampEventArgs.StartValue;
                _componentBRamp.endValue = (double)rampEventArgs.EndValue;
                _componentBRamp.duration = rampEventArgs.Duration.Minutes;
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        private void OnPreflightSetComponentC(SetPropertyEventArgs args)
        {
            CheckSolventProportionArguments(args);
        }

        /// <summary>
        /// Same as OnSetComponentB for component C, with index 2 keeping C fixed during
        /// rebalancing.
        /// </summary>
        private void OnSetComponentC(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (doublePropertyEventArgs == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }
                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                lock (_driver.CommWrapperLock)
                {
                    SolventProportions currentProportions = _driver.CommWrapper.SolventProportions;
                    currentProportions.C = (double)doublePropertyEventArgs.NewValue;

                    RecalculateSolventProportions(ref currentProportions, 2);
                    _driver.CommWrapper.SolventProportions = currentProportions;
                }
                _pgmTime = args.RetentionTime.Minutes;
                _componentCRamp.startTime = args.RetentionTime.Minutes;
                _componentCRamp.startValue = (double)doublePropertyEventArgs.NewValue;
                _componentCRamp.endValue = (double)doublePropertyEventArgs.NewValue;
                _componentCRamp.duration = 0;
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        private void OnPreflightSetComponentCRamp(SetRampEventArgs args)
        {
            CheckSolventProportionRampArguments(args);
        }

        /// <summary>
        /// Same as OnSetComponentBRamp for component C, with index 2; it also overwrites
        /// _endLine.Time with this ramp's duration.
        /// </summary>
        private void OnSetComponentCRamp(SetRampEventArgs args)
        {
            try
            {
                SetDoubleRampEventArgs rampEventArgs = args as SetDoubleRampEventArgs;
                if (rampEventArgs == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }
                if (rampEventArgs.StartValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }
                if (rampEventArgs.EndValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                SolventProportions startSolventProportions = _startLine.SolventProportions;
                startSolventProportions.C = (double)rampEventArgs.StartValue;
                RecalculateSolventProportions(ref startSolventProportions, 2);
                _startLine.SolventProportions = startSolventProportions;

                SolventProportions endSolventProportions = _endLine.SolventProportions;
                endSolventProportions.C = (double)rampEventArgs.EndValue;
                RecalculateSolventProportions(ref endSolventProportions, 2);
                _endLine.SolventProportions = endSolventProportions;

                _startLine.Time = 0;
                _endLine.Time = UserToPumpGradientTime(rampEventArgs.Duration.Minutes);

                _gradientDataCollected = true;
                _componentCRampSet = true;

                _pgmTime = args.RetentionTime.Minutes;
                _componentCRamp.startTime = args.RetentionTime.Minutes;
                _componentCRamp.startValue = (double)rampEventArgs.StartValue;
                _componentCRamp.endValue = (double)rampEventArgs.EndValue;
                _componentCRamp.duration = rampEventArgs.Duration.Minutes;
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        private void OnPreflightSetComponentD(SetPropertyEventArgs args)
        {
            CheckSolventProportionArguments(args);
        }

        /// <summary>
        /// Same as OnSetComponentB for component D, with index 3 keeping D fixed during
        /// rebalancing.
        /// </summary>
        private void OnSetComponentD(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (doublePropertyEventArgs == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }
                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                lock (_driver.CommWrapperLock)
                {
                    SolventProportions currentProportions = _driver.CommWrapper.SolventProportions;
                    currentProportions.D = (double)doublePropertyEventArgs.NewValue;

                    RecalculateSolventProportions(ref currentProportions, 3);
                    _driver.CommWrapper.SolventProportions = currentProportions;
                }
                _pgmTime = args.RetentionTime.Minutes;
                _componentDRamp.startTime = args.RetentionTime.Minutes;
                _componentDRamp.startValue = (double)doublePropertyEventArgs.NewValue;
                _componentDRamp.endValue = (double)doublePropertyEventArgs.NewValue;
                _componentDRamp.duration = 0;
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        private void OnPreflightSetComponentDRamp(SetRampEventArgs args)
        {
            CheckSolventProportionRampArguments(args);
        }

        /// <summary>
        /// Same as OnSetComponentBRamp for component D, with index 3; it also overwrites
        /// _endLine.Time with this ramp's duration.
        /// </summary>
        private void OnSetComponentDRamp(SetRampEventArgs args)
        {
            try
            {
                SetDoubleRampEventArgs rampEventArgs = args as SetDoubleRampEventArgs;
                if (rampEventArgs == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }
                if (rampEventArgs.StartValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }
                if (rampEventArgs.EndValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                SolventProportions startSolventProportions = _startLine.SolventProportions;
                startSolventProportions.D = (double)rampEventArgs.StartValue;
                RecalculateSolventProportions(ref startSolventProportions, 3);
                _startLine.SolventProportions = startSolventProportions;

                SolventProportions endSolventProportions = _endLine.SolventProportions;
                endSolventProportions.D = (double)rampEventArgs.EndValue;
                RecalculateSolventProportions(ref endSolventProportions, 3);
                _endLine.SolventProportions = endSolventProportions;

                _startLine.Time = 0;
                _endLine.Time = UserToPumpGradientTime(rampEventArgs.Duration.Minutes);

                _gradientDataCollected = true;
                _componentDRampSet = true;

                _pgmTime = args.RetentionTime.Minutes;
                _componentDRamp.startTime = args.RetentionTime.Minutes;
                _componentDRamp.startValue = (double)rampEventArgs.StartValue;
                _componentDRamp.endValue = (double)rampEventArgs.EndValue;
                _componentDRamp.duration = rampEventArgs.Duration.Minutes;
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Keeps the nominal flow property equal to the value the helper ramp handler reports.
        /// </summary>
        void _flowRampHandler_FlowValuesUpdated(object sender, FlowUpdatedEventArgs args)
        {
            FlowHandler.FlowNominalProperty.Update(args.FlowNominal);
        }

        public IStringProperty ModelNoProperty { get; private set; }
        /// <summary>
        /// The model number is a fixed value from Definitions set once here; ResetProperties leaves
        /// it alone, and Disconnect writes the same value to the CommWrapper's PumpName.
        /// </summary>
        private void CreateModelNoProperty()
        {
            ITypeString type = _driver.Ddk.CreateString(Definitions.ModelNoPropertyLength);

            ModelNoProperty = Device.CreateStandardProperty(StandardPropertyID.ModelNo, type);
            ModelNoProperty.AuditLevel = Definitions.ModelNoPropertyAuditLevel;
            ModelNoProperty.Update(Definitions.ModelNoPropertyValue);
        }

        public IIntProperty ModelVariantProperty { get; private set; }
        /// <summary>
        /// The type has a single named value and the property is set to it at creation; nothing in
        /// this class changes it afterwards.
        /// </summary>
        private void CreateModelVariantProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.ModelVariantPropertyMinValue, Definitions.ModelVariantPropertyMaxValue);
            type.AddNamedValue(Definitions.ModelVariantPropertyNamedValueLpg, Definitions.ModelVariantPropertyValueLpg);

            ModelVariantProperty = Device.CreateProperty(Definitions.ModelVariantPropertyName, Definitions.ModelVariantPropertyHelpText, type);
            ModelVariantProperty.AuditLevel = Definitions.ModelVariantPropertyAuditLevel;
            ModelVariantProperty.Update(Definitions.ModelVariantPropertyValueLpg);
        }

        public IStringProperty SerialNoProperty { get; private set; }
        /// <summary>
        /// Filled from the pump's serial number in InitProperties and cleared to an empty string by
        /// ResetProperties.
        /// </summary>
        private void CreateSerialNoProperty()
        {
            ITypeString type = _driver.Ddk.CreateString(Definitions.SerialNoPropertyLength);

            SerialNoProperty = Device.CreateStandardProperty(StandardPropertyID.DeviceSerialNumber, type);
            SerialNoProperty.AuditLevel = Definitions.SerialNoPropertyAuditLevel;
        }

        public IDoubleProperty CamPositionProperty { get; private set; }
        /// <summary>
        /// Range 0 to 359.99 in the unit from Definitions; UpdateProperties stores null when the
        /// pump reports NaN.
        /// </summary>
        private void CreateCamPositionProperty()
        {
            ITypeDouble type = _driver.Ddk.CreateDouble(0, 359.99, Definitions.CamPositionDigitCount);
            type.Unit = Definitions.CamPositionPropertyUnit;

            CamPositionProperty = Device.CreateProperty(Definitions.CamPositionPropertyName, Definitions.CamPositionPropertyHelpText, type);
            CamPositionProperty.AuditLevel = Definitions.CamPositionPropertyAuditLevel;
        }

        public IIntProperty StatusCodeProperty { get; private set; }
        /// <summary>
        /// The bounds come from the MinValue and MaxValue fields of StatusCode's underlying integer
        /// type, found by reflection; the instance made by Activator.CreateInstance is only passed
        /// to GetValue, which ignores it for static fields. If the underlying type were byte, the
        /// range would be 0 to 255. Convert.ToInt32 throws OverflowException for a bound that does
        /// not fit in int. Each enum member becomes a named value, and UpdateProperties stores the
        /// pump's code as its integer.
        /// </summary>
        private void CreateStatusCodeProperty()
        {
            Type underlyingType = Enum.GetUnderlyingType(typeof(StatusCode));
            object numberType = Activator.CreateInstance(underlyingType);

            object min = underlyingType.GetField("MinValue").GetValue(numberType);
            object max = underlyingType.GetField("MaxValue").GetValue(numberType);

            ITypeInt type = _driver.Ddk.CreateInt(Convert.ToInt32(min), Convert.ToInt32(max));

            Enum.GetValues(typeof(StatusCode)).Cast<StatusCode>().ToList().ForEach(item =>
                                                                          {
                                                                              type.AddNamedValue(item.ToString(), (int)item);
                                                                          });

            StatusCodeProperty = Device.CreateProperty(Definitions.StatusCodePropertyName, Definitions.StatusCodePropertyHelpText, type);
            StatusCodeProperty.AuditLevel = Definitions.StatusCodePropertyAuditLevel;
        }

        public IStringProperty StatusDescriptionProperty { get; private set; }
        /// <summary>
        /// The length limit is the longest text of a Status built from each StatusCode member;
        /// UpdateProperties later stores Status.ToString() for the pump's current status.
        /// </summary>
        private void CreateStatusDescriptionProperty()
        {
            List<StatusCode> codes = Enum.GetValues(typeof(StatusCode)).Cast<StatusCode>().ToList(); 

            List<Status> states = new List<Status>();
            codes.ForEach(item =>
                              {
                                  states.Add(new Status(item));
                              });

            List<string> descriptions = new List<string>();
            states.ForEach(item =>
                              {
                                  descriptions.Add(item.ToString());
                              });
            int max = descriptions.Max(item => item.Length);
            ITypeString type = _driver.Ddk.CreateString(max);

            StatusDescriptionProperty = Device.CreateProperty(Definitions.StatusDescriptionPropertyName, Definitions.StatusDescriptionPropertyHelpText, type);
            StatusDescriptionProperty.AuditLevel = Definitions.StatusDescriptionPropertyAuditLevel;
        }

        public IIntProperty ErrorCodeProperty { get; private set; }
        /// <summary>
        /// Unlike the status code, the range runs from the smallest to the largest defined
        /// ErrorCode member, and each member is named.
        /// </summary>
        private void CreateErrorCodeProperty()
        {
            List<ErrorCode> codes = Enum.GetValues(typeof(ErrorCode)).Cast<ErrorCode>().ToList(); 

            ITypeInt type = _driver.Ddk.CreateInt((int)codes.Min(), (int)codes.Max());
            codes.ForEach(item =>
                              {
                                  type.AddNamedValue(item.ToString(), (int)item);
                              });

            ErrorCodeProperty = Device.CreateProperty(Definitions.ErrorCodePropertyName, Definitions.ErrorCodePropertyHelpText, type);
            ErrorCodeProperty.AuditLevel = Definitions.ErrorCodePropertyAuditLevel;
        }

        public IStringProperty ErrorDescriptionProperty { get; private set; }
        /// <summary>
        /// Sized like StatusDescriptionProperty, from the longest Error text over all ErrorCode
        /// members; UpdateProperties stores the current Error's text.
        /// </summary>
        private void CreateErrorDescriptionProperty()
        {
            List<ErrorCode> codes = Enum.GetValues(typeof(ErrorCode)).Cast<ErrorCode>().ToList(); 

            List<Error> states = new List<Error>();
            codes.ForEach(item =>
                              {
                                  states.Add(new Error(item));
                              });

            List<string> descriptions = new List<string>();
            states.ForEach(item =>
                              {
                                  descriptions.Add(item.ToString());
                              });

            int max = descriptions.Max(item => item.Length);
            ITypeString type = _driver.Ddk.CreateString(max);

            ErrorDescriptionProperty = Device.CreateProperty(Definitions.ErrorDescriptionPropertyName, Definitions.ErrorDescriptionPropertyHelpText, type);
            ErrorDescriptionProperty.AuditLevel = Definitions.ErrorDescriptionPropertyAuditLevel;
        }

        public IIntProperty CurveProperty { get; private set; }
        /// <summary>
        /// Writable, but only the linear curve is accepted by the handlers below; InitProperties
        /// sets it to linear on connect.
        /// </summary>
        private void CreateCurveProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.CurvePropertyMinValue, Definitions.CurvePropertyMaxValue);

            CurveProperty = Device.CreateProperty(Definitions.CurvePropertyName, Definitions.CurvePropertyHelpText, type);
            CurveProperty.AuditLevel = Definitions.CurvePropertyAuditLevel;
            CurveProperty.Writeable = true;
            CurveProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetCurveProperty);
            CurveProperty.OnSetProperty += new SetPropertyEventHandler(OnSetCurveProperty);
        }

        /// <summary>
        /// Reports a non-linear curve as an error during preflight; a missing value or one of
        /// another type is ignored.
        /// </summary>
        private void OnPreflightSetCurveProperty(SetPropertyEventArgs args)
        {
            SetIntPropertyEventArgs intPropertyEventArgs = args as SetIntPropertyEventArgs;
            if (intPropertyEventArgs == null)
            {
                return;
            }

            if (intPropertyEventArgs.NewValue == null)
            {
                return;
            }

            // Curves other than linear are not supported by this driver
            if ((int)intPropertyEventArgs.NewValue != Definitions.CurvePropertyValueLinear)
            {
                Device.AuditMessage(AuditLevel.Error, Resources.CurveOutOfRange);
            }
        }

        /// <summary>
        /// Sends nothing to the pump and does not update the property, so a set only produces the
        /// error message for non-linear values.
        /// </summary>
        private void OnSetCurveProperty(SetPropertyEventArgs args)
        {
            SetIntPropertyEventArgs intPropertyEventArgs = args as SetIntPropertyEventArgs;
            if (intPropertyEventArgs == null)
            {
                return;
            }

            if (intPropertyEventArgs.NewValue == null)
            {
                return;
            }

            // Curves other than linear are not supported by this driver
            if ((int)intPropertyEventArgs.NewValue != Definitions.CurvePropertyValueLinear)
            {
                Device.AuditMessage(AuditLevel.Error, Resources.CurveOutOfRange);
            }
        }

        public IIntProperty PurgeProperty { get; private set; }
        /// <summary>
        /// Two named values from Definitions; the set handler forwards the value to the pump, and
        /// UpdateProperties mirrors the pump's purge flag back.
        /// </summary>
        private void CreatePurgeProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.PurgePropertyMinValue, Definitions.PurgePropertyMaxValue);
            type.AddNamedValue(Definitions.PurgePropertyNamedValueNotPurge, Definitions.PurgePropertyValueNotPurge);
            type.AddNamedValue(Definitions.PurgePropertyNamedValuePurge, Definitions.PurgePropertyValuePurge);

            PurgeProperty = Device.CreateProperty(Definitions.PurgePropertyName, Definitions.PurgePropertyHelpText, type);
            PurgeProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPurgeProperty);
            PurgeProperty.AuditLevel = Definitions.PurgePropertyAuditLevel;
        }

        /// <summary>
        /// Any non-zero value switches purging on through Convert.ToBoolean. The property is not
        /// updated here; it follows the pump through UpdateProperties.
        /// </summary>
        private void OnSetPurgeProperty(SetPropertyEventArgs args)
        {
            try
            {
                SetIntPropertyEventArgs intPropertyEventArgs = args as SetIntPropertyEventArgs;
                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                if (intPropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                int value = (int)intPropertyEventArgs.NewValue;

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.Purge = Convert.ToBoolean(value);
                }
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message); 
            }
        }

        public IIntProperty PurgeTimeProperty { get; private set; }
        private void CreatePurgeTimeProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.PurgeTimePropertyMinValue, Definitions.PurgeTimePropertyMaxValue);
            type.Unit = Definitions.PurgeTimePropertyUnit;

            PurgeTimeProperty = Device.CreateProperty(Definitions.PurgeTimePropertyName, Definitions.PurgeTimePropertyHelpText, type);
            PurgeTimeProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPurgeTimeProperty);
            PurgeTimeProperty.AuditLevel = Definitions.PurgeTimePropertyAuditLevel;
        }

        /// <summary>
        /// Converts with UserToPumpPurgeTime inside the lock. A value too large for that conversion
        /// throws OverflowException, which is audited, and the property keeps its old value because
        /// the update comes after the write.
        /// </summary>
        private void OnSetPurgeTimeProperty(SetPropertyEventArgs args)
        {
            try
            {
                SetIntPropertyEventArgs intPropertyEventArgs = args as SetIntPropertyEventArgs;
                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }
                if (intPropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                int value = (int)intPropertyEventArgs.NewValue;
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.PurgeTime = UserToPumpPurgeTime(value);
                }

                PurgeTimeProperty.Update(value);
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        public IDoubleProperty PurgeFlowProperty { get; private set; }
        private void CreatePurgeFlowProperty()
        {
            double pumpModelMaxFlowRate = _driver.PumpToUserFlowRate(_driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedFlowRate);
            ITypeDouble type = _driver.Ddk.CreateDouble(0, pumpModelMaxFlowRate, Definitions.PurgeFlowPropertyDigitCount);
            type.Unit = Definitions.PurgeFlowPropertyUnit;

            PurgeFlowProperty = Device.CreateProperty(Definitions.PurgeFlowPropertyName, Definitions.PurgeFlowPropertyHelpText, type);
            PurgeFlowProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPurgeFlowProperty);
            PurgeFlowProperty.AuditLevel = Definitions.PurgeFlowPropertyAuditLevel;
        }

        /// <summary>
        /// Converted like the nominal flow, but no range check is made here; the data type was
        /// created with 0 to the hardware maximum in user units as its range.
        /// </summary>
        private void OnSetPurgeFlowProperty(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (!(args is SetDoublePropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                double value = (double)doublePropertyEventArgs.NewValue;
                double pumpValue = _driver.UserToPumpFlowRate(value);

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.PurgeFlowRate = pumpValue;
                }

                PurgeFlowProperty.Update(value);
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        public IDoubleProperty MixOffsetProperty { get; private set; }
        private void CreateMixOffsetProperty()
        {
            ITypeDouble type = _driver.Ddk.CreateDouble(Definitions.MixOffsetPropertyMinValue, Definitions.MixOffsetPropertyMaxValue, Definitions.MixOffsetPropertyDigitCount);
            type.Unit = Definitions.MixOffsetPropertyUnit;

            MixOffsetProperty = Device.CreateProperty(Definitions.MixOffsetPropertyName, Definitions.MixOffsetPropertyHelpText, type);
            MixOffsetProperty.OnSetProperty += new SetPropertyEventHandler(OnSetMixOffsetProperty);
            MixOffsetProperty.AuditLevel = Definitions.MixOffsetPropertyAuditLevel;
        }

        /// <summary>
        /// Written to the low-level wrapper without unit conversion; the property is updated only
        /// after the write succeeded.
        /// </summary>
        private void OnSetMixOffsetProperty(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (!(args is SetDoublePropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                double value = (double)doublePropertyEventArgs.NewValue;
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.LowLevelCommWrapper.MixOffset = value;
                }

                MixOffsetProperty.Update(value);
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        public IDoubleProperty TransferVolumeProperty { get; private set; }
        private void CreateTransferVolumeProperty()
        {
            ITypeDouble type = _driver.Ddk.CreateDouble(Definitions.TransferVolumePropertyMinValue, Definitions.TransferVolumePropertyMaxValue, Definitions.TransferVolumePropertyDigitCount);
            type.Unit = Definitions.TransferVolumePropertyUnit;

            TransferVolumeProperty = Device.CreateProperty(Definitions.TransferVolumePropertyName, Definitions.TransferVolumePropertyHelpText, type);
            TransferVolumeProperty.OnSetProperty += new SetPropertyEventHandler(OnSetTransferVolumeProperty);
            TransferVolumeProperty.AuditLevel = Definitions.TransferVolumePropertyAuditLevel;
        }

        /// <summary>
        /// Same pattern as the mix offset: raw value to the low-level wrapper, property updated
        /// only after a successful write.
        /// </summary>
        private void OnSetTransferVolumeProperty(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs doublePropertyEventArgs = args as SetDoublePropertyEventArgs;
                if (!(args is SetDoublePropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                if (doublePropertyEventArgs.NewValue == null)
                {
                    throw new ArgumentNullException(Resources.NoValue); 
                }

                double value = (double)doublePropertyEventArgs.NewValue;
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.LowLevelCommWrapper.TransferVolume = value;
                }

                TransferVolumeProperty.Update(value);
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Error, exception.Message);
            }
        }

        public IDoubleProperty MaxFlowRampUpProperty { get; private set; }
        public IDoubleProperty MaxFlowRampDownProperty { get; private set; }
        /// <summary>
        /// Both limits range from 0 to 655.35 with two decimals, which is 65535 once multiplied by
        /// 100, the largest ushort, and 655.35 is named Infinite. They start at 20 and 100 until
        /// InitProperties reads the pump's values, and are handed to _flowRampHandler, which
        /// therefore must already exist.
        /// </summary>
        private void CreateMaxFlowRampProperty()
        {
            UnitConversion unitConversion = new UnitConversion();

            ITypeDouble ddkRampUp = _driver.Ddk.CreateDouble(0.00, 655.35, 2);
            ddkRampUp.AddNamedValue("Infinite", 655.35);
            ddkRampUp.Unit = unitConversion.PhysUnitName(UnitConversion.PhysUnitEnum.ml_min_per_min);
            MaxFlowRampUpProperty = Device.CreateProperty("MaximumFlowRampUp", Resources.HID_MaxFlowRampUp, ddkRampUp);
            MaxFlowRampUpProperty.OnSetProperty += new SetPropertyEventHandler(MaxFlowRampUpProperty_OnSetProperty);
            MaxFlowRampUpProperty.Update(20);

            ITypeDouble ddkRampDown = _driver.Ddk.CreateDouble(0.00, 655.35, 2);
            ddkRampDown.AddNamedValue("Infinite", 655.35);
            ddkRampDown.Unit = unitConversion.PhysUnitName(UnitConversion.PhysUnitEnum.ml_min_per_min);
            MaxFlowRampDownProperty = Device.CreateProperty("MaximumFlowRampDown", Resources.HID_MaxFlowRampDown, ddkRampDown);
            MaxFlowRampDownProperty.OnSetProperty += new SetPropertyEventHandler(MaxFlowRampDownProperty_OnSetProperty);
            MaxFlowRampDownProperty.Update(100);

            _flowRampHandler.MaxRampDownProperty = MaxFlowRampDownProperty;
            _flowRampHandler.MaxRampUpProperty = MaxFlowRampUpProperty;
        }

        /// <summary>
        /// The pump takes both ramp limits in one SetAccelDecel call, so the new up value goes out
        /// together with the current down value, each in hundredths with any fraction cut off by
        /// the ushort cast; 20.5 becomes 2050. The property is updated only after the call
        /// succeeds, and failures are audited as warnings.
        /// </summary>
        private void MaxFlowRampUpProperty_OnSetProperty(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs e = args as SetDoublePropertyEventArgs;
                if (e == null)
                {
                    return;
                }

                if (e.NewValue == null)
                {
                    return;
                }

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.SetAccelDecel(1, 65535,
                                                      (ushort)(e.NewValue.Value * 100.0),
                                                      (ushort)((MaxFlowRampDownProperty.Value) * 100.0));
                }
                MaxFlowRampUpProperty.Update(e.NewValue.Value);
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Warning, exception.Message);
            }
        }

        /// <summary>
        /// Mirror of the ramp-up handler: the current up value and the new down value go out
        /// together, and the property changes only after the call succeeds.
        /// </summary>
        private void MaxFlowRampDownProperty_OnSetProperty(SetPropertyEventArgs args)
        {
            try
            {
                SetDoublePropertyEventArgs e = args as SetDoublePropertyEventArgs;
                if (e == null)
                {
                    return;
                }

                if (e.NewValue == null)
                {
                    return;
                }

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.SetAccelDecel(1, 65535,
                                                      (ushort)(MaxFlowRampUpProperty.Value * 100.0),
                                                      (ushort)(e.NewValue.Value * 100.0));
                }
                MaxFlowRampDownProperty.Update(e.NewValue.Value);
            }
            catch (Exception exception)
            {
                Device.AuditMessage(AuditLevel.Warning, exception.Message);
            }
        }

        public PressureChannel PressureChannel { get; private set; }
        private void InitPressureChannel()
        {
            PressureChannel.Init(Device);
        }

        public PumpWellnessLeftBlockDevice PumpWellnessLeftBlockDevice { get; private set; }
        private void InitPumpWellnessLeftBlockDevice()
        {
            PumpWellnessLeftBlockDevice.Init(Device);
        }

        /// <summary>
        /// Reads the pump's current settings into the properties after connecting, converting
        /// limits, flow and purge values to user units and setting the curve to linear. The ramp
        /// limits are read last in their own try, so a pump that cannot report them only causes a
        /// message, and the values already in the two ramp properties remain.
        /// </summary>
        private void InitProperties()
        {
            SerialNoProperty.Update(_driver.CommWrapper.SerialNumber);
            PressureLimits limits = _driver.CommWrapper.PressureLimits;
            PressureLowerLimitProperty.Update(PumpToUserPressure(limits.Minimum));
            PressureUpperLimitProperty.Update(PumpToUserPressure(limits.Maximum));
            FlowHandler.FlowNominalProperty.Update(_driver.PumpToUserFlowRate(_driver.CommWrapper.FlowRate));
            CurveProperty.Update(Definitions.CurvePropertyValueLinear);

            // Pump purge time converted back and cast to int, so 150 becomes 90.
            PurgeTimeProperty.Update((int)PumpToUserPurgeTime(_driver.CommWrapper.PurgeTime));
            PurgeFlowProperty.Update(_driver.PumpToUserFlowRate(_driver.CommWrapper.PurgeFlowRate));

            MixOffsetProperty.Update(_driver.CommWrapper.LowLevelCommWrapper.MixOffset);
            TransferVolumeProperty.Update(_driver.CommWrapper.LowLevelCommWrapper.TransferVolume);

            try
            {
                lock (_driver.CommWrapperLock)
                {
                    ushort accelNo, decelNo, accelValue, decelValue;
                    _driver.CommWrapper.GetAccelDecel(out accelNo, out decelNo, out accelValue, out decelValue);

                    // The pump reports the ramp limits in hundredths: 2000 becomes 20.
                    MaxFlowRampUpProperty.Update(accelValue / 100.0);
                    MaxFlowRampDownProperty.Update(decelValue / 100.0);
                }
            }
            catch
            {
                Device.AuditMessage(AuditLevel.Message, Resources.MaxFlowRamp_Unavailable);
            }
        }

        /// <summary>
        /// Blanks every value that comes from the pump: numbers to null, texts to empty, and the
        /// composition to 100, 0, 0, 0. The model number, model variant and the two ramp limits are
        /// not touched.
        /// </summary>
        private void ResetProperties()
        {
            SerialNoProperty.Update(string.Empty);
            PressureLowerLimitProperty.Update(null);
            PressureUpperLimitProperty.Update(null);
            PressureProperty.Update(null);
            SolventCompressibilityProperty.Update(null);
            SealFrictionBufferPiston1Property.Update(null);
            SealFrictionBufferPiston2Property.Update(null);
            SealFrictionWorkPiston1Property.Update(null);
            SealFrictionWorkPiston2Property.Update(null);
            RunTimeProperty.Update(null);
            ReadyProperty.Update(null);
            FlowHandler.FlowNominalProperty.Update(null);
            FlowHandler.FlowValueProperty.Update(null);
            FlowHandler.ComponentProperties[0].Update(100);
            FlowHandler.ComponentProperties[1].Update(0);
            FlowHandler.ComponentProperties[2].Update(0);
            FlowHandler.ComponentProperties[3].Update(0);
            CamPositionProperty.Update(null);
            StatusCodeProperty.Update(null);
            StatusDescriptionProperty.Update(string.Empty);
            ErrorCodeProperty.Update(null);
            ErrorDescriptionProperty.Update(string.Empty);
            CurveProperty.Update(null);
            PurgeProperty.Update(null);
            PurgeTimeProperty.Update(null);
            PurgeFlowProperty.Update(null);
            MixOffsetProperty.Update(null);
            TransferVolumeProperty.Update(null);
        }

        /// <summary>
        /// Publishes a new hardware status snapshot, writing each property only when its field
        /// differs from the previous snapshot or when the snapshot is the initial reading.
        /// Pressures, seal frictions and flow are converted to user units, cam positions of NaN
        /// become null, and other fields are stored as read. The pressure channel and the left
        /// block device get the same pair of snapshots at the end.
        /// </summary>
        internal void UpdateProperties(HardwareStatus current, HardwareStatus previous)
        {
            if (current.InitialReading || (current.Pressure != previous.Pressure))
            {
                PressureProperty.Update(PumpToUserPressure(current.Pressure));
            }

            if (current.InitialReading || (current.SolventCompressibility != previous.SolventCompressibility))
            {
                SolventCompressibilityProperty.Update(current.SolventCompressibility);
            }

            if (current.InitialReading || (current.SealFrictionBufferPiston1 != previous.SealFrictionBufferPiston1))
            {
                SealFrictionBufferPiston1Property.Update(PumpToUserPressure(current.SealFrictionBufferPiston1));
            }
            if (current.InitialReading || (current.SealFrictionBufferPiston2 != previous.SealFrictionBufferPiston2))
            {
                SealFrictionBufferPiston2Property.Update(PumpToUserPressure(current.SealFrictionBufferPiston2));
            }

            if (current.InitialReading || (current.SealFrictionWorkPiston1 != previous.SealFrictionWorkPiston1))
            {
                SealFrictionWorkPiston1Property.Update(PumpToUserPressure(current.SealFrictionWorkPiston1));
            }
            if (current.InitialReading || (current.SealFrictionWorkPiston2 != previous.SealFrictionWorkPiston2))
            {
                SealFrictionWorkPiston2Property.Update(PumpToUserPressure(current.SealFrictionWorkPiston2));
            }

            if (current.InitialReading || (current.RunTime != previous.RunTime))
            {
                RunTimeProperty.Update(current.RunTime.TotalMinutes);
            }

            // For error, composition and status, both snapshots must be non-null before anything
            // is compared, and this test comes before the InitialReading check, so an initial
            // reading paired with a null previous value publishes none of these fields.
            if ((current.Error != null) && (previous.Error != null))
            {
                if (current.InitialReading || (current.Error.Code != previous.Error.Code))
                {
                    // Ready, error code and error text change together, only when the error code
                    // differs or on the initial reading.
                    ReadyProperty.Update(Convert.ToInt32(current.Error.Code == ErrorCode.NoError));
                    ErrorCodeProperty.Update(Convert.ToInt32(current.Error.Code));
                    ErrorDescriptionProperty.Update(current.Error.ToString());
                }
            }

            if (current.InitialReading || (current.FlowRate != previous.FlowRate))
            {
                FlowHandler.FlowValueProperty.Update(_driver.PumpToUserFlowRate(current.FlowRate));
            }

            if (current.SolventProportions != null && previous.SolventProportions != null)
            {
                if (current.InitialReading || (current.SolventProportions.A != previous.SolventProportions.A))
                {
                    FlowHandler.ComponentProperties[0].Update(current.SolventProportions.A);
                }

                if (current.InitialReading || (current.SolventProportions.B != previous.SolventProportions.B))
                {
                    FlowHandler.ComponentProperties[1].Update(current.SolventProportions.B);
                }

                if (current.InitialReading || (current.SolventProportions.C != previous.SolventProportions.C))
                {
                    FlowHandler.ComponentProperties[2].Update(current.SolventProportions.C);
                }

                if (current.InitialReading || (current.SolventProportions.D != previous.SolventProportions.D))
                {
                    FlowHandler.ComponentProperties[3].Update(current.SolventProportions.D);
                }
            }

            if (current.InitialReading || (current.CamPosition != previous.CamPosition))
            {
                CamPositionProperty.Update((double.IsNaN(current.CamPosition)) ? (double?)null : current.CamPosition);
            }

            if (current.Status != null && previous.Status != null)
            {
                if (current.InitialReading || (current.Status.Code != previous.Status.Code))
                {
                    StatusCodeProperty.Update((int)current.Status.Code);
                    StatusDescriptionProperty.Update(current.Status.ToString());
                }
            }

            if (current.InitialReading || (current.Purge != previous.Purge))
            {
                // The pump's boolean purge flag is mapped back to the two named purge values.
                PurgeProperty.Update(current.Purge ? Definitions.PurgePropertyValuePurge : Definitions.PurgePropertyValueNotPurge);
            }

            PressureChannel.Update(current, previous);

            PumpWellnessLeftBlockDevice.UpdateProperties(current, previous);
        }
        #endregion
    }
}
