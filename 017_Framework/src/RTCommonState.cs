namespace Framework
{
	/// <summary>
	/// Def: supports entry and exit actions, shared behavior
	/// </summary>
	public class RTCommonState: RTState
	{
        /// <summary>
		/// Defines the structure of handler methods for the run events
		/// </summary>
		public delegate void RunAction(RTEvent evt, RTTransition transition);

		/// <summary>
		/// Occurs when [on entry].
		/// </summary>
		public event RunAction OnEntry;
		/// <summary>
		/// Occurs when [on exit].
		/// </summary>
		public event RunAction OnExit;
		/// <summary>
		/// Occurs when [on do action].
		/// </summary>
		public event RunAction OnDoAction;

		/// <summary>
        /// Initializes a new instance of the <see cref="RTCommonState"/> class.
		/// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
        public RTCommonState(RTElement Parent, string uniqueName, object runContext)
            : base (Parent, uniqueName, runContext)
		{
		}

		/// <summary>
		/// Adds the entry action.
		/// </summary>
		/// <param name="action">The action.</param>
		public void AddEntryAction(RunAction action)
		{
			// Handlers are multicast, so adding the same delegate twice runs it twice.
			OnEntry += action;
		}

		/// <summary>
		/// Adds the exit action.
		/// </summary>
		/// <param name="action">The action.</param>
		public void AddExitAction(RunAction action)
		{
			OnExit += action;
		}

		/// <summary>
		/// Adds the do action.
		/// </summary>
		/// <param name="action">The action.</param>
		public void AddDoAction(RunAction action)
		{
			OnDoAction += action;
		}

		/// <summary>
		/// Enters the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		public override void Enter(RTEvent evt, RTTransition transition)
		{
            // The observer sees Entering before the entry handlers run and Running after them, so
            // a throwing handler leaves the state reported as Entering.
            WorkingStateChanged(RTElement.WorkingState.Entering);

            if (OnEntry != null)
			{
				OnEntry(evt, transition);
			}

            WorkingStateChanged(RTElement.WorkingState.Running);
		}

		/// <summary>
		/// Determines whether this instance can be left.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can be left otherwise, <c>false</c>.
		/// </returns>
		public override bool CanBeLeft(RTEvent evt, RTTransition transition)
		{
			// Plain states never block leaving; fork and join states override this to wait for all
			// branches.
			return true;
		}

		/// <summary>
		/// Exits the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		public override void Exit(RTEvent evt, RTTransition transition)
		{
            // Mirrors Enter: Exiting is reported before the exit handlers and Inactive after them.
            WorkingStateChanged(RTElement.WorkingState.Exiting);

            if (OnExit != null)
			{
				OnExit(evt, transition);
			}

            WorkingStateChanged(RTElement.WorkingState.Inactive);
		}

		/// <summary>
		/// Does the action.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		public virtual void DoAction(RTEvent evt, RTTransition transition)
		{
			// No working-state notifications are sent here; the state machine calls this right
			// after Enter on the entered element.
			if (OnDoAction != null)
			{
				OnDoAction(evt, transition);
			}
		}
	}
}
