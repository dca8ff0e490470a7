namespace Framework
{
	using System.Collections.Generic;

	/// <summary>
	/// Def: provides a means for chaining one or several transitions into one or several other transitions; 
    /// used to merge transitions those coming from different states and those going to different states
	/// </summary>
	public class RTJunctionState: RTState
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RTJunctionState"/> class.
		/// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
        public RTJunctionState(RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
		{
		}

		/// <summary>
		/// Gets the transitions.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
        public override List<RTTransition> GetTransitions(RTEvent evt, ref List<RTElement> elements)
		{
			// Only the first outgoing transition from the base lookup is taken, so the order of
			// that list decides the branch.
			List<RTTransition> transitions = base.GetTransitions(evt, ref elements);
			transitions = GetOneTransition(transitions);

			return transitions;
		}
	}
}
