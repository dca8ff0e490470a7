/*
 * Holds one state's transitions, grouped by the event type key they fire on: outgoing ones in one
 * map and incoming ones in the other. RTTransition.SetTransitionData fills both maps, so a
 * transition shows up in GetTransitions only after that call. GetTransitions records this state in
 * the caller's element list, finds the outgoing transitions keyed by the event's type and keeps
 * those whose guard passes. Transitions keyed by BaseEventType.Undefined count as epsilon
 * transitions.
 */
using System;
using System.Collections.Generic;

/// @addtogroup RTE
/// @{

namespace Framework
{
  public class RTState : RTElement
  {
    public Dictionary<Enum, List<RTTransition>> OutgoingTransitionList
    {
      get { return m_outgoingTransition; }
    }
    public Dictionary<Enum, List<RTTransition>> IncomingTransitionList
    {
      get { return m_incomingTransition; }
    }

    private Dictionary<Enum, List<RTTransition>> m_outgoingTransition = new Dictionary<Enum, List<RTTransition>>();
    private Dictionary<Enum, List<RTTransition>> m_incomingTransition = new Dictionary<Enum, List<RTTransition>>();

    public RTState(RTElement Parent, string uniqueName, object runContext)
      : base(Parent, uniqueName, runContext)
    {
      RTRegion region = Parent as RTRegion;
      // The state registers with its parent only when that parent is an RTRegion; any other parent
      // leaves it unregistered.
      if (region != null) { region.RegisterChild(this); }

      m_outgoingTransition = new Dictionary<Enum, List<RTTransition>>();
      m_incomingTransition = new Dictionary<Enum, List<RTTransition>>();
    }

    public void AddOutgoingTransition(RTTransition transition)
    {
      // A null transition or one with no event type is silently ignored. Adding the same
      // transition twice stores it twice.
      if (transition != null && transition.EventType != null)
      {
        if (!m_outgoingTransition.ContainsKey(transition.EventType))
        { m_outgoingTransition[transition.EventType] = new List<RTTransition>(); }
        m_outgoingTransition[transition.EventType].Add(transition);
      }
    }

    public void AddIncomingTransition(RTTransition transition)
    {
      if (transition != null && transition.EventType != null)
      {
        if (!m_incomingTransition.ContainsKey(transition.EventType))
        { m_incomingTransition[transition.EventType] = new List<RTTransition>(); }
        m_incomingTransition[transition.EventType].Add(transition);

      }
    }

    public override List<RTTransition> GetTransitions(RTEvent evt, ref List<RTElement> elements)
    {
      List<RTTransition> transitionReturn = new List<RTTransition>();
      List<RTTransition> transitions = new List<RTTransition>();
      // A null event looks up the Undefined key, so it selects the same epsilon transitions that
      // HasEpsilonTransition reports.
      Enum key = RTTransition.BaseEventType.Undefined;

      // This state is appended even when no transition matches, so callers always see it in the
      // element list.
      elements.Add(this);

      if (evt != null) { key = evt.Type; }

      if (m_outgoingTransition.ContainsKey(key)) { transitions = m_outgoingTransition[key]; }
      foreach (RTTransition tran in transitions)
      {
        // Every guard in the list is evaluated, so several transitions may be returned. Each Guard
        // call also notifies the observer before and after it runs.
        if (tran.Guard(this, evt)) { transitionReturn.Add(tran); }
      }
      return transitionReturn;
    }

    public override bool HasEpsilonTransition()
    {
      Enum key = RTTransition.BaseEventType.Undefined;
      return (this.m_outgoingTransition.ContainsKey(key) && this.m_outgoingTransition[key].Count > 0);
    }

    public List<RTTransition> GetAllOutgoingTransitions()
    {
      List<RTTransition> allTransitions = new List<RTTransition>();

      foreach (List<RTTransition> transitionList in m_outgoingTransition.Values)
      {
        if (transitionList != null)
        {
          foreach (RTTransition transition in transitionList)
          {
            allTransitions.Add(transition);
          }
        }
      }
      return allTransitions;
    }

    public List<RTTransition> GetAllIncomingTransitions()
    {
      List<RTTransition> allTransitions = new List<RTTransition>();

      foreach (List<RTTransition> transitionList in m_incomingTransition.Values)
      {
        if (transitionList != null)
        {
          foreach (RTTransition transition in transitionList)
          {
            allTransitions.Add(transition);
          }
        }
      }
      return allTransitions;
    }

  } //End of class
}//End of namespace

/// @} doxygen end group definition
// kate: indent-width 2;
