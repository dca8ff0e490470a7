/*
 * Connects to the Chromeleon discovery and instrument services and exposes the instruments whose
 * application URI is on the local host. The constructor runs Initialize, which logs on, sets up
 * the service scope, obtains an instrument license and creates the instrument access object. It
 * then snapshots the instrument list and subscribes to its changes. LocalInstruments is built
 * lazily under m_LocalInstrumentsLock, and every read also tries to connect each cached instrument
 * in parallel. A list change clears that cache so the next read rebuilds it, and raises
 * InstrumentListChanged for local additions and deletions and for resets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Mivotor.Chromeleon.Common;
using Mivotor.Chromeleon.Common.UserManagement.Logon;
using Mivotor.Chromeleon.Discovery.Client;
using Mivotor.Chromeleon.Instruments.Client;
using Mivotor.Common.Utilities;
using log4net;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;
using Brimerel.Chromeleon.Common.LicenseManagement;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    internal partial class ChromeleonAccessImplementation : IChromeleonAccessImplementation, IDisposable
    {
        /// <summary>
        /// Created in Initialize and kept for the lifetime of this object.
        /// </summary>
        private ServiceLocatorScope m_ServiceScope;
        private IDiscoveryAccess m_DiscoveryAccess;
        /// <summary>
        /// Created in InitInstrumentAccess; its Instruments list is the source for both the local
        /// cache and the snapshot.
        /// </summary>
        private IInstrumentAccess m_InstrumentAccess;

        /// <summary>
        /// Wrappers of the local instruments; null means the next LocalInstruments read rebuilds
        /// the list.
        /// </summary>
        private IList<ICmInstrument> m_LocalInstruments;

        /// <summary>
        /// All instruments as of the last list change, so that a deleted one can still be named.
        /// </summary>
        private IInstrument[] m_KnownInstruments;
        /// <summary>
        /// Guards the building and clearing of m_LocalInstruments against list-change events
        /// arriving concurrently.
        /// </summary>
        private readonly object m_LocalInstrumentsLock = new object();
        private readonly object lockObject = new object();
        private static readonly ILog m_Log = LogManager.GetLogger("Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector");

        public ChromeleonAccessImplementation()
        {
            m_Log.Info("Initializing ChromeleonAccessImplementation");

            Initialize();

            // The snapshot is taken before the handler is attached, because a deletion is looked
            // up in the previous snapshot.
            m_KnownInstruments = m_InstrumentAccess.Instruments.ToArray();
            m_InstrumentAccess.Instruments.ListChanged += OnInstrumentListChanged;

            m_Log.Info("Initialized ChromeleonAccessImplementation");
        }

        public event EventHandler<InstrumentListChangedEventArgs> InstrumentListChanged;

        public IList<ICmInstrument> LocalInstruments
        {
            // Each read rebuilds the list if a change cleared it and reruns the connect and
            // disconnect pass, so a read can block for up to 60 s.
            get
            {
                EnsureLocalInstruments();
                // The cache is read after the lock is released, so a list change in between can
                // leave it null; in that case an empty list is returned.
                return m_LocalInstruments ?? new List<ICmInstrument>();
            }
        }

        public ICmInstrument GetLocalInstrument(string instrumentName)
        {
            // Matches the name exactly and case-sensitively, returning null if no local instrument
            // has that name. It triggers the same rebuild and connect pass as LocalInstruments.
            return LocalInstruments.FirstOrDefault(i => i.Name == instrumentName);
        }

        private void Initialize()
        {
            try
            {
                m_DiscoveryAccess = DiscoveryAccess.Instance;
                // This may fully execute the services. In this case an exception is thrown afterwards,
                // because the required access to functionality is not possible, because this assembly
                // is loaded in the discovery access services.
                if (!LogonData.InitialisedComputerDefaultOrgUnit)
                {
                    LogonData.InitComputerDefaultOrgUnit(m_DiscoveryAccess.Source.DefaultOrgUnit);
                }
                // UriHelper is configured here, before any instrument URI is checked with
                // IsHostLocal.
                UriHelper.NamePolicy = LogonData.GlobalPolicies.NetworkNamePolicy;
                UriHelper.AsyncCaching = true;

                // These registrations take effect when the ServiceLocatorScope below is created
                // from this setup.
                var serviceSetup = new ServiceSetup(reg =>
                {
                    reg.RegisterDefaultServices();
                    reg.RegisterSingleton<ILicenseClient>(new LicenseClient());
                    reg.RegisterSingleton<IDiscoveryAccess>(DiscoveryAccess.Instance);
                });

                m_ServiceScope = new ServiceLocatorScope(serviceSetup);

                var licenseClient = new LicenseClient(true);

                // Logon runs before InitInstrumentAccess, which reads LogonData for the license
                // request and the user identification.
                LogonData.DoSchedulerLogon();

                m_DiscoveryAccess.Initialize(false);
                InitInstrumentAccess(licenseClient);
            }
            catch (Exception userException)
            {
                m_Log.Error(userException);

                // On any failure, Dispose is called on this partly set-up object and the exception
                // is rethrown, so the constructor fails.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Chooses the license flag, requests the license and then creates the instrument access
        /// object. Throws LicenseException if the license information is missing, or if neither
        /// StandardInstrumentIntegration nor InstrumentOperation is granted.
        /// </summary>
        private void InitInstrumentAccess(ILicenseClient licenseClient)
        {
            // try SII first
            var availableLicenses = licenseClient.GetInformation(new LicenseManagementInformationRequest { RequestLicenseTotal = true });

            if (availableLicenses == null || availableLicenses.LicenseTotal == null)
            {
                throw new LicenseException(typeof(ChromeleonAccess));
            }

            // StandardInstrumentIntegration is requested when its total count is above zero;
            // otherwise InstrumentOperation is requested. For example, a total of 0 for the first
            // selects the second.
            var preferredFlagAssignment = availableLicenses.LicenseTotal["StandardInstrumentIntegration"] > 0
                    ? new LicenseFlagAssignment("StandardInstrumentIntegration") // preferred
                    : new LicenseFlagAssignment("InstrumentOperation"); // not preferred

            // Freeze licenses
            LogonData.FreezeLicenseRequest(new FeatureSet(new LicenseFlagAssignments(preferredFlagAssignment)));

            // The request uses LogonData.RequestedLicenses, read after the freeze above.
            var licenseInfo = licenseClient.GetLicense(LogonData.LicenseUserIdentification, new FeatureSet(LogonData.RequestedLicenses));

            if (licenseInfo == null || licenseInfo.GrantedLicense == null || licenseInfo.GrantedLicense.LicenseIds == null)
            {
                throw new LicenseException(typeof(ChromeleonAccess));
            }

            // A granted StandardInstrumentIntegration license also sets the SII context;
            // InstrumentOperation alone is accepted without it.
            if (licenseInfo.GrantedLicense.LicenseIds.Contains("StandardInstrumentIntegration"))
            {
                InitSiiContext();
            }
            else if (!licenseInfo.GrantedLicense.LicenseIds.Contains("InstrumentOperation"))
            {
                throw new LicenseException(typeof(ChromeleonAccess));
            }

            // The access object is constructed on a worker thread, and this thread blocks until
            // its InitializationComplete event fires, the worker fails or 60 s have passed.
            var completionSource = new TaskCompletionSource<bool>();

            // TrySetResult, like TrySetException below, ignores every call after the first, so a
            // late event or fault cannot change the outcome.
            var initializationCompleteHandler = new EventHandler((sender, args) =>
            {
                completionSource.TrySetResult(true);
            });

            try
            {
                // A fault in the worker is passed to the completion source by the OnlyOnFaulted
                // continuation.
                Task.Run(() =>
                {
                    m_InstrumentAccess = new Mivotor.Chromeleon.Instruments.Client.InstrumentAccess(m_DiscoveryAccess);

                    // The handler is attached only after the constructor has returned.
                    m_InstrumentAccess.InitializationComplete += initializationCompleteHandler;
                }).ContinueWith(t => completionSource.TrySetException(t.Exception.InnerExceptions), TaskContinuationOptions.OnlyOnFaulted);

                // Wait returns false after 60 s without throwing. A forwarded fault makes it throw
                // an AggregateException, which is logged below and not rethrown.
                completionSource.Task.Wait(60000);
            }
            catch (Exception e)
            {
                m_Log.Error(e);
            }
            finally
            {
                // InstrumentAccess.DoInitialize can indirectly invokes InstrumentAccess.Dispose
                // this will dispose the Access and reset the m_InstrumentAccess to null
                // this will fail in Ensurelocal -->
                // no instrument access available even if we just checked that the initialization is complete
                if (m_InstrumentAccess != null)
                {
                    m_InstrumentAccess.InitializationComplete -= initializationCompleteHandler;
                }
            }

            // If the worker failed, or the access was reset to null, the access object is
            // constructed here synchronously, without waiting for InitializationComplete.
            if (m_InstrumentAccess == null)
            {
                m_InstrumentAccess = new Mivotor.Chromeleon.Instruments.Client.InstrumentAccess(m_DiscoveryAccess);
            }
        }

        /// <summary>
        /// Sets the SiiContext property through reflection on the runtime type of LogonUserData.
        /// Nothing happens if LogonUserData is null or has no public instance property of that
        /// name.
        /// </summary>
        private void InitSiiContext()
        {
            if (LogonData.LogonUserData != null)
            {
                PropertyInfo piSii = LogonData.LogonUserData.GetType().GetProperty("SiiContext", BindingFlags.Public | BindingFlags.Instance);
                if (piSii != null)
                {
                    // WCFLogonDecorator.SiiContext_get does not wait for services to be loaded, do not use this accessor --> use known guid directly 
                    var sii = new SiiContext("8842C1D1-274B-4AFC-8C45-466DD0D468A3");
                    sii.DiscoveryMode = SiiDiscoveryMode.Standard;
                    piSii.SetValue(LogonData.LogonUserData, sii);
                }
            }
        }

        /// <summary>
        /// The cache is cleared for every change type, but only additions, deletions and resets
        /// raise InstrumentListChanged.
        /// </summary>
        private void OnInstrumentListChanged(object sender, ListChangedEventArgs e)
        {
            m_Log.Info("Instruments list change detected of type " + e?.ListChangedType);

            lock (m_LocalInstrumentsLock)
            {
                m_LocalInstruments = null;
            }
            // The previous snapshot is kept because a deleted instrument is no longer in the live
            // list.
            var knownInstruments = m_KnownInstruments;
            m_KnownInstruments = m_InstrumentAccess.Instruments.ToArray();

            switch (e.ListChangedType)
            {
                default:
                    return;

                case ListChangedType.ItemAdded:
                    // For an addition, NewIndex points into the live list; an instrument that is
                    // not local raises no event.
                    var newInstrument = m_InstrumentAccess.Instruments.ElementAtOrDefault(e.NewIndex);
                    if (newInstrument != null && UriHelper.IsHostLocal(newInstrument.ApplicationUri))
                    {
                        m_Log.Info("Added instrument '" + newInstrument.Name + "'");
                        InstrumentListChanged?.Invoke(this, new InstrumentListChangedEventArgs(e.ListChangedType, newInstrument.Name));
                    }
                    break;

                case ListChangedType.ItemDeleted:
                    // For a deletion, NewIndex is the index the item had, so it is looked up in
                    // the old snapshot. With [A, B, C] and B deleted at index 1,
                    // knownInstruments[1] is B.
                    var delInstrument = knownInstruments?.ElementAtOrDefault(e.NewIndex);
                    if (delInstrument != null && UriHelper.IsHostLocal(delInstrument.ApplicationUri))
                    {
                        m_Log.Info("Deleted instrument '" + delInstrument.Name + "'");
                        InstrumentListChanged?.Invoke(this, new InstrumentListChangedEventArgs(e.ListChangedType, delInstrument.Name));
                    }
                    break;

                case ListChangedType.Reset:
                    // A reset carries no instrument name.
                    InstrumentListChanged?.Invoke(this, new InstrumentListChangedEventArgs(e.ListChangedType, null));
                    break;
            }
        }

        /// <summary>
        /// Builds the cache on first use after a clear, then on every call connects all cached
        /// instruments and disconnects any still connecting, all under the lock.
        /// </summary>
        private void EnsureLocalInstruments()
        {
            lock (m_LocalInstrumentsLock)
            {
                if (m_LocalInstruments == null)
                {
                    // Keeps only instruments whose ApplicationUri is on the local host and wraps
                    // each one in a CmInstrument.
                    m_LocalInstruments = m_InstrumentAccess.Instruments
                        .Where(instrument => UriHelper.IsHostLocal(instrument.ApplicationUri))
                        .Select(i => (ICmInstrument)new CmInstrument(i))
                        .ToList();
                }

                // Runs even when the cache was already built, so each read retries the
                // connections.
                EnsureInstrumentsConnectedParallelTasks(m_LocalInstruments);

                // Special handling of new 7.2 instruments.
                // They are marked for ServerOnAppBoot in CmInstrument.ApplyDefaultAppBootMap().
                // Now for the instruments that do not participate in server on app boot, we disconnect.
                foreach (var instrument in m_LocalInstruments)
                {
                    if (instrument.Connecting)
                    {
                        m_Log.Info("Disconnecting instrument " + instrument.Name);
                        instrument.Disconnect();
                    }
                }
            }
        }

        /// <summary>
        /// Starts one task per instrument and waits up to 60 s for all of them; an empty list
        /// returns at once.
        /// </summary>
        private static void EnsureInstrumentsConnectedParallelTasks(IList<ICmInstrument> instruments)
        {
            m_Log.Debug("EnsureInstrumentsConnectedParallelTasks starts");
            try
            {
                var tasksList = instruments.Select(instrument => Task.Factory.StartNew(() =>
                    instrument.EnsureInstrumentIsConnected())).ToArray();

                // On timeout, WaitAll returns false and the remaining tasks keep running. If any
                // task faults, the AggregateException is thrown here.
                Task.WaitAll(tasksList, 60000);
            }
            catch (AggregateException ae)
            {
                // Every inner exception is logged at Debug level and marked handled, so these
                // connection failures do not reach the caller.
                ae.Handle(e =>
                {
                    m_Log.Debug(e);
                    return true;
                });
            }
            m_Log.Debug("EnsureInstrumentsConnectedParallelTasks ends");
        }
    }
}
