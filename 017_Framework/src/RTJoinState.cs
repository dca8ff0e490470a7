namespace Framework
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Def: represents the combination of orthogonal regions within a compositve element into single flow of control; 
    /// the target of the transistion becomes active only when every "active" orthogonal region executs the transition.
	/// </summary>
	public class RTJoinState: RTState
	{
		/// <summary>
		/// The transitions those have been done.
		/// </summary>
		private List<string> m_done = new List<string>();

		/// <summary>
        /// Initializes a new instance of the <see cref="RTJoinState"/> class.
		/// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
        public RTJoinState(RTElement Parent, string uniqueName, object runContext)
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
			// Only the first arriving transition reports Entering and Running; later arrivals are
			// only recorded.
			if (m_done.Count == 0)
			{
                WorkingStateChanged(RTElement.WorkingState.Entering);
                WorkingStateChanged(RTElement.WorkingState.Running);
			}

			// Each incoming transition is counted once, even if it arrives again.
			if (! m_done.Contains(transition.UniqueName))
			{
				m_done.Add(transition.UniqueName);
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
			// Left only after every incoming transition has arrived. For example, with two
			// incoming transitions this is false after the first and true after the second.
			return m_done.Count == GetAllIncomingTransitions().Count;
		}

		/// <summary>
		/// Exits the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		public override void Exit(RTEvent evt, RTTransition transition)
		{
            WorkingStateChanged(RTElement.WorkingState.Exiting);
            WorkingStateChanged(RTElement.WorkingState.Inactive);

			// Clearing on exit makes the next visit count its arrivals from zero.
			m_done = new List<string>();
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
			List<RTTransition> allTransitions = new List<RTTransition>();

			// Outgoing transitions are offered only once all incoming transitions have arrived.
			if (m_done.Count == GetAllIncomingTransitions().Count)
			{
				allTransitions = base.GetTransitions(evt, ref elements);
			}

			return allTransitions;
		}

		/// <summary>
		/// Gets the snapshot.
		/// </summary>
		/// <returns>list of active states</returns>
        public override List<string> GetSnapshot()
        {
            List<string> currentStates = base.GetSnapshot();

            foreach (String aState in m_done)
            {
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
                    // Same format as the fork: JoinName.TransitionName, split at the first dot
                    // only.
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
