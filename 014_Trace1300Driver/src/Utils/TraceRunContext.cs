/*
 * Holds per-run state for a GC driver: ramp bookkeeping keyed by inlet location or auxiliary
 * carrier, timed and manual event parameters, acquisition settings per channel, and oven settings.
 * It also copies current values from RunContext into method parameters. The public
 * Update*Parameters methods flatten a parameter-to-property lookup into a list and fetch all
 * values in one PreflightHelper call. Each value found is written into its matching method
 * parameter, which is then appended to the caller's list. None of this happens until RunContext is
 * set. The collections are created lazily on first access, so an unused context allocates none of
 * them.
 */
using System;
using System.Collections.Generic;

using Mivotor.Chromeleon.Symbols;

using GcUtils.Defines;
using GcUtils.GcRampHelper;

using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;

namespace Trace1300.Driver.Utils
{
  internal class TraceRunContext
  {
    /// <summary>
    /// Backing fields for the lazy dictionaries below; always reach them through the properties,
    /// which create them on first use, never directly.
    /// </summary>
    private Dictionary<Location, RampInfo> m_pressureRampInfos;

    private Dictionary<Location, RampInfo> m_flowRampInfos;

    /// <summary>
    /// Aux dictionaries are keyed by AuxCarrierId.Key rather than by the id struct, so callers pass
    /// a primary flag and a channel index.
    /// </summary>
    private Dictionary<int, RampInfo> m_auxPressureRampInfos;

    private Dictionary<int, RampInfo> m_auxFlowRampInfos;

    private List<int> m_auxRampWarned;

    public const int ChannelCount = 4;
    /// <summary>
    /// One entry per acquisition channel; its length matches ChannelCount. The elements are
    /// structs, so update them in place through the array index rather than through a copy.
    /// </summary>
    internal readonly AcqInfo[] Acquisition = new AcqInfo[4];
    internal Dictionary<ISymbol, List<IParam>> ManualEventParameters;
    internal Dictionary<ISymbol, List<IParam>> TimedEventParameters;
    internal IParam NumberOfEventsParameter;
    internal bool TimeZeroCrossed;

    #region Properties

    internal OnOff? OvenTempControllerOnOff { get; set; }
    internal Ramp OvenRamp { get; set; }
    internal double? InitialOvenTemperature { get; set; }
    internal IRunContext RunContext { get; set; }
    internal bool? Dual { get; set; }
    internal TraceRunContext Other { get; set; }
    internal bool TransferedToRun { get; set; }
    internal bool SendParametersOnly { get; set; }

    #endregion


    #region Internal

    //
    // Updates the parameters on the method editor GUI according to the current values on the run context
    //
    internal void UpdateIntParameters(Dictionary<IParam, IntegerPropertyEx> lutParamIntProperties, List<IParam> parameters)
    {
      if( lutParamIntProperties == null || RunContext == null )
        return;

      // The dictionary values are copied into a List so the private overload can use List.Find
      // when matching fetched values back to their wrappers.
      UpdateIntParameters( new List<IntegerPropertyEx>(GetExtendedIntProperties(lutParamIntProperties)),
                           parameters );
    }
    internal void UpdateDoubleParameters(Dictionary<IParam, DoublePropertyEx> lutParamDoubleProperties, List<IParam> parameters)
    {
      if( lutParamDoubleProperties == null || RunContext == null )
        return;

      UpdateDoubleParameters( new List<DoublePropertyEx>(GetExtendedDoubleProperties(lutParamDoubleProperties)),
                              parameters );
    }
    internal void UpdateStringParameters(Dictionary<IParam, StringPropertyEx> lutParamStringProperties, List<IParam> parameters)
    {
      if( lutParamStringProperties == null || RunContext == null )
        return;

      UpdateStringParameters( new List<StringPropertyEx>(GetExtendedStringProperties(lutParamStringProperties)),
                              parameters );
    }

    /// <summary>
    /// Reads a single property's current value and writes it into its method parameter. Returns
    /// false when the property, its underlying property or RunContext is missing, when no value is
    /// available, or when the parameter is neither a FloatParam nor a FixedParam.
    /// </summary>
    internal bool UpdateDoubleParameter(DoublePropertyEx property)
    {
      if( property == null || property.CmProperty == null || RunContext == null)
        return false;

      double? propValue = CmHelpers.PreflightHelper.GetPropertyValueAsDouble(RunContext, property.CmProperty);
      return propValue.HasValue && 
             propValue.HasValue &&
             AssignMethodParameterForDoubleProperties( property.MethodParameter, propValue.Value );
    }

    /// <summary>
    /// Returns the target of a ramp made of exactly one constant step, otherwise null. For example,
    /// a single constant step with target 50 yields 50, while a ramp with two steps, or one
    /// non-constant step, yields null.
    /// </summary>
    internal double? GetInitialConstValueFromRamp(Ramp ramp)
    {
      return ramp != null &&
             ramp.RampSteps != null &&
             ramp.RampSteps.Count == 1 &&
             ramp.RampSteps[0].IsConstant ? new double?(ramp.RampSteps[0].TargetValue) : null;
    }

    #region Aux Events Warnings
    private List<int> AuxRampWarned {
      get { return m_auxRampWarned ?? ( m_auxRampWarned = new List<int>() ); }
    }
    /// <summary>
    /// Reports whether a warning was already recorded for this aux carrier, so the caller can issue
    /// each warning once per run context.
    /// </summary>
    internal bool IsAuxRampEventWarned(bool isPrimary, int channelIndex)
    {
      AuxCarrierId candidate = new AuxCarrierId(isPrimary, channelIndex);
      return AuxRampWarned.Contains(candidate.Key);
    }
    /// <summary>
    /// Adds the key without checking for it first, so calling this twice stores the key twice;
    /// Contains still answers correctly either way.
    /// </summary>
    internal void SetAuxRampEventWarned(bool isPrimary, int channelIndex)
    {
      AuxCarrierId candidate = new AuxCarrierId(isPrimary, channelIndex);
      AuxRampWarned.Add(candidate.Key);
    }
    #endregion

    #region AUX
    private Dictionary<int, RampInfo> AuxPressureRampInfos
    {
      get { return m_auxPressureRampInfos ?? ( m_auxPressureRampInfos = new Dictionary<int, RampInfo>(6) ); }
    }
    private Dictionary<int, RampInfo> AuxFlowRampInfos
    {
      get { return m_auxFlowRampInfos ?? ( m_auxFlowRampInfos = new Dictionary<int, RampInfo>(6) ); }
    }
    /// <summary>
    /// Returns the same RampInfo instance on every call for a given carrier, so callers can
    /// accumulate state in it across calls.
    /// </summary>
    internal RampInfo GetOrCreateAuxPressureRampInfo(bool isAuxPrimary, int channelIndex)
    {
      AuxCarrierId candidate = new AuxCarrierId(isAuxPrimary, channelIndex);
      if( AuxPressureRampInfos.ContainsKey(candidate.Key) )
        return AuxPressureRampInfos[candidate.Key];

      RampInfo rampInfo = new RampInfo();
      AuxPressureRampInfos.Add(candidate.Key, rampInfo);
      return rampInfo;
    }
    internal RampInfo GetOrCreateAuxFlowRampInfo(bool isAuxPrimary, int channelIndex)
    {
      AuxCarrierId candidate = new AuxCarrierId(isAuxPrimary, channelIndex);
      if( AuxFlowRampInfos.ContainsKey(candidate.Key) )
        return AuxFlowRampInfos[candidate.Key];

      RampInfo rampInfo = new RampInfo();
      AuxFlowRampInfos.Add(candidate.Key, rampInfo);
      return rampInfo;
    }
    #endregion

    private Dictionary<Location, RampInfo> PressureRampInfos
    {
      get { return m_pressureRampInfos ?? ( m_pressureRampInfos = new Dictionary<Location, RampInfo>(2) ); }
    }
    private Dictionary<Location, RampInfo> FlowRampInfos
    {
      get { return m_flowRampInfos ?? ( m_flowRampInfos = new Dictionary<Location, RampInfo>(2) ); }
    }
    /// <summary>
    /// Same get-or-create pattern as the aux variants, keyed directly by Location; the dictionary
    /// starts with capacity 2.
    /// </summary>
    internal RampInfo GetOrCreatePressureRampInfo(Location loc)
    {
      if( PressureRampInfos.ContainsKey(loc) )
        return PressureRampInfos[loc];

      RampInfo rampInfo = new RampInfo();
      PressureRampInfos.Add(loc, rampInfo);
      return rampInfo;
    }
    internal RampInfo GetOrCreateFlowRampInfo(Location loc)
    {
      if( FlowRampInfos.ContainsKey(loc) )
        return FlowRampInfos[loc];

      RampInfo rampInfo = new RampInfo();
      FlowRampInfos.Add(loc, rampInfo);
      return rampInfo;
    }

    /// <summary>
    /// Groups parameters by symbol and creates the dictionary and each list lazily. Null arguments
    /// are ignored, and adding the same parameter twice stores it twice.
    /// </summary>
    internal void AddToTimeEventParameter(ISymbol symbol, IParam param)
    {
      if( symbol == null || param == null )
        return;
      if( TimedEventParameters == null )
        TimedEventParameters = new Dictionary<ISymbol, List<IParam>>();

      if( !TimedEventParameters.ContainsKey(symbol) )
        TimedEventParameters.Add(symbol, new List<IParam>());

      TimedEventParameters[symbol].Add(param);
    }

    /// <summary>
    /// Returns 0 when there is no RunContext, when its program time is null or equals
    /// RetentionTime.InvalidValue, or when the time is still flagged Initial. Only in the remaining
    /// case does it return the actual minutes.
    /// </summary>
    internal double GetProgramTimeInMinutes()
    {
      double programTimeInMinutes = 0;
      if( RunContext != null )
      {
        RetentionTime retTime = RunContext.ProgramTime;
        if( retTime != null &&
            !object.Equals(retTime, RetentionTime.InvalidValue) &&
            !retTime.Initial )
          programTimeInMinutes = retTime.Minutes;
      }
      return programTimeInMinutes;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Only FloatParam and FixedParam are accepted. For a FloatParam the double is narrowed to
    /// float with Convert.ToSingle, so precision beyond float is lost. Any other parameter type is
    /// left unchanged and reported as false.
    /// </summary>
    private bool AssignMethodParameterForDoubleProperties(IParam param, double value)
    {
      if( param == null )
        return false;

      FloatParam floatParam = param as FloatParam;
      if( floatParam != null )
      {
        floatParam.Value = Convert.ToSingle(value);
        return true;
      }
      FixedParam fixedParam = param as FixedParam;
      if( fixedParam != null )
      {
        fixedParam.Value = value;
        return true;
      }
      return false;
    }

    private void UpdateIntParameters(List<IntegerPropertyEx> properties, List<IParam> updateParams)
    {
      if( properties == null || RunContext == null || updateParams == null )
        return;

      // The CmProperty of every non-null wrapper is collected so one batch call fetches all
      // values.
      IList<IProperty> cmProperties = GetCmIntProperties(properties);
      Dictionary<IProperty, int?> intValues = CmHelpers.PreflightHelper.GetPropertyValuesAsInt(RunContext, cmProperties);
      if( intValues == null )
        return;

      // Pairs without a key or without a value are skipped, so their method parameters keep their
      // previous values and are not reported.
      foreach( KeyValuePair<IProperty, int?> val in intValues )
      {
        if( val.Key == null )
          continue;
        if( !val.Value.HasValue )
          continue;
        if( !val.Value.HasValue )
          continue;

        // Matches a value back to its wrapper with ==, which on the IProperty interface compares
        // references, and takes the first wrapper that matches.
        IntegerPropertyEx property = properties.Find(elem => elem.CmProperty == val.Key);
        if( property == null || property.MethodParameter == null )
          continue;

        // An int parameter is assigned directly and appended to updateParams, so the caller learns
        // which parameters changed.
        property.MethodParameter.Value = val.Value.Value;
        updateParams.Add(property.MethodParameter);
      }
    }
    private static IList<IProperty> GetCmIntProperties(IEnumerable<IntegerPropertyEx> properties)
    {
      List<IProperty> cmProperties = new List<IProperty>();
      foreach( IntegerPropertyEx property in properties )
      {
        if( property == null )
          continue;
        cmProperties.Add(property.CmProperty);
      }
      return cmProperties;
    }
    private static IEnumerable<IntegerPropertyEx> GetExtendedIntProperties(Dictionary<IParam, IntegerPropertyEx> lutParamIntProperties)
    {
      // A lazy iterator over the dictionary values; the public methods copy it into a List before
      // it is used.
      foreach( IntegerPropertyEx property in lutParamIntProperties.Values )
        yield return property;
    }
    
    private static IList<IProperty> GetCmDoubleProperties(IEnumerable<DoublePropertyEx> properties)
    {
      List<IProperty> cmProperties = new List<IProperty>();
      foreach( DoublePropertyEx property in properties )
      {
        if( property == null )
          continue;
        cmProperties.Add(property.CmProperty);
      }
      return cmProperties;
    }
    private static IEnumerable<DoublePropertyEx> GetExtendedDoubleProperties(Dictionary<IParam, DoublePropertyEx> lutParamDoubleProperties)
    {
      foreach( DoublePropertyEx property in lutParamDoubleProperties.Values )
        yield return property;
    }

    private void UpdateDoubleParameters(List<DoublePropertyEx> properties, List<IParam> updateParams)
    {
      if( properties == null || RunContext == null || updateParams == null )
        return;

      IList<IProperty> cmProperties = GetCmDoubleProperties(properties);
      Dictionary<IProperty, double?> doubleValues = CmHelpers.PreflightHelper.GetPropertyValuesAsDouble(RunContext, cmProperties);
      if( doubleValues == null )
        return;

      foreach( KeyValuePair<IProperty, double?> val in doubleValues )
      {
        if( val.Key == null )
          continue;
        if( !val.Value.HasValue )
          continue;
        if( !val.Value.HasValue )
          continue;

        DoublePropertyEx property = properties.Find(elem => elem.CmProperty == val.Key);
        if (property == null)
          continue;

        // The method parameter is reported only when its type accepted the value. The controller
        // step below runs regardless of that outcome.
        if( AssignMethodParameterForDoubleProperties(property.MethodParameter, val.Value.Value) )
          updateParams.Add(property.MethodParameter);
        if( property.MethodControllerParameter == null )
          continue;


        // In manual mode the controller parameter is switched On and appended every time. In a
        // sample run it is switched On only if it is not already in updateParams, so a controller
        // shared by several properties is appended once.
        if( RunContext.IsManual == true // FW/SW in manual mode don't want to have actual value when pressing start pump where no corresponding method step is available
          || (
               RunContext.IsSample &&
               !updateParams.Contains(property.MethodControllerParameter)
             )
          )
        {
          property.MethodControllerParameter.Value = OnOff.On;
          updateParams.Add(property.MethodControllerParameter);
        }
      }
    }

    private static IList<IProperty> GetCmStringProperties(IEnumerable<StringPropertyEx> properties)
    {
      List<IProperty> cmProperties = new List<IProperty>();
      foreach( StringPropertyEx property in properties )
      {
        if( property == null )
          continue;
        cmProperties.Add(property.CmProperty);
      }
      return cmProperties;
    }
    private static IEnumerable<StringPropertyEx> GetExtendedStringProperties(Dictionary<IParam, StringPropertyEx> lutParamStringProperties)
    {
      foreach( StringPropertyEx property in lutParamStringProperties.Values )
        yield return property;
    }

    private void UpdateStringParameters(List<StringPropertyEx> properties, List<IParam> updateParams)
    {
      if( properties == null || RunContext == null || updateParams == null )
        return;

      IList<IProperty> cmProperties = GetCmStringProperties(properties);
      // Strings are fetched in one batch like ints and doubles; a null string is treated as no
      // value and skipped.
      Dictionary<IProperty, string> stringValues = CmHelpers.PreflightHelper.GetPropertyValuesAsString(RunContext, cmProperties);
      if( stringValues == null )
        return;

      foreach( KeyValuePair<IProperty, string> val in stringValues )
      {
        if( val.Key == null || val.Value == null )
          continue;

        StringPropertyEx property = properties.Find(elem => elem.CmProperty == val.Key);
        if( property == null )
          continue;

        if( AssignMethodParameterForStringProperties(property.MethodParameter, val.Value) )
          updateParams.Add(property.MethodParameter);
      }
    }
    /// <summary>
    /// Only a TextParam can take a string value; any other parameter type is reported as not
    /// assigned.
    /// </summary>
    private bool AssignMethodParameterForStringProperties(IParam methodParam, string value)
    {
      if( methodParam == null )
        return false;

      TextParam textParam = methodParam as TextParam;
      if( textParam != null )
      {
        textParam.Value = value;
        return true;
      }
      return false;
    }
    #endregion

    #region Internal Types
    /// <summary>
    /// Per-channel acquisition settings: whether acquisition is on and its rate, stored as a short.
    /// </summary>
    internal struct AcqInfo
    {
      public bool AcqOn { get; set; }
      public short AcqRate { get; set; }
    }

    private struct AuxCarrierId
    {
      public readonly int Key;
      /// <summary>
      /// Maps a carrier to an integer key by offsetting non-primary channels by 10. For example,
      /// primary channel 2 gives key 2 and the other carrier on channel 2 gives key 12.
      /// </summary>
      public AuxCarrierId(bool isPrimary, int channelIndex)
      {
        Key = channelIndex + (isPrimary ? 0 : 10);
      }
    }
    #endregion
  }
}
