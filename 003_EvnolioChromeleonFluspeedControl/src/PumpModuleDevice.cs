using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CmHelpers;
using CmSymbols;
using Mivotor.Chromeleon.Symbols;
using Evnolio.Chromeleon.Fluspeed.Shared;
using Evnolio.Rheos.Driver;
using static Evnolio.Rheos.Driver.Error;
using Definitions = Evnolio.Chromeleon.Fluspeed.Shared.Definitions;
using Resources = Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources;

namespace Evnolio.Chromeleon.Fluspeed.Control
{
    /// <summary>
    /// Represents this pump module device in the Chromeleon world.
    /// </summary>
    internal class PumpModuleDevice
    {
        #region Class attributes

        private readonly Driver _driver;
        private Thread _pollingThread;

        // [default: false] Tells the polling thread whether to stop or continue the polling process.
        private bool _threadBreak;

        #endregion

        #region Public properties

        public ISequencePreflight SequencePreflight { get; private set; }

        #endregion

        #region Construction

        public PumpModuleDevice(Driver driver)
        {
            _driver = driver;
            PumpDevice = new PumpDevice(driver);
            PumpModuleServiceDevice = new PumpModuleServiceDevice(driver);
            PumpModuleWellnessDevice = new PumpModuleWellnessDevice(driver);
        }
        
        #endregion

        #region Init / Exit / Connect / Disconnect
        
        /// <summary>
        /// Creates this pump module device in the Chromeleon world while firing corresponding signals. 
        /// </summary>
        /// <returns></returns>
        internal IDevice Init()
        {
            // Create all Chromeleon symbols.
            CreateDevice();
            // All Create* calls depend on Device, so CreateDevice must run first.
            CreateReadyProperty();
            CreateAlarmProperty();
            CreateModelNoProperty();
            CreateSerialNoProperty();
            CreateModelVariantProperty();
            CreateFirmwareVersionProperty();
            CreateBrightnessProperty();
            CreateContrastProperty();
            CreateLeakProperty();
            CreateLeakSensorModeProperty();
            CreateDegasserProperty();
            CreateDegasserVacuumProperty();
            CreateStandbyProperty();
            CreateRearSealWashPumpProperty();
            CreateAlarmOffCommand();
            CreateClearDisplayErrorCommand();
            
            // Initialize Chromeleon symbol values.
            ResetProperties();

            // Initialize sub-devices.
            InitPumpDevice();
            InitPumpModuleServiceDevice();
            InitPumpModuleWellnessDevice();

            // Create and init another device for each input port found in config. XML and add it to a list.
            InputDevices = new List<InputDevice>();
            // Only enabled ports get a sub-device. InputDevices is created here, so Init must run
            // before Exit, Connect, Disconnect or polling touch the list.
            foreach (Shared.InputPort inputPort in _driver.ConfigurationSettings.InputPorts)
            {
                if (inputPort.Enabled)
                {
                    var inputDevice = new InputDevice(_driver);
                    inputDevice.Init(Device, inputPort.Name, inputPort.Index);
                    InputDevices.Add(inputDevice);
                }
            }
            return Device;
        }

        /// <summary>
        /// Deletes this device from the Chromeleon world while firing corresponding signals.
        /// </summary>
        public void Exit()
        {
            PumpDevice.Exit();
            PumpModuleServiceDevice.Exit();
            PumpModuleWellnessDevice.Exit();
            foreach (InputDevice inputDevice in InputDevices)
            {
                inputDevice.Exit();
            }
        }

        /// <summary>
        /// Initializes the module and starts polling thread while firing corresponding signals.
        /// </summary>
        public void Connect()
        {
            // Initialize the module.
            InitDevice();
            
            // Initialize symbol values. 
            InitProperties();

            // Connect sub-devices.
            PumpDevice.Connect();
            PumpModuleServiceDevice.Connect();
            PumpModuleWellnessDevice.Connect();
            foreach (InputDevice inputDevice in InputDevices)
            {
                inputDevice.Connect();
            }

            // This must stay last. InitDevice and InitProperties use the communication wrapper
            // without taking CommWrapperLock, which relies on no polling thread running yet.
            StartPolling();
        }

        /// <summary>
        /// Stops polling thread and puts the device off-line, while firing corresponding signals.
        /// </summary>
        internal void Disconnect()
        {
            // Polling is stopped before any sub-device disconnects. This prevents the polling
            // thread from updating sub-devices while they are going offline.
            StopPolling();
            PumpDevice.Disconnect();
            PumpModuleServiceDevice.Disconnect();
            PumpModuleWellnessDevice.Disconnect();
            foreach (InputDevice inputDevice in InputDevices)
            {
                inputDevice.Disconnect();
            }
        }

        /// <summary>
        /// Configures the hardware.
        /// </summary>
        private void InitDevice()
        {
            // The module is woken and its error cleared before outputs, inputs and display units
            // are configured.
            InitHardware();
            InitDigitalOutputs();
            InitDigitalInputs();
            SetDisplayPressureUnits();
        }

        /// <summary>
        /// Initializes the pump module hardware.
        /// </summary>
        private void InitHardware()
        {
            // Wake from standby.
            if (_driver.CommWrapper.StandbyStatus.Code != StandbyStatusCode.NoStandby)
            {
                // The module is woken before the error is cleared. The wait lets it leave standby
                // before it receives further commands.
                _driver.CommWrapper.StandbyStatus = new StandbyStatus(StandbyStatusCode.NoStandby);
                // This blocks Connect for StandbyDelay on every connect that finds the module
                // outside Ready.
                Thread.Sleep(Definitions.StandbyDelay);
                Device.AuditMessage(AuditLevel.Information, Resources.WokeUpFromStandby);
            }

            // Clear error.
            if (_driver.CommWrapper.Error.Code != ErrorCode.NoError)
            {
                _driver.CommWrapper.ClearError();
            }
        }

        /// <summary>
        /// Sets the module display pressure units.
        /// </summary>
        private void SetDisplayPressureUnits()
        {
            try
            {
                var unitConversion = new UnitConversion();
                // An unrecognised unit string throws below and is only audited as a warning. The
                // display unit is then left unchanged and Connect continues.
                UnitConversion.PhysUnitEnum physUnitEnum = unitConversion.PhysUnitFindLatin(_driver.ConfigurationSettings.PressureUnits);
                PressureUnits pressureUnits;
                switch (physUnitEnum)
                {
                    case UnitConversion.PhysUnitEnum.Bar:
                        pressureUnits = new PressureUnits(PressureUnitsCode.Bar);
                        break;
                    case UnitConversion.PhysUnitEnum.PSI:
                        pressureUnits = new PressureUnits(PressureUnitsCode.Psi);
                        break;
                    case UnitConversion.PhysUnitEnum.MPa:
                        pressureUnits = new PressureUnits(PressureUnitsCode.Mpa);
                        break;
                    default:
                        throw new Exception(string.Format(Resources.UnknownPressureUnits, _driver.ConfigurationSettings.PressureUnits));
                }
                _driver.CommWrapper.DisplayPressureUnits = pressureUnits;
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }

        /// <summary>
        /// Initializes the digital outputs of the module.
        /// </summary>
        private void InitDigitalOutputs()
        {
            // Each hardware setup step catches its own exceptions, so a failure in one step does
            // not stop the others or the connection.
            try
            {
                // Bind digital output 2 to function 1.
                _driver.CommWrapper.DigOuts[2].Program = new DigOutProgram(1);

                // Bind digital output 3 to function 13.
                _driver.CommWrapper.DigOuts[3].Program = new DigOutProgram(13);

                // Set the duration of the "Home trigger" signal on digital output 2 if enabled in config. XML.
                if (_driver.ConfigurationSettings.UseHomeTriggerSignal)
                {
                    // The duration is passed in milliseconds. For example, a configured 0.5 s
                    // becomes 500.
                    _driver.CommWrapper.DigOuts[2].Duration = _driver.ConfigurationSettings.HomeTriggerSignalDuration.TotalMilliseconds;
                }
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }

        /// <summary>
        /// Initializes the digital inputs of the module.
        /// </summary>
        private void InitDigitalInputs()
        {
            try
            {
                // Bind digital input 2 to function 3.
                _driver.CommWrapper.DigIns[2].Program = new DigInProgram(3);
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }
        #endregion

        #region 'Device' member

        // A single device technically describes the pump module.
        public IDevice Device { get; private set; }   // Device

        /// <summary>
        /// Creates a new device for the pump module and registers event handlers.
        /// </summary>
        private void CreateDevice()
        {
            Device = _driver.Ddk.CreateDevice(_driver.ConfigurationSettings.PumpModuleDeviceName, Definitions.PumpModuleDeviceHelpText);

            // Add user attribute to the device for skipping the module in user-defined sequence guard functions.
            var at = Device as IAttributeDefinition;
            // If the device does not implement IAttributeDefinition, the attribute is skipped
            // without any error.
            if (at != null)
            {
                at.AddSmall(772, '\0');
            }

            Device.OnSequenceStart += OnSequenceStart;
            Device.OnSequenceEnd += OnSequenceEnd;
            Device.OnPreflightEnd += OnPreflightEnd;
            Device.OnTransferPreflightToRun += OnTransferPreflightToRun;
            Device.OnBroadcast += OnBroadcast;
            Device.OnBatchPreflightBegin += OnBatchPreflightBegin;
            Device.OnBatchPreflightEnd += OnBatchPreflightEnd;
            Device.OnBatchPreflightSample += OnBatchPreflightSample;
            Device.OnSequenceChange += OnSequenceChange;
            Device.OnSync += OnSync;
            Device.OnPreflightSync += OnPreflightSync;
            Device.OnLatch += OnLatch;
        }

        // To indicate if the pump module is ready(ready for analysis), this is a combination of status (ok) and not off. 
        // Others are combinations of setting and status.
        public IIntProperty ReadyProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateReadyProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.ReadyPropertyMinValue, Definitions.ReadyPropertyMaxValue);
            type.AddNamedValue(Definitions.ReadyPropertyNamedValueNotReady, Definitions.ReadyPropertyValueNotReady);
            type.AddNamedValue(Definitions.ReadyPropertyNamedValueReady, Definitions.ReadyPropertyValueReady);
            ReadyProperty = Device.CreateStandardProperty(StandardPropertyID.Ready, type);
            ReadyProperty.AuditLevel = Definitions.ReadyPropertyAuditLevel;
        }

        // To indicate if the module is in an Alarm situation (not ready, but like e.g. Out-of-Range).
        public IIntProperty AlarmProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property.
        /// </summary>
        private void CreateAlarmProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.AlarmPropertyMinValue, Definitions.AlarmPropertyMaxValue);
            type.AddNamedValue(Definitions.AlarmPropertyNamedValueOff, Definitions.AlarmPropertyValueOff);
            type.AddNamedValue(Definitions.AlarmPropertyNamedValueOn, Definitions.AlarmPropertyValueOn);
            AlarmProperty = Device.CreateProperty(Definitions.AlarmPropertyName, Definitions.AlarmPropertyHelpText, type);
            AlarmProperty.AuditLevel = Definitions.AlarmPropertyAuditLevel;
        }

        // Model number of this module (e.g. "PR-5P", "P-5P-BIO", etc.)
        public IStringProperty ModelNoProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property.
        /// </summary>
        private void CreateModelNoProperty()
        {
            ITypeString type = _driver.Ddk.CreateString(Definitions.ModelNoPropertyLength);
            ModelNoProperty = Device.CreateStandardProperty(StandardPropertyID.ModelNo, type);
            ModelNoProperty.AuditLevel = Definitions.ModelNoPropertyAuditLevel;
            ModelNoProperty.Update(Definitions.ModelNoPropertyValue);
        }

        // Serial number of this module (e.g. 12345678)
        public IStringProperty SerialNoProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property.
        /// </summary>
        private void CreateSerialNoProperty()
        {
            ITypeString type = _driver.Ddk.CreateString(Definitions.SerialNoPropertyLength);
            SerialNoProperty = Device.CreateStandardProperty(StandardPropertyID.DeviceSerialNumber, type);
            SerialNoProperty.AuditLevel = Definitions.SerialNoPropertyAuditLevel;
        }

        // Model variant of this module (currently always LPG).
        public IIntProperty ModelVariantProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property.
        /// </summary>
        private void CreateModelVariantProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.ModelVariantPropertyMinValue, Definitions.ModelVariantPropertyMaxValue);
            type.AddNamedValue(Definitions.ModelVariantPropertyNamedValueLpg, Definitions.ModelVariantPropertyValueLpg);
            ModelVariantProperty = Device.CreateProperty(Definitions.ModelVariantPropertyName, Definitions.ModelVariantPropertyHelpText, type);
            ModelVariantProperty.AuditLevel = Definitions.ModelVariantPropertyAuditLevel;
            ModelVariantProperty.Update(Definitions.ModelVariantPropertyValueLpg);
        }

        // Firmware version of the module.
        public IStringProperty FirmwareVersionProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property.
        /// </summary>
        private void CreateFirmwareVersionProperty()
        {
            ITypeString type = _driver.Ddk.CreateString(Definitions.FirmwareVersionPropertyLength);
            FirmwareVersionProperty = Device.CreateProperty(Definitions.FirmwareVersionPropertyName, Definitions.FirmwareVersionPropertyHelpText, type);
            FirmwareVersionProperty.AuditLevel = Definitions.FirmwareVersionPropertyAuditLevel;
        }

        // Brightness setting for the display.
        public IIntProperty BrightnessProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateBrightnessProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.BrightnessPropertyMinValue, Definitions.BrightnessPropertyMaxValue);
            type.Unit = Definitions.BrightnessPropertyUnit;
            BrightnessProperty = Device.CreateProperty(Definitions.BrightnessPropertyName, Definitions.BrightnessPropertyHelpText, type);
            BrightnessProperty.AuditLevel = Definitions.BrightnessPropertyAuditLevel;
            BrightnessProperty.Writeable = true;
            BrightnessProperty.OnSetProperty += OnSetBrightnessProperty;
        }

        /// <summary>
        /// This event handler is called whenever the user wants to change the value of the brightness property.
        /// </summary>
        /// <param name="args">Property change data.</param>
        private void OnSetBrightnessProperty(SetPropertyEventArgs args)
        {
            try
            {
                var setArgs = args as SetIntPropertyEventArgs;
                if (setArgs == null) throw new ArgumentNullException(Resources.NoValue);
                if (setArgs.NewValue == null) throw new ArgumentNullException(Resources.NoValue);
                var newValue = (int)setArgs.NewValue;
                
                lock (_driver.CommWrapperLock)
                {
                    // Convert.ToByte throws for values outside 0 to 255. The exception is caught
                    // below and audited, and the symbol keeps its old value.
                    _driver.CommWrapper.Brightness = Convert.ToByte(newValue);
                }

                // The symbol is written only after the hardware accepted the value, so it never
                // shows a value the module rejected.
                BrightnessProperty.Update(newValue);
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }

        // Contrast setting for the display.
        public IIntProperty ContrastProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateContrastProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.ContrastPropertyMinValue, Definitions.ContrastPropertyMaxValue);
            type.Unit = Definitions.ContrastPropertyUnit;
            ContrastProperty = Device.CreateProperty(Definitions.ContrastPropertyName, Definitions.ContrastPropertyHelpText, type);
            ContrastProperty.AuditLevel = Definitions.ContrastPropertyAuditLevel;
            ContrastProperty.Writeable = true;
            ContrastProperty.OnSetProperty += OnSetContrastProperty;
        }

        /// <summary>
        /// This event handler is called whenever the user wants to change the value of the contrast property.
        /// </summary>
        /// <param name="args">Property change data.</param>
        private void OnSetContrastProperty(SetPropertyEventArgs args)
        {
            try
            {
                var setArgs = args as SetIntPropertyEventArgs;
                if (setArgs == null) throw new ArgumentNullException(Resources.NoValue);
                if (setArgs.NewValue == null) throw new ArgumentNullException(Resources.NoValue);
                var newValue = (int)setArgs.NewValue;

                lock (_driver.CommWrapperLock)
                {
                    // Convert.ToByte throws for values outside 0 to 255. In that case the symbol
                    // below is not updated.
                    _driver.CommWrapper.Contrast = Convert.ToByte(newValue);
                }

                ContrastProperty.Update(newValue);
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }

        // Indicates if a leak is detected by the module.
        public IIntProperty LeakProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property.
        /// </summary>
        private void CreateLeakProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.LeakPropertyMinValue, Definitions.LeakPropertyMaxValue);
            type.AddNamedValue(Definitions.LeakPropertyNamedValueNoLeak, Definitions.LeakPropertyValueNoLeak);
            type.AddNamedValue(Definitions.LeakPropertyNamedValueLeak, Definitions.LeakPropertyValueLeak);
            LeakProperty = Device.CreateProperty(Definitions.LeakPropertyName, Definitions.LeakPropertyHelpText, type);
            LeakProperty.AuditLevel = Definitions.LeakPropertyAuditLevel;
        }

        // Activates/Deactivates the module's leak sensor (experts only).
        public IIntProperty LeakSensorModeProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateLeakSensorModeProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.LeakSensorModePropertyMinValue, Definitions.LeakSensorModePropertyMaxValue);
            type.AddNamedValue(Definitions.LeakSensorModePropertyNamedValueDisabled, Definitions.LeakSensorModePropertyValueDisabled);
            type.AddNamedValue(Definitions.LeakSensorModePropertyNamedValueEnabled, Definitions.LeakSensorModePropertyValueEnabled);
            LeakSensorModeProperty = Device.CreateProperty(Definitions.LeakSensorModePropertyName, Definitions.LeakSensorModePropertyHelpText, type);
            LeakSensorModeProperty.AuditLevel = Definitions.LeakSensorModePropertyAuditLevel;
            LeakSensorModeProperty.Writeable = true;
            LeakSensorModeProperty.OnSetProperty += OnSetLeakSensorModeProperty;
        }
        
        /// <summary>
        /// This event handler is called whenever the user wants to change the value of the LeakSensorModeProperty.
        /// </summary>
        /// <param name="args">Property change data.</param>
        private void OnSetLeakSensorModeProperty(SetPropertyEventArgs args)
        {
            try
            {
                var setArgs = args as SetIntPropertyEventArgs;
                // Here an empty or wrongly typed value is ignored silently, while the brightness
                // and contrast handlers audit it as a warning.
                if (setArgs == null) return;
                if (setArgs.NewValue == null) return;
                var newValue = (int)setArgs.NewValue;
                // Any nonzero value enables the sensor and zero disables it. The symbol is updated
                // only after the hardware write succeeds.
                bool boolValue = newValue != 0;

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.LeakSensorMode = new LeakSensorMode(boolValue ? (LeakSensorModeCode.Enabled) : (LeakSensorModeCode.Disabled));
                }
                LeakSensorModeProperty.Update(newValue);
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }
        
        // Indicates if degasser is on/off. If user tries to start a batch with degasser being on, the batch start will be canceled.
        public IIntProperty DegasserProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateDegasserProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.DegasserPropertyMinValue, Definitions.DegasserPropertyMaxValue);
            type.AddNamedValue(Definitions.DegasserPropertyNamedValueOff, Definitions.DegasserPropertyValueOff);
            type.AddNamedValue(Definitions.DegasserPropertyNamedValueOn, Definitions.DegasserPropertyValueOn);
            DegasserProperty = Device.CreateProperty(Definitions.DegasserPropertyName, Definitions.DegasserPropertyHelpText, type);
            DegasserProperty.AuditLevel = Definitions.DegasserPropertyAuditLevel;
            DegasserProperty.Writeable = true;
            DegasserProperty.OnSetProperty += OnSetDegasserProperty;
        }
        
        /// <summary>
        /// This event handler is called whenever the user wants to change the value of the DegasserProperty.
        /// </summary>
        /// <param name="args">Property change data.</param>
        private void OnSetDegasserProperty(SetPropertyEventArgs args)
        {
            try
            {
                var setArgs = args as SetIntPropertyEventArgs;
                if (setArgs == null) return;
                if (setArgs.NewValue == null) return;
                var newValue = (int)setArgs.NewValue;

                lock (_driver.CommWrapperLock)
                {
                    // The symbol is not updated here. The next poll that reads the degasser info
                    // reflects the new state.
                    _driver.CommWrapper.DegasserMotorStatus = new DegasserMotorStatus((DegasserMotorStatusCode)(byte)newValue);
                }
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }
        
        // Indicates if degasser vacuum is ok to start a batch.
        public IIntProperty DegasserVacuumProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property.
        /// </summary>
        private void CreateDegasserVacuumProperty()
        {
            ITypeInt type = _driver.Ddk.CreateInt(Definitions.DegasserVacuumPropertyMinValue, Definitions.DegasserVacuumPropertyMaxValue);
            type.AddNamedValue(Definitions.DegasserVacuumPropertyNamedValueNotOk, Definitions.DegasserVacuumPropertyValueNotOk);
            type.AddNamedValue(Definitions.DegasserVacuumPropertyNamedValueOk, Definitions.DegasserVacuumPropertyValueOk);
            DegasserVacuumProperty = Device.CreateProperty(Definitions.DegasserVacuumPropertyName, Definitions.DegasserVacuumPropertyHelpText, type);
            DegasserVacuumProperty.AuditLevel = Definitions.DegasserVacuumPropertyAuditLevel;
        }

        // Sets the pump module mode to standby/not standby. Standby is an useful mode for reducing the power consumption of the pump module, when it is not used.
        public IIntProperty StandbyProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateStandbyProperty()
        {
            // The symbol's range and named values come from the enum. A member added to
            // StandbyStatusCode is accepted and named without further changes.
            var values = Enum.GetValues(typeof(StandbyStatusCode)).Cast<StandbyStatusCode>().ToList();
            ITypeInt type = _driver.Ddk.CreateInt((int)values.Min(), (int)values.Max());
            values.ForEach(item => type.AddNamedValue(item.ToString(), (int)item));
            StandbyProperty = Device.CreateProperty(Definitions.StandbyPropertyName, Definitions.StandbyPropertyHelpText, type);
            StandbyProperty.AuditLevel = Definitions.StandbyPropertyAuditLevel;
            StandbyProperty.Writeable = true;
            StandbyProperty.OnSetProperty += OnSetStandbyProperty;
        }
        
        /// <summary>
        /// This event handler is called whenever the user wants to change the value of the StandbyProperty.
        /// </summary>
        /// <param name="args">Property change data.</param>
        private void OnSetStandbyProperty(SetPropertyEventArgs args)
        {
            try
            {
                var setArgs = args as SetIntPropertyEventArgs;
                if (setArgs == null) return;
                if (setArgs.NewValue == null) return;
                var newValue = (int)setArgs.NewValue;

                lock (_driver.CommWrapperLock)
                {
                    // The symbol is not written here. The polling thread picks up the new standby
                    // code on its next cycle and audits the transition.
                    _driver.CommWrapper.StandbyStatus = new StandbyStatus((StandbyStatusCode)(byte)newValue);
                    // The wait happens inside the lock, so the polling thread cannot read the
                    // hardware while the module changes mode. Polling is held up for at least
                    // StandbyDelay.
                    Thread.Sleep(Definitions.StandbyDelay);
                }
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }
        
        // Indicates the status of rear seal wash pump.
        public IIntProperty RearSealWashPumpProperty { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateRearSealWashPumpProperty()
        {
            // The range and names follow SealWashPumpStatusCode in the same way as the standby
            // symbol.
            var values = Enum.GetValues(typeof(SealWashPumpStatusCode)).Cast<SealWashPumpStatusCode>().ToList();
            ITypeInt type = _driver.Ddk.CreateInt((int)values.Min(), (int)values.Max());
            values.ForEach(item => type.AddNamedValue(item.ToString(), (int)item));
            RearSealWashPumpProperty = Device.CreateProperty(Definitions.RearSealWashPumpPropertyName, Definitions.RearSealWashPumpPropertyHelpText, type);
            RearSealWashPumpProperty.AuditLevel = Definitions.RearSealWashPumpPropertyAuditLevel;
            RearSealWashPumpProperty.Writeable = true;
            RearSealWashPumpProperty.OnSetProperty += OnSetRearSealWashPumpProperty;
        }

        /// <summary>
        /// This event handler is called whenever the user wants to change the value of the RearSealWashPumpProperty.
        /// </summary>
        /// <param name="args">Property change data.</param>
        private void OnSetRearSealWashPumpProperty(SetPropertyEventArgs args)
        {
            try
            {
                var setArgs = args as SetIntPropertyEventArgs;
                if (setArgs == null) return;
                if (setArgs.NewValue == null) return;
                var newValue = (SealWashPumpStatusCode)(byte)setArgs.NewValue;

                lock (_driver.CommWrapperLock)
                {
                    // The symbol is not updated here. The polling thread writes it when it sees
                    // the new seal-wash status.
                    _driver.CommWrapper.SealWashPumpStatus = new SealWashPumpStatus(newValue);
                }
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }

        // Command for resetting the module status to ready (after a leak, overpressure, etc.).
        public ICommand AlarmOffCommand { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateAlarmOffCommand()
        {
            AlarmOffCommand = Device.CreateCommand(Definitions.AlarmOffCommandName, Definitions.AlarmOffCommandHelpText);
            AlarmOffCommand.AuditLevel = Definitions.AlarmOffCommandAuditLevel;
            AlarmOffCommand.OnCommand += OnAlarmOffCommand;
        }

        /// <summary>
        /// This event handler is called whenever the user wants to issue the command.
        /// </summary>
        /// <param name="args">Command data.</param>
        private void OnAlarmOffCommand(CommandEventArgs args)
        {
            try
            {
                // The error is cleared under the lock so that it does not interleave with a
                // polling read. The Alarm symbol changes only when the next poll sees a different
                // error code.
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.ClearError();
                }
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }

        // Pump module clear display error command.
        public ICommand ClearDisplayErrorCommand { get; private set; }

        /// <summary>
        /// Creates new symbols for this property and registers event handlers.
        /// </summary>
        private void CreateClearDisplayErrorCommand()
        {
            ClearDisplayErrorCommand = Device.CreateCommand(Definitions.ClearDisplayErrorCommandName, Definitions.ClearDisplayErrorCommandHelpText);
            ClearDisplayErrorCommand.AuditLevel = Definitions.ClearDisplayErrorCommandAuditLevel;
            ClearDisplayErrorCommand.OnCommand += OnClearDisplayErrorCommand;
        }

        /// <summary>
        /// This event handler is called whenever the user wants to issue the command.
        /// </summary>
        /// <param name="args">Command data.</param>
        private void OnClearDisplayErrorCommand(CommandEventArgs args)
        {
            try
            {
                // This sends the same ClearError request as AlarmOff.
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.ClearError();
                }
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }

        #endregion

        #region Sub-devices

        /// <summary>
        /// Represents the Chromeleon sub-device for the module's functional aspects.
        /// </summary>
        public PumpDevice PumpDevice { get; private set; }
        
        /// <summary>
        /// Initializes the module's main subdevice.
        /// </summary>
        private void InitPumpDevice()
        {
            PumpDevice.Init(Device);
        }

        /// <summary>
        /// Represents the Chromeleon sub-devices for the module's input ports e.g. Inlet A, Inlet B, etc.
        /// </summary>
        public List<InputDevice> InputDevices { get; private set; }

        /// <summary>
        /// Represents the Chromeleon sub-device for the module's service related functionality.
        /// </summary>
        public PumpModuleServiceDevice PumpModuleServiceDevice { get; private set; }

        /// <summary>
        /// Initializes the module's service subdevice.
        /// </summary>
        private void InitPumpModuleServiceDevice()
        {
            PumpModuleServiceDevice.Init(Device);
        }

        /// <summary>
        /// Represents the Chromeleon sub-device for the module's wellness monitoring functionality.
        /// </summary>
        public PumpModuleWellnessDevice PumpModuleWellnessDevice { get; private set; }

        /// <summary>
        /// Initializes the module's wellness subdevice.
        /// </summary>
        private void InitPumpModuleWellnessDevice()
        {
            PumpModuleWellnessDevice.Init(Device);
        }

        #endregion

        #region Events

        private void OnSequenceChange(SequencePreflightEventArgs oldSequenceArgs, SequencePreflightEventArgs newSequenceArgs)
        {
            // SequencePreflight holds the current sequence between start and end, follows sequence
            // changes, and is null outside a sequence.
            SequencePreflight = newSequenceArgs.SequencePreflight;
        }

        private static void OnBatchPreflightBegin(BatchPreflightEventArgs args)
        {
            if (args != null && args.BatchPreflight != null)
            {
                // This opts the device into batch preflight updates, which are needed for the
                // batch-level checks in OnBatchPreflightEnd.
                args.BatchPreflight.UpdatesWanted = true;
            }
        }

        private void OnBatchPreflightEnd(BatchPreflightEventArgs args)
        {
            // If the device is currently in standby mode, the run will be stopped in this event if the 'Standby' setting isn't active in the program table.
            if (StandbyProperty != null)
            {
                // These checks read the symbol values last written by the polling thread, so they
                // reflect the most recent poll rather than a fresh hardware read. An Error-level
                // audit message here is what refuses the batch.
                if (StandbyProperty.Value != null)
                {
                    if ((int)StandbyProperty.Value != (int)StandbyStatusCode.NoStandby)
                    {
                        bool flag = false;
                        // Only the first batch entry's program is consulted. A batch in standby is
                        // accepted only if that program sets Standby to Ready. If there are no
                        // entries, or the program has no Standby value, the batch is refused.
                        if (args.BatchPreflight != null && args.BatchPreflight.Entries != null && args.BatchPreflight.Entries.Count > 0 && args.BatchPreflight.Entries[0] != null)
                        {
                            var runContextInfo = new RunContextInfo(args.BatchPreflight.Entries[0].RunContext);
                            int? standbyProperty = runContextInfo.GetIntParameterFromPgm(StandbyProperty);
                            if (standbyProperty != null && standbyProperty == (int)StandbyStatusCode.NoStandby)
                            {
                                flag = true;
                            }
                        }
                        if (!flag)
                        {
                            Device.AuditMessage(AuditLevel.Error, Resources.CannotStartBatchInStandby);
                        }
                    }
                }
            }
            // If the device currently has an alarm, the run will be stopped in this event.
            if (AlarmProperty != null)
            {
                if (AlarmProperty.Value != null)
                {
                    if ((int)AlarmProperty.Value == Definitions.AlarmPropertyValueOn)
                    {
                        Device.AuditMessage(AuditLevel.Error, Resources.CannotStartBatchWithAlarm);
                    }
                }
            }
            // If the device currently has a leak, the run will be stopped in this event.
            if (LeakSensorModeProperty != null && LeakProperty != null)
            {
                // Only perform this check if leak sensor module is enabled in program table.
                if (LeakSensorModeProperty.Value != null)
                {
                    // The leak check applies only while the leak sensor mode symbol is Enable.
                    // With the sensor disabled, a Leak value never blocks a batch.
                    if ((int)LeakSensorModeProperty.Value == (int)LeakSensorModeCode.Enabled)
                    {
                        if (LeakProperty.Value != null)
                        {
                            if ((int)LeakProperty.Value == Definitions.LeakPropertyValueLeak)
                            {
                                Device.AuditMessage(AuditLevel.Error, Resources.CannotStartBatchWithLeak);
                            }
                        }
                    }
                }
            }
            // If the device is currently doing a purge (experts only), then the run will be stopped in this event
            if (PumpDevice.PurgeProperty != null)
            {
                if (PumpDevice.PurgeProperty.Value != null)
                {
                    if ((int)PumpDevice.PurgeProperty.Value == Definitions.PurgePropertyValuePurge)
                    {
                        Device.AuditMessage(AuditLevel.Error, Resources.CannotStartBatchInPurge);
                    }
                }
            }
            // If the degasser is currently turned on, the batch will not be able to be started until degasser is turned off.
            if (DegasserProperty != null && DegasserVacuumProperty != null)
            {
                if (DegasserProperty.Value != null)
                {
                    // The batch is refused only when the degasser is on and the vacuum is not Ok.
                    // A running degasser with Ok vacuum passes, and so does an unknown (null)
                    // vacuum value.
                    if ((int)DegasserProperty.Value == Definitions.DegasserPropertyValueOn)
                    {
                        if (DegasserVacuumProperty.Value != null)
                        {
                            if ((int)DegasserVacuumProperty.Value != Definitions.DegasserVacuumPropertyValueOk)
                            {
                                Device.AuditMessage(AuditLevel.Error, Resources.CannotStartBatchWithInsufficientVacuum);
                            }
                        }
                    }
                }
            }
        }

        private static void OnBatchPreflightSample(SamplePreflightEventArgs args)
        {
            // empty body
        }

        private void OnSequenceStart(SequencePreflightEventArgs args)
        {
            SequencePreflight = args.SequencePreflight;
        }

        private void OnSequenceEnd(SequencePreflightEventArgs args)
        {
            // Consumers must expect null once the sequence has ended.
            SequencePreflight = null;
        }

        private void OnBroadcast(BroadcastEventArgs args)
        {
            try
            {
                switch (args.Broadcast)
                {
                    case Broadcast.RUN:
                    {
                        // Bind the digital output 2 to function "Home trigger" if enabled in config. XML.
                        if (_driver.ConfigurationSettings.UseHomeTriggerSignal)
                        {
                            // Output 2 is switched to this program only for the duration of a run,
                            // and only when the home trigger is enabled. Otherwise it keeps the
                            // program set in InitDigitalOutputs.
                            _driver.CommWrapper.DigOuts[2].Program = new DigOutProgram(12);
                        }
                        break;
                    }
                    case Broadcast.End:
                    case Broadcast.Acquire:
                    {
                        // Unbind the digital output 2 (otherwise it will continue to work, even due to reasons other than "Home trigger" - e.g. due to aborted batch).
                        if (_driver.ConfigurationSettings.UseHomeTriggerSignal)
                        {
                            // This restores the same program that InitDigitalOutputs binds to
                            // output 2, so both End and Acquire return it to its idle binding.
                            _driver.CommWrapper.DigOuts[2].Program = new DigOutProgram(1);
                        }
                        break;
                    }
                }
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, x.Message);
            }
        }

        private static void OnLatch(RuntimeEventArgs args)
        {
            // empty body
        }
        
        private static void OnPreflightSync(PreflightEventArgs args)
        {
            // empty body
        }

        private static void OnSync(RuntimeEventArgs args)
        {
            // empty body
        }

        private void OnPreflightEnd(PreflightEventArgs args)
        {
            // empty body
        }

        private static void OnTransferPreflightToRun(PreflightEventArgs args)
        {
            // empty body
        }

        #endregion

        #region Symbol update

        private void InitProperties()
        {
            // These reads run after InitDevice, so the module is already awake. They run before
            // polling starts, so no lock is taken.
            SerialNoProperty.Update(_driver.CommWrapper.SerialNumber);
            FirmwareVersionProperty.Update(_driver.CommWrapper.FirmwareInfo.FirmwareVersion.ToString());
            BrightnessProperty.Update(_driver.CommWrapper.Brightness);
            ContrastProperty.Update(_driver.CommWrapper.Contrast);
            // The hardware code is mapped to the symbol's own enabled and disabled values instead
            // of being stored directly.
            LeakSensorModeProperty.Update((int)_driver.CommWrapper.LeakSensorMode.Code == (int)LeakSensorModeCode.Enabled ? Definitions.LeakSensorModePropertyValueEnabled : Definitions.LeakSensorModePropertyValueDisabled); 
        }
        
        private void ResetProperties()
        {
            // Every symbol starts out empty (null or empty string) until a connection delivers
            // real values. ModelNo and ModelVariant keep the fixed values set when they are
            // created.
            ReadyProperty.Update((int?)null);
            AlarmProperty.Update((int?)null);
            SerialNoProperty.Update(string.Empty);
            FirmwareVersionProperty.Update(string.Empty);
            BrightnessProperty.Update((int?)null);
            ContrastProperty.Update((int?)null);
            LeakProperty.Update((int?)null);
            LeakSensorModeProperty.Update((int?)null);
            DegasserProperty.Update((int?)null);
            DegasserVacuumProperty.Update((int?)null);
            StandbyProperty.Update((int?)null);
            RearSealWashPumpProperty.Update((int?)null);
        }

        /// <summary>
        /// This runs on the polling thread. Input sub-devices are updated first and the
        /// module-specific sub-devices last, each with the same current and previous snapshots.
        /// </summary>
        internal void UpdateProperties(HardwareStatus current, HardwareStatus previous)
        {
            // Update sub-devices.
            foreach (InputDevice inputDevice in InputDevices)
            {
                inputDevice.UpdateProperties(current, previous);
            }
            
            // We only do a symbol update when a hardware status has changed.
            if (current.LeakSensorStatus != null && previous.LeakSensorStatus != null)
            {
                if (current.InitialReading || current.LeakSensorStatus.Code != previous.LeakSensorStatus.Code)
                {
                    // Every leak sensor code other than Leak is shown as NoLeak.
                    LeakProperty.Update(current.LeakSensorStatus.Code == LeakSensorStatusCode.Leak ? Definitions.LeakPropertyValueLeak : Definitions.LeakPropertyValueNoLeak);
                }
            }
            if (current.Error != null && previous.Error != null)
            {
                if (current.InitialReading || current.Error.Code != previous.Error.Code)
                {
                    // Only Error severity switches the alarm on, and any other severity switches
                    // it off. The audit level below follows severity: Info is not logged, Warning
                    // is logged as Message, and Error or any other severity is logged as Error.
                    AlarmProperty.Update(current.Error.Severity == Evnolio.Rheos.Driver.Error.ErrorSeverity.Error ? Definitions.AlarmPropertyValueOn : Definitions.AlarmPropertyValueOff);
                    if (current.Error.Severity != ErrorSeverity.None)
                    {
                        switch (current.Error.Severity)
                        {
                            case ErrorSeverity.Warning:
                            {
                                Device.AuditMessage(AuditLevel.Message, current.Error.ToString());
                                break;
                            }
                            case ErrorSeverity.Error:
                            {
                                Device.AuditMessage(AuditLevel.Error, current.Error.ToString());
                                break;
                            }
                            default:
                            {
                                Device.AuditMessage(AuditLevel.Error, current.Error.ToString());
                                break;
                            }
                        }
                    }
                }
            }
            if (current.DegasserInfo != null && previous.DegasserInfo != null)
            {
                // Both degasser symbols are rewritten when the LED status or the motor status
                // changes (or on the initial reading).
                if (current.InitialReading || current.DegasserInfo.DegasserLedStatus.Code != previous.DegasserInfo.DegasserLedStatus.Code || current.DegasserInfo.DegasserMotorStatus.Code != previous.DegasserInfo.DegasserMotorStatus.Code)
                {
                    DegasserVacuumProperty.Update(current.DegasserInfo.DegasserLedStatus.Code == DegasserLedStatusCode.PumpOnVacuumOk ? Definitions.DegasserVacuumPropertyValueOk : Definitions.DegasserVacuumPropertyValueNotOk);
                    DegasserProperty.Update(current.DegasserInfo.DegasserMotorStatus.Code == DegasserMotorStatusCode.On ? Definitions.DegasserPropertyValueOn : Definitions.DegasserPropertyValueOff);
                }
            }
            if (current.StandbyStatus != null && previous.StandbyStatus != null)
            {
                if (current.InitialReading || current.StandbyStatus.Code != previous.StandbyStatus.Code)
                {
                    // Audit entries are written only on a real transition, never for the initial
                    // reading. Only the Ready and Standby codes are audited; other codes just
                    // update the symbol.
                    if (current.StandbyStatus.Code != previous.StandbyStatus.Code)
                    {
                        if (current.StandbyStatus.Code == StandbyStatusCode.NoStandby)
                        {
                            Device.AuditMessage(AuditLevel.Information, Resources.WokeUpFromStandby);
                        }
                        else if (current.StandbyStatus.Code == StandbyStatusCode.Standby)
                        {
                            Device.AuditMessage(AuditLevel.Information, Resources.WentToStandby);
                        }
                    }
                    StandbyProperty.Update((int)current.StandbyStatus.Code);
                }
            }

            // Update ready property.
            if (current.Error != null && previous.Error != null && current.StandbyStatus != null && previous.StandbyStatus != null && current.DegasserInfo != null && previous.DegasserInfo != null && current.LeakSensorStatus != null && previous.LeakSensorStatus != null)
            {
                // Ready is recomputed only when the error, standby, degasser motor, leak sensor or
                // purge state changes in hardware. A change made only to the leak-sensor-mode or
                // degasser symbol does not trigger a new computation by itself.
                if (current.InitialReading || current.Error.Code != previous.Error.Code || current.StandbyStatus.Code != previous.StandbyStatus.Code || current.DegasserInfo.DegasserMotorStatus.Code != previous.DegasserInfo.DegasserMotorStatus.Code ||
                    current.LeakSensorStatus.Code != previous.LeakSensorStatus.Code || current.Purge != previous.Purge)
                {
                    bool readyFlag = true;

                    // A certain error other than info is set.
                    if (current.Error.Code != ErrorCode.NoError)
                    {
                        readyFlag = false;
                    }
                    // Device is not in "ready" mode.
                    else if (current.StandbyStatus.Code != StandbyStatusCode.NoStandby)
                    {
                        readyFlag = false;
                    }
                    // Device is doing a purge (experts only)
                    else if (current.Purge)
                    {
                        readyFlag = false;
                    }
                    else
                    {
                        // There is a leak detected. Only perform this check if leak sensor module is enabled in program table.
                        if (LeakSensorModeProperty != null)
                        {
                            if (LeakSensorModeProperty.Value != null)
                            {
                                // This compares the leak-sensor-mode symbol, not the hardware
                                // mode. Any leak sensor code other than Ok counts as not ready,
                                // while the Leak symbol above reports a leak only for the Leak
                                // code.
                                if (LeakSensorModeProperty.Value == Definitions.LeakSensorModePropertyValueEnabled && current.LeakSensorStatus.Code != LeakSensorStatusCode.NoLeak)
                                {
                                    readyFlag = false;
                                }
                            }
                        }
                        // Degasser is enabled but insufficient vacuum.
                        if (DegasserProperty != null)
                        {
                            if (DegasserProperty.Value != null)
                            {
                                // This reads the degasser symbol, which is written earlier in the
                                // same update when the LED or motor status changes.
                                if (DegasserProperty.Value == Definitions.DegasserPropertyValueOn && current.DegasserInfo.DegasserLedStatus.Code != DegasserLedStatusCode.PumpOnVacuumOk)
                                {
                                    readyFlag = false;
                                }
                            }
                        }
                    }
                    ReadyProperty.Update(readyFlag ? Definitions.ReadyPropertyValueReady : Definitions.ReadyPropertyValueNotReady);
                }
            }
            if (current.SealWashPumpStatus != null && previous.SealWashPumpStatus != null)
            {
                if (current.InitialReading || current.SealWashPumpStatus.Code != previous.SealWashPumpStatus.Code)
                {
                    RearSealWashPumpProperty.Update((int)current.SealWashPumpStatus.Code);
                }
            }

            // Update module-specific sub-devices.
            PumpDevice.UpdateProperties(current, previous);
            PumpModuleServiceDevice.UpdateProperties(current, previous);
            PumpModuleWellnessDevice.UpdateProperties(current, previous);
        }

        #endregion

        #region Polling
        
        /// <summary>
        /// Starts the polling thread.
        /// </summary>
        private void StartPolling()
        {
            // Polling starts last in Connect, so hardware initialization and the first property
            // reads happen before the polling thread begins sharing the communication wrapper.
            _pollingThread = new Thread(PollingThreadFunction) { Name = DriverInfo.FriendlyName + " Polling Thread" };
            _pollingThread.Start();
        }

        /// <summary>
        /// Stops the polling thread.
        /// </summary>
        private void StopPolling()
        {
            try
            {
                if (!_driver.ConnectionLost)
                {
                    // The polling thread sets ConnectionLost before it calls _driver.Disconnect
                    // and then leaves its loop by itself, so in that case no stop signal or Join
                    // is needed. Joining is also never attempted from a thread that might be the
                    // polling thread itself.
                    _threadBreak = true;  // This will cause the thread function to exit its loop gracefully.
                    _pollingThread.Join();
                }
            }
            catch (Exception x)
            {
                Device.AuditMessage(AuditLevel.Warning, Resources.FailedStopPollingThread);
                Device.AuditMessage(AuditLevel.Debug, x.Message);
            }
        }

        /// <summary>
        /// Gets highest priority hardware status data. 
        /// </summary>
        /// <param name="current">Current state of the module's hardware status.</param>
        private void GetPriorityAData(ref HardwareStatus current)
        {
            // The timestamp is taken before the hardware read, so it marks the start of the
            // sample.
            current.DateTime = DateTime.Now;
            ExtendedRunTimeData extendedRunTimeData;
            lock (_driver.CommWrapperLock)
            {
                // The whole runtime record is fetched in one locked read. All A fields are copied
                // from it after the lock is released, so they describe the same moment.
                extendedRunTimeData = _driver.CommWrapper.ExtendedRunTimeData;
            }
            current.Status = extendedRunTimeData.Status;
            current.Error = extendedRunTimeData.Error;
            current.Purge = extendedRunTimeData.Purge;
            current.StandbyStatus = extendedRunTimeData.StandbyStatus;
            current.LeakSensorStatus = extendedRunTimeData.LeakSensorStatus;
            current.SealWashPumpStatus = extendedRunTimeData.SealWashPumpStatus;
            current.RunTime = extendedRunTimeData.RunTime;
            current.FlowRate = extendedRunTimeData.FlowRate;
            current.SolventProportions = extendedRunTimeData.SolventProportions;
            current.Pressure = extendedRunTimeData.Pressure;
            current.DigInStates = extendedRunTimeData.DigInStates;
            current.DigOutStates = extendedRunTimeData.DigOutStates;
            current.StrokeCount = extendedRunTimeData.StrokeCount;
        }

        /// <summary>
        /// Gets middle priority hardware status data.
        /// </summary>
        /// <param name="current">Current state of the module's hardware status.</param>
        private void GetPriorityBData(ref HardwareStatus current)
        {
            lock (_driver.CommWrapperLock)
            {
                current.DegasserInfo = _driver.CommWrapper.DegasserInfo;
                current.SolventCompressibility = _driver.CommWrapper.Compressibility;
                current.OperatingTime = _driver.CommWrapper.OperatingTime;
                current.StandbyTime = _driver.CommWrapper.StandbyTime;
                current.PowerOnTime = _driver.CommWrapper.PowerOnTime;
            }
        }

        /// <summary>
        /// Gets lowest priority hardware status data.
        /// </summary>
        /// <param name="current">Current state of the module's hardware status.</param>
        private void GetPriorityCData(ref HardwareStatus current)
        {
            lock (_driver.CommWrapperLock)
            {
                current.OperatingTime = _driver.CommWrapper.OperatingTime;
                current.StandbyTime = _driver.CommWrapper.StandbyTime;
                current.PowerOnTime = _driver.CommWrapper.PowerOnTime;
            }
        }

        /// <summary>
        /// This function is invoked in the context of the polling thread.
        /// </summary>
        private void PollingThreadFunction()
        {
            int count = 0;
            _threadBreak = false;
            // Code 12 is the one whose repeats are suppressed below. Starting with a different
            // value lets the first code-12 failure still be logged.
            int lastCode = 5;   // This is a fictus error code we use to prevent the log from growing too fast and taking all the GBs.

            // Get the to-be-polled variables. The first cycle reads every priority, since no
            // reading is stamped yet, and the initial reading stays pending until a cycle succeeds.
            var current = new HardwareStatus { InitialReading = true };
            HardwareStatus previous = null;
            DateTime dateStampB = DateTime.MinValue;
            DateTime dateStampC = DateTime.MinValue;

            // The loop
            while (!_threadBreak)
            {
                try
                {
                    // Update highest priority states.
                    GetPriorityAData(ref current);

                    // Update middle priority states.
                    if (DateTime.Now - dateStampB > Definitions.PriorityBPropertiesUpdateInterval)
                    {
                        GetPriorityBData(ref current);
                        dateStampB = DateTime.Now;
                    }

                    // Update lowest priority states.
                    if (DateTime.Now - dateStampC > Definitions.PriorityCPropertiesUpdateInterval)
                    {
                        GetPriorityCData(ref current);
                        dateStampC = DateTime.Now;
                    }

                    // Update everything.
                    UpdateProperties(current, current.InitialReading ? (HardwareStatus)current.Clone() : previous);
                    // current is reused and refilled by ref on every cycle, so previous has to be
                    // a separate snapshot. Otherwise each comparison in UpdateProperties would see
                    // no change. The snapshot is taken only after a successful update, so a failed
                    // cycle is compared against the last good state.
                    previous = (HardwareStatus)current.Clone();
                    count = 0;
                    // After the first update this is cleared, so later cycles write a symbol only
                    // when its hardware value changes.
                    current.InitialReading = false;
                }
                catch(Exception x)
                {
                    // Log the problem.
                    bool logFailure = true;
                    if (x is CommWrapperException)
                    {
                        // Max number of exceptions reached in a certain time period.
                        int errorCode = (x as CommWrapperException).Code;
                        // Suppression applies only when two CommWrapperExceptions with code 12
                        // come in a row. Any other code in between, or any exception of another
                        // type, is logged as usual. Other exception types do not change lastCode.
                        if (errorCode == 12 && lastCode == 12)
                        {
                            logFailure = false;
                        }
                        lastCode = errorCode;
                    }
                    if (logFailure)
                    {
                        Device.AuditMessage(AuditLevel.Warning, x.Message);
                    }

                    // Assume we lost connection.
                    if (count++ > Definitions.MaxConnectionErrorCount)
                    {
                        // The connection is marked lost before the disconnect calls. This makes
                        // StopPolling skip joining this thread.
                        Device.AuditMessage(AuditLevel.Error, Resources.ConnectionLost);
                        _driver.ConnectionLost = true;
                        _driver.Disconnect();
                        _driver.Ddk.Disconnect();
                        Device.AuditMessage(AuditLevel.Debug, "Exiting polling thread procedure.");
                        return;
                    }
                }
                // The sleep runs after failed cycles as well as successful ones, so retries are
                // spaced by the same polling interval.
                Thread.Sleep(Definitions.CommWrapperPollingInterval);
            }
            Device.AuditMessage(AuditLevel.Debug, "Exiting polling thread procedure.");
        }

        #endregion
    }
}
