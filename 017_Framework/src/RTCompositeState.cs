namespace Framework
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Def: compositve state
	/// </summary>
	public class RTCompositeState: RTCommonState
	{
		/// <summary>
		/// The child regions
		/// </summary>
		private List<RTRegion> m_RTRegion;

		/// <summary>
        /// Initializes a new instance of the <see cref="RTCompositeState"/> class.
		/// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
		public RTCompositeState(RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
		{
			m_RTRegion = new List<RTRegion>();
        }

        internal void RegisterChild(RTRegion child)
        {
            m_RTRegion.Add(child);
        }

		/// <summary>
		/// Activates the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="elementHierarchy">The element hierarchy.</param>
        public override RTElement Activate(RTEvent evt, List<RTElement> elementHierarchy)
		{
            // The hierarchy is ordered leaf first, so its last entry is the child region on the
            // path. That entry is removed from the caller's list before the rest is passed down.
            RTRegion lastRegion = null;
            if (elementHierarchy != null && elementHierarchy.Count > 0)
            {
                lastRegion = elementHierarchy[elementHierarchy.Count-1] as RTRegion;
                if (elementHierarchy.Count == 1)
                {
                    // With the only entry consumed, the path ends here and the region falls back
                    // to its initial state.
                    elementHierarchy = null;
                }
                else
                {
                    elementHierarchy.RemoveAt(elementHierarchy.Count - 1);
                }
            }
            // Every orthogonal region is activated. Only the region on the path follows the
            // hierarchy; the others start from their initial state.
            foreach (RTRegion aRegion in m_RTRegion)
            {
                if (lastRegion == aRegion)
                {
                    aRegion.Activate(evt, elementHierarchy);
                }
                else
                {
                    aRegion.Activate(evt, null);
                }
            }
            // Returns the region on the path, or null when no path was given or its last entry was
            // not an RTRegion.
            return lastRegion;
		}

		/// <summary>
		/// Enters the specified evt.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <param name="transition">The transition.</param>
		public override void Enter(RTEvent evt, RTTransition transition)
		{
			// Own entry actions run before the regions are entered; Exit reverses this order.
			base.Enter(evt, transition);

			foreach (RTRegion aRegion in m_RTRegion)
			{
				aRegion.Enter(evt, transition);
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
			foreach (RTRegion aRegion in m_RTRegion)
			{
				aRegion.Exit(evt, transition);
			}

			// Regions exit before this state's own exit actions run.
			base.Exit(evt, transition);
		}

		/// <summary>
		/// Gets the transitions.
		/// </summary>
		/// <param name="evt">The event.</param>
		/// <returns></returns>
        public override List<RTTransition> GetTransitions(RTEvent evt, ref List<RTElement> elements)
		{
			List<RTTransition> allTransitions = new List<RTTransition>();
			List<RTTransition> regionTransitions = new List<RTTransition>();
			List<RTElement> stateElements = new List<RTElement>();
			bool isEmptyRegion = true;

            // This state is added to the visited elements before its regions add theirs.
            elements.Add(this);
			foreach (RTRegion aRegion in m_RTRegion)
			{
				regionTransitions = aRegion.GetTransitions(evt, ref elements);
				allTransitions.AddRange(regionTransitions);

				if (!aRegion.IsEmptyRegion())
				{
					isEmptyRegion = false;
				}
			}

			// No commands has been found in the orthogonal regions. Getting new
            // commands from this composite state.
			if (allTransitions.Count == 0)
			{
				// A user event that no region handles falls back to this state's own transitions.
				// Base events reach them only when every region is empty, which gives the
				// completion transition after all regions reach final states. A separate list is
				// passed, so these transitions do not add to the caller's visited elements.
				if (evt != null && ! (evt.Type is RTTransition.BaseEventType))
				{
					allTransitions = base.GetTransitions(evt, ref stateElements);
					// Only the first of this state's own transitions is kept.
					allTransitions = GetOneTransition(allTransitions);
				}
				else if (isEmptyRegion)
				{
					allTransitions = base.GetTransitions(evt, ref stateElements);
					allTransitions = GetOneTransition(allTransitions);
				}
			}

			return allTransitions;
		}

		/// <summary>
		/// Determines whether this instance has epsilon transition.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance has epsilon transition; otherwise, <c>false</c>.
		/// </returns>
		public override bool HasEpsilonTransition()
		{
			bool hasEpsilonTransition = false;

			foreach (RTRegion aRegion in m_RTRegion)
			{
				if (aRegion.HasEpsilonTransition())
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
			foreach (RTElement anElement in m_RTRegion)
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
            List<string> listStates = base.GetSnapshot();

            foreach (RTRegion aRegion in m_RTRegion)
            {
                foreach (string aState in aRegion.GetSnapshot())
                {
                    // Each region entry is prefixed with this state's name. For example, a region
                    // snapshot of R and R.S becomes C.R and C.R.S after this state's own entries.
                    listStates.Add(string.Format("{0}.{1}", UniqueName, aState));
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
			// A null snapshot leaves all regions untouched.
			if (snapshot != null)
			{
				Dictionary<string, List<string>> dictRegions = new Dictionary<string, List<string>>();

                // Remove the name of this element.
				foreach (string anItem in snapshot)
				{
                    // The split yields at most three parts: this name, the region name, and the
                    // rest. C.R opens the list for region R, and C.R.S.x adds R.S.x to it. Lines
                    // for a region not yet opened are dropped, so a region line must come before
                    // its children, which is the order GetSnapshot produces.
                    string[] args = anItem.Split(new char[] { '.' }, 3);
					if (args.Length > 0 && args[0] == UniqueName)
					{
					    if (args.Length == 2)
					    {
                            // A repeated C.R line replaces the list and drops the children
                            // collected so far.
                            dictRegions[args[1]] = new List<string>();
						}
						else if (args.Length > 2 && dictRegions.ContainsKey(args[1]))
						{
					        dictRegions[args[1]].Add(string.Format("{0}.{1}", args[1], args[2]));
						}
					}
				}

				// A region with no line in the snapshot is restored with null, which leaves it
				// with no current state.
				foreach (RTRegion aRegion in m_RTRegion)
				{
                    if (dictRegions.ContainsKey(aRegion.UniqueName))
                    {
					    aRegion.RestoreSnapshot(dictRegions[aRegion.UniqueName]);
                    }
                    else
                    {
                        aRegion.RestoreSnapshot(null);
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

            // Only the exact runtime type matches, not subclasses. Each region checks only its
            // current states.
            if (this.GetType() == element)
            {
                isCurrentState = true;
            }
            else
            {
                foreach (RTRegion aRegion in m_RTRegion)
                {
                    isCurrentState = aRegion.IsCurrentState(element);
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
