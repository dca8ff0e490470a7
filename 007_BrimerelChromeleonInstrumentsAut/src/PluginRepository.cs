/*
 * Keeps the loaded plugin proxies in a synchronized collection and forwards each proxy's
 * new-hardware event through one repository event. Add, Clear, StartAsync and StopAsync each lock
 * the collection's SyncRoot. StartAsync and StopAsync run on the thread pool and check the token
 * before each plugin; a plugin that throws is logged and the loop moves on. After stopping, the
 * stop task loops until no proxy reports a status other than Stopped. A cancellation during stop
 * is logged instead of faulting the task.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    public class PluginRepository : IPluginRepository, IDisposable
    {
        private ILog _log;
        private SynchronizedCollection<IPluginProxy> _collection;

        public event EventHandler<NewHardwareEventArgs> OnNewHardwareConnected;

        /// <summary>
        /// Starts with an empty collection.
        /// </summary>
        public PluginRepository(ILog log) : this(log, new SynchronizedCollection<IPluginProxy>()) { }

        public PluginRepository(ILog log, SynchronizedCollection<IPluginProxy> collection)
        {
            _collection = collection;
            _log = log;
        }

        public SynchronizedCollection<IPluginProxy> Plugins
        {
            get
            {
                return _collection;
            }
        }

        public void Add(IPluginProxy plugin)
        {
            lock (_collection.SyncRoot)
            {
                // Skipping a proxy already present also keeps its event from being subscribed
                // twice.
                if (!_collection.Contains(plugin))
                {
                    _collection.Add(plugin);
                    plugin.OnNewHardwareConnected += I_OnNewHardwareConnected;
                }
            }
        }

        private void I_OnNewHardwareConnected(object sender, NewHardwareEventArgs e)
        {
            // The proxy stays the sender, so subscribers receive the proxy, not the repository.
            OnNewHardwareConnected?.Invoke(sender, e);
        }

        public void Clear()
        {
            lock (_collection.SyncRoot)
            {
                // Each proxy is unsubscribed before it is disposed, and the list is emptied only
                // after every proxy has been handled.
                foreach (IPluginProxy p in _collection)
                {
                    p.OnNewHardwareConnected -= I_OnNewHardwareConnected;
                    p.Dispose();
                }
                _collection.Clear();
            }
        }

        private int ActivePlugInCount()
        {
            lock (_collection.SyncRoot)
            {
                // For a PluginProxy whose plugin never raised a status update, this counts it as
                // stopped, because NotifiedStatus starts at Stopped.
                return _collection.Count(p => p.NotifiedStatus != HardwareMonitorStatus.Stopped);
            }
        }

        public Task StartAsync(CancellationToken token)
        {
            // Passing the token to Task.Run as well means the task never starts if the token is
            // already cancelled. A cancellation inside the loop leaves the task cancelled, and
            // remaining plugins are not started.
            return Task.Run(() =>
           {
               lock (_collection.SyncRoot)
               {
                   _log.Info($"Starting {_collection.Count} plugins");
                   foreach (IPluginProxy p in _collection)
                   {
                       token.ThrowIfCancellationRequested();
                       try
                       {
                           p.Start();
                       }
                       catch (Exception ex)
                       {
                           _log.Error($"Plugin {p.DriverID} start", ex);
                       }
                   }
               }
           }, token);
        }

        private void StopAllPlugins(CancellationToken token)
        {
            lock (_collection.SyncRoot)
            {
                foreach (IPluginProxy p in _collection)
                {
                    token.ThrowIfCancellationRequested();
                    try
                    {
                        p.Stop();
                    }
                    catch (Exception ex)
                    {
                        _log.Error($"Plugin {p.DriverID} stop", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Ends only when the count reaches zero or the token is cancelled; cancellation throws
        /// OperationCanceledException, which StopAsync handles.
        /// </summary>
        private void WaitPluginsToStop(CancellationToken token)
        {
            _log.Info("Waiting for all plugins to stop");
            while (ActivePlugInCount() != 0)
            {
                token.ThrowIfCancellationRequested();
            }
            _log.Info("All plugins stopped");
        }

        public Task StopAsync(CancellationToken token)
        {
            return Task.Run(() =>
           {
               try
               {
                   StopAllPlugins(token);
                   WaitPluginsToStop(token);
               }
               catch (OperationCanceledException ex)
               {
                   _log.Error("Stop plugins cancelled", ex);
               }
           }, token);
        }

        #region IDisposable Support

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Clear();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Each proxy receives the same list instance and hands it on to its plugin.
        /// </summary>
        public void UpdateListOfConfiguredDevices(IList<DriverInstanceInfo> configuredDevices)
        {
            foreach (var plugin in Plugins)
            {
                plugin.UpdateListOfConfiguredDevices(configuredDevices);
            }
        }
    }
}
