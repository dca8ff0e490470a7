// Stand-in for the data system's discovery client (Mivotor.Chromeleon.Discovery.Client), the instrument
// access of its instrument client and the client utilities it uses (Mivotor.Common.Utilities): the
// instruments that discovery knows, the access object that lists them and tells when it is ready, and
// which URIs name this computer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Mivotor.Chromeleon.Common.UserManagement.Logon;
using Mivotor.Chromeleon.Discovery.Client;
using Mivotor.Chromeleon.Instruments.Client;

namespace Mivotor.Chromeleon.Discovery.Client
{
    public class DiscoverySource
    {
        /// <summary>The organisational unit this computer belongs to by default.</summary>
        public Guid DefaultOrgUnit { get; set; } = new Guid("6f1c0b9e-2d7a-4c55-9a1e-0c3f5b7d2e41");
    }

    public interface IDiscoveryAccess
    {
        DiscoverySource Source { get; }
        bool Initialized { get; }
        void Initialize(bool waitForServices);
        /// <summary>The instruments discovery has found.</summary>
        BindingList<IInstrument> Instruments { get; }
    }

    public class DiscoveryAccess : IDiscoveryAccess
    {
        public static DiscoveryAccess Instance { get; } = new DiscoveryAccess();

        public DiscoverySource Source { get; } = new DiscoverySource();
        public bool Initialized { get; private set; }
        public BindingList<IInstrument> Instruments { get; } = new BindingList<IInstrument>();

        public void Initialize(bool waitForServices) => Initialized = true;
    }
}

namespace Mivotor.Chromeleon.Instruments.Client
{
    /// <summary>The instruments that discovery knows, ready once discovery is initialized.</summary>
    public class InstrumentAccess : IInstrumentAccess
    {
        readonly IDiscoveryAccess m_Discovery;
        EventHandler m_InitializationComplete;
        bool m_Complete;

        public InstrumentAccess(IDiscoveryAccess discovery)
        {
            m_Discovery = discovery ?? throw new ArgumentNullException(nameof(discovery));
            Task.Run(() =>
            {
                if (!m_Discovery.Initialized)
                    m_Discovery.Initialize(true);
                EventHandler handlers;
                lock (this)
                {
                    m_Complete = true;
                    handlers = m_InitializationComplete;
                }
                handlers?.Invoke(this, EventArgs.Empty);
            });
        }

        public BindingList<IInstrument> Instruments => m_Discovery.Instruments;

        /// <summary>A handler added after initialization completed is called at once.</summary>
        public event EventHandler InitializationComplete
        {
            add
            {
                bool complete;
                lock (this)
                {
                    m_InitializationComplete += value;
                    complete = m_Complete;
                }
                if (complete)
                    value?.Invoke(this, EventArgs.Empty);
            }
            remove { lock (this) m_InitializationComplete -= value; }
        }

        public void Dispose()
        {
            lock (this)
                m_InitializationComplete = null;
        }
    }
}

namespace Mivotor.Common.Utilities
{
    public static class UriHelper
    {
        public static NetworkNamePolicy NamePolicy { get; set; }
        public static bool AsyncCaching { get; set; }

        /// <summary>True when the URI names this computer (its name, localhost or a loopback address).</summary>
        public static bool IsHostLocal(Uri uri)
        {
            if (uri == null)
                return false;
            string host = uri.Host;
            if (uri.IsLoopback || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return true;
            string shortName = host.Split('.')[0];
            return NamePolicy == NetworkNamePolicy.ShortName && string.Equals(shortName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }
    }

    public static class EnumerableExtensions
    {
        /// <summary>A copy of a sequence that another thread may change meanwhile: retried until a whole pass succeeds.</summary>
        public static List<T> SafeToList<T>(this IEnumerable<T> source)
        {
            if (source == null)
                return new List<T>();
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return source.ToList();
                }
                catch (InvalidOperationException) when (attempt < 10)
                {
                }
            }
        }
    }
}
