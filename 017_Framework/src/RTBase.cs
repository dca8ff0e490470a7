namespace Framework
{
	using System;

	/// <summary>
	/// Def: The aggregateion of all base elements,
	/// Abstract, Not initialized from MDF; has parent and unique name.
	/// </summary>
	public class RTBase: MarshalByRefObject
	{
		/// <summary>
		/// The parent
		/// </summary>
		private RTElement m_Parent;
		/// <summary>
		/// The unique name
		/// </summary>
		/// <remarks>
        /// Defines behavior of its comparison
		/// </remarks>
		protected string m_sUniqueName;
		/// <summary>
		/// The context for run
		/// </summary>
		protected object m_runContext;
        /// <summary>
        /// Encapsulat state machine element
        /// </summary>
        protected RTSM m_stateMachine;
        /// <summary>
        /// The registered observer
        /// </summary>
        protected IStateObserver m_observer;

		/// <summary>
		/// Gets the parent.
		/// </summary>
		/// <value>The parent.</value>
		public RTElement Parent
		{
			get
			{
				return m_Parent;
			}
		}

		/// <summary>
		/// Gets the name of the unique.
		/// </summary>
		/// <value>The name of the unique.</value>
		public string UniqueName
		{
			get
			{
				return m_sUniqueName;
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="RTBase"/> class.
        /// </summary>
		/// <param name="Parent">The parent.</param>
		/// <param name="uniqueName">The unique name.</param>
        /// <param name="runContext">The context for run.</param>
		public RTBase(RTElement Parent, string uniqueName, object runContext)
		{
			m_Parent = Parent;
			m_sUniqueName = uniqueName;

            // Walk to the topmost ancestor, which is the root state machine, so every element
            // caches it. For the root itself Parent is null and m_stateMachine stays null.
            RTElement anElement = Parent;
            while (anElement != null && anElement.Parent != null)
            {
                anElement = anElement.Parent;
            }

            // If the top ancestor is not an RTSM, the cast leaves m_stateMachine null.
            m_stateMachine = anElement as RTSM;
            m_runContext = runContext;
		}

        /// <summary>
        /// Initializes the observer.
        /// </summary>
        /// <param name="observer">The registered observer</param>
        public void RegisterObserver(IStateObserver observer)
        {
            // Only one observer is kept; a later call replaces it and null silences notifications.
            m_observer = observer;
        }

		/// <summary>
		/// Make sure the Expiry Time is infinite for the leases
		/// </summary>
		/// <returns>null</returns>
		override public object InitializeLifetimeService()
		{
			// A null lease means infinite lifetime, so a remoted element is not collected while
			// clients still hold a proxy to it.
			return null; // Life Time - Long
		}
	}
}
