using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using Brimerel.Automation.Motion.Devices.DalveRo;
using Brimerel.Automation.Motion.Devices.ThermotorClient;
using Brimerel.Automation.Motion.Devices.ThermotorTransportLayer;

namespace Brimerel.Automation.Motion.Devices.UpgradeLogic
{
    /// <summary>
    /// Brings every module of a configuration to its firmware version and settings, on a
    /// background thread: firmware through the module's bootloader (program, verify by checksum,
    /// reset), leaving its data EEPROM alone; then the settings, saved in the module.
    /// </summary>
    public class Upgrader
    {
        /// <summary>Memory regions never written by an upgrade (they hold factory data).</summary>
        public static readonly Collection<string> KeptRegions = new Collection<string> { "eeprom" };

        /// <summary>
        /// Set once by the constructor; these four are read by the worker thread with no lock.
        /// </summary>
        private readonly string assetsDirectory;
        private readonly MoverConfiguration config;
        private readonly Transport transport;
        private readonly bool force;
        /// <summary>
        /// Guards every field below: Run writes them on the worker thread while the properties are
        /// read from other threads.
        /// </summary>
        private readonly object sync = new object();
        private Thread worker;
        private int progress;
        private string stepDescription = string.Empty, failureReason = string.Empty;
        private bool complete, failed, likelyCorrupted;

        public Upgrader(string assetsDirectory, MoverConfiguration config, Transport transport, bool force)
        {
            // A null assets directory is accepted, unlike a null configuration or transport.
            if (config == null) throw new ArgumentNullException("config");
            if (transport == null) throw new ArgumentNullException("transport");
            this.assetsDirectory = assetsDirectory ?? string.Empty;
            this.config = config;
            this.transport = transport;
            this.force = force;
        }

        public int Progress { get { lock (sync) return progress; } }
        public string StepDescription { get { lock (sync) return stepDescription; } }
        public bool Complete { get { lock (sync) return complete; } }
        public bool Failed { get { lock (sync) return failed; } }
        public string FailureReason { get { lock (sync) return failureReason; } }
        /// <summary>The failure came after a module's flash was erased and before its new image was verified.</summary>
        public bool LikelyCorrupted { get { lock (sync) return likelyCorrupted; } }

        public void Start()
        {
            // An upgrader runs once; a second upgrade needs a new instance.
            if (worker != null)
                throw new InvalidOperationException("The upgrade has already been started.");
            worker = new Thread(Run) { IsBackground = true, Name = "Upgrader" };
            worker.Start();
        }

        private void Step(int done, int total, string description)
        {
            lock (sync)
            {
                // With no modules total is 0, so progress jumps to 100 rather than dividing by
                // zero. With 3 modules total is 6, and after 2 steps it reads 2 * 100 / 6 = 33.
                progress = total == 0 ? 100 : done * 100 / total;
                stepDescription = description;
            }
        }

        private void Run()
        {
            // Declared outside the try so the catch can tell whether the failure struck during
            // flashing.
            bool flashing = false;
            try
            {
                // Two steps per module, firmware then settings, which keeps progress monotonic
                // whether or not a step does any work.
                int total = config.Modules.Count * 2, done = 0;
                Checker.WithAnalogLink(transport, () =>
                {
                    foreach (ModuleConfiguration module in config.Modules)
                    {
                        string name = string.Format("module {0} ({1})", module.Address, module.Type);
                        Step(done, total, "Checking " + name);
                        ModuleVersionInfo info = Checker.Inspect(transport, module);
                        // One missing module aborts the whole run before any later module is
                        // touched.
                        if (!info.WasDetected)
                            throw new InvalidOperationException("The " + name + " was not detected.");
                        // With force set, the firmware is rewritten even when the module already
                        // reports the right version.
                        if (force || !info.HasCorrectVersion)
                        {
                            Step(done, total, "Loading firmware " + module.Version + " into " + name);
                            MemoryImage image = new MemoryImage();
                            // The image is read before the module is switched to its loader, so a
                            // missing or malformed file fails with the flash untouched and
                            // LikelyCorrupted false.
                            using (FileStream hex = new FileStream(Path.Combine(assetsDirectory, module.Firmware), FileMode.Open, FileAccess.Read))
                                HexFile.ReadHexFile(hex, image);
                            Thermotor t = new Thermotor(transport) { Address = (ulong)module.Address };
                            // A module already answering as the bootloader is driven directly,
                            // with no enter-loader request.
                            if (info.CurrentVersion != "bootloader")
                                t.EnterLoader();
                            ThermotorLoader loader = new ThermotorLoader(transport) { Address = (ulong)module.Address };
                            // Raised just before programming starts and cleared only after reset,
                            // so any failure from erase through reset reports a likely corrupted
                            // module.
                            flashing = true;
                            Programmer.Program(loader, KeptRegions, image);
                            Step(done, total, "Verifying firmware of " + name);
                            // The false argument selects checksum verification, not a
                            // byte-for-byte read-back.
                            Programmer.Verify(loader, KeptRegions, image, false);
                            loader.Reset();
                            flashing = false;
                            // Inspected again after the reset, so the version check reflects the
                            // firmware the module actually booted.
                            info = Checker.Inspect(transport, module);
                            if (!info.HasCorrectVersion)
                                throw new InvalidOperationException("The " + name + " reports version '" + info.CurrentVersion + "' after the upgrade.");
                        }
                        // Counted even when the firmware was already correct, so progress advances
                        // for skipped modules too.
                        done++;
                        if (!info.HasCorrectSettings)
                        {
                            Step(done, total, "Applying settings to " + name);
                            Thermotor t = new Thermotor(transport) { Address = (ulong)module.Address };
                            foreach (ModuleSetting s in module.Settings)
                                t.SettingSet(s.Name, s.Value);
                            // Saved only after every setting is written, so the module stores the
                            // full set in one go.
                            t.ConfigSave();
                        }
                        done++;
                    }
                    Step(done, total, "Done");
                });
                // Reached only when every module finished without an exception.
                lock (sync) complete = true;
            }
            catch (Exception e)
            {
                lock (sync)
                {
                    // Reason, corruption flag and failure flag change inside one lock, so a reader
                    // that sees Failed also sees the reason.
                    failureReason = e.Message;
                    likelyCorrupted = flashing;
                    failed = true;
                }
            }
        }
    }
}
