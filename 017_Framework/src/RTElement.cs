namespace Framework
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Def: abstract element of all state elements
	/// </summary>
	public class RTElement: RTBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RTElement"/> class.
		/// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
        public RTElement(RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
		{
		}

		/// <summary>
		/// Activates the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="elementHierarchy">The element hierarchy.</param>
        public virtual RTElement Activate(RTEvent evt, List<RTElement> elementHierarchy)
        {
            // The base does nothing and returns null, which ExecuteTransition treats as nothing to
            // enter.
            return null;
        }

        /// <summary>
		/// Deactivates the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="elementHierarchy">The element hierarchy.</param>
        public virtual RTElement Deactivate(RTEvent evt, List<RTElement> elementHierarchy)
        {
            return null;
        }

		/// <summary>
		/// Enters the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		public virtual void Enter(RTEvent evt, RTTransition transition)
		{
            // Elements without actions still report both transitions in the same order as states
            // with actions.
            WorkingStateChanged(RTElement.WorkingState.Entering);
            WorkingStateChanged(RTElement.WorkingState.Running);
		}

		/// <summary>
		/// Determines whether this instance can be left.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		/// <returns>
		/// 	<c>true</c> if this instance [can be left] [the specified evt]; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool CanBeLeft(RTEvent evt, RTTransition transition)
		{
            return true;
		}


		/// <summary>
		/// Exits the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		public virtual void Exit(RTEvent evt, RTTransition transition)
		{
            WorkingStateChanged(RTElement.WorkingState.Exiting);
            WorkingStateChanged(RTElement.WorkingState.Inactive);
		}

		/// <summary>
		/// Determines whether [is ancestor of] [the specified element hierarchy].
		/// </summary>
		/// <param name="elementHierarchy">The element hierarchy.</param>
		/// <returns>
		/// 	<c>true</c> if [is ancestor of] [the specified element hierarchy]; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool IsAncestorOf(List<RTElement> elementHierarchy)
		{
		    // True when this element lies on the given ancestor chain. ExecuteTransition uses this
		    // to find the lowest container shared by source and target.
		    bool isAncestor = false;
            if (elementHierarchy != null)
            {
                if (elementHierarchy.Contains(this))
                {
                    isAncestor = true;
                }
            }
            
            return isAncestor;
		}

		/// <summary>
		/// Gets the transitions.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
        public virtual List<RTTransition> GetTransitions(RTEvent evt, ref List<RTElement> elements)
		{
			// A new list is returned on each call, so callers may add to it.
			List<RTTransition> allTransitions = new List<RTTransition>();

			return allTransitions;
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public virtual void Reset()
		{
		}

        /// <summary>
        /// Gets one transition from all
        /// </summary>
        /// <param name="transitions"></param>
        /// <returns></returns>
        protected List<RTTransition> GetOneTransition(List<RTTransition> transitions)
        {
            // Keeps only the first transition in list order. Empty input gives an empty list.
            List<RTTransition> oneTransition = new List<RTTransition>();

            if (transitions.Count > 0)
            {
                oneTransition.Add(transitions[0]);
            }

            return oneTransition;
        }

        /// <summary>
        /// Determines whether [has epsilon transition].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [has epsilon transition]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool HasEpsilonTransition()
        {
            // ProcessEvent keeps firing Undefined events while any active state reports true here.
            return false;
        }

        /// <summary>
        /// Gets the child elements.
        /// </summary>
        /// <returns></returns>
        public virtual List<RTElement> GetChildElements()
        {
            return new List<RTElement>();
        }

        public void WorkingStateChanged(WorkingState state)
        {
            // Without an observer, state changes are not reported.
            if (m_observer != null)
            {
                m_observer.WorkingStateChanged(this, state);
            }
        }

        /// <summary>
        /// Gets the current snapshot.
        /// </summary>
        /// <returns>List of all active states in the hierarchy.</returns>
        public virtual List<string> GetSnapshot()
        {
            // A leaf reports just its name. Containers prefix child entries with their own name
            // and a dot, and restore splits on dots, so a name containing a dot cannot be
            // restored.
            return new List<string>() {UniqueName};
        }

        /// <summary>
        /// Restores the state of the snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        public virtual void RestoreSnapshot(List<string> snapshot)
        {
        }

        /// <summary>
        /// Determines whether [is current state] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        /// 	<c>true</c> if [is current state] [the specified element]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsCurrentState(Type element)
        {
            bool isCurrentState = false;

            // Exact type equality; a subclass instance does not match.
            if (this.GetType() == element)
            {
                isCurrentState = true;
            }

            return isCurrentState;
        }

        /// <summary>
        /// Enter reports Entering then Running, and Exit reports Exiting then Inactive.
        /// </summary>
        public enum WorkingState
        {
            Inactive,
            Entering,
            Running,
            Exiting
        }
	}
}
