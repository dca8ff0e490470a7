namespace Framework
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Def: partition of State Machine
    /// </summary>
    public class RTRegion : RTElement
    {
        /// <summary>
        /// The child states
        /// </summary>
        private List<RTState> m_State;
        /// <summary>
        /// Then initial state in the region
        /// </summary>
        private RTInitialState m_InitialState;
        /// <summary>
        /// The current state
        /// </summary>
        private List<RTState> m_CurrentState;

        /// <summary>
        /// This is a list, and it is returned live. A fork or join that refuses to be left stays
        /// current while its targets are added, so several states can be current at once.
        /// </summary>
        public List<RTState> CurrentState
        {
            get
            {
                return m_CurrentState;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RTRegion"/> class.
        /// </summary>
        /// <param name="Parent">The parent.</param>
        /// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
        public RTRegion(RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
            m_State = new List<RTState>();
            m_CurrentState = new List<RTState>();

            // The region registers itself with its parent. The machine keeps only the last region
            // registered, while a composite state appends each one.
            var sm = Parent as RTSM;
            if (sm != null)
            {
                sm.RegisterChild(this);
            }

            RTCompositeState state = Parent as RTCompositeState;
            if (state != null)
            {
                state.RegisterChild(this);
            }
        }

        internal void RegisterChild(RTState child)
        {
            m_State.Add(child);

            // A later initial state replaces an earlier one.
            var initial = child as RTInitialState;
            if (initial != null)
            {
                m_InitialState = initial;
            }
        }

        /// <summary>
        /// Activates the specified evt.
        /// </summary>
        /// <param name="evt">The event.</param>
        /// <param name="elementHierarchy">The element hierarchy.</param>
        public override RTElement Activate(RTEvent evt, List<RTElement> elementHierarchy)
        {
            // Same path rule as the composite: the last entry is the child state, and it is
            // removed from the caller's list.
            RTState lastActivated = null;
            if (elementHierarchy != null && elementHierarchy.Count > 0)
            {
                lastActivated = elementHierarchy[elementHierarchy.Count - 1] as RTState;
                if (elementHierarchy.Count == 1)
                {
                    elementHierarchy = null;
                }
                else
                {
                    elementHierarchy.RemoveAt(elementHierarchy.Count - 1);
                }
            }
            RTState current = null;
            // No path, or a path state that does not belong to this region, falls back to the
            // initial state.
            if (lastActivated != null && m_State.Contains(lastActivated))
            {
                current = lastActivated;
            }
            else
            {
                current = m_InitialState;
            }

            // An already current state is neither added again nor reactivated. Without an initial
            // state nothing is activated.
            if (current != null && !m_CurrentState.Contains(current))
            {
                m_CurrentState.Add(current);
                current.Activate(evt, elementHierarchy);
            }

            // Returns the state named by the path, or null when none was given, and the caller
            // enters what is returned. A default initial state is not returned.
            return lastActivated;
        }

        /// <summary>
        /// Enters the specified evt.
        /// </summary>
        /// <param name="evt">The event.</param>
        /// <param name="transition">The transition.</param>
        public override void Enter(RTEvent evt, RTTransition transition)
        {
            WorkingStateChanged(RTElement.WorkingState.Entering);
            WorkingStateChanged(RTElement.WorkingState.Running);

            // Every current state is entered, after the region itself reports Running.
            foreach (RTState state in m_CurrentState)
            {
                state.Enter(evt, transition);
            }
        }

        /// <summary>
        /// Determines whether this instance can be left.
        /// </summary>
        /// <param name="evt">The event.</param>
        /// <param name="transition">The transition.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can be left; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanBeLeft(RTEvent evt, RTTransition transition)
        {
            return true;
        }

        /// <summary>
        /// Exits the specified evt.
        /// </summary>
        /// <param name="evt">The event.</param>
        /// <param name="transition">The transition.</param>
        public override void Exit(RTEvent evt, RTTransition transition)
        {
            // Current states exit first, then the region clears them between reporting Exiting and
            // Inactive.
            foreach (RTState state in m_CurrentState)
            {
                state.Exit(evt, transition);
            }

            WorkingStateChanged(RTElement.WorkingState.Exiting);
            m_CurrentState.Clear();
            WorkingStateChanged(RTElement.WorkingState.Inactive);
        }

        /// <summary>
        /// Removes only the given state, and a state that is not current is ignored. Null clears
        /// every current state; Terminate relies on this.
        /// </summary>
        public void Deactivate(RTEvent evt, RTState element)
        {
            if (m_CurrentState.Contains(element))
            {
                m_CurrentState.Remove(element);
            }
            else if (element == null)
            {
                m_CurrentState.Clear();
            }
        }

        /// <summary>
        /// Gets the transitions.
        /// </summary>
        /// <param name="evt">The event.</param>
        /// <returns></returns>
        public override List<RTTransition> GetTransitions(RTEvent evt, ref List<RTElement> elements)
        {
            List<RTTransition> allTransitions = new List<RTTransition>();

            // Every current state contributes, which lets a fork and its targets both offer
            // transitions.
            foreach (RTState current in m_CurrentState)
            {
                List<RTTransition> order = current.GetTransitions(evt, ref elements);
                allTransitions.AddRange(order);
            }

            return allTransitions;
        }

        /// <summary>
        /// Determines whether this instance is empty region.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is empty region; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEmptyRegion()
        {
            // True when there is no current state or every current state is final; an empty list
            // counts as empty.
            bool isEmptyRegion = true;

            foreach (RTState current in m_CurrentState)
            {
                if (! (current is RTFinalState))
                {
                    isEmptyRegion = false;
                }
            }

            return isEmptyRegion;
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            // Drops the current states without running exit actions.
            m_CurrentState.Clear();
        }

        /// <summary>
        /// Determines whether [has epsilon transition].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [has epsilon transition]; otherwise, <c>false</c>.
        /// </returns>
        public override bool HasEpsilonTransition()
        {
            bool hasEpsilonTransition = false;

            foreach (RTState state in m_CurrentState)
            {
                if (state.HasEpsilonTransition())
                {
                    hasEpsilonTransition = true;
                    break;
                }
            }

            return hasEpsilonTransition;
        }

        /// <summary>
        /// Gets the child elements.
        /// </summary>
        /// <returns>
        /// List of element children
        /// </returns>
        public override List<RTElement> GetChildElements()
        {
            List<RTElement> children = new List<RTElement>();
            foreach (RTElement anElement in m_State)
            {
                children.Add(anElement);
            }
            return children;
        }

        /// <summary>
        /// Gets the snapshot.
        /// </summary>
        /// <returns>list of active states</returns>
        public override List<string> GetSnapshot()
        {
            // Region name first, then each current state's entries prefixed. For example, region R
            // with current state S gives R and R.S.
            List<string> listStates = base.GetSnapshot();
            foreach (RTState aState in m_CurrentState)
            {
                foreach (string state in aState.GetSnapshot())
                {
                    listStates.Add(string.Format("{0}.{1}", UniqueName, state));
                }
            }

            return listStates;
        }

        /// <summary>
        /// Restores the state of the snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        public override void RestoreSnapshot(List<string> snapshot)
        {
            // Replaces the current set directly, without entry or exit actions. A null snapshot
            // leaves the region with no current state.
            m_CurrentState = new List<RTState>();
            if (snapshot != null)
            {
                Dictionary<string, List<string>> dictStates = new Dictionary<string, List<string>>();

                // Remove the name of this element.
                foreach (string anItem in snapshot)
                {
                    // R.S marks state S as current, and R.S.x passes S.x to it. Deeper lines are
                    // kept only after their state's own line.
                    string[] args = anItem.Split(new char[] { '.' }, 3);
                    if (args.Length > 0 && args[0] == UniqueName)
                    {
                        if (args.Length == 2)
                        {
                            dictStates[args[1]] = new List<string>();
                        }
                        else if (args.Length > 2 && dictStates.ContainsKey(args[1]))
                        {
                            dictStates[args[1]].Add(string.Format("{0}.{1}", 
                                args[1], args[2]));
                        }
                    }
                }

                // Restored current states follow registration order, not snapshot order.
                foreach (RTState aState in m_State)
                {
                    if (dictStates.ContainsKey(aState.UniqueName))
                    {
                        m_CurrentState.Add(aState);
                        aState.RestoreSnapshot(dictStates[aState.UniqueName]);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [is current state] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        /// 	<c>true</c> if [is current state] [the specified element]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsCurrentState(Type element)
        {
            bool isCurrentState = false;

            if (GetType() == element)
            {
                isCurrentState = true;
            }
            else
            {
                foreach (RTState state in m_CurrentState)
                {
                    isCurrentState = state.IsCurrentState(element);
                    if (isCurrentState)
                    {
                        break;
                    }
                }
            }

            return isCurrentState;
        }
    }
}
