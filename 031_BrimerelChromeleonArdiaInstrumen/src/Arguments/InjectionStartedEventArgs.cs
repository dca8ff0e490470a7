#region Usings

using System;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments
{
    /// <summary>
    /// Hold information regarding an injection start.
    /// </summary>
    public class InjectionStartedEventArgs
    {
        /// <summary>
        /// Obtains the injection URL for which the injection has started.
        /// </summary>
        public Uri InjectionUrl { get; set; }

        /// <summary>
        /// Obtains the injection start time.
        /// </summary>
        public DateTimeOffset StartTime { get; set; }
    }
}
