using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using Brimerel.Automation.Motion.Devices.ChargerCommon;
using Brimerel.Automation.Motion.Devices.Common;
using Brimerel.Automation.Motion.Devices.ThermotorClient;
using Brimerel.Automation.Motion.Devices.ThermotorTransportLayer;

namespace Brimerel.Automation.Motion.Devices.UpgradeLogic
{
    /// <summary>
    /// Compares each module of a configuration with what the Charger holds. The modules answer at
    /// their own addresses only in the mover's analog link mode, so the check switches the link
    /// and puts it back afterwards.
    /// </summary>
    public class Checker
    {
        /// <summary>Id of a module that runs its bootloader instead of an application.</summary>
        public const string LoaderId = "TMX-BOOT";
        /// <summary>Time the mover needs to switch its link mode.</summary>
        public const int LinkSwitchDelay = 200;

        private readonly MoverConfiguration config;
        private readonly Transport transport;

        public Checker(MoverConfiguration config, Transport transport)
        {
            if (config == null) throw new ArgumentNullException("config");
            if (transport == null) throw new ArgumentNullException("transport");
            this.config = config;
            this.transport = transport;
        }

        public bool CheckSucceeded { get; private set; }
        public bool IsUpToDate { get; private set; }
        public string FailureReason { get; private set; }

        /// <summary>One entry per configured module, or null when the Charger could not be checked.</summary>
        public Collection<ModuleVersionInfo> Check()
        {
            CheckSucceeded = false;
            IsUpToDate = false;
            try
            {
                Collection<ModuleVersionInfo> result = new Collection<ModuleVersionInfo>();
                WithAnalogLink(transport, () =>
                {
                    foreach (ModuleConfiguration module in config.Modules)
                        result.Add(Inspect(transport, module));
                });
                CheckSucceeded = true;
                IsUpToDate = true;
                foreach (ModuleVersionInfo info in result)
                    IsUpToDate &= info.WasDetected && info.HasCorrectVersion && info.HasCorrectSettings;
                return result;
            }
            catch (Exception e)
            {
                FailureReason = e.Message;
                return null;
            }
        }

        /// <summary>Runs action with the mover link in analog mode, restoring the mode after.</summary>
        internal static void WithAnalogLink(Transport transport, Action action)
        {
            Mover mover = new Mover(transport);
            float mode = mover.SettingGet("moverLinkMode");
            mover.SettingSet("moverLinkMode", (float)MoverLinkModeConstants.ANALOG);
            Thread.Sleep(LinkSwitchDelay);
            transport.Resynchronize();
            try
            {
                action();
            }
            finally
            {
                transport.Resynchronize();
                mover.SettingSet("moverLinkMode", mode);
            }
        }

        internal static ModuleVersionInfo Inspect(Transport transport, ModuleConfiguration module)
        {
            ModuleVersionInfo info = new ModuleVersionInfo
            {
                Address = module.Address,
                ModuleType = module.Type,
                RequiredVersion = module.Version,
                CurrentVersion = ""
            };
            Thermotor t = new Thermotor(transport) { Address = (ulong)module.Address };
            try
            {
                string id = t.Id();
                info.WasDetected = true;
                if (id.StartsWith(LoaderId, StringComparison.Ordinal))
                {
                    info.CurrentVersion = "bootloader";
                    return info;
                }
                ushort major, minor;
                string date;
                t.Version(out major, out minor, out date);
                info.CurrentVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", major, minor);
                info.HasCorrectVersion = info.CurrentVersion == module.Version;
                info.HasCorrectSettings = true;
                foreach (ModuleSetting s in module.Settings)
                    info.HasCorrectSettings &= t.SettingGet(s.Name) == s.Value;
            }
            catch (TransportLayerException)
            {
                info.WasDetected = false;
            }
            return info;
        }
    }
}
