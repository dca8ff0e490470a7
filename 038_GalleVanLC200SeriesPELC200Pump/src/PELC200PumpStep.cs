/*
 * Groups the method steps that share one retention time into one pump step, with at most one
 * PELC200MethodStep per TimeTableItem; items 0 to 3 are eluent percentages and Flow is separate.
 * AddStep fills a step, and InterpolateMissingValues completes it by pulling missing items from
 * the TimeTable. It then forces the eluent start and target shares to total 100, and links the
 * step to its predecessor by copying start values into the previous targets. Duration is the
 * shortest item duration and sets the curve value. ConvertValuesToDeviceString renders time, flow,
 * four eluent values and curve as one device line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mivotor.Chromeleon.Symbols;
using System.Globalization;

namespace GalleVan.LC200Series.PELC200Pump
{
  class PELC200PumpStep : IComparable<PELC200PumpStep>
  {
    /// <summary>
    /// One entry per item type, since AddStep replaces rather than appends a duplicate. The
    /// inject-broadcast constructor creates no list, which is why several members test for null.
    /// </summary>
    private readonly List<PELC200MethodStep> m_StepsWithSameRetentionTime;
    /// <summary>
    /// First field of the device line; AddStep sets it from the added item's duration, and the
    /// update methods round it to two decimals.
    /// </summary>
    private double m_PumpTimeStep;
    private double m_RetentionTimeInMin;
    private int m_Curve;

    /// <summary>
    /// Eluent last set through AddMyMethodStepFromPgm; AdaptEluentsAndAddStepForPercA skips it, so
    /// the programmed value survives the 100 percent correction.
    /// </summary>
    private TimeTableItem m_LastUpdatedEluent;
    private readonly bool m_InjectBroadCastStep;

    internal PELC200PumpStep()
    {
      m_StepsWithSameRetentionTime = new List<PELC200MethodStep>(5);
      m_PumpTimeStep = 0;
      m_RetentionTimeInMin = RetentionTime.InvalidValue;
      m_LastUpdatedEluent = TimeTableItem.Unknown;
      m_InjectBroadCastStep = false;
    }

    /// <summary>
    /// Marker step at retention time 0 that carries no item list.
    /// </summary>
    internal PELC200PumpStep(bool isInjectStep)
    {
      m_RetentionTimeInMin = 0;
      m_InjectBroadCastStep = isInjectStep;
    }

    /// <summary>
    /// Each item's target value and type become a new step whose Duration is
    /// PELC200Method.MaxRuntimeInMin. The duration is set before AddStep, which copies it, so the
    /// new pump step time also becomes that maximum.
    /// </summary>
    internal PELC200PumpStep CreateHoldStepFromCurrentStep()
    {
      PELC200PumpStep holdStep = new PELC200PumpStep();
      foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
      {
        PELC200MethodStep holdMethodStep = new PELC200MethodStep(step.TargetValue, step.ItemType, PELC200Method.MaxRuntimeInMin);
        holdMethodStep.Duration = PELC200Method.MaxRuntimeInMin;
        holdStep.AddStep(holdMethodStep);
      }
      return holdStep;
    }

    internal PELC200PumpStep CreateStepFromCurrentStep()
    {
      PELC200PumpStep holdStep = new PELC200PumpStep();
      foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
      {
        PELC200MethodStep holdMethodStep = new PELC200MethodStep(step.TargetValue, step.ItemType);
        holdStep.AddStep(holdMethodStep);
      }
      return holdStep;
    }

    /// <summary>
    /// Returns null both for a missing item and for an inject-broadcast step without a list.
    /// </summary>
    internal PELC200MethodStep this[TimeTableItem itemType]
    {
      get
      {
        return m_StepsWithSameRetentionTime != null
          ? m_StepsWithSameRetentionTime.Find(elem => elem.ItemType == itemType)
          : null;
      }
    }

    internal bool IsInjectBroadCast { get { return m_InjectBroadCastStep; } }

    internal string ToString(double conversionFactorFlow, string flowFormat)
    {
      return ConvertValuesToDeviceString(conversionFactorFlow, flowFormat, false);
    }

    /// <summary>
    /// Renders the start values at time 0 instead of the target values at the pump step time.
    /// </summary>
    internal string ToStringFirstStep(double conversionFactorFlow, string flowFormat)
    {
      return ConvertValuesToDeviceString(conversionFactorFlow, flowFormat, true);
    }

    /// <summary>
    /// For program steps: besides adding, it records an eluent item as the one the 100 percent
    /// correction must leave alone.
    /// </summary>
    internal void AddMyMethodStepFromPgm(PELC200MethodStep methodStep)
    {
      AddStep(methodStep, true);
    }

    internal void AddStep(PELC200MethodStep methodStep)
    {
      AddStep(methodStep, false);
    }

    #region IComparable<PumpStep> Members

    /// <summary>
    /// Compares items in this step's list order and returns the first non-zero result. A null
    /// other, or an item missing from other, gives -1, and items only other has are never examined.
    /// </summary>
    public int CompareTo(PELC200PumpStep other)
    {
      if (other == null) return -1;

      foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
      {
        PELC200MethodStep otherStep = other[step.ItemType];
        if (otherStep == null) return -1;
        int compRes = step.CompareTo(otherStep);
        if (compRes != 0) return compRes;
      }

      return 0;
    }

    #endregion

    /// <summary>
    /// A step without items counts as constant; otherwise every item must be constant.
    /// </summary>
    internal bool IsConstant
    {
      get
      {
        if (m_StepsWithSameRetentionTime == null || m_StepsWithSameRetentionTime.Count == 0)
        {
          return true;
        }
      
        foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
        {
          if (!step.IsConstant)
          {
            return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// A constant first step shorter than MinSteptimeInMin is stretched to the next step: each
    /// item's duration becomes the next retention time, and its values ramp toward the next step's
    /// start value. After interpolation, a step near time 0 gets pump step time = retention +
    /// Duration rounded to two decimals, so 0 + 1.234 gives 1.23.
    /// </summary>
    internal void FinalizeFirstStep(TimeTable timetable, int numberOfEluents, PELC200PumpStep nextStep)
    {
      if (IsConstant && nextStep != null && Duration < PELC200Method.MinSteptimeInMin)
      {
        foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
        {
          step.Duration = nextStep.RetentionTimeInMin;
          PELC200MethodStep nextStepEluent = nextStep[step.ItemType];
          if (nextStepEluent != null)
          {
            step.UpdateValues(step.StartValue, nextStepEluent.StartValue, step.RetentionTimeInMin, nextStep.RetentionTimeInMin);
          }
        }
      }
      InterpolateMissingValues(timetable, numberOfEluents, null);
      if (m_RetentionTimeInMin <= PELC200Method.OneHundredthSecInMin)
      {
        m_PumpTimeStep = Math.Round(m_RetentionTimeInMin + Duration, 2);
      }
    }

    internal int Curve { get { return m_Curve; } }

    internal bool HasItemWithType(TimeTableItem item)
    {
      return m_StepsWithSameRetentionTime.Exists(elem => elem.ItemType == item);
    }

    /// <summary>
    /// Callers must check HasItemWithType first, because Find yields null for a missing item.
    /// </summary>
    internal double GetDurationOfItem(TimeTableItem item)
    {
      return m_StepsWithSameRetentionTime.Find(elem => elem.ItemType == item).Duration;
    }

    /// <summary>
    /// Shortest item duration, so Flow 2.0 and an eluent at 1.5 give 1.5; 0 when there are no
    /// items.
    /// </summary>
    internal double Duration
    {
      get
      {
        if (m_StepsWithSameRetentionTime != null && m_StepsWithSameRetentionTime.Count > 0)
        {
          var minimum = Double.PositiveInfinity;
          foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
          {
            if (step.Duration < minimum) minimum = step.Duration;
          }
          return minimum;
        }
        return 0;
      }
    }

    /// <summary>
    /// Shifts every item's duration by the same amount and sets the pump step time to the new
    /// shortest duration, rounded to two decimals. The curve is then recomputed; an empty step is
    /// left unchanged.
    /// </summary>
    internal void UpdateDurationAndPumpStepTime(double adjustment)
    {
      if (m_StepsWithSameRetentionTime != null && m_StepsWithSameRetentionTime.Count > 0)
      {
        foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
        {
          step.Duration += adjustment;
        }
        m_PumpTimeStep = Math.Round(Duration, 2);
        ComputeCurve();
      }
    }

    /// <summary>
    /// The curve is recomputed from Duration, not from the stepTime passed in.
    /// </summary>
    internal void SetPumpStepTime(double stepTime)
    {
      m_PumpTimeStep = stepTime;
      ComputeCurve();
    }

    internal double RetentionTimeInMin { get { return m_RetentionTimeInMin; } set { m_RetentionTimeInMin = value; } }
    internal double PumpStepTime { get { return m_PumpTimeStep; } }

    /// <summary>
    /// Missing Flow and missing eluent items 1 to numberOfEluents-1 are interpolated. Item 0 is
    /// not, since the following correction adds any missing eluent with the remainder to 100. Given
    /// a previous step, its targets take this step's start values so consecutive ramps join.
    /// </summary>
    internal void InterpolateMissingValues(TimeTable timetable, int numberOfEluents, PELC200PumpStep previousStep)
    {
      if (!m_StepsWithSameRetentionTime.Exists(elem => elem.ItemType == TimeTableItem.Flow))
      {
        AddInterpolatedStep(TimeTableItem.Flow, timetable);
      }

      for (int i = 1; i < numberOfEluents; i++)
      {
        TimeTableItem itemType = (TimeTableItem)i;
        if (!m_StepsWithSameRetentionTime.Exists(elem => elem.ItemType == itemType))
        {
          AddInterpolatedStep(itemType, timetable);
        }
      }

      AdaptEluentsAndAddStepForPercA();

      if (previousStep != null)
      {
        foreach (PELC200MethodStep itemStep in m_StepsWithSameRetentionTime)
        {
          if (previousStep[itemStep.ItemType] != null)
          {
            previousStep[itemStep.ItemType].TargetValue = itemStep.StartValue;
          }
        }
      }
    }

    /// <summary>
    /// True when every item here exists in other and is identical; extra items in other are
    /// ignored.
    /// </summary>
    internal bool IsIdentical(PELC200PumpStep other)
    {
      if (other == null) return false;
      foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
      {
        if (!other.HasItemWithType(step.ItemType)) return false;
        if (!step.IsIdentical(other[step.ItemType])) return false;
      }
      return true;
    }

    internal String ToDebugString()
    {
      StringBuilder b = new StringBuilder(1024);
      if (IsInjectBroadCast)
      {
        b.AppendFormat("PELC200 PELC200PumpStep - injectBroadCastStep");
        return b.ToString();
      }
      b.AppendFormat("PELC200 PELC200PumpStep - retentionTime: {0}, pumpStepTime: {1}, curve: {2}\n", m_RetentionTimeInMin, m_PumpTimeStep, m_Curve);
      foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
      {
        b.AppendFormat("PELC200 PELC200PumpStep - ItemType: {0}, duration: {1}, RetentionTime: {2}, startVal: {3}, targetVal: {4}, IsConst: {5} \n",
          step.ItemType, step.Duration, step.RetentionTimeInMin, step.StartValue, step.TargetValue, step.IsConstant);
      }
      return b.ToString();
    }

    /// <summary>
    /// Interpolates over this step's Duration as it stands before the new item is added. When the
    /// timetable returns no complete pair, the item is still added with PELC200MethodStep defaults.
    /// </summary>
    private void AddInterpolatedStep(TimeTableItem itemType, TimeTable timetable)
    {
      PELC200MethodStep step = new PELC200MethodStep(itemType);
      var oaVals = timetable.GetInterpolatedValueForItem(m_RetentionTimeInMin, Duration, itemType);

      // If useful, add a new interpolated value to m_Steps - otherwise leave it default
      if (oaVals != null && oaVals[0].HasValue && oaVals[1].HasValue)
      {
        step.UpdateValues(oaVals[0].Value, oaVals[1].Value, m_RetentionTimeInMin, this.Duration);
      }
      AddStep(step);
    }

    /// <summary>
    /// Curve 0 for steps no longer than twice PELC200Method.OneHundredthSecInMin, otherwise 10.
    /// </summary>
    internal void ComputeCurve()
    {
      m_Curve = 10;
      if (Duration <= PELC200Method.OneHundredthSecInMin * 2)
      {
        m_Curve = 0;
      }
    }

    /// <summary>
    /// Makes the eluent start values, and separately the target values, total 100 by pushing each
    /// difference through items 0 to 3 in order, skipping m_LastUpdatedEluent. Example: start
    /// values 30 and 20 on items 1 and 2 with no item 0 give diffA 50, so item 0 is created with
    /// start 50 and the start side is settled. A missing item reached while only one side is
    /// settled gets 0 on the settled side.
    /// </summary>
    internal void AdaptEluentsAndAddStepForPercA()
    {
      double sumOfStartValues = 0;
      double sumOfTargetValues = 0;
      foreach (PELC200MethodStep step in m_StepsWithSameRetentionTime)
      {
        if (step.IsEluentItem)
        {
          sumOfStartValues += step.StartValue;
          sumOfTargetValues += step.TargetValue;
        }
      }

      double diffA = 100 - sumOfStartValues;
      double diffB = 100 - sumOfTargetValues;
      bool needMoreAdjustments1 = true;
      bool needMoreAdjustments2 = true;
      double tmpStart = 0;
      double tmpTarget = 0;

      // It is important that the eluents are processed in the right order
      for (int idx = 0; idx <= 3; idx++)
      {
        TimeTableItem curItem = (TimeTableItem)idx;

        if (curItem != m_LastUpdatedEluent)
        {
          PELC200MethodStep step = m_StepsWithSameRetentionTime.Find(elem => (int)elem.ItemType == idx);

          tmpStart = step != null ? step.StartValue : 0;
          tmpTarget = step != null ? step.TargetValue : 0;
          if (step != null)
          {
            if (needMoreAdjustments1)
            {
              tmpStart = AdaptEluent(ref diffA, step.StartValue, out needMoreAdjustments1);
            }
            if (needMoreAdjustments2)
            {
              tmpTarget = AdaptEluent(ref diffB, step.TargetValue, out needMoreAdjustments2);
            }
            step.UpdateValues(tmpStart, tmpTarget, m_RetentionTimeInMin, Duration);
          }
          else
          {
            if (needMoreAdjustments1)
            {
              tmpStart = AdaptEluent(ref diffA, tmpStart, out needMoreAdjustments1);
            }
            if (needMoreAdjustments2)
            {
              tmpTarget = AdaptEluent(ref diffB, tmpTarget, out needMoreAdjustments2);
            }

            PELC200MethodStep newStep = new PELC200MethodStep(curItem);
            newStep.UpdateValues(tmpStart, tmpTarget, m_RetentionTimeInMin, this.Duration);
            AddStep(newStep);
          }

          // Stops once both totals are settled, so later items keep their values.
          if (!needMoreAdjustments1 && !needMoreAdjustments2) break;
        }
      }
    }

    /// <summary>
    /// Clamps currentVal + diff into 0..100 and leaves the unabsorbed rest in diff for the next
    /// item. Example: 70 with diff 50 becomes 100 and diff 20 remains; 20 with diff -50 becomes 0
    /// and diff -30 remains.
    /// </summary>
    private double AdaptEluent(ref double diff, double currentVal, out bool needMoreAdjustments)
    {
      if (currentVal + diff > 100)
      {
        diff = diff - (100 - currentVal);
        currentVal = 100.0;
        needMoreAdjustments = true;
      }
      else if (currentVal + diff < 0)
      {
        diff = diff + currentVal;
        currentVal = 0.0;
        needMoreAdjustments = true;        
      }
      else
      {
        currentVal += diff;
        needMoreAdjustments = false;
      }
      return currentVal;
    }

    /// <summary>
    /// Each added item resets the step's retention time (0 for an initial-time item) and its pump
    /// step time, so the last added item decides both. An existing item of the same type is
    /// replaced in place.
    /// </summary>
    private void AddStep(PELC200MethodStep methodStep, bool storeLastUpdateEluent)
    {
      m_RetentionTimeInMin = methodStep.IsInitialRetentionTime ? 0.0 : methodStep.RetentionTimeInMin;
      m_PumpTimeStep = methodStep.Duration;
      int itemIdx = m_StepsWithSameRetentionTime.FindIndex(elem => elem.ItemType == methodStep.ItemType);

      if (storeLastUpdateEluent)
      {
        m_LastUpdatedEluent = methodStep.IsEluentItem ? methodStep.ItemType : m_LastUpdatedEluent;
      }      

      if (itemIdx < 0)
      {
        m_StepsWithSameRetentionTime.Add(methodStep);
        return;
      }
      m_StepsWithSameRetentionTime[itemIdx] = methodStep;
    }

    /// <summary>
    /// Writes pump time (0 for the first step) rounded to one decimal, then flow times
    /// conversionFactorFlow rounded to three decimals in flowFormat, or 0 without a Flow item. The
    /// existing eluent items 0 to 3 follow in order, zeros pad the eluent part to four values, and
    /// the curve comes last. Each value except the curve is followed by
    /// PELC200Method.CommaSeparator.
    /// </summary>
    private string ConvertValuesToDeviceString(double conversionFactorFlow, string flowFormat, bool useStartValue)
    {
      StringBuilder sb = new StringBuilder(200);
      double pumpstepTime = useStartValue ? 0.0 : m_PumpTimeStep;
      sb.AppendFormat("{0}{1}", Math.Round(pumpstepTime, 1).ToString(PELC200Method.FormatOneDigit, NumberFormatInfo.InvariantInfo), PELC200Method.CommaSeparator);

      int nrEluentvalues = 0;
      PELC200MethodStep methodStep = m_StepsWithSameRetentionTime.Find(elem => elem.ItemType == TimeTableItem.Flow);
      if (methodStep != null)
      {
        double flow = useStartValue ? methodStep.StartValue : methodStep.TargetValue;
        sb.AppendFormat("{0}{1}", Math.Round(flow * conversionFactorFlow, 3).ToString(flowFormat, NumberFormatInfo.InvariantInfo), PELC200Method.CommaSeparator);
      }
      else
      {
        sb.AppendFormat("{0}{1}", 0.0.ToString(flowFormat, NumberFormatInfo.InvariantInfo), PELC200Method.CommaSeparator);
      }

      for (int itemIdx = 0; itemIdx <= 3; itemIdx++)
      {
        methodStep = m_StepsWithSameRetentionTime.Find(elem => (int)elem.ItemType == itemIdx);
        if (methodStep != null)
        {
          nrEluentvalues++;
          double eluent = useStartValue ? methodStep.StartValue : methodStep.TargetValue;
          sb.AppendFormat("{0}{1}", Math.Round(eluent, 1).ToString(PELC200Method.FormatOneDigit, NumberFormatInfo.InvariantInfo), PELC200Method.CommaSeparator);
        }
      }

      string iZero = 0.0.ToString(PELC200Method.FormatOneDigit, NumberFormatInfo.InvariantInfo);
      for (int i = nrEluentvalues; i < 4; i++)
      {
        sb.AppendFormat("{0}{1}", iZero, PELC200Method.CommaSeparator);
      }

      sb.AppendFormat("{0}", m_Curve.ToString(NumberFormatInfo.InvariantInfo));
      return sb.ToString();
    }
  }
}
