/*
 * Wraps a pressure controller module as a Trace 1300 module whose pressure setpoint can be ramped.
 * A subclass fills PressurePropCfg and one of the rate configs, then calls CreateRampAttributes
 * before CreatePressureModule; the ramp attributes are passed into the PressureModule constructor
 * and stay null if the order is reversed. Init runs the subclass DoInit and then adds the
 * constraint controllers, but only when a pressure module exists. Connection, readiness and checks
 * forward to PressureModule. UpdateProperties pushes device parameters into properties through the
 * lookup tables the subclass fills.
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
using Trace1300Utils;
using DateTime = System.DateTime;

namespace Trace1300.Driver.Modules
{
  internal abstract class PressureRampModule : ITrace1300Module
  {
    #region Members
    /// <summary>
    /// Rate and time limits for pressure ramps, built by CreateRampAttributes and shared with
    /// PressureModule at construction.
    /// </summary>
    private RampAttributes m_RampAttributes;

    private readonly IDriverInfo m_DriverInfo;

    private readonly IDevice m_Owner;
    #endregion

    #region Module options
    /// <summary>
    /// Subclass hook run by Init after the null check on PressureModule and before
    /// AddConstraintControllers.
    /// </summary>
    protected abstract void DoInit(IDriverInfo driver, IDevice owner);

    protected abstract IEnumerable<IParam> GetRampParameters(TraceRunContext rc);

    protected PressureModule PressureModule { get; private set; }

    protected List<IParam> DynamicParams { get; private set; }

    /// <summary>
    /// Lookup tables from device parameters to integer and double properties, filled by subclasses.
    /// They are read by UpdateProperties and by the demo-mode cache.
    /// </summary>
    protected Dictionary<IParam, IntegerPropertyEx> LutParamsIntProperties { get; private set; }

    protected Dictionary<IParam, DoublePropertyEx> LutParamsDoubleProperties { get; private set; }

    protected PropertyConfig PressurePropCfg { get; set; }

    /// <summary>
    /// Used only when MaxPressureRateCfg is null. It supplies per-unit step, digits and maximum
    /// values.
    /// </summary>
    protected RampedPropertyConfig PressureRateCfg { private get; set; }

    /// <summary>
    /// Takes priority over PressureRateCfg. Its lower limit becomes the rate step, and its upper
    /// limit becomes the rate maximum.
    /// </summary>
    protected PropertyConfig MaxPressureRateCfg { private get; set; }

    protected PressureRampModule(IDriverInfo driverInfo, IDevice owner)
    {
        m_DriverInfo = driverInfo;
        LutParamsIntProperties = new Dictionary<IParam, IntegerPropertyEx>();
        LutParamsDoubleProperties = new Dictionary<IParam, DoublePropertyEx>();
        DynamicParams = new List<IParam>();
        m_Owner = owner;
    }
    //-------------------------- Extended Properties ------------------------
    public DoublePropertyEx NominalProperty { get; set; }
    
    public DoublePropertyEx ValueProperty { get;  set; }

    public IntegerPropertyEx Controller { get;  set; }
    //-------------------------- Extended Properties ------------------------

    protected void CreateRampAttributes()
    {
      m_RampAttributes = new RampAttributes();

      m_RampAttributes.MaxRampNo = 3;

      // The first config present wins: MaxPressureRateCfg, then PressureRateCfg by unit, then
      // fixed defaults. The defaults leave RateStep unset.
      if (MaxPressureRateCfg != null)
      {
        m_RampAttributes.RateStep = (float)MaxPressureRateCfg.LowerLimit;
        m_RampAttributes.RateDigits = (short)MaxPressureRateCfg.Digits;
        m_RampAttributes.RateMaximum = (float)MaxPressureRateCfg.UpperLimit;
      }
      else if (PressureRateCfg != null)
      {
        // Values are chosen by the user's rate unit: bar/min, psi/min or kPa/min. Any other unit
        // falls back to the kPa values.
        switch (PressureRateCfg.UserDefinedUnit)
        {
          case PhysUnitEnum.Bar_per_min:
            m_RampAttributes.RateStep = (float)PressureRateCfg.MinRateStepForBar;
            m_RampAttributes.RateDigits = (short)PressureRateCfg.DigitsForBar;
            m_RampAttributes.RateMaximum = (float)PressureRateCfg.MaxRateStepForBar;
            break;

          case PhysUnitEnum.PSI_per_min:
            m_RampAttributes.RateStep = (float)PressureRateCfg.MinRateStepForPsi;
            m_RampAttributes.RateDigits = (short)PressureRateCfg.DigitsForPsi;
            m_RampAttributes.RateMaximum = (float)PressureRateCfg.MaxRateStepForPsi;
            break;

          case PhysUnitEnum.kPa_per_min:
            m_RampAttributes.RateStep = (float)PressureRateCfg.MinRateStepForKPa;
            m_RampAttributes.RateDigits = (short)PressureRateCfg.DigitsForKPa;
            m_RampAttributes.RateMaximum = (float)PressureRateCfg.MaxRateStepForKPa;
            break;
          
          default:
            m_RampAttributes.RateStep = (float)PressureRateCfg.MinRateStepForKPa;
            m_RampAttributes.RateDigits = (short)PressureRateCfg.DigitsForKPa;
            m_RampAttributes.RateMaximum = (float)PressureRateCfg.MaxRateStepForKPa;
            break;
        }
      }
      else
      {
        // With no rate config the defaults are two digits and a maximum rate of 1000.
        m_RampAttributes.RateDigits = 2;
        m_RampAttributes.RateMaximum = 1000;
      }
      // Every branch above sets RateDigits, so Value is present here. The epsilon and rounding are
      // half of one last-digit unit: 2 digits gives 10^-2 / 2 = 0.005, and 3 digits gives 0.0005.
      double power = m_RampAttributes.RateDigits.Value;
      m_RampAttributes.RateRound = m_RampAttributes.RateEpsilon = (float)(Math.Pow(10.0, -power) / 2.0);
      
      // The cooling rate maximum mirrors the rate maximum chosen above.
      m_RampAttributes.CoolingRateMax = m_RampAttributes.RateMaximum;

      // Total and isothermal times are capped at 999.99 with a 0.01 step. The epsilon and rounding
      // are half a step, 0.005.
      m_RampAttributes.TotalTimeMax    = 999.99f;
      m_RampAttributes.TotalTimeDigits = 2;
      m_RampAttributes.TotalTimeEpsilon = 0.005f;
      m_RampAttributes.TotalTimeRound = 0.005f;
      m_RampAttributes.TotalTimeStep = 0.01f;

      m_RampAttributes.IsoTimeMax = 999.99f;
      m_RampAttributes.IsoTimeDigits = 2;
      m_RampAttributes.IsoTimeEpsilon = 0.005f;
      m_RampAttributes.IsoTimeRound = 0.005f;
      m_RampAttributes.IsoTimeStep = 0.01f;

      // The flow counterpart sets this to "Pressure".
      m_RampAttributes.Alternative = "Flow";

      // A factor of 1.0 leaves rates in their configured unit.
      m_RampAttributes.RateConversionFactor = 1.0;
    }

    protected void CreatePressureModule()
    {
      // Without a pressure config no PressureModule exists, so Init returns early and Connect and
      // Disconnect return false.
      if (PressurePropCfg == null)
      {
        return;
      }

      // The device unit is forced to absolute bar. The user unit defaults to absolute bar only
      // after construction, and only if it is still Unknown.
      PressurePropCfg.DeviceUnit = PhysUnitEnum.Bar_abs;

      PressureModule = new PressureModule(PressurePropCfg, true,m_DriverInfo.IsDemoModeActive,m_RampAttributes);
      if (PressurePropCfg.UserDefinedUnit == PhysUnitEnum.Unknown)
      {
        PressurePropCfg.UserDefinedUnit = PhysUnitEnum.Bar_abs;
      }      
    }


    private void AddConstraintControllers()
    {
      // Couples the controller property with the nominal pressure. It fails on sample execution
      // and semantic checks but not on manual runs.
      var ctrl = new ControllerSetPointConstraintController(PressureModule.ControllerProperty, PressureModule.PressureNominal);
      ctrl.FailOnManualExecution     = false;
      ctrl.FailOnSampleExecution     = true;
      ctrl.FailOnSemanticCheck       = true;
      ctrl.FailOnControllerPropertyNotAssigned = false;
      ctrl.UseCurrentPropertyValueDuringCheck = false;
      
      // This setpoint controller is always registered. The min/max controller is added only when
      // an upper-limit property exists.
      PressureModule.ConstraintControllers.Add(ctrl);

      if (PressureModule.UpperLimitProperty != null)
      {
        IConstraintController upperLowerLimitCtrl = new MinMaxConstraintController(
          PressureModule.PressureNominal,
          PressureModule.UpperLimitProperty);
        upperLowerLimitCtrl.FailOnManualExecution = true;
        upperLowerLimitCtrl.FailOnSampleExecution = true;
        PressureModule.ConstraintControllers.Add(upperLowerLimitCtrl);
      }

      // The nominal pressure must not change before the start broadcast. This is enforced only for
      // sample execution.
      IConstraintController runStartPropertyAssignments = new ValueConstantBeforeBroadCastController(Broadcast.Start,
                                                            PressureModule.PressureNominal);
      runStartPropertyAssignments.FailOnManualExecution = false;
      runStartPropertyAssignments.FailOnSampleExecution = true;
      PressureModule.ConstraintControllers.Add(runStartPropertyAssignments);

      // Rejects nominal assignments at negative times. It fails only for sample execution.
      runStartPropertyAssignments = new NoPropertyAssignmentsWithNegativeTimeController(PressureModule.PressureNominal)
      { FailOnManualExecution = false, FailOnSampleExecution = true };
      PressureModule.ConstraintControllers.Add(runStartPropertyAssignments);

      // Checks that the controller property's steps are ready for download. A single formula
      // assignment is accepted.
      PressureModule.ConstraintControllers.Add(new PropertyStepsReadyForDownloadController(PressureModule.ControllerProperty)
                                                 {AllowSingleFormulaAssignment = true});
    }

    #endregion

    #region IGcModule Members
    public IEnumerable<IGcModule> ChildModules
    {
      get { return PressureModule.ChildModules; }
    }
    public bool Connect()
    {
      // Only after the inner module connects are the controller set to Off and the nominal and
      // actual values seeded with the config's lower limit. Each property is skipped if a subclass
      // left it null.
      if (PressureModule != null && PressureModule.Connect())
      {
        if (Controller != null)
        {
          Controller.CmProperty.Update(Convert.ToInt32(OnOff.Off));
        }
        if (NominalProperty != null)
        {
          NominalProperty.CmProperty.Update(PressurePropCfg.LowerLimit);
        }
        if (ValueProperty != null)
        {
          ValueProperty.CmProperty.Update(PressurePropCfg.LowerLimit);
        }
        return true;
      }
      return false;
    }

    public IList<IConstraintController> ConstraintControllers
    {
      get { return PressureModule.ConstraintControllers; }
    }
    public IDevice DDKDevice
    {
      get { return m_Owner; }
    }
    public bool Disconnect()
    {
      return PressureModule != null && PressureModule.Disconnect();
    }
    /// <summary>
    /// The pressure module's own checks run first, then the ramp checks.
    /// </summary>
    public void ExecuteRunTimeChecks(IRunContext runContext)
    {
      PressureModule.ExecuteRunTimeChecks(runContext);

      AdditionalRampChecks(runContext);
    }
    public void ExecuteSemanticCheck(IRunContext runContext)
    {
      PressureModule.ExecuteSemanticCheck(runContext);

      AdditionalRampChecks(runContext);
    }
    public void Init(IDriverInfo driver, IDevice owner)
    {
      if (PressureModule == null)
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
      return PressureModule.NotReadyCause();
    }
    public bool ReadyForInject()
    {
      return PressureModule.ReadyForInject();
    }
    #endregion


    #region ITrace1300Module Members
    /// <summary>
    /// Only dynamic parameters are exposed; the static and writeable lists are null.
    /// </summary>
    public List<IParam> StaticParameters { get { return null; } }
    public List<IParam> DynamicParameters { get { return DynamicParams; } }
    public List<IParam> WriteableParameters { get { return null; } }

    public void ClearProperties()
    {
      if (DynamicParams != null)
      {
        DynamicParams.Clear();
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
      // A null or empty list is a no-op. Each parameter goes to its double property if present,
      // otherwise to its integer property, and is skipped if it is in neither table.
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
    /// Always returns true. Nothing is added when the list or the run context is null.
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
    /// Returns quietly when the context, module, ramp handler, ramp or its steps are missing. A
    /// varying ramp in a manual run produces an error audit message, yet the ramp is still passed
    /// to AdjustRampToStartAtTimeZero.
    /// </summary>
    protected virtual void AdditionalRampChecks(IRunContext runContext)
    {
      if ((runContext == null) || (PressureModule == null) || (PressureModule.RampHandler == null))
      {
        return;
      }

      Ramp ramp = PressureModule.RampHandler.ExtractRampFromRunContext(runContext);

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
