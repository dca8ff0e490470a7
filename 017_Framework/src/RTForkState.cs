namespace Framework
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Def: represents the entry into two or more orthogonal contained within the same region of a compositve element
	/// </summary>
	public class RTForkState: RTState
	{
		/// <summary>
		/// The transitions those have been done 
		/// </summary>
		private List<string> m_done = new List<string>();

		/// <summary>
        /// Initializes a new instance of the <see cref="RTForkState"/> class.
		/// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="stateMachine">The state machine.</param>
        /// <param name="runContext">The context for run.</param>
        public RTForkState(RTElement Parent, string uniqueName, RTSM stateMachine, object runContext)
            : base(Parent, uniqueName, runContext)
		{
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

			// Each visit starts with no outgoing transitions recorded as fired.
			m_done = new List<string>();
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
			// Each outgoing transition is recorded once, when it asks to leave. The fork is left
			// only when all have fired. For example, with three outgoing transitions the first two
			// calls return false and the third returns true; a repeated name is not counted twice.
			if (! m_done.Contains(transition.UniqueName))
			{
				m_done.Add(transition.UniqueName);
			}

			return m_done.Count == GetAllOutgoingTransitions().Count;
		}

		/// <summary>
		/// Exits the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		public override void Exit(RTEvent evt, RTTransition transition)
		{
            // The fired list is kept here; it is cleared on the next Enter, on Reset or on
            // restore.
            WorkingStateChanged(RTElement.WorkingState.Exiting);
            WorkingStateChanged(RTElement.WorkingState.Inactive);
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public override void Reset()
		{
			m_done = new List<string>();
		}

		/// <summary>
		/// Gets the transitions.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
        public override List<RTTransition> GetTransitions(RTEvent evt, ref List<RTElement> elements)
		{
			List<RTTransition> transitions = base.GetTransitions(evt, ref elements);
			List<RTTransition> allTransitions = new List<RTTransition>();

			foreach (RTTransition aTransition in transitions)
			{
				// Branches that already fired are filtered out, so each outgoing transition fires
				// once per visit.
				if (! m_done.Contains(aTransition.UniqueName))
				{
					allTransitions.Add(aTransition);
				}
			}

			return allTransitions;
		}

		/// <summary>
		/// Gets the current snapshot.
		/// </summary>
		/// <returns>List of all active states in the hierarchy.</returns>
        public override List<string> GetSnapshot()
        {
            List<string> currentStates = base.GetSnapshot();

            foreach (String aState in m_done)
            {
                // Each fired transition is stored as ForkName.TransitionName after the fork's own
                // entries.
                currentStates.Add(string.Format("{0}.{1}", UniqueName, aState));
            }

            return currentStates;
        }

		/// <summary>
		/// Restores the state of the snapshot.
		/// </summary>
		/// <param name="snapshot">The snapshot.</param>
		public override void RestoreSnapshot(List<string> snapshot)
		{
			m_done = new List<string>();

			if (snapshot != null)
			{
                // Remove the name of this element.
                foreach (string anItem in snapshot)
                {
                    // Splitting into two parts keeps everything after the first dot as the
                    // transition name. Lines for other elements are ignored.
                    string[] args = anItem.Split(new char[] { '.' }, 2);
                    if (args.Length > 1 && args[0] == UniqueName)
                    {
                        m_done.Add(args[1]);
                    }
                }
			}
		}
	}
}
