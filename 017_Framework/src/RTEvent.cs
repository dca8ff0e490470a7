namespace Framework
{
	using System;

	/// <summary>
	/// Def: event is a toking used in a state machine to trigger transitions
	/// </summary>
	public class RTEvent
	{
		/// <summary>
		/// The event type identifier
		/// </summary>
		private Enum m_type;
		/// <summary>
		/// The additional data
		/// </summary>
		protected object m_additionalData;
        /// <summary>
        /// If the event task has been "done"
        /// </summary>
        private bool m_done;

        /// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		public Enum Type
		{
			// A BaseEventType value marks an internal event such as Initial, Final, Snapshot or
			// Undefined; any other enum is a user trigger.
			get
			{
				return m_type;
			}
		}

		/// <summary>
		/// Gets the additional data.
		/// </summary>
		/// <value>The additional data.</value>
		public object AdditionalData
		{
			get
			{
				return m_additionalData;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="RTEvent"/> is done.
        /// </summary>
        /// <value><c>true</c> if done; otherwise, <c>false</c>.</value>
        public bool Done
        {
            get
            {
                return m_done;
            }
            // Set by the worker thread once the event has been handled; SendEvent polls it to stop
            // blocking.
            set
            {
                m_done = value;
            }
        }


		/// <summary>
		/// Initializes a new instance of the <see cref="RTEvent"/> class.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="data">The data.</param>
		public RTEvent(Enum type, object data)
		{
			m_type = type;
			m_additionalData = data;
		}
	}
}
