namespace GalleVan.LC200Series.PELC200Pump
{
  using System;
  using Mivotor.Chromeleon.Symbols;

  /// <summary>Internal class, obtains the runcontext for the pumpstep generation.</summary>
  internal class PELC200MethodStep : IComparable<PELC200MethodStep>
  {
    private double m_StartValue;
    private double m_Duration;
    private double m_TargetValue;
    private RetentionTime m_RetentionTime;
    private bool m_IsInitialized;
    private readonly TimeTableItem m_Item;

    /// <summary>Initializes an RC step</summary>
    internal PELC200MethodStep(TimeTableItem item)
    {
      // Values start at 0 with no RT, so RetentionTimeInMin reports RetentionTime.InvalidValue
      // until one is set.
      m_StartValue = 0;
      m_Duration = 0;
      m_TargetValue = 0;
      m_RetentionTime = null;
      m_IsInitialized = false;
      m_Item = item;
    }

    /// <summary>Constructor, assigns the values</summary>
    internal PELC200MethodStep(IPropertyAssignmentStep step, TimeTableItem item)
        : this(item)
    {
      if (step != null)
      {
        // Only the handler matching the value's type writes; a missing or unset value keeps the
        // previous start value (0 here).
        HandleDoubleProperty(step.Value, ref m_StartValue);
        HandleIntProperty(step.Value, ref m_StartValue);
        m_TargetValue = m_StartValue;
        m_Duration = 0;
        m_RetentionTime = step.Retention;
        m_IsInitialized = true;
      }
    }

    /// <summary>Constructor, assigns the values</summary>
    internal PELC200MethodStep(IRampStep rampStep, TimeTableItem item)
        : this(item)
    {
      if (rampStep != null)
      {
        HandleDoubleProperty(rampStep.StartValue, ref m_StartValue);
        HandleIntProperty(rampStep.StartValue, ref m_StartValue);
        HandleDoubleProperty(rampStep.EndValue, ref m_TargetValue);
        HandleIntProperty(rampStep.EndValue, ref m_TargetValue);
        m_Duration = rampStep.Duration.Minutes;
        m_RetentionTime = rampStep.Retention;
        m_IsInitialized = true;
      }
    }

    /// <summary>Constructor, assigns the values from the const parameters</summary>
    internal PELC200MethodStep(double constVal, TimeTableItem item)
        : this(item)
    {
      // No RT is set here, so RetentionTimeInMin returns RetentionTime.InvalidValue.
      m_StartValue = m_TargetValue = constVal;
      m_IsInitialized = true;
    }

    /// <summary>Constructor, assigns the values from constVal and retentionTimeInMin</summary>
    internal PELC200MethodStep(double constVal, TimeTableItem item, double retentionTimeInMin)
        : this(item)
    {
      m_StartValue = m_TargetValue = constVal;
      m_IsInitialized = true;
      m_RetentionTime = new RetentionTime(retentionTimeInMin);
    }

    private void HandleDoubleProperty(IPropertyValue value, ref double toUpdate)
    {
      var konkret = value as IDoublePropertyValue;
      if (konkret != null)
      {
        if (konkret.Value.HasValue) toUpdate = konkret.Value.Value;
      }
    }

    private void HandleIntProperty(IPropertyValue value, ref double toUpdate)
    {
      var konkret = value as IIntPropertyValue;
      if (konkret != null)
      {
        if (konkret.Value.HasValue) toUpdate = konkret.Value.Value;
      }
    }

    /// <summary>Wrapper method for convenient access</summary>
    internal bool IsEluentItem
    {
      // Relies on PercA to PercD being consecutive in TimeTableItem.
      get { return (int)m_Item <= (int)TimeTableItem.PercD && (int)m_Item >= (int)TimeTableItem.PercA; }
    }

    /// <summary>Gets and sets the start value</summary>
    internal double StartValue
    {
      get { return m_StartValue; }
      set { m_StartValue = value; }
    }

    /// <summary>Gets and sets the duration value</summary>
    internal double Duration
    {
      get { return m_Duration; }
      set { m_Duration = value; }
    }

    /// <summary>Gets and sets the target value</summary>
    internal double TargetValue
    {
      get { return m_TargetValue; }
      set { m_TargetValue = value; }
    }

    /// <summary>Gets the retentiontimeval</summary>
    internal double RetentionTimeInMin
    {
      get { return m_RetentionTime != null ? m_RetentionTime.Minutes : RetentionTime.InvalidValue; }
    }

    internal bool IsInitialRetentionTime
    {
      get { return m_RetentionTime != null ? m_RetentionTime.Initial : false; }
    }

    /// <summary>Updates the properity values</summary>
    internal void UpdateValues(IRampStep rampStep)
    {
      if (rampStep != null)
      {
        HandleDoubleProperty(rampStep.StartValue, ref m_StartValue);
        HandleIntProperty(rampStep.StartValue, ref m_StartValue);
        HandleDoubleProperty(rampStep.EndValue, ref m_TargetValue);
        HandleIntProperty(rampStep.EndValue, ref m_TargetValue);
        m_Duration = rampStep.Duration.Minutes;
        m_RetentionTime = rampStep.Retention;
        m_IsInitialized = true;
      }
      else m_IsInitialized = false;
    }

    /// <summary> Updates the RC. But check for null values need to be done be the caller</summary>
    internal void UpdateValues(double startVal, double endVal, double retentionTimeInMin, double durationInMin)
    {
      m_StartValue = startVal;
      m_TargetValue = endVal;
      m_Duration = durationInMin;
      m_RetentionTime = new RetentionTime(retentionTimeInMin);
      m_IsInitialized = true;
    }

    /// <summary>Updates the properity values. Used for processing a pgm step</summary>
    internal void UpdateValue(IPropertyAssignmentStep step)
    {
      if (step != null)
      {
        HandleDoubleProperty(step.Value, ref m_StartValue);
        HandleIntProperty(step.Value, ref m_StartValue);
        m_TargetValue = m_StartValue;
        m_Duration = 0;
        m_RetentionTime = step.Retention;
        m_IsInitialized = true;
      }
      else m_IsInitialized = false;
    }

    /// <summary>Indicates, whether the step was created from recipe entries.</summary>
    internal bool IsInitialized
    {
      get { return m_IsInitialized; }
    }

    /// <summary>Returns the enum value of the corresponding parameter.</summary>
    internal TimeTableItem ItemType
    {
      get { return m_Item; }
    }

    /// <summary>Compares the other to this.  Returns a value indicating whether this instance is less than, equal to, or 
    /// greater than a specified object.</summary>
    public int CompareTo(PELC200MethodStep other)
    {
      if (other == null) return -1;
      // Different item types always give 1, whatever the order of the arguments; a null other
      // gives -1.
      return (((other.ItemType != ItemType) || (TargetValue < other.StartValue)) ? 1 :
          ((TargetValue > other.StartValue) ? -1 : 0));
    }

    /// <summary>Returns whether both PELC200MethodSteps have the same value/type.</summary>
    public bool IsIdentical(PELC200MethodStep other)
    {
      if (other == null) return false;
      if (other.ItemType != ItemType) return false;
      // The flow tolerance of 0.005 is used for every item type here, eluents included.
      if (Math.Abs(StartValue - other.StartValue) > PELC200Method.MinFlowDiff) return false;
      if (Math.Abs(TargetValue - other.TargetValue) > PELC200Method.MinFlowDiff) return false;
      return true;
    }

    /// <summary>Returns a comparison of x to y.</summary>
    public static int CompareByItemType(PELC200MethodStep x, PELC200MethodStep y)
    {
      if (x == null) return 1;
      if (y == null) return -1;
      // Sorts by item type in descending order, with null entries last.
      if (x.ItemType < y.ItemType) return 1;
      if (x.ItemType > y.ItemType) return -1;
      return 0;
    }

    /// <summary>Checks whether the step is constant</summary>
    internal bool IsConstant
    {
      get
      {
        if (ItemType == TimeTableItem.Flow)
        {
          // Example: flow 1.000 to 1.004 counts as constant, 1.000 to 1.010 does not; eluents
          // allow 0.05 percent. Items that are neither flow nor eluent are always constant.
          return Math.Abs(StartValue - TargetValue) <= PELC200Method.MinFlowDiff;
        }
        else if (IsEluentItem)
        {
          return Math.Abs(StartValue - TargetValue) <= PELC200Method.MinPercDiff;
        }
        return true;
      }
    }
  }
}
