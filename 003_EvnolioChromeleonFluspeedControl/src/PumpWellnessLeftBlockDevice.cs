/*
 * Exposes pump maintenance data (the last check valve service, its warning period and interval,
 * and the piston and seal change dates) as a device with properties and commands under an owner
 * device. Each value is kept in a field and copied to the driver's comm wrapper. Init has to run
 * first: it creates the device, properties and commands and blanks them. Connect then loads the
 * stored values from the comm wrapper into the fields and properties. Set handlers and commands
 * check the user's privilege, store the new value, write it to the comm wrapper under
 * CommWrapperLock and update the property for the audit trail, and they report any failure as an
 * audit error instead of throwing. At the end of batch preflight the service date plus the
 * interval is compared with the current time to raise a warning or an error.
 */
namespace Evnolio.Chromeleon.Fluspeed.Control
{
    using System;
    using Mivotor.Chromeleon.Symbols;
    using Evnolio.Chromeleon.Fluspeed.Control.Properties;
    using Evnolio.Chromeleon.Fluspeed.Shared;

    internal class PumpWellnessLeftBlockDevice
    {
        /// <summary>
        /// Source of the DDK factory, the configuration settings, the comm wrapper and the lock
        /// that guards writes to it.
        /// </summary>
        private readonly Driver _driver;
        /// <summary>
        /// Assigned in Init; supplies the instrument map for the new device and becomes that
        /// device's owner.
        /// </summary>
        private IDevice _owner;

        /// <summary>
        /// Time of the last check valve service; adding _checkValveServiceInterval gives the due
        /// time checked in OnBatchPreflightEnd.
        /// </summary>
        private DateTime _checkValveServiceDateTime;

        /// <summary>
        /// A warning is audited when the time left before the service is due is strictly less than
        /// this span.
        /// </summary>
        private TimeSpan _checkValveServiceWarningPeriod;

        /// <summary>
        /// A value of TimeSpan.Zero switches off the due-date check in OnBatchPreflightEnd
        /// completely.
        /// </summary>
        private TimeSpan _checkValveServiceInterval;

        /// <summary>
        /// Local copy of the seal change time, written by OnSealChangedCommand and by
        /// InitProperties.
        /// </summary>
        private DateTime _sealChangeDateTime;

        /// <summary>
        /// Local copy of the piston change time, written by OnPistonsChangedCommand and by
        /// InitProperties.
        /// </summary>
        private DateTime _pistonChangeDateTime;

        public PumpWellnessLeftBlockDevice(Driver driver)
        {
            this._driver = driver;
        }

        /// <summary>
        /// CreateDevice must come first because every other Create method builds on this.Device.
        /// ResetProperties must come last because it updates the properties created here, so they
        /// show empty values until Connect loads real ones.
        /// </summary>
        public void Init(IDevice owner)
        {
            this._owner = owner;
            this.CreateDevice();
            this.CreatePistonChangeDateProperty();
            this.CreateSealChangeDateProperty();
            this.CreateCheckValveServiceStruct();
            this.CreatePistonsChangedCommand();
            this.CreateSealChangedCommand();
            this.CreateCheckValveServiceDoneCommand();
            this.ResetProperties();
        }

        public void Exit()
        {
        }

        /// <summary>
        /// Loads the persisted maintenance values; the properties must already exist, so Init has
        /// to have run.
        /// </summary>
        public void Connect()
        {
            this.InitProperties();
        }

        internal void Disconnect()
        {
        }

        // ReSharper disable once UnusedMember.Global
        public IDevice Device { get; private set; }

        private void CreateDevice()
        {
            // The device name is built by formatting the configured pump device name, and the
            // device is placed on the owner's instrument map.
            this.Device = this._driver.Ddk.CreateDeviceOnInstrument(
                              string.Format(
                                  Definitions.PumpWellnessLeftBlockDeviceNameFormat,
                                  this._driver.ConfigurationSettings.PumpDeviceName),
                              Definitions.PumpWellnessLeftBlockDeviceHelpText,
                              this._owner.InstrumentMap);
            this.Device.SetOwner(this._owner);

            this.Device.AuditLevel = Definitions.PumpWellnessLeftBlockDeviceAuditLevel;

            // Hooks the due-date check that audits warnings or errors when a batch preflight
            // finishes.
            this.Device.OnBatchPreflightEnd += this.OnBatchPreflightEnd;
        }

        /// <summary>
        /// Example with the last service on day 0, an interval of 30 days and a warning period of 5
        /// days: on day 27 the due time is day 30 and 3 days remain, which is less than 5, so a
        /// warning is audited. On day 20, 10 days remain and nothing happens. On day 31 the overdue
        /// branch runs. Exactly 5 days remaining gives no warning.
        /// </summary>
        private void OnBatchPreflightEnd(BatchPreflightEventArgs args)
        {
            // check if the Maintenance check interval has expired and audit a message
            if (this._checkValveServiceInterval != TimeSpan.Zero)
            {
                // Local time, the same clock that the commands use when they store DateTime.Now.
                DateTime now = DateTime.Now;
                var nextServiceTime = this._checkValveServiceDateTime + this._checkValveServiceInterval;

                if (now < nextServiceTime)
                {
                    // within warning period?
                    if (nextServiceTime - now < this._checkValveServiceWarningPeriod)
                    {
                        // nearly time for maintenance, but still ok
                        this.Device.AuditMessage(AuditLevel.Warning, string.Format(Resources.CheckValveServiceWithinWarningPeriodFormat, nextServiceTime));
                    }
                }
                else
                {
                    bool mayOverride = false;
                    // Every link of the chain is null-checked, and only the first batch entry's
                    // user is consulted. If anything is missing, mayOverride stays false and the
                    // overdue case is audited as an error.
                    if (args != null && args.BatchPreflight != null && args.BatchPreflight.Entries != null
                        && args.BatchPreflight.Entries.Count > 0 && args.BatchPreflight.Entries[0] != null
                        && args.BatchPreflight.Entries[0].RunContext != null
                        && args.BatchPreflight.Entries[0].RunContext.UserInfo != null)
                    {
                        mayOverride = args.BatchPreflight.Entries[0].RunContext.UserInfo.MayOverrideQualification;
                    }

                    // time for maintenance, but may be overridden
                    if (mayOverride)
                    {
                        // An overdue service is only a warning when the user may override
                        // qualification.
                        this.Device.AuditMessage(AuditLevel.Warning, string.Format(Resources.CheckValveServicePeriodOverMayOverrideFormat, nextServiceTime));
                    }
                    else
                    {
                        // Otherwise an overdue service is audited at error level, with the due
                        // time in the message.
                        this.Device.AuditMessage(AuditLevel.Error, string.Format(Resources.CheckValveServicePeriodOverFormat, nextServiceTime));
                    }
                }
            }
        }

        // ReSharper disable once UnusedMember.Global
        public IStringProperty PistonChangeDateProperty { get; private set; }

        private void CreatePistonChangeDateProperty()
        {
            // String type whose maximum length comes from Definitions; the date is stored as text.
            ITypeString strType = this._driver.Ddk.CreateString(Definitions.PistonChangeDatePropertyLength);
            this.PistonChangeDateProperty = this.Device.CreateProperty(Definitions.PistonChangeDatePropertyName, Definitions.PistonChangeDatePropertyHelpText, strType);
        }

        // ReSharper disable once UnusedMember.Global
        public IStringProperty SealChangeDateProperty { get; private set; }

        private void CreateSealChangeDateProperty()
        {
            ITypeString strType = this._driver.Ddk.CreateString(Definitions.SealChangeDatePropertyLength);
            this.SealChangeDateProperty = this.Device.CreateProperty(Definitions.SealChangeDatePropertyName, Definitions.SealChangeDatePropertyHelpText, strType);
        }

        // ReSharper disable once UnusedMember.Global
        public IStruct CheckValveServiceStruct { get; private set; }

        // ReSharper disable once UnusedMember.Global
        public IIntProperty CheckValveServiceWarningPeriodProperty { get; private set; }

        // ReSharper disable once UnusedMember.Global
        public IIntProperty CheckValveServiceIntervalProperty { get; private set; }

        // ReSharper disable once UnusedMember.Global
        public IStringProperty CheckValveServiceLastDateProperty { get; private set; }

        private void CreateCheckValveServiceStruct()
        {
            // create result struct
            this.CheckValveServiceStruct = this.Device.CreateStruct(Definitions.CheckValveServiceStructName, Definitions.CheckValveServiceStructHelpText);
            // Integer type for the warning period in days, bounded by the Definitions min and max,
            // with one named value that the user can pick.
            ITypeInt intWarningPeriodType = this._driver.Ddk.CreateInt(
                                                        Definitions.CheckValveServiceWarningPeriodPropertyMinValue,
                                                        Definitions.CheckValveServiceWarningPeriodPropertyMaxValue);
            intWarningPeriodType.Unit = Definitions.CheckValveServiceWarningPeriodPropertyUnit;
            intWarningPeriodType.AddNamedValue(
                Definitions.CheckValveServiceWarningPeriodPropertyNamedValueNone,
                Definitions.CheckValveServiceWarningPeriodPropertyValueNone);
            // Created inside the struct as a standard property rather than directly on the device.
            this.CheckValveServiceWarningPeriodProperty =
                this.CheckValveServiceStruct.CreateStandardProperty(StandardPropertyID.ResultTimeStampDayDifference, intWarningPeriodType);
            // The preflight handler only checks the privilege, while the set handler checks it
            // again and then applies the value.
            this.CheckValveServiceWarningPeriodProperty.OnSetProperty += this.OnSetCheckValveServiceWarningPeriodProperty;
            this.CheckValveServiceWarningPeriodProperty.OnPreflightSetProperty += this.OnPreflightSetCheckValveServiceWarningPeriodProperty;

            // create min time between maintenance result
            ITypeInt intCheckValveServiceIntervalType = this._driver.Ddk.CreateInt(
                                                        Definitions.CheckValveServiceIntervalPropertyMinValue,
                                                        Definitions.CheckValveServiceIntervalPropertyMaxValue);
            // Unit and named value are set up in the same way as for the warning period.
            intCheckValveServiceIntervalType.Unit = Definitions.CheckValveServiceIntervalPropertyUnit;
            intCheckValveServiceIntervalType.AddNamedValue(
                Definitions.CheckValveServiceIntervalPropertyNamedValueNone,
                Definitions.CheckValveServiceIntervalPropertyValueNone);
            // The interval is the time allowed between services; it is added to the last service
            // date to get the due date.
            this.CheckValveServiceIntervalProperty =
                this.CheckValveServiceStruct.CreateStandardProperty(StandardPropertyID.TimeStampDayDifference, intCheckValveServiceIntervalType);
            this.CheckValveServiceIntervalProperty.OnSetProperty += this.OnSetCheckValveServiceIntervalProperty;
            // The same privilege check as for the warning period applies, in preflight and on set.
            this.CheckValveServiceIntervalProperty.OnPreflightSetProperty += this.OnPreflightSetCheckValveServiceIntervalProperty;

            // create last maintenance result
            ITypeString strMaintenanceType = this._driver.Ddk.CreateString(Definitions.CheckValveServiceLastDatePropertyLength);
            // The last service date is held as a string, filled from DateTime.ToString in
            // InitProperties and OnCheckValveServiceDoneCommand.
            this.CheckValveServiceLastDateProperty = this.CheckValveServiceStruct.CreateStandardProperty(StandardPropertyID.Timestamp, strMaintenanceType);

            // set up struct as default property, so e.g. audit trail displays correct result when using ESignatures
            this.CheckValveServiceStruct.DefaultGetProperty = this.CheckValveServiceLastDateProperty; // determines what to print in audit trail in case of 'get'
        }

        /// <summary>
        /// Denial becomes an exception that is caught at once and written to the audit trail at
        /// error level; nothing propagates to the caller.
        /// </summary>
        private void OnPreflightSetCheckValveServiceWarningPeriodProperty(SetPropertyEventArgs args)
        {
            try
            {
                // A missing RunContext or UserInfo throws here, is caught, and its message is
                // audited like a denial.
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangePerformanceLimit)
                {
                    throw new Exception(string.Format(Resources.ChangeCheckValveServiceCountersAccessDenied, userName));
                }
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// Repeats the privilege check, then unpacks the nullable integer value. Every failure path
        /// audits an error and leaves the field and the comm wrapper unchanged.
        /// </summary>
        private void OnSetCheckValveServiceWarningPeriodProperty(SetPropertyEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangePerformanceLimit)
                {
                    throw new Exception(string.Format(Resources.ChangeCheckValveServiceCountersAccessDenied, userName));
                }

                // Arguments that are not integer arguments, or an empty NewValue, are both
                // reported with the same NoValue text.
                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                int? value = ((SetIntPropertyEventArgs)args).NewValue;

                if (!value.HasValue)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                int newValue = value.Value;

                // The integer is read as whole days, for example 14 becomes a 14-day span.
                this._checkValveServiceWarningPeriod = TimeSpan.FromDays(newValue);

                // Writes to the comm wrapper are serialised with the driver's lock that all the
                // handlers here share.
                lock (this._driver.CommWrapperLock)
                {
                    this._driver.CommWrapper.CheckValveServiceWarningPeriod = this._checkValveServiceWarningPeriod;
                }

                // audit trail
                this.CheckValveServiceWarningPeriodProperty.Update(newValue);
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        private void OnPreflightSetCheckValveServiceIntervalProperty(SetPropertyEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangePerformanceLimit)
                {
                    throw new Exception(string.Format(Resources.ChangeCheckValveServiceCountersAccessDenied, userName));
                }
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// Same flow as the warning period setter, but the value lands in
        /// _checkValveServiceInterval.
        /// </summary>
        private void OnSetCheckValveServiceIntervalProperty(SetPropertyEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangePerformanceLimit)
                {
                    throw new Exception(string.Format(Resources.ChangeCheckValveServiceCountersAccessDenied, userName));
                }

                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                int? value = ((SetIntPropertyEventArgs)args).NewValue;

                if (!value.HasValue)
                {
                    throw new ArgumentNullException(Resources.NoValue);
                }

                int newValue = value.Value;

                // Setting 0 here disables the due-date check in OnBatchPreflightEnd.
                this._checkValveServiceInterval = TimeSpan.FromDays(newValue);

                lock (this._driver.CommWrapperLock)
                {
                    this._driver.CommWrapper.CheckValveServiceInterval = this._checkValveServiceInterval;
                }

                // audit trail
                this.CheckValveServiceIntervalProperty.Update(newValue);
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        // ReSharper disable once UnusedMember.Global
        public ICommand PistonsChangedCommand { get; private set; }

        /// <summary>
        /// Creates the command and wires its preflight and execution handlers; the command's audit
        /// level comes from Definitions.
        /// </summary>
        private void CreatePistonsChangedCommand()
        {
            this.PistonsChangedCommand = this.Device.CreateCommand(Definitions.PistonsChangedCommandName, Definitions.PistonsChangedCommandHelpText);
            this.PistonsChangedCommand.AuditLevel = Definitions.PistonsChangedCommandAuditLevel;
            this.PistonsChangedCommand.OnCommand += this.OnPistonsChangedCommand;
            this.PistonsChangedCommand.OnPreflightCommand += this.OnPreflightPistonsChangedCommand;
        }

        /// <summary>
        /// Commands require MayApproveQualification, while the interval and warning period setters
        /// require MayChangePerformanceLimit.
        /// </summary>
        private void OnPreflightPistonsChangedCommand(CommandEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Resources.ChangePistonsAccessDenied, userName));
                }
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// Records the current time as the piston change, stores it in the comm wrapper, then
        /// updates the visible property.
        /// </summary>
        private void OnPistonsChangedCommand(CommandEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Resources.ChangePistonsAccessDenied, userName));
                }

                // The change time is taken when the command runs, not from any argument.
                this._pistonChangeDateTime = DateTime.Now;

                lock (this._driver.CommWrapperLock)
                {
                    this._driver.CommWrapper.PistonChangeDateTime = this._pistonChangeDateTime;
                }

                // audit trail
                this.PistonChangeDateProperty.Update(this._pistonChangeDateTime.ToString());
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        // ReSharper disable once UnusedMember.Global
        public ICommand SealChangedCommand { get; private set; }

        /// <summary>
        /// Builds the seal command in the same way as the pistons command.
        /// </summary>
        private void CreateSealChangedCommand()
        {
            this.SealChangedCommand = this.Device.CreateCommand(Definitions.SealChangedCommandName, Definitions.SealChangedCommandHelpText);
            this.SealChangedCommand.AuditLevel = Definitions.SealChangedCommandAuditLevel;
            this.SealChangedCommand.OnCommand += this.OnSealChangedCommand;
            this.SealChangedCommand.OnPreflightCommand += this.OnPreflightSealChangedCommand;
        }

        /// <summary>
        /// Only checks the privilege during preflight; the date is recorded only when the command
        /// runs.
        /// </summary>
        private void OnPreflightSealChangedCommand(CommandEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Resources.ChangeSealAccessDenied, userName));
                }
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// Stamps the seal change with the current time, stores it under the comm wrapper lock and
        /// shows it in the property.
        /// </summary>
        private void OnSealChangedCommand(CommandEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Resources.ChangeSealAccessDenied, userName));
                }

                this._sealChangeDateTime = DateTime.Now;

                lock (this._driver.CommWrapperLock)
                {
                    this._driver.CommWrapper.SealChangeDateTime = this._sealChangeDateTime;
                }

                // audit trail
                this.SealChangeDateProperty.Update(this._sealChangeDateTime.ToString());
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        // ReSharper disable once UnusedMember.Global
        public ICommand CheckValveServiceDoneCommand { get; private set; }

        /// <summary>
        /// Builds the command that records a completed check valve service.
        /// </summary>
        private void CreateCheckValveServiceDoneCommand()
        {
            this.CheckValveServiceDoneCommand = this.Device.CreateCommand(Definitions.CheckValveServiceDoneCommandName, Definitions.CheckValveServiceDoneCommandHelpText);
            this.CheckValveServiceDoneCommand.AuditLevel = Definitions.CheckValveServiceDoneCommandAuditLevel;
            this.CheckValveServiceDoneCommand.OnCommand += this.OnCheckValveServiceDoneCommand;
            this.CheckValveServiceDoneCommand.OnPreflightCommand += this.OnPreflightCheckValveServiceDoneCommand;
        }

        /// <summary>
        /// Privilege check only; a denial is audited, not thrown.
        /// </summary>
        private void OnPreflightCheckValveServiceDoneCommand(CommandEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Resources.CheckValveServiceDoneAccessDenied, userName));
                }
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// Marks the service as done now, which moves the due date checked in OnBatchPreflightEnd
        /// forward.
        /// </summary>
        private void OnCheckValveServiceDoneCommand(CommandEventArgs args)
        {
            try
            {
                string userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Resources.CheckValveServiceDoneAccessDenied, userName));
                }

                // From here on, the next due time is this moment plus the current interval, for
                // example now plus 30 days.
                this._checkValveServiceDateTime = DateTime.Now;

                lock (this._driver.CommWrapperLock)
                {
                    this._driver.CommWrapper.CheckValveServiceDateTime = this._checkValveServiceDateTime;
                }

                // audit trail
                this.CheckValveServiceLastDateProperty.Update(this._checkValveServiceDateTime.ToString());
            }
            catch (Exception e)
            {
                this.Device.AuditMessage(AuditLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// Overwrites every local field with the comm wrapper's stored value and mirrors each one
        /// into its property.
        /// </summary>
        private void InitProperties()
        {
            // read properties once after connect
            this._checkValveServiceDateTime = this._driver.CommWrapper.CheckValveServiceDateTime;
            this.CheckValveServiceLastDateProperty.Update(this._checkValveServiceDateTime.ToString());

            this._checkValveServiceWarningPeriod = this._driver.CommWrapper.CheckValveServiceWarningPeriod;
            // Whole days are derived from TotalDays with Convert.ToInt32, which rounds to the
            // nearest integer and picks the even one at .5: 3.6 days gives 4, 2.5 gives 2.
            this.CheckValveServiceWarningPeriodProperty.Update(Convert.ToInt32(this._checkValveServiceWarningPeriod.TotalDays));

            this._checkValveServiceInterval = this._driver.CommWrapper.CheckValveServiceInterval;
            this.CheckValveServiceIntervalProperty.Update(Convert.ToInt32(this._checkValveServiceInterval.TotalDays));

            this._pistonChangeDateTime = this._driver.CommWrapper.PistonChangeDateTime;
            this.PistonChangeDateProperty.Update(this._pistonChangeDateTime.ToString());

            this._sealChangeDateTime = this._driver.CommWrapper.SealChangeDateTime;
            this.SealChangeDateProperty.Update(this._sealChangeDateTime.ToString());
        }

        /// <summary>
        /// Blank strings and null integers show the properties as having no value before the first
        /// Connect.
        /// </summary>
        private void ResetProperties()
        {
            this.CheckValveServiceLastDateProperty.Update(string.Empty);
            this.CheckValveServiceWarningPeriodProperty.Update(null);
            this.CheckValveServiceIntervalProperty.Update(null);
            this.PistonChangeDateProperty.Update(string.Empty);
            this.SealChangeDateProperty.Update(string.Empty);
        }

        internal void UpdateProperties(HardwareStatus current, HardwareStatus previous)
        {
        }
    }
}
