namespace Framework
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Threading;
	
	/// <summary>
	/// Def: class behavior machine
	/// </summary>
	public class RTSM: RTElement
	{
		/// <summary>
		/// SM contains only one region that owns all elements of the machine
		/// </summary>
		private RTRegion m_Region;
        /// <summary>
        /// element stored in this SM
        /// </summary>
        protected List<RTElement> m_Elements;
        /// <summary>
        /// transitions stored in this SM
        /// </summary>
        protected List<RTTransition> m_Transitions;
        /// <summary>
        /// signal the state of state machine running
        /// </summary>
        private bool m_running = false;
		/// <summary>
        /// The worker thread
		/// </summary>
		protected Thread m_WorkerThread = null;
		/// <summary>
		/// Event Queue of the State Machine
		/// </summary>
		private Queue<RTEvent> m_eventQueue = new Queue<RTEvent>();
		/// <summary>
		/// The last snapshot taken
		/// </summary>
        private List<string> m_snapshot = null;
        /// <summary>
        /// Event queue sync.
        /// </summary>
        private object m_EventSyncObject = new object();
        /// <summary>
        /// thread sync.
        /// </summary>
		private object m_ThreadSyncObject = new object();
        /// <summary>
        /// The sync object for snapshot
        /// </summary>
		private object m_SnapshotSyncObject = new object();

		/// <summary>
        /// Initializes a new instance of the <see cref="RTSM"/> class.
		/// </summary>
        /// <param name="runContext">The context for run.</param>
        public RTSM(object runContext)
            : base(null, "SM", runContext)
		{
			m_Elements = new List<RTElement>();
			m_Transitions = new List<RTTransition>();
            // The root has no parent, so it holds no reference to a containing machine.
            m_stateMachine = null;
		}

        internal void RegisterChild(RTRegion child)
        {
            // A machine holds exactly one region; registering another replaces it.
            m_Region = child;
        }

        /// <summary>
		/// Posts the event.
		/// </summary>
		/// <param name="rtEvent">The event to post.</param>
		/// <returns>True if event post success, otherwise false.</returns>
		public bool PostEvent(RTEvent rtEvent)
		{
            // The observer is told the queue is no longer empty before the event is enqueued.
            if (m_observer != null)
            {
                m_observer.EventQueueStateChanged(false);
            }
			// The queue is shared with the worker thread, so it is only touched under this lock.
			lock (m_EventSyncObject)
			{
				m_eventQueue.Enqueue(rtEvent);
			}

			return true;
		}

		/// <summary>
		/// Sends the event and blocked until the event has dealt with by the worker thread.
		/// </summary>
		/// <param name="rtEvent">The event to send.</param>
		/// <returns>True if event send success, otherwise false.</returns>
		public bool SendEvent(RTEvent rtEvent)
		{
            if (m_observer != null)
            {
                m_observer.EventQueueStateChanged(false);
            }
            lock (m_EventSyncObject)
			{
				m_eventQueue.Enqueue(rtEvent);
			}

            // This needs a running work loop; otherwise Done is never set and the call never
            // returns. It must not be called from the worker thread, such as from an action,
            // because that thread would wait on itself.
            do
            {
                // Wait until the event handling in the work thread is finished.
                Thread.Sleep(100);
            }
            while (!rtEvent.Done);

            return true;
		}

		/// <summary>
		/// Posts the event.
		/// </summary>
		/// <param name="type">The type of this event.</param>
		/// <param name="obj">The additional data.</param>
		/// <returns>True if event send success, otherwise false.</returns>
		public bool PostEvent(Enum type, object obj)
		{
			RTEvent evt = new RTEvent(type, obj);

			return PostEvent(evt);
		}

		/// <summary>
		/// Sends the event.
		/// </summary>
		/// <param name="type">The type of this event.</param>
		/// <param name="obj">The additional data.</param>
		/// <returns>True if event send success, otherwise false.</returns>
		public bool SendEvent(Enum type, object obj)
		{
			RTEvent evt = new RTEvent(type, obj);

			return SendEvent(evt);
		}

		/// <summary>
		/// Start a thread to work on the event loop.
		/// </summary>
		public void StartWorkLoop()
		{
			lock (m_ThreadSyncObject)
			{
				// A new thread is started only when none exists or the previous one has finished.
				// m_running is set before Start so the loop does not exit at once.
				if (m_WorkerThread == null || ! m_WorkerThread.IsAlive)
				{
					m_WorkerThread = new Thread(this.WorkLoop);
                    m_running = true;
					m_WorkerThread.Name = "StateMachineWorker";
					m_WorkerThread.Start();
				}
			}
		}

		/// <summary>
		/// Stop the work thread.
		/// </summary>
		public void StopWorkLoop()
		{
            // Cleared before taking the lock so the loop ends at its next check. The thread gets
            // up to one second to finish before it is aborted.
            m_running = false;
			lock (m_ThreadSyncObject)
			{
				Thread worker = m_WorkerThread;
				if (worker != null)
				{
                    worker.Join(1000);
                    if (worker.IsAlive)
                    {
                        worker.Abort();
                    }
                    m_WorkerThread = null;
				}
			}
		}

        /// <summary>
        /// Registers the observer.
        /// </summary>
        /// <param name="observer">The observer.</param>
        new public void RegisterObserver(IStateObserver observer)
        {
            // Only elements and transitions already in these lists get the observer. The method
            // hides the base one, so calling it through an RTBase reference sets the observer on
            // the machine alone.
            foreach (RTElement anElement in m_Elements)
            {
                anElement.RegisterObserver(observer);
            }

            foreach (RTTransition aTransition in m_Transitions)
            {
                aTransition.RegisterObserver(observer);
            }

            base.RegisterObserver(observer);
        }

        /// <summary>
        /// Determines whether [is running].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is running]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRunning()
        {
            return m_running;
        }

        /// <summary>
        /// State machine main working process.
        /// </summary>
		private void WorkLoop()
		{
			// Each run starts with an Initial event. With no current state nothing matches, so
			// ProcessEvent falls through to Initialize.
			ProcessEvent(new RTEvent(RTTransition.BaseEventType.Initial, null));

			RTEvent evt = null;
            while(m_running)
			{
				lock (m_EventSyncObject)
				{
					evt = null;

					// While the queue is empty the observer is told so on every pass, about every
					// 10 ms.
					if (m_eventQueue.Count > 0)
					{
						evt = m_eventQueue.Dequeue();
					}
                    else if (m_observer != null)
                    {
                        m_observer.EventQueueStateChanged(true);
                    }
				}

				if (evt != null)
				{
                    // Snapshot requests are served on the worker thread, so a snapshot is always
                    // taken between transitions and never in the middle of one.
                    if (evt != null && evt.Type is RTTransition.BaseEventType
						&& (RTTransition.BaseEventType)evt.Type == RTTransition.BaseEventType.Snapshot)
					{
						lock (m_SnapshotSyncObject)
						{
							m_snapshot = m_Region.GetSnapshot();
						}
					}
					else if (! ProcessEvent(evt))
					{
						Thread.Sleep(10);
					}
                    // Done is set for every dequeued event, including snapshot requests, which
                    // releases a waiting SendEvent.
                    evt.Done = true;
				}
				else
				{
					Thread.Sleep(10);
				}
			}
		}

		/// <summary>
		/// Processes the event.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
		public bool ProcessEvent(RTEvent evt)
		{
            List<RTElement> elements = new List<RTElement>();
			List<RTTransition> transitions = m_Region.GetTransitions(evt, ref elements);
            if (transitions.Count > 0)
            {
                // Every returned transition runs in order, for example one per orthogonal region.
                foreach (RTTransition transition in transitions)
                {
                    ExecuteTransition(evt, transition);
                }
            }
            else if (evt != null && evt.Type is RTTransition.BaseEventType
                && (RTTransition.BaseEventType)evt.Type == RTTransition.BaseEventType.Initial)
            {
                // Start.
                Initialize();
            }
            else if (m_Region.IsEmptyRegion() || (evt != null && evt.Type is RTTransition.BaseEventType
                && (RTTransition.BaseEventType)evt.Type == RTTransition.BaseEventType.Final))
            {
                // Force exit all states in this SM.
                Terminate();
                m_running = false;
                m_WorkerThread = null;
                if (m_observer != null)
                {
                    m_observer.WorkingStateChanged(this, RTElement.WorkingState.Inactive);
                }
            }

            // Each epsilon pass is a nested call, repeated while any active state reports an
            // epsilon transition. A final state always does, so a pass must move past it or clear
            // it for the recursion to stop.
            if (m_Region.HasEpsilonTransition())
            {
                // Trigger an "epsilon" event in order to process the next
                // transition
                ProcessEvent(new RTEvent(RTTransition.BaseEventType.Undefined, null));
            }

			return true;
		}

		/// <summary>
		/// Gets the child elements.
		/// </summary>
		/// <returns>List of element children</returns>
		public override List<RTElement> GetChildElements()
		{
			return new List<RTElement>(){m_Region};
		}

		/// <summary>
		/// Terminates this instance.
		/// </summary>
		private void Terminate()
		{
            // Exit runs with a null event and transition, so exit handlers must accept nulls.
            // Deactivate with null then clears every current state.
            m_Region.Exit(null, null);
            m_Region.Deactivate(null, null);
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		private void Initialize()
		{
			// Every element is reset first, which clears fork and join records and region states.
			// Entry handlers then receive a null event and transition.
			foreach (RTElement element in m_Elements)
			{
				element.Reset();
			}

            m_Region.Activate(null, null);
            m_Region.Enter(null, null);
		}

        /// <summary>
        /// Forces the specific element to be active.
        /// </summary>
        /// <param name="elementType">Type of the element.</param>
        /// <returns>True for success.</returns>
        public bool ActivateState(Type elementType)
        {
            // The first element in m_Elements whose exact type matches is used. Its path runs leaf
            // first up to, but not including, the top region; for example [S, R2, C] for state S
            // in region R2 of composite C. Only activation happens and no entry actions run. The
            // method returns false when the type is not found or activation returns null.
            bool success = false;
            RTElement aSource = null;
            foreach (RTElement anElement in m_Elements)
            {
                if (anElement.GetType() == elementType)
                {
                    aSource = anElement;
                    break;
                }
            }

            List<RTElement> elementHierarchy = new List<RTElement>();
            while (aSource != null && aSource != m_Region)
            {
                elementHierarchy.Add(aSource);
                aSource = aSource.Parent;
            }
            if (elementHierarchy.Count > 0)
            {
                success = m_Region.Activate(null, elementHierarchy) != null;
            }
            return success;
        }

		/// <summary>
		/// Gets the current snapshot.
		/// </summary>
		/// <returns>List of all active states in the hierarchy.</returns>
        public override List<string> GetSnapshot()
		{
            // This goes through the queue and blocks until the worker serves it, so the work loop
            // must be running and this must not be called from the worker thread.
            List<string> currentState = new List<string>();
			RTEvent evt = new RTEvent(RTTransition.BaseEventType.Snapshot, null);
			if (SendEvent(evt))
			{
				lock (m_SnapshotSyncObject)
				{
					// Returns the list the worker stored; it is not copied.
					currentState = m_snapshot;
				}
			}

			return currentState;
		}

        /// <summary>
        /// Restores the snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        public override void RestoreSnapshot(List<string> snapshot)
        {
            // Runs on the caller's thread without using the queue, and runs no entry or exit
            // actions. It expects the format GetSnapshot produces, starting with the top region's
            // name.
            m_Region.RestoreSnapshot(snapshot);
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
            return m_Region.IsCurrentState(element);
        }

		/// <summary>
		/// Execute the specific transition in the input event.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		/// <returns>
		/// True for exec success otherwise false.
		/// </returns>
		private bool ExecuteTransition(RTEvent evt, RTTransition transition)
		{
			bool result = false;

            // The target's chain runs from the target up to the root. Climbing from the source
            // stops at the first parent found on that chain, which is the lowest shared container.
            // For example, with A and B both in region R the chain is [B, R, ...]; A's parent R is
            // on it, so A exits and B is entered.
            List<RTElement> hierarchy = new List<RTElement>();
            RTElement target = transition.TargetRTState;
            RTElement source = transition.Parent;
            if (m_observer != null)
            {
                m_observer.TransitionIsExecuting(evt, transition);
            }
            RTElement aRegion = null;
            // For a self-transition the climb is skipped and no shared region is found, so only
            // the effect runs, with no exit or entry.
            if (target != source)
            {
                while (target != null)
                {
                    hierarchy.Add(target);
                    target = target.Parent;
                }

                // When this stops, source is the child of the shared container, and that whole
                // subtree is exited.
                while (source != null && source.Parent != null)
                {
                    if (source.Parent.IsAncestorOf(hierarchy))
                    {
                        aRegion = source.Parent;
                        break;
                    }
                    source = source.Parent;
                }
            }

            RTRegion aRTRegion = aRegion as RTRegion;
            bool canExit = true;
            if (source != null)
            {
                // CanBeLeft is asked even without a shared region, and a fork records the
                // transition here.
                canExit = source.CanBeLeft(evt, transition);
            }
            // Source now exits
            if (source != null && aRTRegion != null && canExit)
            {
                source.Exit(evt, transition);
                aRTRegion.Deactivate(evt, source as RTState);
            }

            // The effect runs between exit and entry and receives the climbed source, which may be
            // an ancestor of the transition's own state.
            transition.Effect(source, evt);

            // Target now enters
            if (source != null && aRTRegion != null)
            {
                // Cutting the chain at the shared region removes it and its ancestors, leaving the
                // path from the target up to the region's child, which Activate consumes from the
                // end.
                int index = hierarchy.IndexOf(aRTRegion);
                if (index >= 0)
                {
                    hierarchy.RemoveRange(index, hierarchy.Count - index);
                }
                RTElement activatedElement = aRTRegion.Activate(evt, hierarchy);
                if (activatedElement != null)
                {
                    // Only the top element on the path is entered here; a composite then enters
                    // its regions' current states in turn. Its do actions run right after.
                    activatedElement.Enter(evt, transition);

                    RTCommonState activatedState = activatedElement as RTCommonState;
                    if (activatedState != null)
                    {
                        activatedState.DoAction(evt, transition);
                    }
                    result = true;
                }
            }

			// False when no shared region was found or activation returned nothing to enter.
			return result;
		}
	}
}
