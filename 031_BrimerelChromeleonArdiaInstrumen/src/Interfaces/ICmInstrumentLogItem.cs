#region Usings

using System;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Interface to access an instrument log item properties.
    /// </summary>
    public interface ICmInstrumentLogItem
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <returns>The id.</returns>
        string Id { get; }

        /// <summary>
        /// Gets the resource id.
        /// </summary>
        /// <returns>The resource id.</returns>
        string ResourceId { get; }

        /// <summary>
        /// Gets the time.
        /// </summary>
        /// <returns>The time.</returns>
        DateTimeOffset Time { get; }

        /// <summary>
        /// Gets the retention time in minutes.
        /// </summary>
        /// <returns>The retention time.</returns>
        double? RetentionTime { get; }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <returns>The user.</returns>
        string User { get; }

        /// <summary>
        /// Gets the system.
        /// </summary>
        /// <returns>The system.</returns>
        string Instrument { get; }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <returns>The device.</returns>
        string Device { get; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <returns>The result.</returns>
        Uri InjectionUri { get; }

        /// <summary>
        /// Gets the item type.
        /// </summary>
        /// <returns>The item type.</returns>
        string ItemType { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <returns>The message.</returns>
        string Message { get; }

        /// <summary>
        /// Gets the trigger name.
        /// </summary>
        /// <returns>The trigger name.</returns>
        string TriggerName { get; }
    }
}
