using System;
using System.ComponentModel;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Common.Symbols.Helper;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.Data;
using Mivotor.Chromeleon.Instruments.Client;
using Mivotor.Common.Utilities;
using log4net;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Class CmInjection. This class represents an injection.
    /// </summary>
    internal partial class CmInjection : ICmInjection, IDisposable
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public Guid Id { get; internal set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public Uri Url { get; internal set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public string Status { get; internal set; }

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        /// <value>The volume.</value>
        public double? Volume { get; internal set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        public string Position { get; internal set; }

        /// <summary>
        /// Gets or sets the name of the instrument method.
        /// </summary>
        /// <value>The name of the instrument method.</value>
        public string InstrumentMethodName { get; internal set; }

        /// <summary>
        /// Gets or sets the file URL.
        /// </summary>
        /// <value>The file URL.</value>
        public string RawFileUrl { get; internal set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public string Type { get; internal set; }

        /// <summary>
        /// Gets or sets the run time of the injection.
        /// </summary>
        /// <value>The run time.</value>
        public double? RunTime { get; internal set; }

        /// <summary>
        /// Gets or sets the start time of the injection.
        /// </summary>
        /// <value>The start time.</value>
        public DateTimeOffset? StartTime { get; internal set; }

        /// <summary>
        /// Gets or sets the end time of the injection.
        /// </summary>
        /// <value>The end time.</value>
        public DateTimeOffset? EndTime { get; internal set; }

        /// <inheritdoc />
        public double? MethodRunTime { get; internal set; }

        /// <inheritdoc />
        public void Dispose()
        {
            // Only detaches the handler attached in the constructor. A second call is harmless,
            // because removing a delegate that is not attached does nothing.
            m_Instrument.OnlineExtracts.PropertyChanged -= OnlineExtractsOnPropertyChanged;
        }

        private void OnlineExtractsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The logger name matches the connector classes, so injection messages go to the same
        /// log4net logger.
        /// </summary>
        private static readonly ILog m_Log = LogManager.GetLogger("Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector");
    }
}
