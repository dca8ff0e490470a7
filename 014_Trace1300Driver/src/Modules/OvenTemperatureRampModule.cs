/*
 * Wraps an inner TemperatureModule to drive the oven temperature program of the device. The
 * constructor builds ramp limits from the oven configuration and creates the inner module; Init
 * then wraps the actual, nominal, controller-on and maximum-temperature properties, lists their
 * parameters as dynamic parameters and registers them in lookup tables. UpdateProperties routes
 * incoming device parameters through those tables to the matching property, and
 * GetMethodParameters turns the run context's controller assignment and extracted ramp into oven
 * method parameters. Init has to run before Connect, UpdateProperties or GetMethodParameters,
 * because the property wrappers stay null until then.
 */
using System.Collections.Generic;
using CmHelpers.ConstraintController;
using static CmHelpers.UnitConversion;
using Mivotor.Chromeleon.Symbols;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using GcUtils.GcRampHelper;
using GcUtils.Modules;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using Trace1300Utils;
using CmHelpers;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Most interface members pass straight through to m_TemperatureModule; this class adds the
    /// property wrappers, the parameter tables and the ramp-to-parameter translation.
    /// </summary>
    internal class OvenTemperatureRampModule : ITrace1300Module
    {
        /// <summary>
        /// Built once in CreateRampAttributes and passed to the TemperatureModule constructor,
        /// which then uses these limits for the ramps it handles.
        /// </summary>
        private RampAttributes m_RampAttributes;
        /// <summary>
        /// Stays null when the oven config has no TemperatureConfig; Init then skips all property
        /// setup.
        /// </summary>
        private TemperatureModule m_TemperatureModule ;
        private readonly TraceOvenConfig m_OvenConfig;
        private readonly IDriverInfo m_DriverInfo;
        private readonly IDevice m_Owner;
        /// <summary>
        /// The four wrappers below are created in Init and are null before it runs, which is why
        /// Connect tests each one.
        /// </summary>
        private DoublePropertyEx m_TemperatureNominal = null;
        private DoublePropertyEx m_TemperatureValue = null;
        private IntegerPropertyEx m_TemperatureCtrl = null;
        private DoublePropertyEx m_MaxTemperature;
        /// <summary>
        /// Exposed as DynamicParameters; filled in Init and emptied by ClearProperties.
        /// </summary>
        private readonly List<IParam> m_DynamicParams;
        /// <summary>
        /// Maps a device parameter to the wrapper that owns it, so UpdateProperties can find the
        /// target with one lookup; the same tables seed the demo-mode parameter cache.
        /// </summary>
        private readonly Dictionary<IParam, IntegerPropertyEx> m_LutParamsIntProperties;
        private readonly Dictionary<IParam, DoublePropertyEx> m_LutParamsDoubleProperties;


        //==================================================================================================================================
        internal OvenTemperatureRampModule(
            Trace1300Config gcConfig,
            IDriverInfo driverInfo,
            IDevice owner)
        {
            // With no config or no oven config, nothing is built and the readonly collections stay
            // null.
            if (gcConfig != null)
            {
                this.m_OvenConfig = gcConfig.OvenConfig;

                if (m_OvenConfig != null)
                {
                    this.m_DriverInfo = driverInfo;

                    m_LutParamsIntProperties = new Dictionary<IParam, IntegerPropertyEx>();
                    m_LutParamsDoubleProperties = new Dictionary<IParam, DoublePropertyEx>();
                    m_DynamicParams = new List<IParam>();
                    this.m_Owner = owner;
                    // Must come before CreateTemperatureModule, because the inner module receives
                    // m_RampAttributes in its constructor.
                    CreateRampAttributes();

                    CreateTemperatureModule();
                }
            }
        }

        internal DoublePropertyEx NominalProperty
        {
            get { return m_TemperatureNominal; }
        }

        internal DoublePropertyEx ValueProperty
        {
            get { return m_TemperatureValue; }
        }

        internal IntegerPropertyEx Controller
        {
            get { return m_TemperatureCtrl; }
        }

        internal DoublePropertyEx UpperLimit
        {
            get { return m_MaxTemperature; }
        }

        //==================================================================================================================================
        private void CreateRampAttributes()
        {
            // Rate, total time and isothermal time each get a step, a rounding value and an
            // epsilon; every epsilon and rounding value is half its step (rate step 0.1 gives
            // 0.05, time step 0.01 gives 0.005).
            m_RampAttributes = new RampAttributes();

            // Define general ramp attributes first
            m_RampAttributes.MaxRampNo = (short?)32;

            // The ramp attributes which depend on those which were read from the device first. THEY MAY NOT YET BE SET IF THESE DO NOT EXIST
            // ON THE DEVICE AND THE FALLBACK TO THE DEFAULT VALUE WOULD NOT WORK!

            m_RampAttributes.RateStep = .1f;
            m_RampAttributes.RateEpsilon = .05f;
            m_RampAttributes.RateRound = .05f;
            // Rate precision and maximum come from the device configuration when present;
            // otherwise 1 digit and 125 are used.
            if (m_OvenConfig != null && m_OvenConfig.TemperatureRate!=null)
            {
                m_RampAttributes.RateDigits = (short)m_OvenConfig.TemperatureRate.Digits;
                m_RampAttributes.RateMaximum = (float)m_OvenConfig.TemperatureRate.UpperLimit;
            }
            else // fallback if the oven configuration provides no temperature rate
            {
                m_RampAttributes.RateDigits = (short?)1;
                m_RampAttributes.RateMaximum = 125f;
            }
            // Cooling is limited to the same maximum rate as heating.
            m_RampAttributes.CoolingRateMax = m_RampAttributes.RateMaximum;

            // Two digits match the 0.01 step, so the largest allowed total time is 999.99.
            m_RampAttributes.TotalTimeMax = 999.99f;
            m_RampAttributes.TotalTimeDigits = (short?)2;
            m_RampAttributes.TotalTimeEpsilon = 0.005f;
            m_RampAttributes.TotalTimeRound = 0.005f;
            m_RampAttributes.TotalTimeStep = 0.01f;
            
            // Isothermal hold times use exactly the same limits as the total time.
            m_RampAttributes.IsoTimeMax = 999.99f;
            m_RampAttributes.IsoTimeDigits = (short?)2;
            m_RampAttributes.IsoTimeEpsilon = 0.005f;
            m_RampAttributes.IsoTimeRound = 0.005f;
            m_RampAttributes.IsoTimeStep = 0.01f;
            m_RampAttributes.RateConversionFactor = 1.0;
        }

        /// <summary>
        /// Does nothing unless the oven config carries a TemperatureConfig, which leaves
        /// m_TemperatureModule null.
        /// </summary>
        private void CreateTemperatureModule()
        {
            if (m_OvenConfig != null && m_OvenConfig.TemperatureConfig!=null)
            {
                //Temperature units in device are always °C, if that changes needs to be set accordingly.
                m_OvenConfig.TemperatureConfig.DeviceUnit = PhysUnitEnum.Celsius;

                // The demo-mode flag is taken from the driver info given to the constructor.
                m_TemperatureModule = new TemperatureModule(m_OvenConfig.TemperatureConfig, true, m_DriverInfo.IsDemoModeActive, m_RampAttributes);

                // Default to °F if user unit was not read from device.
                if (m_OvenConfig.TemperatureConfig.UserDefinedUnit == PhysUnitEnum.Unknown)
                    m_OvenConfig.TemperatureConfig.UserDefinedUnit = PhysUnitEnum.Fahrenheit;
            }
        }

        //==================================================================================================================================
        private void AddConstraintControllers()
        {
            // The controller on/off and the nominal temperature are checked together; a violation
            // fails sample runs and the semantic check but not manual execution, and the check
            // ignores the property's current value.
            IConstraintController constraintController = new ControllerSetPointConstraintController(m_TemperatureModule.ControllerProperty, m_TemperatureModule.TemperatureNominal)
            {
                FailOnManualExecution = false,
                FailOnSampleExecution = true,
                FailOnSemanticCheck = true,
                FailOnControllerPropertyNotAssigned = false,
                UseCurrentPropertyValueDuringCheck = false
            };
            m_TemperatureModule.ConstraintControllers.Add(constraintController);

            // Keeps the nominal temperature within the upper-limit property; this one fails in
            // both manual and sample execution.
            constraintController = new MinMaxConstraintController(m_TemperatureModule.TemperatureNominal, m_TemperatureModule.UpperLimitProperty )
            {
                FailOnManualExecution = true,
                FailOnSampleExecution = true
            };
            m_TemperatureModule.ConstraintControllers.Add(constraintController);

            // Tied to the InitialTable broadcast for the nominal temperature, and fails only
            // during sample execution.
            constraintController = new ValueConstantBeforeBroadCastController(Broadcast.InitialTable, m_TemperatureModule.TemperatureNominal)
            {
                FailOnManualExecution = false,
                FailOnSampleExecution = true
            };
            m_TemperatureModule.ConstraintControllers.Add(constraintController);

            // Rejects nominal-temperature assignments at negative times, again only failing sample
            // execution.
            constraintController = new NoPropertyAssignmentsWithNegativeTimeController(m_TemperatureModule.TemperatureNominal)
            {
                FailOnManualExecution = false,
                FailOnSampleExecution = true
            };
            m_TemperatureModule.ConstraintControllers.Add(constraintController);
        }

        /// <summary>
        /// Produces the oven part of the method in device order: controller on/off, initial
        /// temperature, initial time, number of ramps, then a rate, temperature and hold-time
        /// triple for each further ramp step. It also stores the controller state and the extracted
        /// ramp into the run context.
        /// </summary>
        private IEnumerable<IParam> GetRampParameters(TraceRunContext rc)
        {
            bool addedTempControllerParameter = false;

            //Don't check ControllerProperty.HasValue / .IsAssigned, it may contain StringExpression. 
            var assignmentSteps = PreflightHelper.GetPropertyAssignmentSteps(rc.RunContext, new List<IProperty>(){m_TemperatureModule.ControllerProperty});
            if (assignmentSteps != null)
            {
                foreach (IPropertyAssignmentStep s in assignmentSteps)
                {
                    if (s != null && s.Property == m_TemperatureModule.ControllerProperty)
                    {
                        rc.OvenTempControllerOnOff = PreflightHelper.ConvertIntPropertyAssignmentStepToEnum(s, OnOff.Off);
                    }
                }
            }
            

            List<IParam> rampParameters = new List<IParam>();

            // rc.OvenRamp is only overwritten when the inner module has a ramp handler; otherwise
            // it keeps whatever value the run context already held.
            if (m_TemperatureModule != null && m_TemperatureModule.RampHandler != null)
            {   
                // The upper limit and the nominal temperature are checked by the constraint
                // controller "ControllerSetPointConstraintController" (see method AddConstraintControllers()).
                rc.OvenRamp = m_TemperatureModule.RampHandler.ExtractRampFromRunContext(rc.RunContext);
            }
            
            if (rc.OvenTempControllerOnOff != null)
            {
                if (rc.OvenTempControllerOnOff != null)
                {
                    // An explicit controller assignment is emitted first, and the flag stops an
                    // implicit On from being added after it.
                    OvenMethod_TemperatureOn p = new OvenMethod_TemperatureOn();
                    p.Value = rc.OvenTempControllerOnOff.Value;
                    rampParameters.Add(p);

                    addedTempControllerParameter = true;
                }
            }

            // A null ramp falls into the constant branch below.
            if (rc.OvenRamp != null && !rc.OvenRamp.IsRampConstant())
            {
                // Running a real ramp needs the controller on, so On is sent when the method did
                // not assign it.
                if (!addedTempControllerParameter)
                    rampParameters.Add(new OvenMethod_TemperatureOn(OnOff.On));

                // Initial setup
                IParam ip = new OvenMethod_InitialTemperature(rc.OvenRamp.RampSteps[0].TargetValue, PhysUnitEnum.Celsius);
                rampParameters.Add(ip);

                IParam it = new OvenMethod_InitialTime();
                it.Value = rc.OvenRamp.RampSteps[0].HoldTime;
                rampParameters.Add(it);
                // Every step after the first is one ramp; for example, 3 steps give NumberRamps 2.
                rampParameters.Add(new OvenMethod_NumberRamps() { Value = rc.OvenRamp.RampSteps.Count - 1 });
                
                // Device ramp indices start at 0 while ramp steps start at 1, so step i becomes
                // ramp i - 1; with 3 steps, steps 1 and 2 become ramps 0 and 1.
                for (int i = 1; i < rc.OvenRamp.RampSteps.Count; i++)
                {
                    IParam rr = new OvenMethod_RampRate(i - 1, PhysUnitEnum.Celsius_per_min);
                    IParam rt = new OvenMethod_RampTemperature(i - 1, PhysUnitEnum.Celsius);
                    IParam rht = new OvenMethod_RampHoldTime(i - 1);

                    rr.Value = rc.OvenRamp.RampSteps[i].Rate;
                    rt.Value = rc.OvenRamp.RampSteps[i].TargetValue;
                    rht.Value = rc.OvenRamp.RampSteps[i].HoldTime;

                    rampParameters.Add(rr);
                    rampParameters.Add(rt);
                   rampParameters.Add(rht);
                }
            }
            else
            {
                // first check if custom extensions have been applied and used
                double? initialValue = rc.GetInitialConstValueFromRamp(rc.OvenRamp);

                // If neither value is set, nothing is added here, and the list holds at most the
                // explicit controller parameter.
                if (rc.InitialOvenTemperature !=null || initialValue!=null) // Constant ramp -> initial value replaces the ramp handler's ConstantValue
                {
                    if (!addedTempControllerParameter)
                        rampParameters.Add(new OvenMethod_TemperatureOn(OnOff.On));

                    // InitialOvenTemperature wins and is sent as Fahrenheit; otherwise the ramp's
                    // constant value is sent as Celsius. For example, 77 from the run context goes
                    // out as 77 °F, while a ramp constant of 25 goes out as 25 °C.
                    IParam ip = new OvenMethod_InitialTemperature(rc.InitialOvenTemperature != null ? (double)rc.InitialOvenTemperature : (double)initialValue, rc.InitialOvenTemperature != null ? PhysUnitEnum.Fahrenheit : PhysUnitEnum.Celsius);
                    rampParameters.Add(ip);
                    // Outside manual runs, the initial hold spans the whole program time, so the
                    // oven stays at the constant temperature for the entire run.
                    if (!rc.RunContext.IsManual)
                    {
                        IParam it = new OvenMethod_InitialTime();
                        it.Value = rc.GetProgramTimeInMinutes();
                        rampParameters.Add(it);
                    }
                    // Zero ramps tells the device the program is isothermal.
                    rampParameters.Add(new OvenMethod_NumberRamps(0));
                }
            }
            return rampParameters;
        }
        
        // IGcModule interface implementation
        //==================================================================================================================================
        public IEnumerable<IGcModule> ChildModules
        {
            // ChildModules, ConstraintControllers, Disconnect, NotReadyCause and ReadyForInject
            // all pass straight through to the inner module.
            get { return m_TemperatureModule.ChildModules; }
        }

        /// <summary>
        /// After a successful inner connect, the controller is reset to Off and the nominal and
        /// actual temperatures to the configured lower limit; if the inner connect fails, no
        /// property is touched and false is returned.
        /// </summary>
        public bool Connect()
        {
            if ((this.m_TemperatureModule).Connect())
            {
                if (this.m_TemperatureCtrl != null)
                {
                    this.m_TemperatureCtrl.CmProperty.Update((int)OnOff.Off);
                }

                if (this.m_TemperatureNominal != null)
                {
                    this.m_TemperatureNominal.CmProperty.Update(m_OvenConfig.TemperatureConfig.LowerLimit);
                }

                if (this.m_TemperatureValue != null)
                {
                    this.m_TemperatureValue.CmProperty.Update(m_OvenConfig.TemperatureConfig.LowerLimit);
                }

                return true;
            }
            return false;
        }

        public IList<IConstraintController> ConstraintControllers
        {
            get { return m_TemperatureModule.ConstraintControllers; }
        }

        public IDevice DDKDevice
        {
            get { return m_Owner; }
        }

        public bool Disconnect()
        {
            return m_TemperatureModule.Disconnect();
        }//----------------------------------------------------------------------------------------

        /// <summary>
        /// Both run-time and semantic checks run the inner module's checks first and then this
        /// module's ramp checks.
        /// </summary>
        public void ExecuteRunTimeChecks(IRunContext runContext)
        {
            m_TemperatureModule.ExecuteRunTimeChecks(runContext);
            AdditionalRampChecks(runContext);
        }//----------------------------------------------------------------------------------------

        public void ExecuteSemanticCheck(IRunContext runContext)
        {
            m_TemperatureModule.ExecuteSemanticCheck(runContext);
            AdditionalRampChecks(runContext);
        }

        /// <summary>
        /// The driver and owner arguments are not used; the inner module is initialised with the
        /// ones captured by the constructor.
        /// </summary>
        public void Init(IDriverInfo driver, IDevice owner)
        {
            if (m_TemperatureModule != null)
            {
                m_TemperatureModule.Init(this.m_DriverInfo, this.m_Owner);

                if (m_OvenConfig != null)
                {
                    // Limit defaults are applied before the wrappers are built and the nominal is
                    // seeded from LowerLimit.
                    m_TemperatureModule.ApplyDefaultValuesToLimitProperties(m_OvenConfig.TemperatureConfig);
                }

                // The actual temperature is reported in the user-defined unit, which
                // CreateTemperatureModule sets to Fahrenheit when the device gave none.
                m_TemperatureValue = new DoublePropertyEx(m_TemperatureModule.TemperatureValue,
                                                          new Oven_TemperatureAct(m_OvenConfig.TemperatureConfig.UserDefinedUnit));
                m_DynamicParams.Add(m_TemperatureValue.DirectControlParameter);
                // The actual value starts at 0, while the nominal value starts at the lower limit.
                m_TemperatureValue.CmProperty.Update(0);
                
                m_TemperatureNominal = new DoublePropertyEx(
                                        m_TemperatureModule.TemperatureNominal,
                                        new Oven_TemperatureSet(m_OvenConfig.TemperatureConfig.UserDefinedUnit),
                                        new OvenMethod_InitialTemperature(m_OvenConfig.TemperatureConfig.UserDefinedUnit));
                    
                m_DynamicParams.Add(m_TemperatureNominal.DirectControlParameter);
                m_TemperatureNominal.CmProperty.Update(m_OvenConfig.TemperatureConfig.LowerLimit);
                    
                // In demo mode the actual and nominal temperatures are left out of the lookup
                // table, so UpdateProperties does not route them and the demo cache does not
                // include them.
                if (m_DriverInfo != null && !m_DriverInfo.IsDemoModeActive)
                {
                    m_LutParamsDoubleProperties.Add(m_TemperatureValue.DirectControlParameter, m_TemperatureValue);
                    m_LutParamsDoubleProperties.Add(m_TemperatureNominal.DirectControlParameter, m_TemperatureNominal);
                }

                //-------------------------------------TEMPERATURE CONT-------------------------------------------
                m_TemperatureCtrl = new IntegerPropertyEx(m_TemperatureModule.ControllerProperty,
                    new Oven_TemperatureOn(),
                    new OvenMethod_TemperatureOn());

                // The controller and the maximum temperature are registered in every mode.
                m_LutParamsIntProperties.Add(m_TemperatureCtrl.DirectControlParameter, m_TemperatureCtrl);
                m_DynamicParams.Add(m_TemperatureCtrl.DirectControlParameter);

                //-------------------------------------MAX TEMP-------------------------------------------
                m_MaxTemperature = new DoublePropertyEx(m_TemperatureModule.UpperLimitProperty,
                    new Config_OvenMaxTemperature(PhysUnitEnum.Fahrenheit));

                m_LutParamsDoubleProperties.Add(m_MaxTemperature.DirectControlParameter, m_MaxTemperature);
                m_DynamicParams.Add(m_MaxTemperature.DirectControlParameter);

                // Constraint controllers are added only after the inner module and its properties
                // exist, since every controller refers to them.
                AddConstraintControllers();
            }
        }

        public bool IsAcquiring
        {
            get { return false; }
        }

        public Location Location
        {
            get { return Location.NotPresent; }
        }

        public string NotReadyCause()
        {
            return m_TemperatureModule.NotReadyCause();
        }

        public bool ReadyForInject()
        {
            return m_TemperatureModule.ReadyForInject();
        }

        /// <summary>
        /// Static and writeable parameter lists are null for this module; only DynamicParameters is
        /// populated.
        /// </summary>
        public List<IParam> StaticParameters 
        { 
            get { return null; } 
        }

        public List<IParam> DynamicParameters
        {
            get { return m_DynamicParams; }
        }

        public List<IParam> WriteableParameters
        {
            get { return null; }
        }

        /// <summary>
        /// Only the dynamic-parameter list is emptied; the lookup tables and property wrappers stay
        /// in place.
        /// </summary>
        public void ClearProperties()
        {
            if (m_DynamicParams != null)
            {
                m_DynamicParams.Clear();
            }
        }

        public bool SupportsCoolDown
        {
            get { return false; }
        }

        /// <summary>
        /// The double table is checked before the integer table; parameters found in neither are
        /// ignored, and a null or empty list does nothing.
        /// </summary>
        public void UpdateProperties(IList<IParam> parameters, UpdateSource source)
        {
            if (parameters != null && parameters.Count > 0)
            {
                foreach (IParam param in parameters)
                {
                    if (m_LutParamsDoubleProperties.ContainsKey(param))
                    {
                        m_LutParamsDoubleProperties[param].UpdateCmPropertyValue(param, source);
                    }
                    else if (m_LutParamsIntProperties.ContainsKey(param))
                    {
                        m_LutParamsIntProperties[param].UpdateCmPropertyValue(param, source);
                    }
                }
            }
        }

        /// <summary>
        /// The maximum temperature goes into the method only when UpdateDoubleParameter reports
        /// true, and the ramp parameters follow it; the method returns true even when it adds
        /// nothing.
        /// </summary>
        public bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext rc)
        {
            if (methodParameters != null && rc != null)
            {
                if (rc.UpdateDoubleParameter(m_MaxTemperature))
                {
                    methodParameters.Add(m_MaxTemperature.MethodParameter);
                }  

                methodParameters.AddRange(GetRampParameters(rc));

            }
            return true;
        }//----------------------------------------------------------------------------------------

        public void OnNewGcStatus(GcStatus update)
        {
        }

        /// <summary>
        /// Only parameters registered in the lookup tables reach the demo cache, so outside demo
        /// mode registrations matter here as well.
        /// </summary>
        public void PopulateParameterCacheforDemoMode(ParameterCache parameters)
        {
            parameters.AddParametersFromModule(m_LutParamsDoubleProperties, m_LutParamsIntProperties, null);
        }


        /// <summary>Invoked when comparing the saved program to the current one before displaying them.
        /// Allows the module to alter either program.</summary> 
        /// 
        /// <param name="args">A CompareProgramEventHandlerArgs object containing the
        ///   programs to be cleaned. </param>
        public virtual bool OnComparePrograms(CompareProgramEventHandlerArgs args)
        {
            //Nothing to do.
            return true;
        }

        //General rules regarding the oven temperature ramp which are not covered with the ConstraintControllers:
        // - Rules regarding the ramp will be checked during sample run.
        // - Target temperature can be specified to 25 (°C) and also to 77 (°F).
        // - Rules which can not be covered due to device limitation:
        //   - Target temperature has no constrain check because of it's temperature unit which can be °C or °F.
        //   - Initial ramp always needs hold time (which is fixed to 0).
        private void AdditionalRampChecks(IRunContext runContext)
        {
            // The ramp is extracted from the run context again instead of reusing one stored in a
            // TraceRunContext, because these checks receive only an IRunContext.
            if (runContext != null && m_TemperatureModule != null && m_TemperatureModule.RampHandler != null)
            {
                Ramp ramp = m_TemperatureModule.RampHandler.ExtractRampFromRunContext(runContext);
                if (ramp != null && ramp.RampSteps != null)
                {
                    // a) Manual mode
                    // A ramp that is not constant cannot be executed in manual mode, because no parameter
                    // configuration is set in manual mode.
                    if (runContext.IsManual && !ramp.IsRampConstant())
                    {
                        // Only an audit failure is logged; the ramp is still adjusted below.
                        m_Owner.AuditMessage(AuditLevel.Failure, ErrorMessages.ManualExecutionOfRampNotSupported);
                    }

                    // b) "ramp.AdjustRampToStartAtTimeZero()" adds the initial start to time 0 if not supplied.
                    ramp.AdjustRampToStartAtTimeZero();
                }
            }
        }
    }
}
