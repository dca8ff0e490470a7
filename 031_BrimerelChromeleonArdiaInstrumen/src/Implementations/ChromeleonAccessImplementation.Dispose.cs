using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    internal partial class ChromeleonAccessImplementation
    {
        /// <summary>
        /// Releases what Initialize set up. It also runs when Initialize fails part way, so every
        /// field may still be null. Local instruments are disconnected and the cached list dropped.
        /// </summary>
        public void Dispose()
        {
            lock (lockObject)
            {
                if (m_InstrumentAccess != null)
                {
                    m_InstrumentAccess.Instruments.ListChanged -= OnInstrumentListChanged;
                }

                lock (m_LocalInstrumentsLock)
                {
                    if (m_LocalInstruments != null)
                    {
                        foreach (ICmInstrument instrument in m_LocalInstruments)
                        {
                            ChromeleonAccess.SafeInvoke(instrument.Disconnect);
                        }
                    }

                    m_LocalInstruments = null;
                }

                m_InstrumentAccess?.Dispose();
                m_InstrumentAccess = null;
                m_ServiceScope?.Dispose();
                m_ServiceScope = null;
                m_DiscoveryAccess = null;
            }
        }
    }
}
