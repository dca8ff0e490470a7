using System;
/// @addtogroup RTE
/// @{

namespace Framework
{
  /// <summary>
  /// The generic implementation of data and methods to support a transition
  /// </summary>
  public class RTTransition : RTBase
  {
    #region Enums
    /// <summary>
    /// The possible transition sub-phases.
    /// </summary>
    public enum TransitionState
    {
      /// <summary>
      /// No guard or effect is running.
      /// </summary>
      Inactive,
      /// <summary>
      /// If there is any guard running.
      /// </summary>
      Guard,
      /// <summary>
      /// If there is any effect running.
      /// </summary>
      Effect,
    }

    /// <summary>
    /// The possible transition event types.
    /// </summary>
    public enum BaseEventType
    {
      /// <summary>
      /// Undefined event type.
      /// </summary>
      Undefined,
      /// <summary>
      /// Initial event type.
      /// </summary>
      Initial,
      /// <summary>
      /// Final event type.
      /// </summary>
      Final,
      /// <summary>
      /// Snapshot event type.
      /// </summary>
      Snapshot
    }
    #endregion //Enums

    #region Private data
    private Enum m_eventType;
    private RTState m_TargetRTState;
    #endregion //Private data

    #region Delegates
    /// <summary>
    /// Declaration of a delegate for check if a guard is possible.
    /// </summary>
    /// <param name="item">The element where it is performed.</param>
    /// <param name="evt">The event which triggers the transition.</param>
    public delegate bool GuardDelegate(RTElement item, RTEvent evt);
    /// <summary>
    /// Declaration of a delegate for processing an effect.
    /// </summary>
    /// <param name="item">The element where it is performed.</param>
    /// <param name="evt">The event which triggers the transition.</param>
    public delegate void EffectDelegate(RTElement item, RTEvent evt);
    #endregion //Delegates

    public event GuardDelegate OnGuard;
    /// <summary>
    /// Protected, so only this class and subclasses can raise or attach effects.
    /// </summary>
    protected event EffectDelegate OnEffect;

    public Enum EventType { get { return m_eventType; } }
    public RTState TargetRTState { get { return m_TargetRTState; } }

    public RTTransition(RTElement Parent, string uniqueName, RTElement TargetRTState, object runContext)
      : base(Parent, uniqueName, runContext)
    {
      // A target that is not an RTState becomes null, which leaves the transition unregistered in
      // SetTransitionData.
      m_TargetRTState = TargetRTState as RTState;
    }

    /// <summary>
    /// This set up the transition and add it to its parent state
    /// </summary>
    public void SetTransitionData(Enum eventType, GuardDelegate guard, EffectDelegate effect)
    {
      m_eventType = eventType;
      OnGuard = guard;
      OnEffect = effect;
      RTState parentState = Parent as RTState;
      if (parentState != null && m_TargetRTState != null) { parentState.AddOutgoingTransition(this); m_TargetRTState.AddIncomingTransition(this); }
    }

    /// <summary>
    /// Evaluate the guard
    /// </summary>
    public bool Guard(RTElement item, RTEvent evt)
    {
      // The observer sees Guard then Inactive. If the guard throws, the Inactive notice is never
      // sent.
      TransitionStateChanged(item, TransitionState.Guard);
      
      bool guardReturn;
      // With several handlers attached, only the last handler's result is returned.
      if (OnGuard != null) { guardReturn = OnGuard(item, evt); } else  // allow transition when no guard defined
        { guardReturn = true; }
      TransitionStateChanged(item, TransitionState.Inactive);
      return guardReturn;
    }

    /// <summary>
    /// Run the effect
    /// </summary>
    public void Effect(RTElement item, RTEvent evt)
    {
      // Same pairing as Guard. An exception in the effect skips the Inactive notice.
      TransitionStateChanged(item, TransitionState.Effect);
      if (OnEffect != null) { OnEffect(item, evt); }
      TransitionStateChanged(item, TransitionState.Inactive);
    }

    /// <summary>
    /// Notifies the observer that the transition sub-phase has changed
    /// </summary>
    public void TransitionStateChanged(RTElement element, TransitionState state)
    {
      // Without an observer, phase changes go unreported.
      if (m_observer != null) { m_observer.TransitionStateChanged(element, this, state); }
    }
  } //End of class
} //End of namespace

/// @} doxygen end group definition
// kate: indent-width 2;
