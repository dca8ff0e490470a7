/*
 * Wraps a flow controller module as a Trace 1300 module whose flow setpoint can be ramped. A
 * subclass sets FlowPropCfg and optionally FlowRateCfg, then calls CreateRampAttributes before
 * CreateFlowModule; in the other order the flow module is built with null ramp attributes. Init
 * does nothing unless a flow module exists; otherwise it runs the subclass DoInit and then
 * registers the constraint controllers. Most members forward to FlowModule. UpdateProperties
 * routes device parameters through the two lookup dictionaries that subclasses fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CmHelpers;
using CmHelpers.ConstraintController;
using static CmHelpers.UnitConversion;
using Mivotor.Chromeleon.Symbols;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using GcUtils.GcRampHelper;
using GcUtils.Modules;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using DateTime = System.DateTime;

namespace Trace1300.Driver.Modules
{
  internal abstract class FlowRampModule : ITrace1300Module
  {
    #region Members
 
    /// <summary>
    /// Ramp limits built by CreateRampAttributes and handed to the FlowModule constructor; null
    /// until CreateRampAttributes runs.
    /// </summary>
    private RampAttributes m_RampAttributes;

    private readonly IDriverInfo m_DriverInfo;

    private readonly IDevice m_Owner;
    #endregion

    #region Module options
    /// <summary>
    /// Subclass hook, called from Init only when FlowModule exists and before any constraint
    /// controller is added.
    /// </summary>
    protected abstract void DoInit(IDriverInfo driver, IDevice owner);

    /// <summary>
    /// Its result is appended to the caller's list by GetMethodParameters.
    /// </summary>
    protected abstract IEnumerable<IParam> GetRampParameters(TraceRunContext rc);

    protected PropertyConfig FlowPropCfg { get; set; }

    /// <summary>
    /// Only CreateRampAttributes reads this, for the rate digits and the rate maximum.
    /// </summary>
    protected PropertyConfig FlowRateCfg { private get; set; }
  
    protected FlowModule FlowModule { get; private set; }

    protected List<IParam> m_DynamicParams { get; private set; }

    /// <summary>
    /// Parameter-to-property tables used by UpdateProperties and PopulateParameterCacheforDemoMode.
    /// Parameters not in either table are ignored.
    /// </summary>
    protected Dictionary<IParam, IntegerPropertyEx> LutParamsIntProperties { get; private set; }

    protected Dictionary<IParam, DoublePropertyEx> LutParamsDoubleProperties { get; private set; }

    protected FlowRampModule(IDriverInfo driverInfo, IDevice owner)
    {
        m_DriverInfo = driverInfo;
        LutParamsIntProperties = new Dictionary<IParam, IntegerPropertyEx>();
        LutParamsDoubleProperties = new Dictionary<IParam, DoublePropertyEx>();
        m_DynamicParams = new List<IParam>();
        m_Owner = owner;
    }
  
    //-------------------------- Extended Properties ------------------------
    public DoublePropertyEx NominalProperty { get; set; }
    
    public DoublePropertyEx ValueProperty { get; set; }

    public IntegerPropertyEx Controller { get; set; }
    //-------------------------- Extended Properties ------------------------

    protected void CreateRampAttributes()
    {
      m_RampAttributes = new RampAttributes();

      m_RampAttributes.MaxRampNo = 3;

      //Mass Flow control
      {
        // The step is 0.001, and the epsilon and rounding are half of it (0.0005), which suits
        // three rate digits. These values are kept even when FlowRateCfg supplies a different
        // digit count.
        m_RampAttributes.RateStep = 0.001f;
        m_RampAttributes.RateEpsilon = 0.0005f;
        m_RampAttributes.RateRound = 0.0005f;

        // Without a rate config the defaults are three digits and a maximum rate of 100.
        if (FlowRateCfg != null)
        {
          m_RampAttributes.RateDigits = (short)FlowRateCfg.Digits;
          m_RampAttributes.RateMaximum = (float)FlowRateCfg.UpperLimit;
        }
        else
        {
          m_RampAttributes.RateDigits = 3;
          m_RampAttributes.RateMaximum = 100;
        }
        m_RampAttributes.CoolingRateMax = m_RampAttributes.RateMaximum;
      }

      //Time
      {
        // Total and isothermal times are capped at 999.99 with two decimals. The epsilon and
        // rounding are half the 0.01 step, so 0.005.
        m_RampAttributes.TotalTimeMax = 999.99f;
        m_RampAttributes.TotalTimeDigits = 2;
        m_RampAttributes.TotalTimeEpsilon = 0.005f;
        m_RampAttributes.TotalTimeRound = 0.005f;
        m_RampAttributes.TotalTimeStep = 0.01f;
      }

      //Iso time
      {
        m_RampAttributes.IsoTimeMax = 999.99f;
        m_RampAttributes.IsoTimeDigits = 2;
        m_RampAttributes.IsoTimeEpsilon = 0.005f;
        m_RampAttributes.IsoTimeRound = 0.005f;
        m_RampAttributes.IsoTimeStep = 0.01f;
      }

      // The pressure counterpart sets this to "Flow".
      m_RampAttributes.Alternative = "Pressure";
    }

    protected void CreateFlowModule()
    {
      // Without a flow config no FlowModule is created, so Init returns early and Connect and
      // Disconnect return false.
      if (FlowPropCfg == null)
      {
        return;
      }
      // The device unit is forced to ml/min before construction. The user unit defaults to ml/min
      // only afterwards, and only if it is still Unknown.
      FlowPropCfg.DeviceUnit = PhysUnitEnum.ml_min;

      FlowModule = new FlowModule(FlowPropCfg, true, m_DriverInfo.IsDemoModeActive,m_RampAttributes);

      if  (FlowPropCfg.UserDefinedUnit == PhysUnitEnum.Unknown)
      {
        FlowPropCfg.UserDefinedUnit = PhysUnitEnum.ml_min;
      }
    }

    private void AddConstraintControllers()
    {
      // Ties the controller property to the nominal setpoint. It fails on sample execution and
      // semantic checks but not on manual execution.
      var ctrl = new ControllerSetPointConstraintController(FlowModule.ControllerProperty, FlowModule.FlowNominal);
      ctrl.FailOnManualExecution = false;
      ctrl.FailOnSampleExecution = true;
      ctrl.FailOnSemanticCheck = true;
      ctrl.FailOnControllerPropertyNotAssigned = false;
      ctrl.UseCurrentPropertyValueDuringCheck = false;

      // Both the setpoint controller and the min/max controller are registered only when an
      // upper-limit property exists.
      if (FlowModule.UpperLimitProperty != null)
      {
        FlowModule.ConstraintControllers.Add(ctrl);
        IConstraintController upperLowerLimitCtrl = new MinMaxConstraintController(
          FlowModule.FlowNominal,
          FlowModule.UpperLimitProperty);
        upperLowerLimitCtrl.FailOnManualExecution = true;
        upperLowerLimitCtrl.FailOnSampleExecution = true;
        FlowModule.ConstraintControllers.Add(upperLowerLimitCtrl);
      }
      

      // The nominal value must stay constant before the start broadcast. This is enforced only for
      // sample execution.
      IConstraintController runStartPropertyAssignments = new ValueConstantBeforeBroadCastController(Broadcast.Start,
                                                            FlowModule.FlowNominal);
      runStartPropertyAssignments.FailOnManualExecution = false;
      runStartPropertyAssignments.FailOnSampleExecution = true;
      FlowModule.ConstraintControllers.Add(runStartPropertyAssignments);

      // Rejects nominal assignments at negative times, again only for sample execution.
      runStartPropertyAssignments = new NoPropertyAssignmentsWithNegativeTimeController(FlowModule.FlowNominal) {FailOnManualExecution = false, FailOnSampleExecution = true};
      FlowModule.ConstraintControllers.Add(runStartPropertyAssignments);

      FlowModule.ConstraintControllers.Add(new PropertyStepsReadyForDownloadController(FlowModule.ControllerProperty) { AllowSingleFormulaAssignment = true });
    }

    #endregion

    #region IGcModule Members
    public IEnumerable<IGcModule> ChildModules
    {
      get { return FlowModule.ChildModules; }
    }
    public bool Connect()
    {
      // After the inner module connects, the controller is reset to Off, and the nominal and
      // actual values are reset to the config's lower limit.
      if (FlowModule != null && FlowModule.Connect())
      {
        if (Controller != null)
        {
          Controller.CmProperty.Update(Convert.ToInt32(OnOff.Off));
        }
        if (NominalProperty != null)
        {
          NominalProperty.CmProperty.Update(FlowPropCfg.LowerLimit);
        }
        if (ValueProperty != null)
        {
          ValueProperty.CmProperty.Update(FlowPropCfg.LowerLimit);
        }

        return true;
      }
      return false;
    }

    public IList<IConstraintController> ConstraintControllers
    {
      get { return FlowModule.ConstraintControllers; }
    }
    public IDevice DDKDevice
    {
      get { return m_Owner; }
    }
    public bool Disconnect()
    {
      return FlowModule != null && FlowModule.Disconnect();
    }
    /// <summary>
    /// The inner module's checks run first, then the ramp-specific checks on the same context.
    /// </summary>
    public void ExecuteRunTimeChecks(IRunContext runContext)
    {
      FlowModule.ExecuteRunTimeChecks(runContext);

      AdditionalRampChecks(runContext);
    }
    public void ExecuteSemanticCheck(IRunContext runContext)
    {
      FlowModule.ExecuteSemanticCheck(runContext);

      AdditionalRampChecks(runContext);
    }
    public void Init(IDriverInfo driver, IDevice owner)
    {
      if (FlowModule == null)
      {
        return;
      }
      DoInit(driver, owner);
      AddConstraintControllers();
    }
    public bool IsAcquiring
    {
      get { return false; }
    }
    public Location Location
    {
      get { return Location.None; }
    }
    public string NotReadyCause()
    {
      return FlowModule.NotReadyCause();
    }
    public bool ReadyForInject()
    {
      return FlowModule.ReadyForInject();
    }
    #endregion


    #region ITrace1300Module Members
    /// <summary>
    /// Only dynamic parameters are exposed; the static and writeable lists are null.
    /// </summary>
    public List<IParam> StaticParameters { get { return null; } }
    public List<IParam> DynamicParameters { get { return m_DynamicParams; } }
    public List<IParam> WriteableParameters { get { return null; } }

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
    /// Updates Chromeleon properties with the provided parameters.
    /// </summary>
    /// <param name="parameters">The parameters to update.</param>
    /// <param name="source">The source of the update.</param>
    public void UpdateProperties(IList<IParam> parameters, UpdateSource source)
    {
      // A null or empty list is ignored. The double table is checked before the integer table, so
      // a parameter in both updates only its double property.
      if (parameters == null || parameters.Count <= 0)
        return;

      foreach (var parameter in parameters)
      {
        if (LutParamsDoubleProperties.ContainsKey(parameter))
        {
          LutParamsDoubleProperties[parameter].UpdateCmPropertyValue(parameter, source);
        }
        else if (LutParamsIntProperties.ContainsKey(parameter))
        {
          LutParamsIntProperties[parameter].UpdateCmPropertyValue(parameter, source);
        }
      }  
    }

    /// <summary>
    /// Always returns true, including when either argument is null and nothing is appended.
    /// </summary>
    public bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext rc)
    {
      if (methodParameters != null && rc != null)
      {
        methodParameters.AddRange(GetRampParameters(rc));
      }

      return true;
    }

    public void OnNewGcStatus(GcStatus update)
    {

    }

    public void PopulateParameterCacheforDemoMode(ParameterCache parameters)
    {
      parameters.AddParametersFromModule(LutParamsDoubleProperties, LutParamsIntProperties);
    }

    public virtual bool OnComparePrograms(CompareProgramEventHandlerArgs args)
    {
      return true;
    }
    #endregion



    /// <summary>
    /// Extracts the flow ramp from the run context. A non-constant ramp in manual execution logs an
    /// error audit message but does not stop processing. The ramp is then passed to
    /// AdjustRampToStartAtTimeZero. The method returns early if the context, module, ramp handler,
    /// ramp or its steps are missing.
    /// </summary>
    protected virtual void AdditionalRampChecks(IRunContext runContext)
    {
      if ((runContext == null) || (FlowModule == null) || (FlowModule.RampHandler == null))
      {
        return;
      }

      Ramp ramp = FlowModule.RampHandler.ExtractRampFromRunContext(runContext);

      if ((ramp == null) || (ramp.RampSteps == null))
      {
        return;
      }
      
      if (runContext.IsManual && !ramp.IsRampConstant())
      {
        m_Owner.AuditMessage(AuditLevel.Error, 
          ErrorMessages.ManualExecutionOfRampNotSupported);
      }
      
      ramp.AdjustRampToStartAtTimeZero();
    }

  }
}
