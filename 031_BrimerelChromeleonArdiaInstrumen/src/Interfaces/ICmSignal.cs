#region Usings

using System;
using System.Collections.Generic;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Interfaces for <see cref="CmSignal"/>
    /// </summary>
    public interface ICmSignal : IDisposable
    {
        /// <summary>
        /// The chromeleon channel name.
        /// </summary>
        string Channel { get; }

        /// <summary>
        /// Gets the data from the signal buffer.
        /// </summary>
        IList<DataPoint> GetData();

        /// <summary>
        /// Gets the data from a specific timestamp.
        /// </summary>
        /// <param name="fromTimeStamp">From timestamp.</param>
        /// <returns></returns>
        IList<DataPoint> GetData(double fromTimeStamp);
    }
}
