namespace Framework
{
	/// <summary>
	/// Def:Final element in a state container
	/// </summary>
	public class RTFinalState: RTState
	{
		/// <summary>
        /// Initializes a new instance of the <see cref="RTFinalState"/> class.
		/// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
        public RTFinalState(RTElement Parent, string uniqueName, object runContext)
            : base (Parent, uniqueName, runContext)
		{
		}

		/// <summary>
		/// Determines whether this instance has epsilon transition.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance has epsilon transition; otherwise, <c>false</c>.
		/// </returns>
		public override bool HasEpsilonTransition()
		{
			// Always true, so reaching a final state triggers another epsilon pass. That lets the
			// enclosing composite take its completion transition once all its regions are empty.
			return true;
		}
	}
}
