#region Usings

using System;
using System.Collections.Generic;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Represents an result or data injection which has the properties from the ResultInfo_XXXX device.
    /// </summary>
    public interface ICmInjection : IDisposable
    {
        /// <summary>
        /// The guid (unique ID) value of the injection.
        /// </summary>
        Guid Id { get; }

        /// <summary>
		/// The Chromeleon URI of the injection result from Chromeleon Server
		/// </summary>
		Uri Url { get; }

        /// <summary>
        /// The name of the sample
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The injections's status
        /// </summary>
        string Status { get; }

        /// <summary>
        /// The injection volume
        /// </summary>
        double? Volume { get; }

        /// <summary>
        /// The sample position
        /// </summary>
        string Position { get; }

        /// <summary>
        /// The method name
        /// </summary>
        string InstrumentMethodName { get; }

        /// <summary>
        /// The link to the raw data file.
        /// </summary>
        string RawFileUrl { get; }

        /// <summary>
        /// The injection type.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Property which gives information about an injection's total run time from start of the injection to the end of total sequence.
        /// </summary>
        double? RunTime { get; }

        /// <summary>
        /// The current injection start time.
        /// </summary>
        DateTimeOffset? StartTime { get; }

        /// <summary>
        /// Property which gets the current injection end time.
        /// </summary>
        DateTimeOffset? EndTime { get; }

        /// <summary>
        /// Property which gives information about the injection instrument method's run time.
        /// </summary>
        double? MethodRunTime { get; }

        /// <summary>
        /// Gets the list of signal information for an injection.
        /// </summary>
        /// <returns>List of signal information.</returns>
        IList<ICmSignalInfo> GetSignalInfo();
    }
}
