/*
 * Models a thermal conductivity detector on a Trace 1300 GC as a detector module built on
 * TraceBaseDetectorModule. The constructor accepts only a TCDConfig. Init then creates the
 * filament, polarity, carrier source and optional status properties and sets the channel signal
 * factor. When the needed properties exist, Init also adds constraint controllers that link them.
 * A preflight-end handler compares the method's filament temperature with the detector set
 * temperature. It warns when the gap is below a minimum that depends on the carrier gas behind the
 * chosen carrier source. The parameter overrides give the base class read and write parameter
 * objects for this detector's location.
 */
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using Trace1300Utils;
using CmHelpers;
using CmHelpers.ConstraintController;
using GcUtils.Modules;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Stores its own properties in fields so that Init can pass them to constraint controllers and
    /// the preflight handler can read them. The autozero and filament status properties are created
    /// but not kept.
    /// </summary>
    class TCD : TraceBaseDetectorModule
    {
        #region Properties

        /// <summary>
        /// Filament power On/Off; read and written through the same parameter object.
        /// </summary>
        private IntegerPropertyEx m_FilamentOnProperty;
        /// <summary>
        /// Polarity enum property; distinct from the TimedPolarity property handed to the timed
        /// events module.
        /// </summary>
        private IntegerPropertyEx m_NegPolarityProperty;
        /// <summary>
        /// Enum property whose allowed values are limited to the carrier sources found in the
        /// configuration when it was created.
        /// </summary>
        private IntegerPropertyEx m_CarrierSourceProperty;
        /// <summary>
        /// Filament set temperature; the preflight check reads it as the value compared against the
        /// detector temperature.
        /// </summary>
        private DoublePropertyEx m_FilamentTemperatureProperty;

        /// <summary>
        /// Same object as the detector config, typed as TCDConfig; it is non-null once the
        /// constructor returns, because any other type throws.
        /// </summary>
        private readonly TCDConfig m_TcdConfig;

        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor runs first with the untyped config, so the type check below happens
        /// only after base construction.
        /// </summary>
        internal TCD(DetectorConfig detCfg, GcMain gcMain, TimedEventsMethodModule eventsModule) :
            base(detCfg, gcMain, eventsModule, String.Format(PropertyHelpText.HID_DetectorDevice, PropertyHelpText.HID_TCD))
        {
            // The 'as' cast gives null for any config that is not a TCDConfig, which the next
            // check turns into an exception.
            m_TcdConfig = detCfg as TCDConfig;

            if (m_TcdConfig == null)
            {
                throw new ArgumentException(@"DetectorConfig should be of type TCDConfig");
            }
        }

        #endregion

        #region Overrides

        public override void Init(IDriverInfo driver, IDevice owner)
        {
            // The base Init must run first because the property factories, DDKDevice, Channel and
            // MakeupFlowCtrl used below come from the base class.
            base.Init(driver, owner);

            // Ready for Acquisition
            DDKDevice.OnPreflightEnd += OnPreflightEnd;

            // Filament On property
            CreateFilamentOnProperty();

            // Filament Temperature property
            CreateFilamentTemperatureProperty();

            // Extended properties
            if (Driver != null && Driver.SupportsExtendedInfo)
            {
                // The same SupportsExtendedInfo test is repeated inside the method, so it is also
                // safe to call on its own.
                CreateFilamentStatusProperty();
            }

            // Polarity property
            CreateNegativePolarityProperty();
            
            // Carrier source property
            CreateCarrierSourceProperty();
            
            // Does nothing unless the driver supports extended info.
            CreateAutozeroStatusProperty();

            // The factor is only pushed when a plain SignalConfig exists, even though
            // GetSignalFactor may prefer the Int64 config.
            if (Channel != null && DetectorConfig != null && DetectorConfig.SignalConfig != null)
            {
                Channel.SignalFactorProperty.Update(GetSignalFactor());
            }

            // If any of these properties or the makeup flow control is missing, none of the three
            // constraint controllers is registered.
            if (m_FilamentOnProperty != null && m_NegPolarityProperty != null && m_CarrierSourceProperty != null && MakeupFlowCtrl != null)
            {
                // Treats filament, polarity and carrier source as one group of stepped properties
                // for download readiness; single formula assignment is allowed.
                PropertyStepsReadyForDownloadController sd = new PropertyStepsReadyForDownloadController(new[]
                    {
                        m_FilamentOnProperty.CmProperty,
                        m_NegPolarityProperty.CmProperty,
                        m_CarrierSourceProperty.CmProperty
                    })
                {
                    // None of the controllers created here fail for emergency, power failure or
                    // manual execution.
                    FailOnEmergency = false,
                    FailOnPowerFailure = false,
                    FailOnManualExecution = false,
                    AllowSingleFormulaAssignment = true
                };
                ConstraintControllers.Add(sd);

                // Maps the filament property to the value On, the dependent value checked by the
                // controller below.
                var dependentProps = new Dictionary<IProperty, object[]>()
                    {
                        {m_FilamentOnProperty.CmProperty, new object[] {OnOff.On}}
                    };

                // Links the makeup (reference) flow control being On to the filament being On;
                // violations are audited only as warnings.
                var dc = new DependentPropertiesController(MakeupFlowCtrl.CmProperty, OnOff.On, dependentProps)
                {
                    FailOnEmergency = false,
                    FailOnPowerFailure = false,
                    FailOnManualExecution = false,
                    AuditLevel = AuditLevel.Warning
                };
                // Controllers are kept in the base ConstraintControllers list; Init adds three
                // here, so calling it twice would add duplicates.
                ConstraintControllers.Add(dc);

                // Filament On is the value this controller enforces on Channel while acquisition
                // runs.
                var propertyValues = new Dictionary<IProperty, OnOff>
                    {
                        {m_FilamentOnProperty.CmProperty, OnOff.On}
                    };

                var vc = new ValueDuringAcquisitionController<OnOff>(Channel, propertyValues)
                {
                    FailOnEmergency = false,
                    FailOnPowerFailure = false,
                    FailOnManualExecution = false,
                    AuditLevel = AuditLevel.Warning
                };
                ConstraintControllers.Add(vc);
            }
        }

        /// <summary>
        /// Gives the scale as 10 to the minus the configured digit count. With Digits = 3 the
        /// factor is 0.001, so a raw count of 12345 reads as 12.345. The Int64 config wins when the
        /// Int64 interface is used. With no config the factor is 1.
        /// </summary>
        protected override double GetSignalFactor()
        {
            if (UseInt64Interface && (m_TcdConfig != null) && (m_TcdConfig.Int64SignalConfig != null))
            {
                return Math.Pow(10, (-m_TcdConfig.Int64SignalConfig.Digits));
            }
            if ((DetectorConfig != null) && (DetectorConfig.SignalConfig != null))
            {
                return Math.Pow(10, (-DetectorConfig.SignalConfig.Digits));
            }
            return 1;
        }


        #endregion

        #region Preflight
        /// <summary>
        /// Runs at the end of every preflight; the only check at present is the temperature check.
        /// </summary>
        private void OnPreflightEnd(PreflightEventArgs args)
        {
            OnPreflightEndCheckTemperatures(args);
        }

        private void OnPreflightEndCheckTemperatures(PreflightEventArgs args)
        {
            // Checks only during semantic checks, or during ready checks that are for a sample
            // injection.
            if (args.RunContext.IsSemanticCheck || (args.RunContext.IsReadyCheck && args.RunContext.IsSample))
            {
                // get actual value from method
                double? tempAct = PreflightHelper.GetPropertyValueAsDouble(args.RunContext, m_FilamentTemperatureProperty.CmProperty);

                // property values are undefined in "Ready for..." during sync prerun (like ready for acquisition; is_sample)
                if (!tempAct.HasValue && args.RunContext.IsReadyCheck)
                {
                    // Falls back to the live property value when the run context has no value for
                    // it.
                    tempAct = m_FilamentTemperatureProperty.CmProperty.Value;
                }

                // get reference temperature
                double? tempRef = PreflightHelper.GetPropertyValueAsDouble(args.RunContext, TemperatureStruct.CmDefaultSetProperty);

                // property values are undefined in "Ready for..." during sync prerun (like ready for acquisition; is_sample)
                if (!tempRef.HasValue && args.RunContext.IsReadyCheck)
                {
                    // The reference is the detector block's default set temperature, cast to a
                    // double property to read its current value.
                    tempRef = ((IDoubleProperty)TemperatureStruct.CmDefaultSetProperty).Value;
                }

                // get carrier source from method
                var csInt = PreflightHelper.GetPropertyValueAsInt(args.RunContext, m_CarrierSourceProperty.CmProperty);
                // Converts the method's integer into the carrier source enum; null stays null.
                TCDCarrierSource? csMeth = (csInt == null) ? (TCDCarrierSource?)null : (TCDCarrierSource)csInt;

                // property values are undefined in "Ready for..." during sync prerun (like ready for acquisition; is_sample)
                if (!csMeth.HasValue && args.RunContext.IsReadyCheck)
                {
                    // In ready checks, falls back to the property's current value, which may also
                    // be null.
                    var v = m_CarrierSourceProperty.CmProperty.Value;
                    csMeth = (v == null) ? (TCDCarrierSource?)null : (TCDCarrierSource)v;
                }

                // we need all this information to do the check...
                if (csMeth.HasValue)
                {
                    // get carrier gas from source information
                    GasType carrierGas = GetCarrierGasFromCarrierSource(csMeth);

                    // for hydrogen and helium carrier gases a smaller minimum delta is used
                    var minDelta = ((carrierGas == GasType.GasType_HYDROGEN) || (carrierGas == GasType.GasType_HELIUM)) ? 50 : 100;

                    // check if the set temperature is greater than the sum of the temperature reference and minimum delta
                    if ((tempAct - tempRef) < minDelta)
                    {
                        // Example: helium carrier, filament 300 and detector 270 give 30, below
                        // 50, so a warning is logged. With nitrogen, 380 and 300 give 80, below
                        // 100, which also warns. If either temperature is null, the lifted
                        // comparison is false and nothing is reported.
                        DDKDevice.AuditMessage(AuditLevel.Warning, string.Format(ErrorMessages.WarnTCDTemperatures,
                            Trace1300Config.GetLocalizedGasType(carrierGas), csMeth, minDelta));
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the source by position in the installed config lists, not by Location or IsUsed
        /// as CreateCarrierSourceProperty does. Any source without a matching entry, including
        /// Other, gives GasType.GasType_UNKNOWN.
        /// </summary>
        private GasType GetCarrierGasFromCarrierSource(TCDCarrierSource? source)
        {
            // Stays UNKNOWN when no source is given, when the list is too short or when the aux
            // pressure is null.
            var result = GasType.GasType_UNKNOWN;

            if (source.HasValue)
            {
                // eval carrier source enum to get configured carrier gas
                switch (source)
                {
                    case TCDCarrierSource.Front:
                        // Driver is used without a null check here, unlike in Init.
                        if (Driver.Config.InstalledInletConfigs.Count > 0)
                        {
                            result = Driver.Config.InstalledInletConfigs[0].UsedGasType;
                        }
                        break;
                    case TCDCarrierSource.Back:
                        if (Driver.Config.InstalledInletConfigs.Count > 1)
                        {
                            result = Driver.Config.InstalledInletConfigs[1].UsedGasType;
                        }
                        break;
                    case TCDCarrierSource.AuxCarrier1:
                        // AuxCarrier1 to 3 map to pressures 1 to 3 of the first installed aux
                        // module, and AuxCarrier4 to 6 map to those of the second.
                        if ((Driver.Config.InstalledAuxModuleConfigs.Count > 0) && 
                            (Driver.Config.InstalledAuxModuleConfigs[0].AuxPressure1 != null))
                        {
                            result = Driver.Config.InstalledAuxModuleConfigs[0].AuxPressure1.UsedCarrierGas;
                        }
                        break;
                    case TCDCarrierSource.AuxCarrier2:
                        if ((Driver.Config.InstalledAuxModuleConfigs.Count > 0) && 
                            (Driver.Config.InstalledAuxModuleConfigs[0].AuxPressure2 != null))
                        {
                            result = Driver.Config.InstalledAuxModuleConfigs[0].AuxPressure2.UsedCarrierGas;
                        }
                        break;
                    case TCDCarrierSource.AuxCarrier3:
                        if ((Driver.Config.InstalledAuxModuleConfigs.Count > 0) && 
                            (Driver.Config.InstalledAuxModuleConfigs[0].AuxPressure3 != null))
                        {
                            result = Driver.Config.InstalledAuxModuleConfigs[0].AuxPressure3.UsedCarrierGas;
                        }
                        break;
                    case TCDCarrierSource.AuxCarrier4:
                        if ((Driver.Config.InstalledAuxModuleConfigs.Count > 1) && 
                            (Driver.Config.InstalledAuxModuleConfigs[1].AuxPressure1 != null))
                        {
                            result = Driver.Config.InstalledAuxModuleConfigs[1].AuxPressure1.UsedCarrierGas;
                        }
                        break;
                    case TCDCarrierSource.AuxCarrier5:
                        if ((Driver.Config.InstalledAuxModuleConfigs.Count > 1) && 
                            (Driver.Config.InstalledAuxModuleConfigs[1].AuxPressure2 != null))
                        {
                            result = Driver.Config.InstalledAuxModuleConfigs[1].AuxPressure2.UsedCarrierGas;
                        }
                        break;
                    case TCDCarrierSource.AuxCarrier6:
                        if ((Driver.Config.InstalledAuxModuleConfigs.Count > 1) && 
                            (Driver.Config.InstalledAuxModuleConfigs[1].AuxPressure3 != null))
                        {
                            result = Driver.Config.InstalledAuxModuleConfigs[1].AuxPressure3.UsedCarrierGas;
                        }
                        break;
                }
            }

            return result;
        }

        #endregion

        #region Parameters
        protected override TextParam GetFirmwareParam()
        {
            // Each parameter factory below casts the detector location to Location, so every
            // parameter object targets this detector's slot.
            return new TCD_FirmwareVersion((Location)DetectorConfig.Location);
        }

        protected override TextParam GetSerialNumberParam()
        {
            return new TCD_SerialNumber((Location)DetectorConfig.Location);
        }

        protected override void GetTemperatureControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // The read parameter reports the instrument state; the write parameter is the
            // method-side counterpart.
            readParam = new TCD_TemperatureOn((Location)DetectorConfig.Location);
            writeParam = new DetMethod_TemperatureOn((Location)DetectorConfig.Location);
        }

        protected override void GetTemperatureStructParams(out TemperatureParam readParamNominal, out TemperatureParam writeParamNominal,
                                                           out TemperatureParam readParamValue)
        {
            // All three temperature parameters share the user-defined temperature unit, so nominal
            // and actual values are in the same unit.
            readParamNominal = new TCD_TemperatureSet((Location)DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_TemperatureSet((Location)DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new TCD_TemperatureAct((Location)DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        protected override void GetReferenceFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // Reference flow on/off is wired through the same read/write pattern as the
            // temperature controller.
            readParam = new TCD_ReferenceFlowOn((Location)DetectorConfig.Location);
            writeParam = new DetMethod_ReferenceFlowOn((Location)DetectorConfig.Location);
        }

        protected override void GetReferenceFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal,
                                                             out FlowParam readParamValue)
        {
            // Reference flow values use the makeup flow config's unit.
            readParamNominal = new TCD_ReferenceFlowSet((Location)DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_ReferenceFlowSet((Location)DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            readParamValue = new TCD_ReferenceFlowAct((Location)DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
        }

        protected override void GetReferenceGasTypeParam(out MakeupGasTypeParam param)
        {
            // Only a read parameter is supplied for the reference gas type.
            param = new TCD_ReferenceGasType((Location)DetectorConfig.Location);
        }

        protected override void GetSignalLevelParam(out FloatParam param)
        {
            // Uses the unit from SignalConfig, so a TCD config without SignalConfig fails here.
            param = new TCD_SignalLevel((Location)DetectorConfig.Location, DetectorConfig.SignalConfig.UserDefinedUnit);
        }

        protected override void GetManifoldTemperatureParam(out TemperatureParam param)
        {
            // The manifold temperature uses the detector temperature unit.
            param = new TCD_ManifoldTemperatureAct((Location)DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }
        #endregion

        #region private functions

        private void CreateFilamentOnProperty()
        {
            var filamentOnParam = new DetMethod_TCD_FilamentPowerOn((Location)DetectorConfig.Location);
            // The same parameter object serves as both read and write parameter.
            m_FilamentOnProperty = CreateCtrlProperty(@"Filament", filamentOnParam, filamentOnParam);
        }

        private void CreateAutozeroStatusProperty()
        {
            if (Driver != null && Driver.SupportsExtendedInfo)
            {
                var autozeroParam = new TCD_AutozeroStatus((Location)DetectorConfig.Location);
                // Defaults to Stopped; the false argument is passed where the other enum
                // properties pass true.
                CreateEnumProperty<AutozeroStatus>(@"AutozeroStatus", autozeroParam, AutozeroStatus.Stopped, false,
                                                              AuditLevel.Status);
            }
        }

        private void CreateFilamentTemperatureProperty()
        {
            // The filament temperature config supplies both the parameter's unit and the lower
            // limit passed to the property factory.
            var filamentTemperatureParam = new DetMethod_TCD_FilamentTemperatureSet((Location)DetectorConfig.Location, m_TcdConfig.FilamentTemperature.UserDefinedUnit);
            m_FilamentTemperatureProperty = CreateDoubleProperty(@"FilamentTemperature", filamentTemperatureParam,
                                                        m_TcdConfig.FilamentTemperature.LowerLimit,
                                                        m_TcdConfig.FilamentTemperature, true, AuditLevel.Status);
        }

        private void CreateNegativePolarityProperty()
        {
            // create polarity property and save this property to timed events
            var polarityParam = new DetMethod_TCD_Polarity((Location) DetectorConfig.Location);
            // Defaults to Positive.
            m_NegPolarityProperty = CreateEnumProperty<TCDPolarity>(@"Polarity", polarityParam,
                                                                    TCDPolarity.Positive, true, AuditLevel.Status);

            // Create polarity property for TimedEvents
            var polarityProperty = PropertyHelpers.CreateIntProperty(Ddk, DDKDevice, @"TimedPolarity",
                                                                     PropertyHelpers.GetHelpTextForSymbol("TimedPolarity", PropertyHelpText.ResourceManager),
                                                                     AuditLevel.Status, typeof(TCDPolarity), true);

            if (polarityProperty != null)
            {
                // Starts the timed polarity at 0 before the timed events module gets it for this
                // detector location.
                polarityProperty.Update(0);
                TimedEventsMethodModule.SetTcdNegativePolarityProperty((Location)DetectorConfig.Location, polarityProperty);
            }
        }


        /// <summary>
        /// Builds the allowed carrier sources in a fixed order, Front, Back, AuxCarrier1 to 6, then
        /// Other. Only used inlets and used aux pressures are included. Example: only the back
        /// inlet is used, plus one used aux module with pressure 2 in use. This gives [Back,
        /// AuxCarrier2, Other], and Back becomes the default.
        /// </summary>
        private void CreateCarrierSourceProperty()
        {
            // already we need the list of carrier sources for our enum retrieve parameter...
            var carrierSources = new List<TCDCarrierSource>();

            // .. and we can evaluate it now...
            int idx = GcCfg.InstalledInletConfigs.FindIndex(
                delegate(InletConfig inlet)
                {
                    // The index is only tested for presence; the entry itself is not used.
                    return ((inlet != null) && (inlet.Location == Location.Front) && (inlet.IsUsed));
                });
            if (idx >= 0)
            {
                carrierSources.Add(TCDCarrierSource.Front);
            }

            idx = GcCfg.InstalledInletConfigs.FindIndex(
                delegate(InletConfig inlet)
                {
                    return ((inlet != null) && (inlet.Location == Location.Back) && (inlet.IsUsed));
                });
            if (idx >= 0)
            {
                carrierSources.Add(TCDCarrierSource.Back);
            }

            // Aux modules are filtered by IsUsed here, while GetCarrierGasFromCarrierSource
            // indexes the unfiltered list.
            List<AuxModuleConfig> auxModules = GcCfg.InstalledAuxModuleConfigs.FindAll(delegate(AuxModuleConfig aux)
                                                                               {
                                                                                   return ((aux != null) && (aux.IsUsed));
                                                                               });
            if (auxModules.Count > 0)
            {
                if ((auxModules[0].AuxPressure1 != null) && (auxModules[0].AuxPressure1.IsUsed))
                {
                    carrierSources.Add(TCDCarrierSource.AuxCarrier1);
                }

                if ((auxModules[0].AuxPressure2 != null) && (auxModules[0].AuxPressure2.IsUsed))
                {
                    carrierSources.Add(TCDCarrierSource.AuxCarrier2);
                }

                if ((auxModules[0].AuxPressure3 != null) && (auxModules[0].AuxPressure3.IsUsed))
                {
                    carrierSources.Add(TCDCarrierSource.AuxCarrier3);
                }
            }

            if (auxModules.Count > 1)
            {
                if ((auxModules[1].AuxPressure1 != null) && (auxModules[1].AuxPressure1.IsUsed))
                {
                    carrierSources.Add(TCDCarrierSource.AuxCarrier4);
                }

                if ((auxModules[1].AuxPressure2 != null) && (auxModules[1].AuxPressure2.IsUsed))
                {
                    carrierSources.Add(TCDCarrierSource.AuxCarrier5);
                }

                if ((auxModules[1].AuxPressure3 != null) && (auxModules[1].AuxPressure3.IsUsed))
                {
                    carrierSources.Add(TCDCarrierSource.AuxCarrier6);
                }
            }         

            // there's always the "other" gas source added...
            carrierSources.Add(TCDCarrierSource.Other);

            // Other is always appended, so carrierSources is never empty and index 0 is safe as
            // the default.
            var carrierParam = new Config_TCDCarrierSource((Location)DetectorConfig.Location);
            m_CarrierSourceProperty = CreateEnumProperty<TCDCarrierSource>(@"ColumnSource", carrierParam,
                                                                    carrierSources[0], true, AuditLevel.Status,
                                                                    carrierSources.ToArray());
        }

        /// <summary>
        /// Guarded again so it can be called on its own; the property defaults to Invalid and is
        /// not stored.
        /// </summary>
        private void CreateFilamentStatusProperty()
        {
            if ((Driver != null) && (Driver.SupportsExtendedInfo))
            {
                var filterStatusParam = new TCD_FilamentStatus((Location)DetectorConfig.Location);
                CreateEnumProperty<FilamentStatus>(@"FilamentStatus", filterStatusParam, FilamentStatus.Invalid, false,
                                           AuditLevel.Status);
            }
        }

        #endregion
    }
}
