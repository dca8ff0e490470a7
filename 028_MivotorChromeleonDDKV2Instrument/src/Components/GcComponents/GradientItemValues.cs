/*
 * Holds the three values of one gradient step (rate, target value and hold time) in a double array
 * at indexes 0, 1 and 2. It records which of them were set through the property setters. SetValue
 * routes a value by RampItem to the matching setter. Steps collected with AddDuplicate are removed
 * in one pass by ClearDuplicates.
 */
using System.Collections.Generic;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
  /// <summary>
  /// Internal Class
  /// </summary>
  internal class GradientItemValues
  {
    #region Fields
    /// <summary>
    /// The default size matches the three indexes below.
    /// </summary>
    private const int DefaultNumberOfValues = 3;
    private const int RateIndex = 0;
    private const int TargetValueIndex = 1;
    private const int HoldTimeIndex = 2;
    private readonly int m_NumberOfValues;
    private readonly double[] m_Values;
    private readonly bool m_InitialStep;
    private bool m_RateWasSet;
    private bool m_ValueWasSet;
    private bool m_TimeWasSet;
    private IList<IPropertyStep> m_DuplicateStepsToDelete;
    #endregion

    #region Constructor
    /// <summary>
    /// Initialises a new instance of <see cref="GradientItemValues"/> class using <see cref="DefaultNumberOfValues"/> values
    /// </summary>
    internal GradientItemValues()
    {
      m_NumberOfValues = DefaultNumberOfValues;
      m_Values = new double[m_NumberOfValues];
    }

    /// <summary>
    /// Initialises a new instance of <see cref="GradientItemValues"/> class
    /// </summary>
    /// <param name="numberOfValues">The initial number of values</param>
    internal GradientItemValues(int numberOfValues)
    {
      // Rate, TargetValue and Holdtime index up to 2, so they need numberOfValues of at least 3.
      m_NumberOfValues = numberOfValues;
      m_Values = new double[m_NumberOfValues];
    }

    /// <summary>
    /// Initialises a new instance of <see cref="GradientItemValues"/> class
    /// </summary>
    /// <param name="intial">Indicates whether it is an intial step</param>
    internal GradientItemValues(bool intial)
    {
      m_NumberOfValues = DefaultNumberOfValues;
      m_Values = new double[m_NumberOfValues];
      m_InitialStep = intial;
    }

    #endregion

    #region Internal Properties

    internal double Rate
    {
      get { return Values[RateIndex]; }
      set
      {
        m_RateWasSet = true;
        Values[RateIndex] = value;
      }
    }

    internal double Holdtime
    {
      get { return Values[HoldTimeIndex]; }
      set
      {
        m_TimeWasSet = true;
        Values[HoldTimeIndex] = value;
      }
    }

    internal double TargetValue
    {
      get { return Values[TargetValueIndex]; }
      set
      {
        m_ValueWasSet = true;
        Values[TargetValueIndex] = value;
      }
    }

    /// <summary>
    /// Returns the backing array itself, so writes through it change the values without setting any
    /// WasSet flag.
    /// </summary>
    internal double[] Values
    {
      get { return m_Values; }
    }

    internal bool InitialStep
    {
      get { return m_InitialStep; }
    }

    internal bool RateWasSet
    {
      get { return m_RateWasSet; }
    }

    internal bool ValueWasSet
    {
      get { return m_ValueWasSet; }
    }

    internal bool TimeWasSet
    {
      get { return m_TimeWasSet; }
    }

    internal IPropertyStep RamStep { get; set; }
    internal IPropertyStep HoldStep { get; set; }

    #endregion

    #region Internal Methods
    
    /// <summary>
    /// A RampItem other than Rate, TargetValue or Hold matches no case and is ignored, leaving
    /// every flag unchanged.
    /// </summary>
    internal void SetValue(RampItem ri, double val)
    {
      switch (ri)
      {
        case RampItem.Rate:
          Rate = val;
          break;
        case RampItem.TargetValue:
          TargetValue = val;
          break;
        case RampItem.Hold:
          Holdtime = val;
          break;
      }
    }

    internal void AddDuplicate(IPropertyStep step)
    {
      // The list is created on the first call, even when step is null and nothing is added.
      if (m_DuplicateStepsToDelete == null)
        m_DuplicateStepsToDelete = new List<IPropertyStep>();

      if (step != null)
        m_DuplicateStepsToDelete.Add(step);
    }

    internal void ClearDuplicates()
    {
      if (m_DuplicateStepsToDelete != null)
      {
        foreach (var step in m_DuplicateStepsToDelete)
        {
          // Each entry is cast to IStep, and one already marked Removed is skipped, so Remove is
          // not called on it again.
          if (!((IStep)step).Removed)
            ((IStep)step).Remove();
        }

        m_DuplicateStepsToDelete.Clear();
        // Dropping the list means the next AddDuplicate starts a fresh one.
        m_DuplicateStepsToDelete = null;
      }
    }

    #endregion
  }
}
