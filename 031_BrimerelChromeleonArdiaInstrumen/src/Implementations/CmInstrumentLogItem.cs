/*
 * Presents a client-library instrument log item through the connector's ICmInstrumentLogItem
 * interface. Each property read is forwarded to the wrapped item at the moment it is read, and no
 * values are stored here.
 */
#region Usings

using System;
using Mivotor.Chromeleon.Instruments.Client;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    internal class CmInstrumentLogItem : ICmInstrumentLogItem
    {
        private readonly IInstrumentLogItem m_InstrumentLogItem;

        public CmInstrumentLogItem(IInstrumentLogItem logItem)
        {
            // A null item fails here, at construction, so every getter below can use the field
            // without a null check.
            m_InstrumentLogItem = logItem ?? throw new ArgumentNullException(nameof(logItem));
        }

        public string Id => m_InstrumentLogItem.Id;
        public string ResourceId => m_InstrumentLogItem.ResourceId;
        public DateTimeOffset Time => m_InstrumentLogItem.Time;
        public double? RetentionTime => m_InstrumentLogItem.RetentionTime;
        public string User => m_InstrumentLogItem.User;
        public string Instrument => m_InstrumentLogItem.Instrument;
        public string Device => m_InstrumentLogItem.Device;
        public Uri InjectionUri => m_InstrumentLogItem.InjectionUri;
        /// <summary>
        /// ItemType is turned into text with ToString, so callers see its string form rather than
        /// the client library's type.
        /// </summary>
        public string ItemType => m_InstrumentLogItem.ItemType.ToString();
        public string Message => m_InstrumentLogItem.Message;
        public string TriggerName => m_InstrumentLogItem.TriggerName;
    }
}
