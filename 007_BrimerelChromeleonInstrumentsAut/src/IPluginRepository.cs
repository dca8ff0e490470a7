/*
 * Disposable container of plugin proxies with cancellable asynchronous start and stop, one
 * new-hardware event, and a method that accepts the configured device list. Plugins is a
 * SynchronizedCollection, which locks each individual operation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    public interface IPluginRepository : IDisposable
    {
        event EventHandler<NewHardwareEventArgs> OnNewHardwareConnected;
        Task StartAsync( System.Threading.CancellationToken token );
        Task StopAsync( System.Threading.CancellationToken token );

        void Add(IPluginProxy plugin);
        void Clear();

        void UpdateListOfConfiguredDevices(IList<DriverInstanceInfo> configuredDevices);

        System.Collections.Generic.SynchronizedCollection<IPluginProxy> Plugins { get; }
    }
}
