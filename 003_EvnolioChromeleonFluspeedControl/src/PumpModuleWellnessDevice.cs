/*
 * Publishes the pump module's wellness data as a Chromeleon device. The data covers operating,
 * standby and power-on hours, qualification and service intervals, and the last qualification and
 * service dates, plus two commands that stamp those dates. Init must run first: it creates the
 * device, then the properties, structs and commands on it, and finally blanks every value; Connect
 * later loads the stored values from the driver's CommWrapper into both the private fields and the
 * Chromeleon properties. The set handlers and done commands keep fields, CommWrapper and
 * properties in step, writing the CommWrapper under the driver's CommWrapperLock. At the end of
 * each batch preflight the fields are compared with the current time to audit due or overdue
 * qualification and service.
 */
using System;
using Mivotor.Chromeleon.Symbols;

namespace Evnolio.Chromeleon.Fluspeed.Control
{
    /// <summary>
    /// Chromeleon device that represents the wellness status of the pump module.
    /// </summary>
    internal class PumpModuleWellnessDevice
    {
        #region Private Fields

        /// <summary>
        /// Supplies the DDK factory, the configuration settings, the CommWrapper and the lock
        /// guarding it; assigned once in the constructor.
        /// </summary>
        private readonly Driver _driver;

        /// <summary>
        /// Owner device supplied by Init; its instrument map is used to place the created device,
        /// and it is passed to SetOwner. Null until Init runs.
        /// </summary>
        private IDevice _owner;

        /// <summary>
        /// Time of the last qualification; loaded in InitProperties, set by the qualification done
        /// command, and added to _qualificationInterval in OnBatchPreflightEnd to get the due time.
        /// </summary>
        private DateTime _qualificationDateTime;

        /// <summary>
        /// Name of the user who last ran the qualification done command, mirrored to the
        /// CommWrapper and the last-operator property.
        /// </summary>
        private string _qualificationOperatorName;

        /// <summary>
        /// Time allowed after the qualification due time in which OnBatchPreflightEnd still reports
        /// only a warning; set in whole days by its handler.
        /// </summary>
        private TimeSpan _qualificationGracePeriod;

        /// <summary>
        /// Lead time before the qualification due time in which OnBatchPreflightEnd warns; zero
        /// gives no warning, since the remaining time is never below zero in that branch.
        /// </summary>
        private TimeSpan _qualificationWarningPeriod;

        /// <summary>
        /// Qualification interval; TimeSpan.Zero switches off the whole qualification check in
        /// OnBatchPreflightEnd.
        /// </summary>
        private TimeSpan _qualificationInterval;

        /// <summary>
        /// Time of the last service; set by the service done command or loaded from the
        /// CommWrapper.
        /// </summary>
        private DateTime _serviceDateTime;

        /// <summary>
        /// Lead time before service is due in which OnBatchPreflightEnd warns; service has no grace
        /// period, so once due it goes straight to the overdue branch.
        /// </summary>
        private TimeSpan _serviceWarningPeriod;

        /// <summary>
        /// Service interval; TimeSpan.Zero switches off the service check.
        /// </summary>
        private TimeSpan _serviceInterval;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Initializes a new instance of the <see cref="PumpModuleWellnessDevice"/> class.
        /// </summary>
        /// <param name="driver">
        /// A reference to the associated device driver.
        /// </param>
        public PumpModuleWellnessDevice(Driver driver)
        {
            // Only the driver is stored here; nothing is created until Init, so every public
            // symbol property stays null until then.
            _driver = driver;
        }

        /// <summary>
        /// Builds the Chromeleon representation for the class instance.
        /// </summary>
        /// <param name="owner">
        /// The owner of the device.
        /// </param>
        public void Init(IDevice owner)
        {
            // Stored first because CreateDevice reads its instrument map and passes it to
            // SetOwner.
            _owner = owner;

            // The device must exist before the following steps, because every property, struct and
            // command below is created on Device.
            CreateDevice();

            CreateOperatingHoursProperty();
            CreateStandbyHoursProperty();
            CreatePowerOnTimeProperty();

            CreateQualificationStruct();
            CreateServiceStruct();

            CreateQualificationDoneCommand();
            CreateServiceDoneCommand();

            // Runs last because it updates the symbols just created; it leaves every value empty
            // or null until Connect loads real ones.
            ResetProperties();
        }

        /// <summary>
        /// Destroys the Chromeleon representation for the class instance.
        /// </summary>
        public void Exit()
        {
        }

        /// <summary>
        /// Initializes the Chromeleon representations after connection to the hardware has been established.
        /// </summary>
        public void Connect()
        {
            // Reads all stored values from the CommWrapper and pushes them to the properties, so
            // it depends on Init having created them.
            InitProperties();
        }

        /// <summary>
        /// Resets the Chromeleon representations.
        /// </summary>
        internal void Disconnect()
        {
        }

        #endregion

        #region Device

        /// <summary>
        /// Gets the Chromeleon symbol that represents the wellness status.
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Creates the wellness device on the owner's instrument and hooks the preflight callback;
        /// called from Init before any other symbol is created.
        /// </summary>
        private void CreateDevice()
        {
            // The device name is built by formatting the configured pump module device name into
            // the wellness name format.
            Device = _driver.Ddk.CreateDeviceOnInstrument(
                string.Format(Shared.Definitions.PumpModuleWellnessDeviceNameFormat,
                              _driver.ConfigurationSettings.PumpModuleDeviceName),
                Shared.Definitions.PumpModuleWellnessDeviceHelpText, _owner.InstrumentMap);
            Device.SetOwner(_owner);
            Device.AuditLevel = Shared.Definitions.PumpModuleWellnessDeviceAuditLevel;

            // This subscription ties the due-date audits in OnBatchPreflightEnd to every batch
            // preflight run on this device.
            Device.OnBatchPreflightEnd += OnBatchPreflightEnd;
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Audits qualification and service due status at the end of a batch preflight; results go
        /// out only as audit messages. Example with interval 30 days, warning 5 days, grace 7 days,
        /// counted from the last qualification: at day 27, 3 days remain, under 5, so a warning; at
        /// day 32, 2 days past due, inside grace, so a warning with 5 days remaining; at day 40, 10
        /// days past, so an error, or a warning if the first batch entry's user may override.
        /// </summary>
        private void OnBatchPreflightEnd(BatchPreflightEventArgs args)
        {
            // A zero interval means no qualification is tracked, so this block produces no
            // messages at all.
            if (_qualificationInterval != TimeSpan.Zero)
            {
                // DateTime.Now is local time, the same clock the qualification done command uses
                // when it stamps _qualificationDateTime.
                var current = DateTime.Now;
                var target = _qualificationDateTime + _qualificationInterval;

                // Before the due time only the warning-period test applies; at or after it the
                // grace and overdue tests take over.
                if (current < target)
                {
                    // Strict less-than: with exactly the warning period left, no message is
                    // produced.
                    if (target - current < _qualificationWarningPeriod)
                    {
                        // The formatted message carries the due time so the user sees when
                        // qualification expires.
                        Device.AuditMessage(AuditLevel.Warning,
                                            string.Format(
                                                Properties.Resources
                                                          .QualificationWithinWarningPeriodFormat,
                                                target));
                    }
                }
                else
                {
                    // Strictly inside the grace period still yields only a warning; at or beyond
                    // its end the overdue branch runs.
                    if (current - target < _qualificationGracePeriod)
                    {
                        // Time left before the grace period ends; with due at day 30, grace 7 days
                        // and now at day 32 this is 30 + 7 - 32 = 5 days.
                        var remainingPeriod = target + _qualificationGracePeriod - current;
                        Device.AuditMessage(AuditLevel.Warning,
                                            string.Format(
                                                Properties.Resources
                                                          .QualificationWithinGracePeriodFormat,
                                                target, remainingPeriod));
                    }
                    else
                    {
                        // Defaults to no override, so any missing information below leads to the
                        // error message.
                        var mayOverride = false;
                        // Walks the chain to the first entry's user info; an empty entry list or
                        // any null link leaves mayOverride false. Only the first entry's user is
                        // consulted, whatever later entries contain.
                        if ((args != null) &&
                            (args.BatchPreflight != null) &&
                            (args.BatchPreflight.Entries != null) &&
                            (args.BatchPreflight.Entries.Count > 0) &&
                            (args.BatchPreflight.Entries[0] != null) &&
                            (args.BatchPreflight.Entries[0].RunContext != null) &&
                            (args.BatchPreflight.Entries[0].RunContext.UserInfo != null))
                        {
                            mayOverride =
                                args.BatchPreflight.Entries[0].RunContext.UserInfo
                                    .MayOverrideQualification;
                        }

                        // A user with the override right gets a warning; everyone else gets the
                        // overdue qualification audited at Error level.
                        if (mayOverride)
                        {
                            Device.AuditMessage(AuditLevel.Warning,
                                                string.Format(
                                                    Properties.Resources
                                                              .QualificationOverGracePeriodMayOverrideFormat,
                                                    target));
                        }
                        else
                        {
                            Device.AuditMessage(AuditLevel.Error,
                                                string.Format(
                                                    Properties.Resources
                                                              .QualificationOverGracePeriodFormat,
                                                    target));
                        }
                    }
                }
            }

            // Service check follows the same steps as the qualification check, with its own
            // interval; zero again disables it.
            if (_serviceInterval != TimeSpan.Zero)
            {
                var current = DateTime.Now;
                var target = _serviceDateTime + _serviceInterval;

                // Before the service due time only the warning-period test applies.
                if (current < target)
                {
                    // Example: interval 180 days, warning 14 days; at day 170 only 10 days remain,
                    // under 14, so a warning.
                    if (target - current < _serviceWarningPeriod)
                    {
                        Device.AuditMessage(AuditLevel.Warning,
                                            string.Format(
                                                Properties.Resources
                                                          .ServiceWithinWarningPeriodFormat,
                                                target));
                    }
                }
                else
                {
                    // No grace period here: once the service due time is reached, the result is an
                    // override warning or an error right away.
                    var mayOverride = false;
                    if ((args != null) &&
                        (args.BatchPreflight != null) &&
                        (args.BatchPreflight.Entries != null) &&
                        (args.BatchPreflight.Entries.Count > 0) &&
                        (args.BatchPreflight.Entries[0] != null) &&
                        (args.BatchPreflight.Entries[0].RunContext != null) &&
                        (args.BatchPreflight.Entries[0].RunContext.UserInfo != null))
                    {
                        // The override right read here is the same MayOverrideQualification flag
                        // that the qualification check uses.
                        mayOverride =
                            args.BatchPreflight.Entries[0].RunContext.UserInfo
                                .MayOverrideQualification;
                    }

                    // Same split as for qualification: warning with the override right, error
                    // without it.
                    if (mayOverride)
                    {
                        Device.AuditMessage(AuditLevel.Warning,
                                            string.Format(
                                                Properties.Resources
                                                          .ServicePeriodOverMayOverrideFormat,
                                                target));
                    }
                    else
                    {
                        Device.AuditMessage(AuditLevel.Error,
                                            string.Format(
                                                Properties.Resources
                                                          .ServicePeriodOverFormat,
                                                target));
                    }
                }
            }
        }

        #endregion

        #region Operating Hours Property

        /// <summary>
        /// Gets the Chromeleon property that represents the operating hours value.
        /// </summary>
        public IDoubleProperty OperatingHoursProperty { get; private set; }

        /// <summary>
        /// Creates the operating-hours double with the configured range and digit count; values
        /// arrive in hours (TotalHours) from InitProperties and UpdateProperties.
        /// </summary>
        private void CreateOperatingHoursProperty()
        {
            var type = _driver.Ddk.CreateDouble(
                Shared.Definitions.OperatingHoursPropertyMinValue,
                Shared.Definitions.OperatingHoursPropertyMaxValue,
                Shared.Definitions.OperatingHoursPropertyDigitCount);
            OperatingHoursProperty = Device.CreateProperty(
                Shared.Definitions.OperatingHoursPropertyName,
                Shared.Definitions.OperatingHoursPropertyHelpText, type);
            OperatingHoursProperty.AuditLevel = Shared.Definitions.OperatingHoursPropertyAuditLevel;
        }

        #endregion

        #region Standby Hours Property

        /// <summary>
        /// Gets the Chromeleon property that represents the standby hours value.
        /// </summary>
        public IDoubleProperty StandbyHoursProperty { get; private set; }

        /// <summary>
        /// Same pattern as the operating-hours property, for standby hours.
        /// </summary>
        private void CreateStandbyHoursProperty()
        {
            var type = _driver.Ddk.CreateDouble(
                Shared.Definitions.StandbyHoursPropertyMinValue,
                Shared.Definitions.StandbyHoursPropertyMaxValue,
                Shared.Definitions.StandbyHoursPropertyDigitCount);
            StandbyHoursProperty = Device.CreateProperty(
                Shared.Definitions.StandbyHoursPropertyName,
                Shared.Definitions.StandbyHoursPropertyHelpText,
                type);
            StandbyHoursProperty.AuditLevel = Shared.Definitions.StandbyHoursPropertyAuditLevel;
        }

        #endregion

        #region Power-On Time Property

        /// <summary>
        /// Gets the Chromeleon property that represents the power-on value.
        /// </summary>
        public IDoubleProperty PowerOnTimeProperty { get; private set; }

        /// <summary>
        /// Same pattern again, for power-on time in hours.
        /// </summary>
        private void CreatePowerOnTimeProperty()
        {
            var type = _driver.Ddk.CreateDouble(
                Shared.Definitions.PowerOnTimePropertyMinValue,
                Shared.Definitions.PowerOnTimePropertyMaxValue,
                Shared.Definitions.PowerOnTimePropertyDigitCount);
            PowerOnTimeProperty = Device.CreateProperty(
                Shared.Definitions.PowerOnTimePropertyName,
                Shared.Definitions.PowerOnTimePropertyHelpText, type);
            PowerOnTimeProperty.AuditLevel = Shared.Definitions.PowerOnTimePropertyAuditLevel;
        }

        #endregion

        #region Qualification Struct

        /// <summary>
        /// Gets the Chromeleon structure for the qualification data.
        /// </summary>
        public IStruct QualificationStruct { get; private set; }

        /// <summary>
        /// Gets the Chromeleon property for the qualification grace period.
        /// </summary>
        public IIntProperty QualificationGracePeriodProperty { get; private set; }

        /// <summary>
        /// Gets the Chromeleon property for the qualification warning period.
        /// </summary>
        public IIntProperty QualificationWarningPeriodProperty { get; private set; }

        /// <summary>
        /// Gets the Chromeleon property for the qualification expiration interval.
        /// </summary>
        public IIntProperty QualificationIntervalProperty { get; private set; }

        /// <summary>
        /// Gets the Chromeleon property for the last qualification date.
        /// </summary>
        public IStringProperty QualificationLastDateProperty { get; private set; }

        /// <summary>
        /// Gets the Chromeleon property for the last qualification operator.
        /// </summary>
        public IStringProperty QualificationLastOperatorProperty { get; private set; }

        /// <summary>
        /// Builds the qualification struct. It holds three integer properties for grace period,
        /// warning period and interval, each with a unit, a named None value and both set and
        /// preflight handlers. Two string properties hold the last date and operator. The integer
        /// values are days, since the set handlers convert them with TimeSpan.FromDays.
        /// </summary>
        private void CreateQualificationStruct()
        {
            QualificationStruct = Device.CreateStruct(Shared.Definitions.QualificationStructName,
                                                      Shared.Definitions.
                                                          QualificationStructHelpText);

            // Range limits come from the shared definitions; the DDK type enforces them on entered
            // values.
            var gracePeriodType = _driver.Ddk.CreateInt(
                Shared.Definitions.QualificationGracePeriodPropertyMinValue,
                Shared.Definitions.QualificationGracePeriodPropertyMaxValue);
            gracePeriodType.Unit = Shared.Definitions.QualificationGracePeriodPropertyUnit;
            // Registers a named value so the definitions' None value is shown by name rather than
            // as a bare number.
            gracePeriodType.AddNamedValue(
                Shared.Definitions.QualificationGracePeriodPropertyNamedValueNone,
                Shared.Definitions.QualificationGracePeriodPropertyValueNone);
            // Standard property IDs give these struct members their predefined Chromeleon meaning.
            QualificationGracePeriodProperty = QualificationStruct.CreateStandardProperty(
                StandardPropertyID.VerifyGracePeriod, gracePeriodType);
            // The preflight handler checks permission during preflight; the set handler checks
            // again and then applies the value.
            QualificationGracePeriodProperty.OnSetProperty += OnSetQualificationGracePeriodProperty;
            QualificationGracePeriodProperty.OnPreflightSetProperty +=
                OnPreflightSetQualificationGracePeriodProperty;

            var warningPeriodType = _driver.Ddk.CreateInt(
                Shared.Definitions.QualificationWarningPeriodPropertyMinValue,
                Shared.Definitions.QualificationWarningPeriodPropertyMaxValue);
            warningPeriodType.Unit = Shared.Definitions.QualificationWarningPeriodPropertyUnit;
            warningPeriodType.AddNamedValue(
                Shared.Definitions.QualificationWarningPeriodPropertyNamedValueNone,
                Shared.Definitions.QualificationWarningPeriodPropertyValueNone);
            QualificationWarningPeriodProperty = QualificationStruct.CreateStandardProperty(
                StandardPropertyID.VerifyWarningPeriod, warningPeriodType);
            QualificationWarningPeriodProperty.OnSetProperty +=
                OnSetQualificationWarningPeriodProperty;
            QualificationWarningPeriodProperty.OnPreflightSetProperty +=
                OnPreflightSetQualificationWarningPeriodProperty;

            var intervalType = _driver.Ddk.CreateInt(
                Shared.Definitions.QualificationIntervalPropertyMinValue,
                Shared.Definitions.QualificationIntervalPropertyMaxValue);
            intervalType.Unit = Shared.Definitions.QualificationIntervalPropertyUnit;
            intervalType.AddNamedValue(
                Shared.Definitions.QualificationIntervalPropertyNamedValueNone,
                Shared.Definitions.QualificationIntervalPropertyValueNone);
            QualificationIntervalProperty = QualificationStruct.CreateStandardProperty(
                StandardPropertyID.VerifyPeriod, intervalType);
            QualificationIntervalProperty.OnSetProperty += OnSetQualificationIntervalProperty;
            QualificationIntervalProperty.OnPreflightSetProperty +=
                OnPreflightSetQualificationIntervalProperty;

            // Last date and operator get no set handlers; they change only through the
            // qualification done command or InitProperties.
            var dateType = _driver.Ddk.CreateString(
                Shared.Definitions.QualificationLastDatePropertyLength);
            QualificationLastDateProperty =
                QualificationStruct.CreateStandardProperty(StandardPropertyID.VerificationTime,
                                                           dateType);

            var operatorType = _driver.Ddk.CreateString(
                Shared.Definitions.QualificationLastOperatorPropertyLength);
            QualificationLastOperatorProperty = QualificationStruct.CreateStandardProperty(
                StandardPropertyID.Verifier, operatorType);

            // Reading the struct itself returns the last qualification date.
            QualificationStruct.DefaultGetProperty = QualificationLastDateProperty;
        }

        /// <summary>
        /// Preflight check only: a user without MayChangeQualificationInterval gets an error audit
        /// message naming them. Any exception, including one from a missing run context, is caught
        /// and audited rather than propagated.
        /// </summary>
        private void OnPreflightSetQualificationGracePeriodProperty(
            SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangeQualificationInterval)
                {
                    // Thrown only to reach the shared catch, which turns the message into an audit
                    // entry.
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeQualificationCountersAccessDenied, userName));
                }
            }
            catch (Exception ex)
            {
                // Every failure in this handler ends here as an Error-level audit message; nothing
                // is rethrown.
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Applies a new grace period in days in a fixed order: permission check, value check,
        /// store as TimeSpan, write to the CommWrapper, then Update the property. A failure in the
        /// checks is audited and skips the rest, leaving field, CommWrapper and property unchanged.
        /// </summary>
        private void OnSetQualificationGracePeriodProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangeQualificationInterval)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeQualificationCountersAccessDenied, userName));
                }

                // The as-cast yields null for other argument types; the is-check below throws
                // before that null could be used.
                var setIntPropertyEventArgs = args as SetIntPropertyEventArgs;
                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                // A set carrying no value is rejected, since there are no days to convert.
                if (!setIntPropertyEventArgs.NewValue.HasValue)
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                var gracePeriodValue = setIntPropertyEventArgs.NewValue.Value;
                // Example: a new value of 7 becomes a 7-day TimeSpan, which OnBatchPreflightEnd
                // compares against how long qualification has been overdue.
                _qualificationGracePeriod = TimeSpan.FromDays(gracePeriodValue);

                // Every CommWrapper write in this class happens under the driver's
                // CommWrapperLock.
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.QualificationGracePeriod = _qualificationGracePeriod;
                }

                // Updated after the store and write, so the displayed value is the one that was
                // applied.
                QualificationGracePeriodProperty.Update(gracePeriodValue);
            }
            catch (Exception ex)
            {
                // Denied permission, a missing value and CommWrapper failures all surface here as
                // one error audit message.
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Same permission preflight as for the grace period, applied to the warning period.
        /// </summary>
        private void OnPreflightSetQualificationWarningPeriodProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangeQualificationInterval)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeQualificationCountersAccessDenied, userName));
                }
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Same steps as the grace-period set handler; the stored warning period decides when
        /// OnBatchPreflightEnd starts warning before the due time.
        /// </summary>
        private void OnSetQualificationWarningPeriodProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangeQualificationInterval)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeQualificationCountersAccessDenied, userName));
                }

                var setIntPropertyEventArgs = args as SetIntPropertyEventArgs;
                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                if (!setIntPropertyEventArgs.NewValue.HasValue)
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                var warningPeriodValue = setIntPropertyEventArgs.NewValue.Value;
                // Example: 5 means warnings start once less than 5 days remain before
                // qualification is due.
                _qualificationWarningPeriod = TimeSpan.FromDays(warningPeriodValue);

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.QualificationWarningPeriod = _qualificationWarningPeriod;
                }

                QualificationWarningPeriodProperty.Update(warningPeriodValue);
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Same permission preflight, applied to the qualification interval.
        /// </summary>
        private void OnPreflightSetQualificationIntervalProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangeQualificationInterval)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeQualificationCountersAccessDenied, userName));
                }
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Same steps again; a value of 0 stores TimeSpan.Zero, which disables the qualification
        /// check in OnBatchPreflightEnd.
        /// </summary>
        private void OnSetQualificationIntervalProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangeQualificationInterval)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeQualificationCountersAccessDenied, userName));
                }

                var setIntPropertyEventArgs = args as SetIntPropertyEventArgs;
                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                if (!setIntPropertyEventArgs.NewValue.HasValue)
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                var intervalValue = setIntPropertyEventArgs.NewValue.Value;
                // Example: 30 means qualification falls due 30 days after the last qualification
                // time.
                _qualificationInterval = TimeSpan.FromDays(intervalValue);

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.QualificationInterval = _qualificationInterval;
                }

                QualificationIntervalProperty.Update(intervalValue);
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        #endregion

        #region Service Struct

        /// <summary>
        /// Gets the Chromeleon structure for the service data.
        /// </summary>
        public IStruct ServiceStruct { get; private set; }

        /// <summary>
        /// Gets the Chromeleon property for the service warning period.
        /// </summary>
        public IIntProperty ServiceWarningPeriodProperty { get; private set; }

        /// <summary>
        /// Gets the Chromeleon property for the service expiration interval.
        /// </summary>
        public IIntProperty ServiceIntervalProperty { get; private set; }

        /// <summary>
        /// Gets the Chromeleon property for the last service date.
        /// </summary>
        public IStringProperty ServiceLastDateProperty { get; private set; }

        /// <summary>
        /// Builds the service struct: warning period and interval as integer day properties with
        /// set and preflight handlers, and a string for the last service date. Unlike qualification
        /// there is no grace period and no operator property.
        /// </summary>
        private void CreateServiceStruct()
        {
            ServiceStruct = Device.CreateStruct(Shared.Definitions.ServiceStructName,
                                                Shared.Definitions.ServiceStructHelpText);

            var warningPeriodType = _driver.Ddk.CreateInt(
                Shared.Definitions.ServiceWarningPeriodPropertyMinValue,
                Shared.Definitions.ServiceWarningPeriodPropertyMaxValue);
            warningPeriodType.Unit = Shared.Definitions.ServiceWarningPeriodPropertyUnit;
            warningPeriodType.AddNamedValue(
                Shared.Definitions.ServiceWarningPeriodPropertyNamedValueNone,
                Shared.Definitions.ServiceWarningPeriodPropertyValueNone);
            // Uses the same standard IDs as the qualification struct; they sit in a separate
            // struct, so the two sets stay distinct.
            ServiceWarningPeriodProperty = ServiceStruct.CreateStandardProperty(
                StandardPropertyID.VerifyWarningPeriod, warningPeriodType);
            ServiceWarningPeriodProperty.OnSetProperty += OnSetServiceWarningPeriodProperty;
            ServiceWarningPeriodProperty.OnPreflightSetProperty +=
                OnPreflightSetServiceWarningPeriodProperty;

            var intervalType = _driver.Ddk.CreateInt(
                Shared.Definitions.ServiceIntervalPropertyMinValue,
                Shared.Definitions.ServiceIntervalPropertyMaxValue);
            intervalType.Unit = Shared.Definitions.ServiceIntervalPropertyUnit;
            intervalType.AddNamedValue(Shared.Definitions.ServiceIntervalPropertyNamedValueNone,
                                       Shared.Definitions.ServiceIntervalPropertyValueNone);
            ServiceIntervalProperty = ServiceStruct.CreateStandardProperty(
                StandardPropertyID.VerifyPeriod, intervalType);
            ServiceIntervalProperty.OnSetProperty += OnSetServiceIntervalProperty;
            ServiceIntervalProperty.OnPreflightSetProperty += OnPreflightSetServiceIntervalProperty;

            var dateType = _driver.Ddk.CreateString(
                Shared.Definitions.ServiceLastDatePropertyLength);
            // The last service date has no set handler; only the service done command and
            // InitProperties change it.
            ServiceLastDateProperty =
                ServiceStruct.CreateStandardProperty(StandardPropertyID.VerificationTime, dateType);

            // Reading the struct itself returns the last service date.
            ServiceStruct.DefaultGetProperty = ServiceLastDateProperty;
        }

        /// <summary>
        /// Service settings are gated by MayChangePerformanceLimit, not the qualification right; a
        /// denial is audited as an error naming the user.
        /// </summary>
        private void OnPreflightSetServiceWarningPeriodProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangePerformanceLimit)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeServiceCountersAccessDenied, userName));
                }
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Same steps as the qualification set handlers, storing the service warning period in
        /// days.
        /// </summary>
        private void OnSetServiceWarningPeriodProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangePerformanceLimit)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeServiceCountersAccessDenied, userName));
                }

                var setIntPropertyEventArgs = args as SetIntPropertyEventArgs;
                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                if (!setIntPropertyEventArgs.NewValue.HasValue)
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                var warningPeriodValue = setIntPropertyEventArgs.NewValue.Value;
                // Example: 14 means warnings start once less than 14 days remain before service is
                // due.
                _serviceWarningPeriod = TimeSpan.FromDays(warningPeriodValue);

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.ServiceWarningPeriod = _serviceWarningPeriod;
                }

                ServiceWarningPeriodProperty.Update(warningPeriodValue);
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Same permission preflight, applied to the service interval.
        /// </summary>
        private void OnPreflightSetServiceIntervalProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangePerformanceLimit)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeServiceCountersAccessDenied, userName));
                }
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Same steps, storing the service interval; 0 disables the service check.
        /// </summary>
        private void OnSetServiceIntervalProperty(SetPropertyEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayChangePerformanceLimit)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ChangeServiceCountersAccessDenied, userName));
                }

                var setIntPropertyEventArgs = args as SetIntPropertyEventArgs;
                if (!(args is SetIntPropertyEventArgs))
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                if (!setIntPropertyEventArgs.NewValue.HasValue)
                {
                    throw new ArgumentNullException(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                        .NoValue);
                }

                var intervalValue = setIntPropertyEventArgs.NewValue.Value;
                // Example: 180 means service falls due 180 days after the last service time.
                _serviceInterval = TimeSpan.FromDays(intervalValue);

                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.ServiceInterval = _serviceInterval;
                }

                ServiceIntervalProperty.Update(intervalValue);
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        #endregion

        #region Qualification Done Command

        /// <summary>
        /// Gets the Chromeleon command for setting the qualification date.
        /// </summary>
        /// <remarks>
        /// This command is part of the Chromeleon approval mechanism.
        /// </remarks>
        public ICommand QualificationDoneCommand { get; private set; }

        /// <summary>
        /// Creates the command that stamps the qualification time and operator, with a preflight
        /// handler and a run handler.
        /// </summary>
        private void CreateQualificationDoneCommand()
        {
            QualificationDoneCommand = Device.CreateCommand(
                Shared.Definitions.QualificationDoneCommandName,
                Shared.Definitions.QualificationDoneCommandHelpText);
            QualificationDoneCommand.AuditLevel =
                Shared.Definitions.QualificationDoneCommandAuditLevel;
            QualificationDoneCommand.OnCommand += OnQualificationDoneCommand;
            QualificationDoneCommand.OnPreflightCommand += OnPreflightQualificationDoneCommand;
        }

        /// <summary>
        /// Preflight only audits an error when the user lacks MayApproveQualification; it changes
        /// no state.
        /// </summary>
        private void OnPreflightQualificationDoneCommand(CommandEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .QualificationDoneAccessDenied, userName));
                }
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Records the current time as the qualification time and the caller as operator, in the
        /// fields, the CommWrapper and the properties. Permission is checked again here; a denial
        /// is audited and nothing changes.
        /// </summary>
        private void OnQualificationDoneCommand(CommandEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .QualificationDoneAccessDenied, userName));
                }

                // This stamp restarts the qualification interval that OnBatchPreflightEnd measures
                // from.
                _qualificationDateTime = DateTime.Now;
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.QualificationDateTime = _qualificationDateTime;
                }
                // ToString without a format uses the current culture's date and time format.
                QualificationLastDateProperty.Update(_qualificationDateTime.ToString());

                // The operator is the name of the user who ran the command, taken from the run
                // context.
                _qualificationOperatorName = userName;
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.QualificationOperatorName = _qualificationOperatorName;
                }
                QualificationLastOperatorProperty.Update(_qualificationOperatorName);
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        #endregion

        #region Service Done Command

        /// <summary>
        /// Gets the Chromeleon command for setting the service date.
        /// </summary>
        /// <remarks>
        /// This command is part of the Chromeleon approval mechanism.
        /// </remarks>
        public ICommand ServiceDoneCommand { get; private set; }

        /// <summary>
        /// Same pattern as the qualification done command, for service; it records only the time,
        /// no operator.
        /// </summary>
        private void CreateServiceDoneCommand()
        {
            ServiceDoneCommand = Device.CreateCommand(Shared.Definitions.ServiceDoneCommandName,
                                                      Shared.Definitions.
                                                          ServiceDoneCommandHelpText);
            ServiceDoneCommand.AuditLevel = Shared.Definitions.ServiceDoneCommandAuditLevel;
            ServiceDoneCommand.OnCommand += OnServiceDoneCommand;
            ServiceDoneCommand.OnPreflightCommand += OnPreflightServiceDoneCommand;
        }

        private void OnPreflightServiceDoneCommand(CommandEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                // Service approval is checked against the MayApproveQualification right, the same
                // one the qualification command uses.
                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ServiceDoneAccessDenied, userName));
                }
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        private void OnServiceDoneCommand(CommandEventArgs args)
        {
            try
            {
                var userName = args.RunContext.UserInfo.Name;

                if (!args.RunContext.UserInfo.MayApproveQualification)
                {
                    throw new Exception(string.Format(Evnolio.Chromeleon.Fluspeed.Control.Properties.Resources
                                            .ServiceDoneAccessDenied, userName));
                }

                // Restarts the service interval that OnBatchPreflightEnd measures from.
                _serviceDateTime = DateTime.Now;
                lock (_driver.CommWrapperLock)
                {
                    _driver.CommWrapper.ServiceDateTime = _serviceDateTime;
                }

                // The last service date is shown in the current culture's default date and time
                // format.
                ServiceLastDateProperty.Update(_serviceDateTime.ToString());
            }
            catch (Exception ex)
            {
                Device.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Loads every stored value from the CommWrapper into the private fields and the Chromeleon
        /// properties; called from Connect. Periods are shown as whole days and hour counters as
        /// fractional hours.
        /// </summary>
        private void InitProperties()
        {
            _qualificationDateTime = _driver.CommWrapper.QualificationDateTime;
            QualificationLastDateProperty.Update(_driver.CommWrapper.QualificationDateTime.ToString()
                );

            _qualificationOperatorName = _driver.CommWrapper.QualificationOperatorName;
            QualificationLastOperatorProperty.Update(_qualificationOperatorName);

            _qualificationGracePeriod = _driver.CommWrapper.QualificationGracePeriod;
            // Convert.ToInt32 rounds TotalDays to the nearest integer, ties to even, so 2.5 days
            // shows as 2 and 3.5 days as 4.
            QualificationGracePeriodProperty.Update(
                Convert.ToInt32(_qualificationGracePeriod.TotalDays));

            _qualificationWarningPeriod = _driver.CommWrapper.QualificationWarningPeriod;
            QualificationWarningPeriodProperty.Update(
                Convert.ToInt32(_qualificationWarningPeriod.TotalDays));

            _qualificationInterval = _driver.CommWrapper.QualificationInterval;
            QualificationIntervalProperty.Update(
                Convert.ToInt32(_qualificationInterval.TotalDays));

            _serviceDateTime = _driver.CommWrapper.ServiceDateTime;
            ServiceLastDateProperty.Update(_serviceDateTime.ToString());

            _serviceWarningPeriod = _driver.CommWrapper.ServiceWarningPeriod;
            ServiceWarningPeriodProperty.Update(
                Convert.ToInt32(_serviceWarningPeriod.TotalDays));

            _serviceInterval = _driver.CommWrapper.ServiceInterval;
            ServiceIntervalProperty.Update(Convert.ToInt32(_serviceInterval.TotalDays));

            // Hour counters have no backing fields; they are read straight from the CommWrapper as
            // TotalHours, so 90 minutes shows as 1.5.
            OperatingHoursProperty.Update(_driver.CommWrapper.OperatingTime.TotalHours);
            StandbyHoursProperty.Update(_driver.CommWrapper.StandbyTime.TotalHours);
            PowerOnTimeProperty.Update(_driver.CommWrapper.PowerOnTime.TotalHours);
        }

        /// <summary>
        /// Blanks every value: empty strings for the date and operator texts, null for the numbers.
        /// Called at the end of Init so no stale data shows before Connect.
        /// </summary>
        private void ResetProperties()
        {
            QualificationLastDateProperty.Update(string.Empty);
            QualificationLastOperatorProperty.Update(string.Empty);
            QualificationGracePeriodProperty.Update(default(int?));
            QualificationWarningPeriodProperty.Update(default(int?));
            QualificationIntervalProperty.Update(default(int?));

            ServiceLastDateProperty.Update(string.Empty);
            ServiceWarningPeriodProperty.Update(default(int?));
            ServiceIntervalProperty.Update(default(int?));

            OperatingHoursProperty.Update(default(double?));
            StandbyHoursProperty.Update(default(double?));
            PowerOnTimeProperty.Update(default(double?));
        }

        /// <summary>
        /// Compares two hardware status snapshots and updates only the counters whose TimeSpan
        /// changed, so unchanged values cause no property update. Values are converted to hours as
        /// in InitProperties.
        /// </summary>
        internal void UpdateProperties(HardwareStatus current, HardwareStatus previous)
        {
            if (current.OperatingTime != previous.OperatingTime)
            {
                OperatingHoursProperty.Update(current.OperatingTime.TotalHours);
            }

            if (current.StandbyTime != previous.StandbyTime)
            {
                StandbyHoursProperty.Update(current.StandbyTime.TotalHours);
            }

            if (current.PowerOnTime != previous.PowerOnTime)
            {
                PowerOnTimeProperty.Update(current.PowerOnTime.TotalHours);
            }
        }

        #endregion
    }
}
