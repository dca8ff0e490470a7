namespace Framework
{
	using System.Collections.Generic;

	/// <summary>
	/// Start point of a region. The region keeps the last registered initial state and activates it
	/// when no other state is given.
	/// </summary>
	public class RTInitialState: RTState
	{
		/// <summary>
        /// Initializes a new instance of the <see cref="RTInitialState"/> class.
		/// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
		public RTInitialState(RTElement Parent, string uniqueName, object runContext)
            : base (Parent, uniqueName, runContext)
		{
		}

		/// <summary>
		/// Gets the transitions.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
        public override List<RTTransition> GetTransitions(RTEvent evt, ref List<RTElement> elements)
		{
			List<RTTransition> transitions = base.GetTransitions(evt, ref elements);
			// Only the first outgoing transition is followed; any others are never taken.
			transitions = GetOneTransition(transitions);

			return transitions;
		}
	}
}
