using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using GcUtils.Modules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300Utils;
using CmHelpers.ConstraintController;
using CmHelpers;

namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// The base for all modules. A module is a single hardware device like a pump.
    /// A module has multiple channel to control multiple instances of the hardware devices.
    /// </summary>
    abstract internal class TraceModule : ITrace1300Module
    {    
        #region Fields

        /// <summary>
        /// Parameters which values represent the module's static state, e. g. the heater is on or off
        /// </summary>
        private readonly List<IParam> m_StaticParameters;

        /// <summary>
        /// Parameters which values represent the module's dynamic state, e. g. actual current SPI value
        /// </summary>
        private readonly List<IParam> m_DynamicParameters;

        /// <summary>
        /// All parameters which are writeable.
        /// </summary>
        private readonly List<IParam> m_WriteableParameters;

        /// <summary>
        /// Lookup tables from parameter to property, filled by the Create* helpers. Only the first
        /// property registered for a parameter is kept.
        /// </summary>
        private readonly Dictionary<IParam, DoublePropertyEx> m_LutParamsDoubleProperties;
        private readonly Dictionary<IParam, IntegerPropertyEx> m_LutParamsIntProperties;
        private readonly Dictionary<IParam, StringPropertyEx> m_LutParamsStringProperties;

        /// <summary>
        /// Modules that are passed connect, disconnect, checks, status updates and method
        /// parameters by this module.
        /// </summary>
        private readonly List<IGcModule> m_ChildModules;
        private readonly List<IConstraintController> m_ConstraintControllers;

        private IStringProperty m_NotReadyCause;
        private readonly ModuleConfig m_Cfg;
        private readonly Trace1300Config m_GcConfig;
        private List<StructEx> m_Structs;
        private ParameterCache m_ParameterCache;
        private readonly string m_HelpText;
        private readonly string m_DeviceName;
        private IDevice m_Device;
        private IDDK m_Ddk;

        private IIntProperty m_CoolDownProperty;

        #endregion

        #region Construction

        protected TraceModule(ModuleConfig cfg, Trace1300Config gcConfig, string helpText, string deviceName)
        {
            m_StaticParameters = new List<IParam>();
            m_DynamicParameters = new List<IParam>();
            m_WriteableParameters = new List<IParam>();
            
            m_LutParamsDoubleProperties = new Dictionary<IParam, DoublePropertyEx>();
            m_LutParamsIntProperties = new Dictionary<IParam, IntegerPropertyEx>();
            m_LutParamsStringProperties = new Dictionary<IParam,StringPropertyEx>();

            m_ChildModules = new List<IGcModule>();
            m_ConstraintControllers = new List<IConstraintController>();

            m_Structs = new List<StructEx>();

            m_Cfg = cfg;
            m_GcConfig = gcConfig;
            m_HelpText = helpText;
            m_DeviceName = deviceName;
        }

        /// <summary>
        /// Uses the module name from the configuration as the device name, or an empty string when
        /// cfg is null.
        /// </summary>
        protected TraceModule(ModuleConfig cfg, Trace1300Config gcConfig, string helpText)
            : this(cfg, gcConfig, helpText, cfg != null ? cfg.ModuleName : string.Empty)
        {
        }

        #endregion

        #region ITrace1300Module overrides

        public abstract void OnNewGcStatus(GcStatus update);

        /// <summary>
        /// Create and Fill Parameter Cache for the Sample Run context.
        /// <param name="parameters"></param>
        /// </summary>
        public virtual void PopulateParameterCacheforDemoMode(ParameterCache parameters)
        {
            // Parameters are added to the cache before dependent parameters are linked through the
            // structs, and only then is the cache stored. Structs created after this call are not
            // linked.
            parameters.AddParametersFromModule(LutParamsDoubleProperties, LutParamsIntProperties, LutParamsStringProperties);
            parameters.LinkDependentParameters(m_Structs);
            m_ParameterCache = parameters;
        }

        /// <summary>
        /// Default: the program comparison always reports a match.
        /// </summary>
        public virtual bool OnComparePrograms(CompareProgramEventHandlerArgs args)
        {
            return true;
        }

        /// <summary> All modules that are not Chromeleon devices, but managed by a parent module.
        /// </summary>
        public virtual IEnumerable<IGcModule> ChildModules
        {
            get {return m_ChildModules;}
        }

        /// <summary>Connects the driver to it's devices and performs other required tasks. Called when Chromeleon is switched between 
        /// offline and online.</summary>
        /// <returns>'true' if the driver was successfully connected.</returns>
        public virtual bool Connect()
        {
            foreach (IConstraintController controller in m_ConstraintControllers)
                controller.Activate();
            
            bool okay = true;

            // Because && short-circuits, once a child returns false the remaining children are not
            // asked to connect, and the result stays false. Constraint controllers are activated
            // before any child connects.
            foreach (IGcModule module in ChildModules)
                okay = okay && module.Connect();

            return okay;
        }

        public IList<IConstraintController> ConstraintControllers
        {
            get {return m_ConstraintControllers;}
        }

        /// <summary>Gets the <see cref="IDevice"/> object. This object is used for interaction between the user and the driver.<br/>
        /// The object is <c>null</c> if this instance of the driver doesn't need user interaction. E.g. a pump driver has a <see cref="IDevice"/> object
        /// because the user can change it's status manually. An autosampler driver, by contrast, doesn't have a <see cref="IDevice"/> object because
        /// no user-actions are meaningful for an autosampler.</summary>
        public virtual IDevice DDKDevice
        {
            get {return m_Device;}
        }

        /// <summary>Disconnects the driver from it's devices and performs other required tasks. Called when Chromeleon is switched between 
        /// offline and online.</summary>
        /// <returns>'true' if the driver was successfully temporarily disconnected.</returns>
        public virtual bool Disconnect()
        {
            foreach (IConstraintController controller in m_ConstraintControllers)
                controller.Deactivate();

            bool okay = true;

            // As in Connect, the first child that returns false stops the remaining children from
            // being asked to disconnect. Controllers are deactivated before the children
            // disconnect.
            foreach (IGcModule module in ChildModules)
                okay = okay && module.Disconnect();

            return okay;
        }

        /// <summary>Executes checks at runtime.</summary>
        /// <remarks><para>This method is called only once per program. It is called when the run preflight (Real/Offline Preflight or Quick Check) is performed.
        /// (<b>Driver Execution Call Sequence:</b> Once per program)</para>
        /// <para><paramref name="runContext"/> is the interface that the driver uses to log events or errors into a program's audit trail. It also
        /// provides information about the status of the run and access to the CM global parameters. For more details, see the documentation of the
        /// IRunContext class.</para></remarks>
        public virtual void ExecuteRunTimeChecks(IRunContext runContext)
        {
            // Null entries in the child list are skipped.
            if (ChildModules != null)
                foreach (IGcModule child in ChildModules)
                if (child != null)
                    child.ExecuteRunTimeChecks(runContext);
        }

        /// <summary>Executes semantic checks.</summary>
        /// <remarks><para>If forms, commands, DDK message handlers, or other functions access the value of shared resources, then wait until 
        /// this function is called and the CM refresh string is not empty before performing semantic checks and initialization.<br/>
        /// As soon as ExchangeConfiguration is called, semantic checks can be performed. Do not perform semantic checks before ExchangeConfiguration 
        /// is called and the properties are updated.</para>
        /// <para>This method is called when a form designer is opened and a Form Instance is created. The method is also called during analysis, when
        /// methods are sent to the controller or when the <b>Real/Offline Preflight</b> command is executed. 
        /// (<b>Driver Execution Call Sequence:</b> 
        ///    1) Via Form Designer: Design Only - Once per device; RunTime - Once per form instance
        ///    2) Via Function Call: UpdateCurrentMethodParameters or SetMethodParametersOnly
        ///    3) Via Control command: Real/Offline Preflight command</para>
        /// </remarks>
        public virtual void ExecuteSemanticCheck(IRunContext runContext)
        {
            // Null entries in the child list are skipped.
            if (ChildModules != null)
                foreach (IGcModule child in ChildModules)
                    if (child != null)
                        child.ExecuteSemanticCheck(runContext);
        }

        /// <summary>
        /// Must run before any Create* helper or CreateNotReadyCauseProperty, because those return
        /// null, or do nothing, until m_Ddk is set. When driver is null, no device and no DDK are
        /// stored, and no cool-down symbols can be created.
        /// </summary>
        public virtual void Init(IDriverInfo driver, IDevice owner)
        {
            if (driver != null)
            {
                if (m_Cfg != null)
                {
                    // If a device is configured for this module we create a new one. 
                    // Non configured devices, can't create there own devices since there
                    // config data is part of a parent devices config data.
                    if ((m_Cfg as TraceOvenConfig) == null && (m_Cfg as DetectorConfig) == null)
                        m_Device = SymbolFactory.CreateDevice(driver.DDK, m_Cfg, m_GcConfig, owner, m_HelpText, m_DeviceName);
                    else if ((m_Cfg as DetectorConfig) != null)
                        m_Device = CreateChannelDevice(driver.DDK, owner, m_HelpText);
                }
                m_Ddk = driver.DDK;
            }

            // Comes after m_Ddk and m_Device are assigned, because both cool-down symbols need
            // them. SupportsCoolDown is false unless a derived class overrides it.
            if (this.SupportsCoolDown)
            {
                CreateCoolDownCommand();
                CreateSelectModuleForCoolDownProperty();
            }
        }

        /// <summary>Indicates that the module is busy measuring or processing data.</summary>
        public virtual bool IsAcquiring
        {
            // Default: the module never reports that it is acquiring.
            get {return false;}
        }

        public Location Location
        {
            get
            {
                // A module without a configuration reports Location.None.
                if (m_Cfg == null)
                    return Location.None;
            	else
                    return m_Cfg.Location;
            }
        }

        /// <summary>Returns a string that indicates why a <see cref="IDevice"/> is not ready.</summary>
        /// <returns>The string that is returned by this function is displayed in Chromeleon Quick Control, which can be opened
        /// by hovering the mouse over the device when status information is displayed (click <b>Window > Status Line</b>
        /// to display status information in the task bar). The string is also displayed in error windows.</returns>
        public virtual string NotReadyCause()
        {
            // Empty when the property was never created.
            if (m_NotReadyCause != null)
                return m_NotReadyCause.Value;

            return string.Empty;
        }

        /// <summary>Indicates if all modules controlled by the driver are ready for inject.</summary>
        /// <returns>'true' if all devices are ready for inject, otherwise 'false'.</returns>
        public virtual bool ReadyForInject()
        {
            // Default: always ready. Derived modules override this to hold the inject.
            return true;
        }

        #endregion

        #region Protected properties
        protected Dictionary<IParam, DoublePropertyEx> LutParamsDoubleProperties {get {return m_LutParamsDoubleProperties;}}
        protected Dictionary<IParam, IntegerPropertyEx> LutParamsIntProperties {get {return m_LutParamsIntProperties;}}
        protected Dictionary<IParam, StringPropertyEx> LutParamsStringProperties {get {return m_LutParamsStringProperties;}}

        protected ModuleConfig ModuleCfg { get { return m_Cfg; } }
        protected Trace1300Config GcCfg { get { return m_GcConfig; } }
        protected IDDK Ddk { get { return m_Ddk; } }
        protected List<IGcModule> ChildModuleCollection { get { return m_ChildModules; } }
        #endregion

        #region Protected helper methods

        /// <summary>
        /// Creates a control var symbol
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="readParam">the component's parameter that is represented by the variable</param>
        /// <param name="writeParam">the controller's parameter that is written when the variable is modified</param>
        /// <returns>an IntegerPropertyEx</returns>
        protected IntegerPropertyEx CreateCtrlProperty(string name, NumericParam<int> readParam, NumericParam<int> writeParam)
        {
            // Returns null until Init has set the DDK. The property is registered as writeable and
            // starts as Off, converted to its integer value.
            if (m_Ddk != null)
            {
                IntegerPropertyEx var = SymbolFactory.CreateControlllerProperty(m_Ddk, this.DDKDevice, name, readParam, writeParam, AuditLevel.Interest);
                AddIntPropertyToRepository(true, var, name);
                if (var != null) var.CmProperty.Update(Convert.ToInt32(OnOff.Off));
                return var;
            }
            return null;
        }

        /// <summary>
        /// Creates a struct variable symbol
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="readParamNominal">the Setpoint part - ommit if read-only - of struct for a component (e.g. detector)</param>
        /// <param name="writeParamNominal">the Setpoint part - ommit if read-only - of struct for the controller</param>
        /// <param name="readParamValue">the Value part - ommit if write-only - of struct for a component (e.g. detector)</param>
        /// <param name="propCfg">The properties' config</param>
        /// <returns>an IStructEx</returns>
        protected StructEx CreateStructProperty(string name, IParam readParamNominal,
            IParam writeParamNominal, IParam readParamValue,
            PropertyConfig propCfg)
        {
            if (m_Ddk != null)
            {
                // The get side of the struct is registered as a non-writeable (dynamic) parameter
                // and the set side as a writeable one. The struct is also kept in m_Structs so
                // that PopulateParameterCacheforDemoMode can link the dependent parameters.
                StructEx var = SymbolFactory.CreateStructProperty(m_Ddk, DDKDevice, name, readParamNominal, writeParamNominal, readParamValue, propCfg, AuditLevel.Interest);

                if (var != null)
                {
                    m_Structs.Add(var);
                    AddDoublePropertyToRepository(false, var.ExtendedGetProperty, name);
                    AddDoublePropertyToRepository(true, var.ExtendedSetProperty, name);
                }

                return var;
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="IDouble"/>variable symbol. With property help
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="propCfg">The properties' config</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <returns>An IDoubleEx</returns>
        protected DoublePropertyEx CreateFloatProperty(System.String name, FloatParam param,
                                                       float defValue, PropertyConfig propCfg, bool writeable, AuditLevel auditLevel)
        {
            // Float parameters are stored in the double lookup table, next to FixedParam
            // properties.
            if (m_Ddk != null)
            {
                DoublePropertyEx var = SymbolFactory.CreateFloatProperty(m_Ddk, DDKDevice, name, param, defValue, propCfg, writeable, auditLevel);
                AddDoublePropertyToRepository(writeable, var, name);                    
                return var;
            }
            return null;
        }


        /// <summary>
        /// Creates a <see cref="IDouble"/>variable symbol. With property help
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="propCfg">The properties' config</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <returns>An IDoubleEx</returns>
        protected DoublePropertyEx CreateDoubleProperty(System.String name, FixedParam param, double defValue, PropertyConfig propCfg)
        {
            return CreateDoubleProperty(name, param, defValue, propCfg, true, AuditLevel.Normal);
        }

        protected DoublePropertyEx CreateDoubleProperty(System.String name, FixedParam param,
                                                       double defValue, PropertyConfig propCfg, bool writeable, AuditLevel auditLevel)
        {
            if (m_Ddk != null)
            {
                DoublePropertyEx var = SymbolFactory.CreateDoubleProperty(m_Ddk, DDKDevice, name, param, defValue, propCfg, writeable, auditLevel);
                AddDoublePropertyToRepository(writeable, var, name);
                return var;
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="IDouble"/>variable symbol.
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="min">minimum valid value</param>
        /// <param name="max">maximum valid value</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <returns>An IDoubleEx</returns>
        protected DoublePropertyEx CreateDoubleProperty(System.String name, FixedParam param,
                                                       double defValue, double min, double max, bool writeable, AuditLevel auditLevel)
        {
            if (m_Ddk != null)
            {
                DoublePropertyEx var = SymbolFactory.CreateDoubleProperty(m_Ddk, DDKDevice, name, param, defValue, min, max, writeable, auditLevel);
                AddDoublePropertyToRepository(writeable, var, name);           
                
                return var;
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="IEnum"/> variable symbol.
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="min">minimum valid value</param>
        /// <param name="max">maximum valid value</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <returns>An IIntEx</returns>
        protected IntegerPropertyEx CreateEnumProperty<T>(System.String name, EnumerationParam<T> param,
                                                       T defValue, int min, int max, bool writeable, AuditLevel auditLevel)
        {
            if (m_Ddk != null)
            {
                IntegerPropertyEx var = SymbolFactory.CreateEnumProperty(m_Ddk, DDKDevice, name, param, defValue, min, max, writeable, auditLevel);
                AddIntPropertyToRepository(writeable, var, name);       
         
                return var;
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="IEnum"/> variable symbol.
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <returns>An IIntEx</returns>
        protected IntegerPropertyEx CreateEnumProperty<T>(System.String name, EnumerationParam<T> param, T defValue, bool writeable, AuditLevel auditLevel)
        {
            // Passes null for validValues, leaving the range of values to SymbolFactory.
            return CreateEnumProperty<T>(name, param, defValue, writeable, auditLevel, null);
        }

        /// <summary>
        /// Creates a <see cref="IEnum"/> variable symbol.
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <param name="validValues">array of strings representing the allowed values</param>
        /// <returns>An IIntEx</returns>
        protected IntegerPropertyEx CreateEnumProperty<T>(System.String name, EnumerationParam<T> param, T defValue, bool writeable, AuditLevel auditLevel, T[] validValues)
        {
            if (m_Ddk != null)
            {
                IntegerPropertyEx var = SymbolFactory.CreateEnumProperty<T>(m_Ddk, DDKDevice, name, param, defValue, writeable, auditLevel, validValues);
                AddIntPropertyToRepository(writeable, var, name);       

                return var;
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="IInt"/> variable symbol.
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="propCfg">The properties' config</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <returns>An IIntEx</returns>
        protected IntegerPropertyEx CreateIntProperty(System.String name, IntegerParam param,
                                                      int defValue, PropertyConfig propCfg, 
                                                      bool writeable, AuditLevel auditLevel)
        {
            if (m_Ddk != null)
            {
                IntegerPropertyEx var = SymbolFactory.CreateIntProperty(m_Ddk, DDKDevice, name, param, defValue, propCfg, writeable, auditLevel);
                AddIntPropertyToRepository(writeable, var, name);       
                
                return var;
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="IInt"/> variable symbol.
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="min">minimum valid value</param>
        /// <param name="max">maximum valid value</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <returns>An IIntEx</returns>
        protected IntegerPropertyEx CreateIntProperty(System.String name, IntegerParam param,
                                                      int defValue, int min, int max, bool writeable, AuditLevel auditLevel)
        {
            if (m_Ddk != null)
            {
                IntegerPropertyEx var = SymbolFactory.CreateIntProperty(m_Ddk, DDKDevice, name, param, defValue, min, max, writeable, auditLevel);
                AddIntPropertyToRepository(writeable, var, name);
                return var;
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="IText"/> variable symbol.
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="param">the parameter that is represented by the variable</param>
        /// <param name="defValue">the default value</param>
        /// <param name="length">length of the string</param>
        /// <param name="writeable">indicates, if the parameter is writeable</param>
        /// <param name="auditLevel">audit level</param>
        /// <returns>An IStringEx</returns>
        protected StringPropertyEx CreateStringProperty(System.String name, TextParam param,
                                                        System.String defValue, int length,
                                                       bool writeable, AuditLevel auditLevel, bool requiresFrequentUpdate)
        {
            if (m_Ddk != null)
            {
                StringPropertyEx var = SymbolFactory.CreateStringProperty(m_Ddk, DDKDevice, name, param, defValue, length, writeable, auditLevel);

                // updated variables are dynamic properties.
                AddStringPropertyToRepository(var, name, requiresFrequentUpdate);

                return var;
            }
            return null;
        }

        /// <summary>
        /// Overload if the derived class needs a specific channel device.
        /// The base implementation returns no device.
        /// </summary>
        /// <param name="ddk"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        protected virtual IChannel CreateChannelDevice(IDDK ddk, IDevice owner, string helpText)
        {
            // The returned channel becomes this module's device for detector configurations only.
            // Returning null leaves the module without a device, and then the device-dependent
            // symbols are not created.
            return null;
        }

        /// <summary>
        /// Override to cancel the cool down command depending on the module's state.
        /// Throw an exception to show a message box or just cancel the argument.
        /// </summary>
        protected virtual void PreflightExecutionOfCoolDownCmd(CommandEventArgs args)
        {
        }

        /// <summary>
        /// Call after Init, because it needs both the DDK and a device. Without it, NotReadyCause
        /// returns an empty string and UpdateNotReadyCause has no effect.
        /// </summary>
        protected void CreateNotReadyCauseProperty()
        {
            // Update the not ready cause symbol as appropriate
            if (m_Ddk != null && this.DDKDevice != null)
            {
                m_NotReadyCause = PropertyHelpers.CreateStringProperty(m_Ddk, this.DDKDevice, "NotReadyCause",
                    PropertyHelpers.GetHelpTextForSymbol("NotReadyCause", PropertyHelpText.ResourceManager), AuditLevel.Interest, 75, false);
            }
        }

        /// <summary>
        /// Only Message is shown; LocalizedMessage is not used here. A null or empty message clears
        /// the cause to an empty string.
        /// </summary>
        protected void UpdateNotReadyCause(WaitCondition waitCondition)
        {
            if (m_NotReadyCause != null)
                m_NotReadyCause.Update(string.IsNullOrEmpty(waitCondition.Message) ? String.Empty : waitCondition.Message);
        }

        /// <summary>
        /// Finds the exactly matching Param in given param list.
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        protected IParam GetKey(IEnumerable<IParam> paramList, IParam param)
        {
            if (param == null || paramList == null)
                return null;

            foreach (IParam iParam in paramList)
            {
                if (iParam.GroupID == param.GroupID && 
                    iParam.ParamID == param.ParamID)
                    return iParam;
            }
            return null;
        }

        /// <summary>
        /// Adapt the first matching property from a timed event parameter collection
        /// </summary>
        protected virtual void UpdateTimedEventProperties(IList<IParam> parameters, UpdateSource source)
        {
            // Only the first parameter that has a match is applied; the method returns right after
            // it, so later parameters in the list are never looked at. The tables are searched in
            // the order int, double, string. Parameters with no match in any table are skipped.
            // Unlike UpdateProperties, nothing is passed on to child modules.
            foreach (IParam param in parameters)
            {
                IParam key = GetKey(LutParamsIntProperties.Keys, param);

                if (key != null)
                { 
                    LutParamsIntProperties[key].UpdateCmPropertyValue(param, source);
                    return;
                }

                key = GetKey(LutParamsDoubleProperties.Keys, param);

                if (key != null)
                {
                    LutParamsDoubleProperties[key].UpdateCmPropertyValue(param, source);
                    return;
                }

                key = GetKey(LutParamsStringProperties.Keys, param);

                if (key != null)
                {
                    LutParamsStringProperties[key].UpdateCmPropertyValue(param, source);
                    return;
                }
            }
        }

        #endregion

        #region IGcModule methods

        /// <summary>
        /// Clears the Static and Dynamic Parameter Lists
        /// </summary>
        public virtual void ClearProperties()
        {
            // Only the static and dynamic lists are cleared. WriteableParameters and the three
            // lookup tables keep their entries.
            if (m_StaticParameters != null)
                m_StaticParameters.Clear();

            if (m_DynamicParameters != null)
                m_DynamicParameters.Clear();
        }

        /// <summary>
        /// This method will be called, when status updates were received,
        /// because of an OnTimedEvent or an OnParamsChanged event.
        /// After updating its CMPropertyValues, the parameters will be
        /// forwarded to its child modules.
        /// </summary>
        /// <param name="parameters">updated parameters</param>
        /// <param name="source">origin of the update</param>
        public virtual void UpdateProperties(IList<IParam> parameters, UpdateSource source)
        {
            // Check if any of the parameters are provided by this module
            if (parameters != null)
            {
                // Lookup uses the dictionaries' key equality for IParam, not the ID comparison in
                // GetKey. Each parameter updates at most one property, because double is checked
                // before int, and int before string.
                foreach (IParam param in parameters)
                {
                    if (m_LutParamsDoubleProperties.ContainsKey(param))
                    {
                        m_LutParamsDoubleProperties[param].UpdateCmPropertyValue(param, source);
                        continue;
                    }

                    if (m_LutParamsIntProperties.ContainsKey(param))
                    {
                        m_LutParamsIntProperties[param].UpdateCmPropertyValue(param, source);
                        continue;
                    }

                    if (m_LutParamsStringProperties.ContainsKey(param))
                    {
                        m_LutParamsStringProperties[param].UpdateCmPropertyValue(param, source);
                    }
                }

                // Children receive the whole list, not just the unmatched parameters. Only
                // children that implement ITrace1300Module are updated. When parameters is null,
                // neither this module nor its children are touched.
                if (ChildModules != null)
                    foreach (IGcModule module in ChildModules)
                    {
                        ITrace1300Module gcModule = module as ITrace1300Module;
                        if (gcModule != null)
                            gcModule.UpdateProperties(parameters, source);
                    }
            }
        }

        /// <summary>
        /// This method is not only called when sending method parameters.
        /// It will be called also, when following methods are called:
        /// - GetActualParameters(IList<IParam>) -> current parameters
        /// - GetCurrentMethodValues() -> calling GetMethodParameters method with empty list
        /// - StartRun() and SemanticCheck() are using RunContext directly
        /// Note: Also child modules are obligated to call this method of the parent object (this).
        ///
        /// This method will be called to update the given list of method parameters.
        /// </summary>
        /// <param name="methodParameters">List of given method parameters</param>
        /// <returns></returns>
        public virtual bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext rc)
        {
            // With a null run context nothing is updated and true is returned. This module's own
            // tables are applied first. If a child returns false, the remaining children are
            // skipped and false is returned, but the updates already made stay in
            // methodParameters.
            if (rc != null)
            {
                if (m_LutParamsIntProperties != null)
                    rc.UpdateIntParameters(m_LutParamsIntProperties, methodParameters);

                if (m_LutParamsDoubleProperties != null)
                    rc.UpdateDoubleParameters(m_LutParamsDoubleProperties, methodParameters);

                if (m_LutParamsStringProperties != null)
                    rc.UpdateStringParameters(m_LutParamsStringProperties, methodParameters);

                // Loop through child modules to get their cached parameters.
                if (ChildModules != null)
                    foreach (IGcModule module in ChildModules)
                    {
                        // Check if the module is implementing ITrace1300Module instance
                        // Then a recursive call is possible...
                        ITrace1300Module gcModule = module as ITrace1300Module;
                        if (gcModule != null)
                        {
                            if (!gcModule.GetMethodParameters(methodParameters, rc))
                                return false;
                        }
                    }
            }
            return true;
        }

        public List<IParam> DynamicParameters
        {
            get { return m_DynamicParameters; }
        }

        public List<IParam> StaticParameters
        {
            get { return m_StaticParameters; }
        }

        public List<IParam> WriteableParameters
        {
            get { return m_WriteableParameters; }
        }

        #endregion

        #region CoolDown (Maintenance)

        virtual public bool SupportsCoolDown { get { return false; } }

        /// <summary>
        /// Does nothing when this module has no device, for example an oven module. Preflight and
        /// execution handlers are attached here.
        /// </summary>
        private void CreateCoolDownCommand()
        {
            if (DDKDevice != null)
            {
                ICommand cmd = DDKDevice.CreateCommand("CoolDown", PropertyHelpText.HID_CoolDown);
                if (cmd != null)
                {
                    cmd.AuditLevel = AuditLevel.RequestByCommand;

                    cmd.OnPreflightCommand += OnPreflightCoolDownCommand;
                    cmd.OnCommand += OnCoolDownCommand;
                }
            }
        }

        /// <summary>
        /// A 0..1 integer shown as No/Yes. It starts at 0, so no module is selected for cool-down
        /// until the user changes it. It needs both m_Ddk and the device created in Init.
        /// </summary>
        private void CreateSelectModuleForCoolDownProperty()
        {
            if (m_Ddk != null && m_Device != null)
            {
                ITypeInt typeInt = m_Ddk.CreateInt(0, 1);
                typeInt.AddNamedValue("No", 0);
                typeInt.AddNamedValue("Yes", 1);
                m_CoolDownProperty = m_Device.CreateProperty("SelectModuleForCoolDown", PropertyHelpText.HID_SelectModuleForCoolDown, typeInt);
                m_CoolDownProperty.Update(0);
                m_CoolDownProperty.AuditLevel = AuditLevel.RequestByCommand;
                m_CoolDownProperty.OnSetProperty += new SetPropertyEventHandler(OnSetCoolDownProperty);
            }
        }

        internal Driver Driver { get; set; }

        internal bool IsSelectedForCoolDown
        {
            // True only for an explicit value of 1. A missing property or an unset value reads as
            // not selected.
            get { return m_CoolDownProperty != null && m_CoolDownProperty.Value.HasValue && m_CoolDownProperty.Value.Value == 1; }
        }

        /// <summary>
        /// The base adds no entries. Derived modules that support cool-down add their zones here.
        /// </summary>
        internal virtual void FillCoolDownList(MaintenanceCoolDownList list)
        {
        }

        /// <summary>
        /// Demo mode is checked first, so it is reported even for a sample run. When Driver is
        /// null, the demo check is skipped. In either error case an audit error is written and the
        /// derived preflight hook is not called.
        /// </summary>
        private void OnPreflightCoolDownCommand(CommandEventArgs args)
        {
            if (Driver != null && Driver.IsDemoModeActive)
            {
                DDKDevice.AuditMessage(AuditLevel.Error, ErrorMessages.CommandNotSupportedInDemoMode);
                return;
            }

            if (args.RunContext.IsSample)
            {
                DDKDevice.AuditMessage(AuditLevel.Error, ErrorMessages.OnlyManualModeIsAllowedForCommand);
                return;
            }

            PreflightExecutionOfCoolDownCmd(args);
        }

        /// <summary>
        /// The list starts empty and is filled only by FillCoolDownList, which adds nothing in the
        /// base class. Driver must be set before the command runs. A false result is written to the
        /// audit trail as an error.
        /// </summary>
        private void OnCoolDownCommand(CommandEventArgs args)
        {
            MaintenanceCoolDownList coolDownList = new MaintenanceCoolDownList();

            FillCoolDownList(coolDownList);

            bool result = Driver.CoolDownForMaintenance(coolDownList);

            if (!result)
            {
                DDKDevice.AuditMessage(AuditLevel.Error, ErrorMessages.CoolingDownFailed);
            }
        }

        /// <summary>
        /// Runs when the user sets SelectModuleForCoolDown. A null new value is ignored. Otherwise
        /// the value is stored before the driver's maintenance list is requested and the cooling
        /// zones are set. Driver and its GcMain must be assigned before this handler runs. A
        /// failure is written to the audit trail, and the new selection stays in place.
        /// </summary>
        private void OnSetCoolDownProperty(SetPropertyEventArgs args)
        {
            SetIntPropertyEventArgs iArgs = args as SetIntPropertyEventArgs;
            if (iArgs != null)
            {
                if (iArgs.NewValue != null)
                {
                    m_CoolDownProperty.Update(iArgs.NewValue);
                    MaintenanceCoolDownList coolDownList = Driver.GcMain.GetMaintenanceCoolDownList();
                    if (!Driver.SetCoolingZonesForMaintenance(coolDownList))
                    {
                        DDKDevice.AuditMessage(AuditLevel.Error, ErrorMessages.CoolingDownFailed);
                    }
                }
            }
        }
        #endregion

        #region DataLocking
        /// <summary>
        /// The method parameter is preferred, and the direct-control parameter is used only when
        /// there is none. A parameter registered twice is added to the list twice, but the lookup
        /// table keeps the first property registered for it.
        /// </summary>
        private void AddDoublePropertyToRepository(bool writeable, DoublePropertyEx property, System.String name)
        {
            if (property != null)
            {
                IParam param = property.MethodParameter != null ? property.MethodParameter : property.DirectControlParameter;
                if (param != null)
                {
                    if (writeable)
                        WriteableParameters.Add(param);
                    else
                        DynamicParameters.Add(param);
                    if (!LutParamsDoubleProperties.ContainsKey(param))
                        LutParamsDoubleProperties.Add(param, property);
                }
            }
        }

        /// <summary>
        /// Same rules as the double variant: the method parameter is preferred over the
        /// direct-control one, and the first property registered for a parameter stays in the
        /// lookup table.
        /// </summary>
        private void AddIntPropertyToRepository(bool writeable, IntegerPropertyEx property, System.String name)
        {
            if (property != null)
            {
                NumericParam<int> param = property.MethodParameter != null ? property.MethodParameter : property.DirectControlParameter;
                if (param != null)
                {
                    if (writeable)
                        WriteableParameters.Add(param);
                    else
                        DynamicParameters.Add(param);
                    if (!LutParamsIntProperties.ContainsKey(param))
                        LutParamsIntProperties.Add(param, property);
                }
            }
        }


        /// <summary>
        /// Strings are sorted into dynamic or static lists by how often they need updating, not by
        /// whether they are writeable.
        /// </summary>
        private void AddStringPropertyToRepository(StringPropertyEx property, System.String name, bool requiresFrequentUpdate)
        {
            if (property != null)
            {
                IParam param = property.MethodParameter != null ? property.MethodParameter : property.DirectControlParameter;
                if (param != null)
                {
                    if (requiresFrequentUpdate)
                        DynamicParameters.Add(param);
                    else
                        StaticParameters.Add(param);

                    if (!LutParamsStringProperties.ContainsKey(param))
                        LutParamsStringProperties.Add(param, property);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// A struct containing information about a single wait condition.
    /// </summary>
    internal struct WaitCondition
    {
        /// <summary>
        /// The base class reads only Message.
        /// </summary>
        internal readonly int Index;
        internal readonly int Bit;
        internal readonly string Message;
        internal readonly string LocalizedMessage;

        internal WaitCondition(int index, int bit, string message, string localizedMessage)
        {
            Index = index;
            Bit = bit;
            Message = message;
            LocalizedMessage = localizedMessage;
        }
    }
}
