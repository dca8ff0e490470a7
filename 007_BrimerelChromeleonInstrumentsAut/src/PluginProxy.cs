/*
 * Wraps one autoconfiguration plugin behind IPluginProxy. Method calls and most properties pass
 * straight through to the plugin. The plugin's new-hardware event is raised again with the proxy
 * as sender, which the notification handler later casts back to IPluginProxy. Status reads the
 * plugin's live value, while NotifiedStatus keeps the last value the plugin pushed through its
 * status event, starting at Stopped. The repository's stop wait polls NotifiedStatus.
 */
using System;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.RTK_Communication;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    public class PluginProxy : IPluginProxy, IDisposable
    {
        private IAutoConfigurationPlugIn _plugin;
        private HardwareMonitorStatus _notifiedStatus;

        public event EventHandler<NewHardwareEventArgs> OnNewHardwareConnected;

        public PluginProxy(IAutoConfigurationPlugIn plugin)
        {
            _notifiedStatus = HardwareMonitorStatus.Stopped;
            _plugin = plugin ?? throw new ArgumentNullException(nameof(plugin));
            // Both subscriptions are removed in Dispose, which also disposes the plugin when it
            // implements IDisposable.
            _plugin.OnNewHardwareConnected += Plugin_OnNewHardwareConnected;
            _plugin.OnMonitorStatusUpdate += _plugin_OnMonitorStatusUpdate;
        }

        private void Plugin_OnNewHardwareConnected(object sender, NewHardwareEventArgs e)
        {
            // The sender is replaced with the proxy, so handlers can reach DriverBinaryName and
            // the other proxy members.
            OnNewHardwareConnected?.Invoke(this, e);
        }

        public IAutoConfigurationPlugIn Plugin
        {
            get
            {
                return _plugin;
            }
        }

        public HardwareMonitorStatus Status
        {
            get
            {
                return _plugin.Status;
            }
        }

        public HardwareMonitorStatus NotifiedStatus
        {
            get
            {
                return _notifiedStatus;
            }
        }

        public string DriverID
        {
            get
            {
                return _plugin.DriverID;
            }
        }

        /// <summary>
        /// Set by the service worker from the DriverItem enumeration. It stays null when that
        /// enumeration is empty and becomes an empty string when no DriverID matches.
        /// </summary>
        public string DriverBinaryName { get; set; }

        private void _plugin_OnMonitorStatusUpdate(object sender, HardwareMonitorStatusEventArgs e)
        {
            // Written on whatever thread the plugin raises the event and read by the repository's
            // stop wait.
            _notifiedStatus = e.Status;
        }

        public void Start()
        {
            _plugin.Start();
        }

        public void Stop()
        {
            _plugin.Stop();
        }

        public void UpdateListOfConfiguredDevices(System.Collections.Generic.IList<DriverInstanceInfo> configuredDevices)
        {
            _plugin.UpdateListOfConfiguredDevices(configuredDevices);
        }

        public DriverConfiguration SendFullConfiguration(string moduleID, string autoconfigurationID)
        {
            return _plugin.SendFullConfiguration(moduleID, autoconfigurationID);
        }

        #region IDisposable Support

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _plugin.OnMonitorStatusUpdate -= _plugin_OnMonitorStatusUpdate;
                    _plugin.OnNewHardwareConnected -= Plugin_OnNewHardwareConnected;
                    if (_plugin is IDisposable disposablePlugin)
                    {
                        disposablePlugin.Dispose();
                    }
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

    }
}
