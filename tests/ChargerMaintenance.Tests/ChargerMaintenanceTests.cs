using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Brimerel.Automation.Motion.Devices.Common;
using Brimerel.Automation.Motion.Devices.ThermotorClient;
using ChargerSim;
using Xunit;

namespace ChargerMaintenance.Tests
{
    /// <summary>
    /// Exit codes asserted here: 0 success, 1 usage or argument error, 2 operation failed, 3 module
    /// lost while flashing, 4 version mismatch.
    /// </summary>
    public class ChargerMaintenanceTests
    {
        [Fact]
        public void ListVersionsAndPorts()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                ChargerRig.Result r = rig.Run("listVersions");
                Assert.Equal(0, r.Code);
                Assert.Equal(new[] { "2.0", "2.1" }, r.Out.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
                r = ChargerRig.Start(ChargerRig.Bin, "listPorts");
                Assert.True(r.Out.Contains(rig.Port), r + " / " + rig.Port);
            }
        }

        [Fact]
        public void ListVersionsOrdersTheirPartsAsNumbers()
        {
            // A fresh directory for each run. A string sort would put 2.10 before 2.9; the parts
            // must compare as numbers.
            string dir = Path.Combine(Path.GetTempPath(), "cm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "ChargerMaintenance.Assets"));
            foreach (string version in new[] { "2.9", "2.10" })
                File.WriteAllText(Path.Combine(dir, "ChargerMaintenance.Assets", "Charger_" + version + ".xml"), "");
            ChargerRig.Result r = ChargerRig.Start(dir, "listVersions");
            // Deleted before the asserts, so a failure leaves nothing behind.
            Directory.Delete(dir, true);
            Assert.Equal(0, r.Code);
            Assert.Equal(new[] { "2.9", "2.10" }, r.Out.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void VersionCheckAndUpgradeWithProgress()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                ChargerRig.Result r = rig.Run("versionCheck");
                // Without a version argument the check compares against the newest asset, 2.1, and
                // a mismatch gives 4. Checking against 2.0 gives 0.
                Assert.Equal(4, r.Code);
                Assert.Contains("Module 10 (X axis      ) : version 2.0 should be 2.1.", r.Out);
                Assert.Equal(0, rig.Run("versionCheck", "2.0").Code);
                r = rig.Run("upgrade", "2.1");
                Assert.True(r.Code == 0, r.ToString());
                Assert.Contains("Loading firmware 2.1 into module 40 (IO)", r.Out);
                Assert.Contains("Upgrade complete.", r.Out);
                Assert.Equal("2.1", rig.Module(10).Version);
                // Module 0's settings are kept through the upgrade.
                Assert.Equal(1.25f, rig.Module(0).Settings["gain"]);
                // The data EEPROM is kept, the mover link is put back.
                Assert.Equal(0, rig.Sim.Mover.Settings["moverLinkMode"]);
                r = rig.Run("versionCheck", "2.1");
                Assert.Equal(0, r.Code);
                Assert.Contains("version 2.1 ok.  Settings ok.", r.Out);
            }
        }

        [Fact]
        public void UpgradeSkipsCurrentModulesUnlessForced()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                // An unchanged loader log proves no firmware was sent to modules that are already
                // current. -f forces the load, and -q leaves the output empty.
                int before = rig.Module(0).Loader.Log.Count;
                Assert.Equal(0, rig.Run("-q", "upgrade", "2.0").Code);
                Assert.Equal(before, rig.Module(0).Loader.Log.Count);
                ChargerRig.Result r = rig.Run("-f", "-q", "upgrade", "2.0");
                Assert.Equal(0, r.Code);
                Assert.Equal("", r.Out);
                Assert.Contains((byte)105, rig.Module(0).Loader.Log);
            }
        }

        [Fact]
        public void ModuleLostWhileFlashingExits3AndNextUpgradeRecovers()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                // Module 10 stops answering after 30 replies, partway through the flash; -1 lets
                // it answer again. The module is left reporting its bootloader, and the next
                // upgrade must still succeed.
                rig.Module(10).AnswersLeft = 30;
                ChargerRig.Result r = rig.Run("upgrade", "2.1");
                Assert.Equal(3, r.Code);
                Assert.Contains("may have been corrupted", r.Err);
                rig.Module(10).AnswersLeft = -1;
                Assert.Contains("version bootloader should be 2.1", rig.Run("versionCheck", "2.1").Out);
                Assert.Equal(0, rig.Run("upgrade", "2.1").Code);
                Assert.Equal("2.1", rig.Module(10).Version);
            }
        }

        [Fact]
        public void MissingModuleIsReportedAndStopsTheUpgrade()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                // A silent module is reported by versionCheck and makes the upgrade fail with 2.
                rig.Sim.Silent.Add(40);
                Assert.Contains("Module 40 (IO          ) : not detected.", rig.Run("versionCheck", "2.0").Out);
                ChargerRig.Result r = rig.Run("upgrade", "2.0");
                Assert.Equal(2, r.Code);
                Assert.Contains("module 40 (IO) was not detected", r.Err);
            }
        }

        [Fact]
        public void BackupAndRestoreCalibrationAndLocations()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                string cal = Path.GetTempFileName(), loc = Path.GetTempFileName();
                Assert.Equal(0, rig.Run("backupCal", cal).Code);
                Assert.Equal(0, rig.Run("backupLocDB", loc).Code);
                Assert.Contains("Name=\"rack1\" X=\"120.5\"", File.ReadAllText(loc));
                File.WriteAllText(cal, File.ReadAllText(cal).Replace("\"0.25\"", "\"0.75\""));
                File.WriteAllText(loc, File.ReadAllText(loc).Replace("rack2", "rack9"));
                Assert.Equal(0, rig.Run("restoreCal", cal).Code);
                Assert.Equal(0, rig.Run("restoreLocDB", loc).Code);
                // Saved: a reset keeps them.
                rig.Sim.Mover.Handle(new byte[] { 83 });
                Assert.Equal(0.75f, rig.Sim.Mover.Calibration[0].Value);
                Assert.Equal("rack9", rig.Sim.Mover.Locations[2].Key);
                // A locations file fed to restoreCal is rejected by format with 2. A missing file
                // is also 2, while a missing argument is 1.
                ChargerRig.Result r = rig.Run("restoreCal", loc);
                Assert.Equal(2, r.Code);
                Assert.Contains("wrong format", r.Err);
                Assert.Equal(2, rig.Run("restoreLocDB", loc + ".missing").Code);
                Assert.Equal(1, rig.Run("backupCal").Code);
                File.Delete(cal);
                File.Delete(loc);
            }
        }

        [Fact]
        public void CaptureNarrowAndWideImages()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                string n = Path.GetTempFileName(), w = Path.GetTempFileName();
                Assert.Equal(0, rig.Run("capturen", n).Code);
                Assert.Equal(0, rig.Run("capturew", w).Code);
                // Binary greyscale header: width, height, maxval 255. The wide file is 14 header
                // bytes plus one byte per pixel: 14 + 320 × 80 = 25614.
                Assert.StartsWith("P5\n160 40\n255\n", File.ReadAllText(n));
                Assert.StartsWith("P5\n320 80\n255\n", File.ReadAllText(w));
                Assert.Equal(14 + 320 * 80, new FileInfo(w).Length);
                Assert.Equal(0, rig.Sim.Mover.Settings["moverLinkMode"]);
                ((SimIOModule)rig.Sim.Devices[40]).ReaderInstalled = false;
                ChargerRig.Result r = rig.Run("capturen", n);
                Assert.Equal(2, r.Code);
                Assert.Contains("Bar code reader not detected.", r.Err);
                // The failed capture still puts the mover link back.
                Assert.Equal(0, rig.Sim.Mover.Settings["moverLinkMode"]);
                File.Delete(n);
                File.Delete(w);
            }
        }

        [Fact]
        public void FactoryDataSavedToModule0AndRestored()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                // Restoring before anything is saved fails with 2. After saving, the restore must
                // undo the calibration and location edits; the mover counts two resets.
                ChargerRig.Result r = rig.Run("--expert", "restoreFactoryData");
                Assert.Equal(2, r.Code);
                Assert.Contains("Incomplete or missing factory data", r.Err);
                Assert.Equal(0, rig.Run("--expert", "saveFactoryData").Code);
                rig.Sim.Mover.Calibration[1] = new System.Collections.Generic.KeyValuePair<string, float>("zOffset", 9f);
                rig.Sim.Mover.Locations.Clear();
                Assert.Equal(0, rig.Run("--expert", "restoreFactoryData").Code);
                Assert.Equal(-1.5f, rig.Sim.Mover.Calibration[1].Value);
                Assert.Equal(new[] { "home", "rack1", "rack2" }, rig.Sim.Mover.Locations.Select(l => l.Key));
                Assert.Equal(1, rig.Sim.Mover.Settings["automatic"]);
                Assert.Equal(2, rig.Sim.Mover.Resets);
            }
        }

        [Fact]
        public void SerialNumberShownAndSet()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                Assert.Contains("Serial number 'CHG-000123'", rig.Run("serialNumber").Out);
                Assert.Equal(0, rig.Run("--expert", "setSerialNumber", "CHG-000124").Code);
                // The new serial number must survive a reset. Setting one without an argument
                // gives 1.
                rig.Sim.Mover.Handle(new byte[] { 83 });
                Assert.Contains("Serial number 'CHG-000124'", rig.Run("serialNumber").Out);
                Assert.Equal(1, rig.Run("--expert", "setSerialNumber").Code);
            }
        }

        [Fact]
        public void OptionsAndArgumentErrors()
        {
            // -h hides the expert commands and --expert -? lists them. An empty or unknown
            // command, a missing port and an unknown version all give 1. An asset folder without
            // files gives 2.
            ChargerRig.Result r = ChargerRig.Start(ChargerRig.Bin, "-V");
            Assert.Equal(0, r.Code);
            Assert.Matches(@"^Charger Maintenance Version 2\.1\.\d+\.\d+ Built on ", r.Out);
            r = ChargerRig.Start(ChargerRig.Bin, "-h");
            Assert.Equal(0, r.Code);
            Assert.DoesNotContain("saveFactoryData", r.Err);
            Assert.Contains("saveFactoryData", ChargerRig.Start(ChargerRig.Bin, "--expert -?").Err);
            Assert.Equal(1, ChargerRig.Start(ChargerRig.Bin, "").Code);
            Assert.Equal(1, ChargerRig.Start(ChargerRig.Bin, "bogus").Code);
            r = ChargerRig.Start(ChargerRig.Bin, "-p /dev/ttyUSBnone versionCheck");
            Assert.Equal(1, r.Code);
            Assert.Contains("does not exist", r.Err);
            Assert.Equal(1, ChargerRig.Start(ChargerRig.Bin, "-p /dev/ttyS0 upgrade 9.9").Code);
            r = ChargerRig.Start(Path.GetTempPath(), "listVersions");
            Assert.Equal(2, r.Code);
            Assert.Contains("Can't find asset files", r.Err);
        }
    }

    /// <summary>The module-side rules under the client stack, through the stand-in directly.</summary>
    public class ClientStackTests
    {
        /// <summary>
        /// Calls the simulator in-process; a null reply is turned into the same
        /// TransportLayerException a timeout gives.
        /// </summary>
        class Direct : ITransportLayer
        {
            public ChargerSimulator Sim = new ChargerSimulator();
            public void Transaction(ulong address, byte[] cmd, out byte[] result)
            {
                result = Sim.Dispatch((int)address, cmd);
                if (result == null) throw new TransportLayerException("Timed out waiting for module " + address + ".");
            }
        }

        [Fact]
        public void DataFilesRoundTripAndLengthBoundsData()
        {
            Direct link = new Direct();
            // Modules answer only after moverLinkMode is set to 1; the next test shows the
            // exception otherwise.
            link.Sim.Mover.Settings["moverLinkMode"] = 1;
            Thermotor da = new Thermotor(link) { Address = 0 };
            // A fresh image holds no files.
            Assert.Empty(EEUtility.GetDataFiles(da));
            MemoryStream a = new MemoryStream(), b = new MemoryStream();
            a.Write(new byte[] { 1, 2, 3 }, 0, 3);
            b.Write(Enumerable.Range(0, 100).Select(i => (byte)i).ToArray(), 0, 100);
            EEUtility.PutDataFiles(da, new Collection<DataFile> { new DataFile("charger.cal", a), new DataFile("locations.cdb", b) });
            Collection<DataFile> files = EEUtility.GetDataFiles(da);
            Assert.Equal(new[] { "charger.cal", "locations.cdb" }, files.Select(f => f.Name));
            Assert.Equal(3, files[0].Length);
            // Each file keeps its own length, 3 and 100, and the 100-byte file comes back intact
            // to its last byte.
            Assert.Equal(99, files[1].Data[99]);
            // A damaged image reads as no files.
            ((SimModule)link.Sim.Devices[0]).Eeprom[20] ^= 0xFF;
            Assert.Empty(EEUtility.GetDataFiles(da));
        }

        [Fact]
        public void ModulesAnswerOnlyOnTheAnalogLinkAndReportStatusText()
        {
            Direct link = new Direct();
            Thermotor x = new Thermotor(link) { Address = 10 };
            // Before moverLinkMode is 1 the module stays silent, so Id throws.
            Assert.Throws<TransportLayerException>(() => x.Id());
            link.Sim.Mover.Settings["moverLinkMode"] = 1;
            Assert.Equal("THERMOTOR X axis", x.Id());
            ThermotorException e = Assert.Throws<ThermotorException>(() => x.SettingGet("nosuch"));
            // The status code comes back on the exception together with its text.
            Assert.Equal(0x21, e.Status);
            Assert.Equal("An argument had an invalid value.", e.Message);
        }
    }
}
