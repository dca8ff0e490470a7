namespace GalleVan.LC200Series.PELC200Pump
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using Mivotor.Chromeleon.Symbols;
  using System.Globalization;
  using PELC200Pump.Properties;

  /// <summary>Class to hold the pump steps for the pump's implementation of the IMethod that only supports pressure
  /// limits and module timeout.</summary>
  public class PELC200Method
  {
    /// <summary>Returns the pump steps without any inject broadcast steps.</summary>
    internal List<PELC200PumpStep> StepList { get { return GetPumpSteps; } }
    private int m_MaxGradientSteps;
    private double m_LowerPressureLimit;
    private double m_UpperPressureLimit;
    private bool m_PumpLimitsDefined;
    private List<PELC200PumpStep> m_StepList;
    private TimeTable m_TimeTable;
    private readonly int m_NumberOfEluents;

    /// <summary>Constructor, creates an empty list of pump steps.</summary>
    public PELC200Method(int maxGradientSteps, int numberOfEluents)
    {
      m_StepList = new List<PELC200PumpStep>();
      m_MaxGradientSteps = maxGradientSteps;
      m_NumberOfEluents = numberOfEluents;
    }

    /// <summary>Returns a string that represents the implementation's IMethod. Is used for sending the method to
    /// the pump</summary>
    /// <param name="pressureConversionFactor">Factor the pressure limits are multiplied with before formatting</param>
    /// <returns>Method string for the PELC200 pump</returns>
    public string ToString(double pressureConversionFactor)
    {
      //Syntax example of the lower and upper pressure limits and the timeout: 50.0,350.0,999.9
      StringBuilder strBuilder = new StringBuilder(124);
      // The factor is applied before formatting, e.g. factor 10 with limits 5 and 35 gives
      // "50.0,350.0,999.9".
      strBuilder.Append(GetPressureLimitString(pressureConversionFactor));
      // Invariant culture keeps '.' as the decimal mark, so it never clashes with the comma
      // separator.
      strBuilder.AppendFormat("{0}{1}", PELC200Method.CommaSeparator,
                              MaxRuntimeInMin.ToString(PELC200Method.FormatOneDigit, CultureInfo.InvariantCulture));
      return strBuilder.ToString();
    }

    internal void SetMaxGradientSteps(int maxSteps)
    {
      m_MaxGradientSteps = maxSteps;
    } // SetMaxGradientSteps

    internal int UpdatePressureLimitsFromRc(IRunContext rc, IProperty lowerPressureLimit, IProperty upperPressureLimit)
    {
      int numberOfValues = 0;
      double?[] returnedValues;
      // Only the last assignment in the program counts; if that one carries no value, the limit is
      // left unchanged even when an earlier assignment had one. The result is 0, 1 or 2 limits
      // taken.
      if (GetNumericParametersFromPgm(lowerPressureLimit, rc, out returnedValues)
          && returnedValues[returnedValues.Length - 1].HasValue)
      {
        m_LowerPressureLimit = returnedValues[returnedValues.Length - 1].Value;
        ++numberOfValues;
        // Set once either limit comes from the program; nothing here clears it again.
        m_PumpLimitsDefined = true;
      }
      if (GetNumericParametersFromPgm(upperPressureLimit, rc, out returnedValues)
          && returnedValues[returnedValues.Length - 1].HasValue)
      {
        m_UpperPressureLimit = returnedValues[returnedValues.Length - 1].Value;
        ++numberOfValues;
        m_PumpLimitsDefined = true;
      }
      return numberOfValues;
    } // UpdatePressureLimitsFromRc

    internal double LowerPressureLimit { get { return m_LowerPressureLimit; } }
    internal double UpperPressureLimit { get { return m_UpperPressureLimit; } }

    internal void SetInitialPressureLimits(double pressureMinimum, double pressureMaximum)
    {
      m_LowerPressureLimit = pressureMinimum;
      m_UpperPressureLimit = pressureMaximum;
    }

    internal void RemoveDuplicateStepAroundInject()
    {
      if (m_StepList != null)
      {
        // Only the first inject step is looked at.
        PELC200PumpStep injectStep = m_StepList.Find(elem => elem.IsInjectBroadCast);
        if (injectStep != null)
        {
          int indexOfInjectStep = m_StepList.IndexOf(injectStep);
          if (indexOfInjectStep > 0)
          {
            // nextStep is the step directly before the inject step. It is dropped when it is
            // constant and both its RT and duration lie within 0 to 0.000167 min, one hundredth of
            // a second.
            PELC200PumpStep nextStep = m_StepList[indexOfInjectStep - 1];
            if (nextStep.IsConstant && 0 <= nextStep.RetentionTimeInMin &&
                nextStep.RetentionTimeInMin <= OneHundredthSecInMin && nextStep.Duration >= 0 &&
                nextStep.Duration <= OneHundredthSecInMin)
            {
              m_StepList.Remove(nextStep);
            }
          }
        }
      }
    }

    internal bool ArePumpLimitsDefinied { get { return m_PumpLimitsDefined; } } // ArePumpLimitsDefinied

    /// <summary>Checks whether the gradient is constant or if the gradient is reaching the flow 0 within the main part of the chromatogram.</summary>
    /// <returns>True if gradient is constant or becomes constant before inject. False otherwise</returns>
    internal bool IsGradientConstantUntilZeroCrossed()
    {
      if (!HasMethodSteps)
        return true;

      int inject = m_StepList.FindIndex(elem => elem.IsInjectBroadCast);
      bool isPastInject = false;
      bool hasInjectStep = false;
      List<PELC200PumpStep> stepsBeforeInject;
      // An inject step at index 0 takes the else branch, so hasInjectStep stays false and only
      // steps with RT <= 0 are checked.
      if (inject > 0)
      {
        stepsBeforeInject = m_StepList.GetRange(0, inject);
        hasInjectStep = true;
      }
      else
      {
        stepsBeforeInject = m_StepList.FindAll(elem => elem.RetentionTimeInMin <= 0);
      }

      foreach (var step in stepsBeforeInject)
      {
        if (step.IsInjectBroadCast)
          isPastInject = true;

        // A non-constant step at or before RT 0 makes the result false when an inject step follows
        // it, or when it ends by 0.1 min (RT + duration <= MinSteptimeInMin).
        if (!step.IsConstant && !isPastInject && step.RetentionTimeInMin <= 0)
        {
          if (step.RetentionTimeInMin + step.Duration <= MinSteptimeInMin || hasInjectStep)
            return false;
        }
      }
      return true;
    } // IsGradientConstantUntilZeroCrossed

    internal bool NeedToCreateEquilibrationStep()
    {
      // Also true when there are no pump steps at all.
      if (HasMethodSteps && GetPumpSteps[0].RetentionTimeInMin <= OneHundredthSecInMin)
      {
        // The gradient already starts at RT 0.0 - no need to modify it
        return false;
      }

      // Create a new initial step from the gradient
      return true;
    } // NeedToCreateEquilibrationStep

    /// <summary>Determines whether the list of steps contains the correct number of steps.</summary>
    /// <returns>True if the number of steps does not exceed the maximum number of gradient steps</returns>
    internal bool IsNumberOfStepsValid()
    {
      var gradientList = GetPumpSteps;
      if (gradientList.Count > 0)
      {
        // A non-constant first step leaves one slot fewer: with a maximum of 10, a constant start
        // allows 10 steps, a ramp start only 9. Inject steps are not counted.
        if (gradientList[0].IsConstant)
          return GetPumpSteps.Count <= m_MaxGradientSteps;
        else
          return GetPumpSteps.Count < m_MaxGradientSteps;
      }
      return true;
    } // IsNumberOfStepsValid

    /// <summary>Adds the values of a step gained from the program to the list of pump steps.</summary>
    internal void AddMyMethodStepFromPgm(PELC200MethodStep methodStep)
    {
      if (methodStep == null)
        return;

      // Does there already exist a time-table item with the same RT?
      PELC200PumpStep pumpstep = m_StepList.Find(
          (elem => !elem.IsInjectBroadCast &&
              Math.Abs(elem.RetentionTimeInMin - methodStep.RetentionTimeInMin) < double.Epsilon));
      if (pumpstep != null)
      {
        pumpstep.AddMyMethodStepFromPgm(methodStep);
        return;
      }
      // If the values of the RT 0-step have been adapted already, only the EluentA value shall be 
      // transferred automatically
      if (m_StepList.Count == 1 && !m_StepList[0].IsInjectBroadCast)
        m_StepList[0].AdaptEluentsAndAddStepForPercA();

      // Complete the last step with the values of the step before it
      var cList = GetPumpSteps;
      // The current last step is completed from its predecessor before the new step is appended,
      // since afterwards it would no longer be last.
      if (cList.Count > 1)
      {
        cList[cList.Count - 1].InterpolateMissingValues(m_TimeTable,
            m_NumberOfEluents, cList[cList.Count - 2]);
      }

      // Make a new step out of value changes gained in  a PgmStep
      var newStep = new PELC200PumpStep();
      newStep.AddMyMethodStepFromPgm(methodStep);

      m_StepList.Add(newStep);
    }

    internal void AddStep(PELC200PumpStep pumpStep)
    {
      // Appends as is, without any order or duplicate check.
      m_StepList.Add(pumpStep);
    }

    internal void AddInjectBroadCastStep(PELC200PumpStep injectBroadCastStep)
    {
      // At most one inject step is held through this method; later ones are ignored.
      if (injectBroadCastStep != null && m_StepList != null && !m_StepList.Exists(elem => elem.IsInjectBroadCast))
      {
        m_StepList.Add(injectBroadCastStep);
      }
    }

    /// <summary>Provides and takes the existent timetable object</summary>
    internal TimeTable TimeTable
    {
      get { return m_TimeTable; }
      set { m_TimeTable = value; }
    }

    /// <summary>Is called when all non- and preview constant values of the timetable are updated.</summary>
    internal void UpdatesCompleted()
    {
      if (HasMethodSteps)
      {
        List<PELC200PumpStep> listOfSteps = GetPumpSteps;
        var nextStep = listOfSteps.Count > 1 ? listOfSteps[1] : null;
        // The first step is finalized before the last one is interpolated; with a single step both
        // apply to that same step.
        listOfSteps[0].FinalizeFirstStep(m_TimeTable, m_NumberOfEluents, nextStep);

        if (listOfSteps.Count > 1)
        {
          // The last step might be missing some missing values
          listOfSteps[listOfSteps.Count - 1].InterpolateMissingValues(m_TimeTable,
              m_NumberOfEluents, listOfSteps[listOfSteps.Count - 2]);
        }
        else
        {
          // Probably Holdstep is the only step in the method---
          listOfSteps[listOfSteps.Count - 1].InterpolateMissingValues(m_TimeTable,
              m_NumberOfEluents, null);
        }
        AddFinalStep();

        // The steps are read again after AddFinalStep, so the hold step added or swapped in
        // there is part of this ComputeCurve pass.
        GetPumpSteps.ForEach(elem => elem.ComputeCurve());
      }
    } // UpdatesCompleted

    /// <summary>Returns the list of pumpsteps without any injectbroadcast steps</summary>
    private List<PELC200PumpStep> GetPumpSteps
    {
      get
      {
        if (m_StepList == null)
          return new List<PELC200PumpStep>();

        // Each call builds a new list; removing from it leaves m_StepList unchanged, but the step
        // objects are shared.
        return m_StepList.FindAll(elem => !elem.IsInjectBroadCast);
      }
    } // GetPumpSteps

    internal void CheckDurationOfSteps(IDevice myDevice)
    {
      if (!HasMethodSteps)
        return;

      // Inject steps are visited as the next step of their predecessor but are never checked
      // themselves. Findings only raise audit messages; nothing is thrown, and a null device skips
      // them.
      for (int i = 0; i < m_StepList.Count; ++i)
      {
        var currentStep = m_StepList[i];
        var nextStep = i < m_StepList.Count - 1 ? m_StepList[i + 1] : null;
        if (!currentStep.IsInjectBroadCast)
        {
          if (currentStep.RetentionTimeInMin <= 0 && currentStep.Duration >= 0 &&
              currentStep.Duration <= OneHundredthSecInMin && nextStep != null && !nextStep.IsInjectBroadCast)
          {
            if (myDevice != null) myDevice.AuditMessage(AuditLevel.Alert,
                                                        string.Format(CultureInfo.CurrentCulture, Resources.ERR_TimeTooSmall,
                                                                      currentStep.RetentionTimeInMin.ToString("F3",
                                                                                                              CultureInfo.CurrentCulture)));
          }
          else if (currentStep.Duration > OneHundredthSecInMin && currentStep.Duration < MinSteptimeInMin)
          {
            if (myDevice != null) myDevice.AuditMessage(AuditLevel.Alert,
                                                        string.Format(CultureInfo.CurrentCulture, Resources.ERR_TimeTooSmall,
                                                                      currentStep.RetentionTimeInMin.ToString("F3",
                                                                                                              CultureInfo.CurrentCulture)));
          }

          // This and the following check run regardless of the checks above, so one step can raise
          // more than one alert.
          if (currentStep.PumpStepTime > MaxRuntimeInMin)
          {
            if (myDevice != null) myDevice.AuditMessage(AuditLevel.Alert,
                                                        string.Format(CultureInfo.CurrentCulture, Resources.ERR_TimeTooBig,
                                                                      MaxRuntimeInMin.ToString("F3", CultureInfo.CurrentCulture),
                                                                      currentStep.RetentionTimeInMin.ToString("F3",
                                                                                                              CultureInfo.CurrentCulture)));
          } if (currentStep.Duration <= OneHundredthSecInMin * 2 && currentStep.Duration >= 0)
          {
            // The runtime shall never be shorter than the minimum time of 0.1 min and
            // irrelevant, if the step is supposed to be constant.
            if (nextStep != null && !nextStep.IsInjectBroadCast && nextStep.PumpStepTime <= MinSteptimeInMin)
            {
              if (myDevice != null) myDevice.AuditMessage(AuditLevel.Alert,
                                                          string.Format(CultureInfo.CurrentCulture, Resources.ERR_TimeTooSmall,
                                                                        currentStep.RetentionTimeInMin.ToString("F3",
                                                                                                                CultureInfo.CurrentCulture)));
            }
            else if (nextStep != null && !nextStep.IsInjectBroadCast)
            {
              // The current step gets the minimum step time, the next step is shortened accordingly
              currentStep.SetPumpStepTime(MinSteptimeInMin);
              // The argument is 0.000167 - 0.1 = -0.099833 min.
              nextStep.UpdateDurationAndPumpStepTime(OneHundredthSecInMin - MinSteptimeInMin);
              if (myDevice != null) myDevice.AuditMessage(AuditLevel.Information,
                                                          string.Format(CultureInfo.CurrentCulture, Resources.INF_TimestampAdjusted,
                                                                        nextStep.RetentionTimeInMin.ToString("F3",
                                                                                                             CultureInfo.CurrentCulture)));
            }
          }
        }
      }
    }

    /// <summary>Returns a formatted summary of the collected pumpsteps.</summary>
    internal string ToDebugString()
    {
      StringBuilder strBuilder = new StringBuilder(1024);
      strBuilder.AppendFormat("KNE:Pressure settings: lower: {0}  upper: {1} \n", m_LowerPressureLimit, m_UpperPressureLimit);
      if (HasMethodSteps)
      {
        foreach (var step in m_StepList)
        {
          strBuilder.AppendLine(step.ToDebugString());
        }
      }
      return strBuilder.ToString();
    }

    #region internals

    // Example: 50.0,99.0
    private string GetPressureLimitString(double pressureConversionFactor)
    {
      StringBuilder strBuilder = new StringBuilder(124);
      // The stored limits stay in their own unit; only the formatted copy is converted.
      var lowerPress = LowerPressureLimit * pressureConversionFactor;
      var upperPress = UpperPressureLimit * pressureConversionFactor;
      strBuilder.AppendFormat("{0}{1}", lowerPress.ToString(PELC200Method.FormatOneDigit, CultureInfo.InvariantCulture), PELC200Method.CommaSeparator);
      strBuilder.AppendFormat("{0}", upperPress.ToString(PELC200Method.FormatOneDigit, CultureInfo.InvariantCulture));
      return strBuilder.ToString();
    }

    /// <summary>Adds an equilibrationstep as first step to the list of pumpsteps. A null step is ignored.</summary>
    /// <param name="equilibrationStep">The equilibration step</param>
    internal void AddEquilibrationStep(PELC200PumpStep equilibrationStep)
    {
      if (equilibrationStep != null)
      {
        if (m_StepList == null)
          m_StepList = new List<PELC200PumpStep>();

        // Give the equilibration step a RT of Step0 and add it as first step of the list
        equilibrationStep.RetentionTimeInMin = PELC200PumpDevice.Step0TimeInMin;
        // Inserted at index 0, ahead of any inject step; its RT is overwritten with
        // Step0TimeInMin.
        m_StepList.Insert(0, equilibrationStep);
      }
    }

    /// <summary>Adds a hold step, created from the last pump step, that ends the run.</summary>
    internal void AddFinalStep()
    {
      if (HasMethodSteps)
      {
        PELC200PumpStep lastPumpStep = m_StepList.FindLast(elem => !elem.IsInjectBroadCast);
        // With no inject step FindIndex gives -1, so the last pump step always counts as after
        // inject.
        bool lastPumpStepIsAfterInject = m_StepList.IndexOf(lastPumpStep) > m_StepList.FindIndex(elem => elem.IsInjectBroadCast);
        PELC200PumpStep holdStep = lastPumpStep.CreateHoldStepFromCurrentStep();
        if (lastPumpStep.IsConstant & lastPumpStepIsAfterInject)
        {
          // Replace the last step by the hold step
          m_StepList[m_StepList.Count - 1] = holdStep;
        }
        else
        {
          // Append the hold step to the list
          m_StepList.Add(holdStep);
        }
      }
    }

    /// <summary>Obtains numeric parameter from program</summary>
    /// <param name="prop">Parameter properity</param>
    /// <param name="rc">Runcontext</param>
    /// <param name="results">Output values</param>
    /// <returns>True if the parameters are found</returns>
    internal static bool GetNumericParametersFromPgm(IProperty prop, IRunContext rc, out double?[] results)
    {
      results = null;
      if (rc == null || prop == null) return false;

      // Collects every assignment to this exact property in program order, including ones without
      // a value, so a true result can still hold null entries. results stays null when the program
      // has no steps.
      var resultsList = new List<double?>(4);

      if (rc.ProgramSteps != null && rc.ProgramSteps.Count > 0)
      {
        foreach (IProgramStep step in rc.ProgramSteps)
        {
          var assignmentStep = step as IPropertyAssignmentStep;
          if (assignmentStep != null && assignmentStep.Property != null && assignmentStep.Value != null &&
              assignmentStep.Property == prop)
          {
            if (assignmentStep.Value is IDoublePropertyValue)
            {
              var iStartProgVal = assignmentStep.Value as IDoublePropertyValue;
              if (iStartProgVal != null) resultsList.Add(iStartProgVal.Value);
            }
            else if (assignmentStep.Value is IIntPropertyValue)
            {
              var iStartProgVal = assignmentStep.Value as IIntPropertyValue;
              if (iStartProgVal != null) resultsList.Add(iStartProgVal.Value) ;
            }
          }
        }
        results = resultsList.ToArray();
      }
      return resultsList.Count > 0;
    } // GetNumericParametersFromPgm

    internal bool HasMethodSteps
    {
      get { return m_StepList != null && GetPumpSteps.Count > 0; }
    }
    #endregion

    /// <summary>
    /// One hundredth of a second in minutes: 0.01 / 60 ≈ 0.000167.
    /// </summary>
    internal static readonly double OneHundredthSecInMin = 0.000167;
    /// <summary>
    /// Not readonly: a change applies to every instance and to every check that uses these values.
    /// </summary>
    internal static double MaxRuntimeInMin = 999.9;
    internal static double MinSteptimeInMin = 0.1;
    internal static readonly string CommaSeparator = ",";
    internal static readonly string FormatOneDigit = "F1";
    /// <summary>
    /// Tolerances up to which a start/target difference counts as constant, for flow and for eluent
    /// percent.
    /// </summary>
    internal static readonly double MinFlowDiff = 0.005;
    internal static readonly double MinPercDiff = 0.05;
  }
}
