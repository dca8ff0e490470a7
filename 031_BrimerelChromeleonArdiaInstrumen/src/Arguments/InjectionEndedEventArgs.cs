#region Usings

using System;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments
{
    /// <summary>
    /// Hold information regarding an injection end.
    /// </summary>
    public class InjectionEndedEventArgs
    {
        /// <summary>
        /// Obtains the injection URL for which the injection has ended.
        /// </summary>
        public Uri InjectionUrl { get; set; }

        /// <summary>
        /// Obtains the injection end time.
        /// </summary>
        public DateTimeOffset EndTime { get; set; }
    }
}
