/// @addtogroup RTE
/// @{

namespace Framework
{
  /// <summary>
  /// RTTransition sends a Guard or Effect notice, then an Inactive notice, for each guard or effect
  /// it runs. Implementations therefore see these phases in pairs, except when the guard or effect
  /// throws.
  /// </summary>
  public interface IStateObserver
  {
    /// <summary>
    /// call by RTElement to notify current running state, execution of state
    /// </summary>
    void WorkingStateChanged(RTElement element, RTElement.WorkingState state);

    /// <summary>
    /// call by RTTransition to notify current running state, gurad calculation or effect execution
    /// </summary>
    void TransitionStateChanged(RTElement element, RTTransition transition, RTTransition.TransitionState state);

    /// <summary>
    /// Outputs running messages/info.
    /// </summary>
    /// <param name="message">The message.</param>
    void StateActionRunning(string message);

    /// <summary>
    /// Prints running messages/info during evaluation of a guard.
    /// </summary>
    /// <param name="message">The message.</param>
    bool GuardRunning(string message);

    /// <summary>
    /// Print runnning messages/info during execution of an effect.
    /// </summary>
    /// <param name="message">The message.</param>
    void EffectRunning(string message);

    void TransitionIsExecuting(RTEvent evt, RTTransition transition);
    void EventQueueStateChanged(bool isEmpty);
  } // End of Interface
} //End of namespace

/// @} doxygen end group definition
// kate: indent-width 2;
