/*
 * Command-line maintenance tool for a Charger on a serial port. It lists firmware versions found
 * as Charger_*.xml files in the assets directory and checks or upgrades module firmware against
 * one of them. It also backs up and restores calibration and location-database data, to files or
 * to module 0, captures barcode reader images, and reads or writes the serial number. Main scans
 * the assets, picks a default port, then reads the arguments in order: options set static fields,
 * and the first command runs and ends the process through Environment.Exit. Version check and
 * upgrade open their own Transport, while the other commands share the static ChargerController,
 * connecting before work and disconnecting after.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Serialization;
using System.Text;
using System.Threading;
using System.IO.Ports;

using Brimerel.Automation.Motion.Devices.ThermotorClient;
using Brimerel.Automation.Motion.Devices.ThermotorTransportLayer;
using Brimerel.Automation.Motion.Devices.ChargerCommon;
using Brimerel.Automation.Motion.Devices.UpgradeLogic;
using Brimerel.Automation.Motion.Devices.ThermotorIOClient;

namespace Brimerel.Automation.Motion.Devices.ChargerMaintenance
{
    /// <summary>
    /// Main program
    /// </summary>
    class Program
    {
        // Name of directory containing asset files
        private const string AssetsDirectory = "ChargerMaintenance.Assets";

        // Additional datafiles
        private const string CalFileName = "charger.cal";
        /// <summary>
        /// Used both when writing the module 0 factory image and when matching the files read back
        /// from it, so changing a name makes images saved under the old name unreadable by
        /// RestoreFactoryData.
        /// </summary>
        private const string LocDBFileName = "locations.cdb";

        // explicitly specified port name
        private static string portName;
        // chargercontroller object.
        private static ChargerController controller;
        // reload module firmware even if versions match.
        private static bool force = false;
        /// <summary>
        /// Set by -q; suppresses the progress and status lines written to standard output, while
        /// error messages on standard error are still written.
        /// </summary>
        private static bool quiet = false;
        /// <summary>
        /// Set by --expert; it only changes which lines Usage prints, since Main dispatches every
        /// command whether or not it is set. It must come before -h on the command line to affect
        /// the help text.
        /// </summary>
        private static bool expert = false;

        #region Assembly Attribute Accessors

        /// <summary>
        /// Program name that prefixes the usage line and every error message.
        /// </summary>
        private static string AssemblyTitle
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (!string.IsNullOrEmpty(titleAttribute.Title))
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Product name printed by -V; when the attribute is absent the version line starts with "
        /// Version".
        /// </summary>
        private static string AssemblyProduct
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// Build timestamp derived from the file version: the third dotted part counts days from a
        /// fixed base date and the fourth counts two-second steps. For example, file version
        /// 1.0.500.1800 gives the base date plus 500 days and 3600 seconds, one hour into that day.
        /// A file version with fewer than four parts makes parts[3] throw.
        /// </summary>
        private static string AssemblyBuildDate
        {
            get
            {
                FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                string version = fileInfo.FileVersion;
                string[] parts = version.Split('.');
                DateTime buildDate = new DateTime(2000, 1, 1);
                buildDate = buildDate.AddDays(int.Parse(parts[2], CultureInfo.InvariantCulture));
                buildDate = buildDate.AddSeconds(int.Parse(parts[3], CultureInfo.InvariantCulture) * 2);

                // Formatted with the current culture's default date and time pattern.
                return buildDate.ToString();
            }
        }

        /// <summary>
        /// The assembly version, which is separate from the file version used for the build date;
        /// printed by -V.
        /// </summary>
        private static string AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Print usage information
        /// </summary>
        /// <param name="extraString">Extra string to display before the usage info</param>
        static void Usage(string extraString)
        {
            // The whole text is built first and written to standard error in one call; expert-only
            // lines appear only when --expert was parsed before the argument that triggered this
            // call.
            StringBuilder usageString = new StringBuilder();
            if (!string.IsNullOrEmpty(extraString))
            {
                usageString.AppendLine(extraString);
                usageString.AppendLine();
            }
            usageString.AppendLine("Usage: " + AssemblyTitle + " [-options...] command [arguments]");
            usageString.AppendLine();
            usageString.AppendLine("Options:");
            if (expert)
                usageString.AppendLine("   --expert                 Enable expert mode commands and options.");
            usageString.AppendLine("   -f                       Reload module firmware even if versions match.");
            usageString.AppendLine("   -p portName              Set the serial port to use.");
            usageString.AppendLine("   -q                       Execute quietly, and suppress most output.");
            usageString.AppendLine("   -h, -?, --help           Show this message and exit.");
            usageString.AppendLine("   -V                       Show the software version and exit.");
            usageString.AppendLine();
            usageString.AppendLine("Commands:");
            usageString.AppendLine("   listVersions             List the available versions.");
            usageString.AppendLine("   listPorts                List serial ports that have Chargers attached to them.");
            usageString.AppendLine("   versionCheck [version]   Check the firmware versions and settings.");
            usageString.AppendLine("   upgrade [version]        Upgrade firmware on the Charger.");
            usageString.AppendLine("   backupCal filename       Backup the mover calibration to the given file.");
            usageString.AppendLine("   restoreCal filename      Restore the mover calibration from the given file.");
            usageString.AppendLine("   backupLocDB filename     Backup the location database to the given file.");
            usageString.AppendLine("   restoreLocDB filename    Restore the location database from the given file.");
            usageString.AppendLine("   capturen filename        Perform a narrow-field barcode reader image capture.");
            usageString.AppendLine("   capturew filename        Perform a wide-field barcode reader image capture.");
            if (expert)
            {
                usageString.AppendLine("   saveFactoryData          Backup locDB and calibration data to module 0.");
                usageString.AppendLine("   restoreFactoryData       Restore locDB and calibration data from module 0.");
            }
            usageString.AppendLine("   serialNumber             Show the serial number stored on the controller.");
            if (expert)
                usageString.AppendLine("   setSerialNumber [number] Set the controller serial number.");
            usageString.AppendLine();
            // These codes match the Environment.Exit values used by Main and the command methods.
            usageString.AppendLine("Exit Codes:");
            usageString.AppendLine("   0  Success.");
            usageString.AppendLine("   1  Invalid option, command or command arguments.");
            usageString.AppendLine("   2  Operation failed.");
            usageString.AppendLine("   3  Serious failure; firmware or settings may have been corrupted.");
            usageString.AppendLine("   4  (versionCheck only) Firmware upgrade required.");
            // spew to stderr.
            Console.Error.Write(usageString.ToString());
            return;
        }

        /// <summary>
        /// Perform version checking on the Charger
        /// </summary>
        /// <param name="config"><code>MoverConfiguration</code> containing the desired version and corresponding assets.</param>
        static void VersionCheck(MoverConfiguration config)
        {
            // Any exception from opening the port, running the checker or printing the results
            // ends in exit code 2.
            try
            {
                Collection<ModuleVersionInfo> versions;
                bool checkSucceeded, isUpToDate;

                // The Transport wraps a new SerialPort for this call only and is disposed when the
                // using block ends, so the results are copied into locals first and printed
                // afterwards.
                using (Transport transport = new Transport(new SerialPort(portName)))
                {
                    // Open the port
                    transport.Open();
                    Checker checker = new Checker(config, transport);                
                    // Check returns per-module information, which may be null and is then not
                    // printed; CheckSucceeded and IsUpToDate are read from the checker after Check
                    // returns.
                    versions = checker.Check();
                    checkSucceeded = checker.CheckSucceeded;
                    isUpToDate = checker.IsUpToDate;
                }

                // Write some fun stuff to the console.
                if ((!quiet) && (versions != null))
                {
                    // One line per module. Detected modules report version and settings state, and
                    // a module with a wrong version shows the required version instead of its
                    // settings state. {0,2:D} right-aligns the address in two columns, and {1,-12}
                    // left-aligns the type in twelve.
                    foreach (ModuleVersionInfo version in versions)
                    {
                        if (version.WasDetected)
                        {
                            if (version.HasCorrectVersion && version.HasCorrectSettings)
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Module {0,2:D} ({1,-12}) : version {2} ok.  Settings ok.", version.Address, version.ModuleType, version.CurrentVersion));
                            else if (version.HasCorrectVersion)
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Module {0,2:D} ({1,-12}) : version {2} ok.  Settings incorrect.", version.Address, version.ModuleType, version.CurrentVersion));
                            else
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Module {0,2:D} ({1,-12}) : version {2} should be {3}.", version.Address, version.ModuleType, version.CurrentVersion, version.RequiredVersion));
                        }
                        else
                            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Module {0,2:D} ({1,-12}) : not detected.", version.Address, version.ModuleType));
                    }
                }
                // A failed check takes precedence over the up-to-date flag and exits 2, even if
                // module lines were already printed.
                if (!checkSucceeded)
                {
                    Console.Error.WriteLine("Version check failed.");
                    Environment.Exit(2);
                }
                // Exit 0 means up to date and exit 4 means an update is needed; -q suppresses only
                // the message, not the exit code.
                if (isUpToDate)
                {
                    if (!quiet)
                        Console.WriteLine("The Charger is up to date.");
                    Environment.Exit(0);
                }
                else
                {
                    if (!quiet)
                        Console.WriteLine("The Charger needs to be updated.");
                    Environment.Exit(4);
                }

            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Version check failed: " + e.Message);
                Environment.Exit(2);
            }
        }

        /// <summary>
        /// Perform an upgrade of the Charger.
        /// </summary>
        /// <param name="config"><code>MoverConfiguration</code> containing the desired version and corresponding assets.</param>
        static void Upgrade(MoverConfiguration config)
        {
            // Exceptions from opening the port, constructing the Upgrader or polling it are caught
            // below and give exit 2.
            try
            {
                using (Transport transport = new Transport(new SerialPort(portName)))
                {
                    // Open the port
                    transport.Open();
                    // force comes from -f and makes the upgrader reload firmware even when
                    // versions match. Once Start is called, the work is followed only through the
                    // properties polled below.
                    Upgrader upgrader = new Upgrader(AssetsDirectory, config, transport, force);
                    upgrader.Start();

                    // check to see whether the actual upgrade completed successfully.
                    int lastProgressPercent = 0;
                    string lastDescription = string.Empty;
                    // Polls every 50 ms until Complete or Failed is set, with no time limit. A
                    // line is printed only when the percentage or step text changes, formatted as
                    // the percentage right-aligned in three columns, e.g. " 45%: " followed by the
                    // description.
                    while (!upgrader.Complete && !upgrader.Failed)
                    {
                        int progress = upgrader.Progress;
                        string description = upgrader.StepDescription;
                        if ((progress != lastProgressPercent) ||
                            (description != lastDescription))
                        {
                            lastProgressPercent = progress;
                            lastDescription = description;
                            if (!quiet)
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,3:D}%: {1}", progress, description));
                        }
                        Thread.Sleep(50);
                    }
                    // Failed is tested first, so if both flags are set the run is treated as a
                    // failure.
                    if (upgrader.Failed)
                    {
                        Console.Error.WriteLine("Upgrade failed: " + upgrader.FailureReason);
                        // Exit 3 is used only when the upgrader marks the failure as likely to
                        // have corrupted the firmware; every other failure exits 2.
                        if (upgrader.LikelyCorrupted)
                        {
                            Console.Error.WriteLine("The Charger firmware may have been corrupted.");
                            Environment.Exit(3);
                        }
                        Environment.Exit(2);
                    }
                    else if (upgrader.Complete)
                    {
                        if (!quiet)
                            Console.WriteLine("Upgrade complete.");
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Upgrade failed: " + e.Message);
                Environment.Exit(2);
            }
            return;
        }

        /// <summary>
        /// save calibration and locdb to module 0
        /// </summary>
        static void SaveFactoryData()
        {
            // Reads the location database and calibration from the charger into memory, then
            // writes both as named data files to module 0 over a direct link. A connection failure
            // exits 2 at once; an exception inside is reported and also exits 2, while a normal
            // return lets Main exit 0.
            bool success = false;
            if (!controller.Connect(portName))
            {
                Console.Error.WriteLine(AssemblyTitle + ": Cannot connect to the charger.");
                Environment.Exit(2);
            }

            float moverLinkMode = 0;
            try
            {
                using (MemoryStream locDBdata = new MemoryStream())
                {
                    using (MemoryStream calData = new MemoryStream())
                    {
                        controller.LocDBBackup(locDBdata);
                        // Each stream is rewound after being filled so that whatever reads it next
                        // starts at offset 0 rather than at the end of the written data.
                        locDBdata.Seek(0, SeekOrigin.Begin);
                        controller.CalibrationBackup(calData);
                        calData.Seek(0, SeekOrigin.Begin);
                        // The current link mode is saved before the switch so the finally block
                        // can write the same value back.
                        controller.Mover.SettingGet("moverLinkMode", ref moverLinkMode);
                        try
                        {
                            // Switches the mover to ANALOG link mode, waits one second and
                            // resynchronizes the message transport before a Thermotor is created
                            // on that same transport.
                            controller.Mover.SettingSet("moverLinkMode", (float)MoverLinkModeConstants.ANALOG);
                            Thread.Sleep(1000);
                            controller.Mover.MessageTransport.Resynchronize();
                            Thermotor da = new Thermotor(controller.Mover.MessageTransport);
                            da.Address = 0; // Direct address da0.
                            // We could actually fetch this from the device, but it
                            // it only takes a cheap additional protocol call, and
                            // therefore not worth significant additional complexity.
                            ushort pversion, atype;
                            da.Protocol(out pversion, out atype);

                            DataFile calFile = new DataFile(CalFileName, calData);
                            DataFile locDBFile = new DataFile(LocDBFileName, locDBdata);
                            Collection<DataFile> files = new Collection<DataFile>();
                            files.Add(calFile);
                            files.Add(locDBFile);

                            // Both files go into one PutDataFiles call; success is set only after
                            // that call returns without throwing.
                            EEUtility.PutDataFiles(da, files);
                            success = true;
                        }
                        finally
                        {
                            // Runs even when the write throws: it resynchronizes, writes back the
                            // saved link mode and disconnects. An exception thrown here replaces
                            // any earlier one and is caught by the outer handler.
                            controller.Mover.MessageTransport.Resynchronize();
                            controller.Mover.SettingSet("moverLinkMode", moverLinkMode);
                            controller.Disconnect();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(AssemblyTitle + ": SaveFactoryData failed: " + e.Message);
                success = false;
            }
            // Only failure exits here; on success control returns to Main.
            if (!success)
                Environment.Exit(2);
        }
        /// <summary>
        /// restore data from module 0.
        /// </summary>
        static void RestoreFactoryData()
        {
            // Reads the data files from module 0 and, when both calibration and location database
            // are found, restores each to the controller and saves it. A connection failure exits
            // 2 before any setting is changed.
            if (!controller.Connect(portName))
            {
                Console.Error.WriteLine(AssemblyTitle + ": Cannot connect to the charger.");
                Environment.Exit(2);
            }
            bool success = false;
            
            // Both settings are read before anything changes so the finally blocks can put them
            // back.
            float moverLinkMode = 0, autoMode = 0;
            try
            {
                using (MemoryStream locDBdata = new MemoryStream())
                {
                    using (MemoryStream calData = new MemoryStream())
                    {
                        controller.Mover.SettingGet("moverLinkMode", ref moverLinkMode);
                        controller.Mover.SettingGet("automatic", ref autoMode);
                        // Becomes true once the calibration has been restored and saved, and makes
                        // the outer finally call ConfigSave again after automatic is written back.
                        bool restoreCalOnly = false;
                        try
                        {
                            // disable automatic mode to prevent module resets.
                            controller.Mover.SettingSet("automatic", 0);
                            Collection<DataFile> factoryImg = null;
                            try
                            {
                                controller.Mover.SettingSet("moverLinkMode", (float)MoverLinkModeConstants.ANALOG);
                                Thread.Sleep(1000);
                                controller.Mover.MessageTransport.Resynchronize();
                                Thermotor da = new Thermotor(controller.Mover.MessageTransport);
                                da.Address = 0; // Direct address da0.
                                // We could actually fetch this from the device, but it
                                // it only takes a cheap additional protocol call, and
                                // therefore not worth significant additional complexity.
                                ushort pversion, atype;
                                da.Protocol(out pversion, out atype);

                                // The result may be null and is checked below before use.
                                factoryImg = EEUtility.GetDataFiles(da);
                            }
                            finally
                            {
                                // Restores the link mode and waits one second before the restore
                                // steps use the mover again, whether or not reading the module
                                // succeeded.
                                controller.Mover.MessageTransport.Resynchronize();
                                controller.Mover.SettingSet("moverLinkMode", moverLinkMode);
                                Thread.Sleep(1000);
                            }
                            DataFile locDBFile = null;
                            DataFile calFile = null;
                            // At least two entries are needed. Names are matched exactly, other
                            // entries are ignored, and a repeated name keeps the later entry. For
                            // example, two copies of charger.cal and nothing else leave locDBFile
                            // null, so nothing is restored.
                            if ((factoryImg != null) && (factoryImg.Count >= 2))
                            {
                                foreach (DataFile file in factoryImg)
                                {
                                    if (file.Name == CalFileName)
                                        calFile = file;
                                    else if (file.Name == LocDBFileName)
                                        locDBFile = file;
                                }
                            }
                            if ((locDBFile != null) && (calFile != null))
                            {
                                // The stream covers Data from offset 0 for Length bytes.
                                using (MemoryStream tmp = new MemoryStream(calFile.Data, 0, calFile.Length))
                                    controller.CalibrationRestore(tmp);
                                // Calibration is restored and saved before the location database,
                                // so if the database restore throws, the calibration change has
                                // already been saved.
                                controller.Mover.ConfigSave();
                                restoreCalOnly = true;
                                using(MemoryStream tmp = new MemoryStream(locDBFile.Data, 0, locDBFile.Length))
                                    controller.LocDBRestore(tmp);
                                controller.Mover.LocDBSave();
                                success = true;
                            }
                            else
                                Console.Error.WriteLine(AssemblyTitle + ": Incomplete or missing factory data on module.");
                        }
                        finally
                        {
                            // Always runs: it puts automatic back, saves config when the
                            // calibration was restored, then resets the mover and disconnects.
                            // Missing factory data also takes this path and then exits 2, because
                            // success stays false.
                            controller.Mover.SettingSet("automatic", autoMode);
                            if (restoreCalOnly)
                                controller.Mover.ConfigSave();
                            controller.Mover.Reset();
                            controller.Disconnect();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(AssemblyTitle + ": RestoreFactoryData failed: " + e.Message);
                success = false;
            }
            if (!success)
                Environment.Exit(2);
        }

        /// <summary>
        /// Captures one barcode reader image through the IO module and writes it to fileName, with
        /// field selecting narrow or wide. The link mode is switched to ANALOG for the capture and
        /// restored in the finally block. Ends the process with exit 0 on success and 2 on failure.
        /// </summary>
        static void CaptureImage(int field, string fileName)
        {
            bool success = false;            
            if (!controller.Connect(portName))
            {
                Console.Error.WriteLine(AssemblyTitle + ": Cannot connect to the charger.");
                Environment.Exit(2);
            }
            
            float origLinkMode = 0;
            // The original link mode is read before the try so the finally can restore it.
            controller.Mover.SettingGet("moverLinkMode", ref origLinkMode);
            ThermotorIO io;
            ushort moduleVersion = 0, moduleType = 0;
            bool bcrInstalled = false, bcrBusy = false;
            ushort ignoredErrors = 0;
            bool ioBusy = false, imgAvail = false;
            ushort dataLen = 0;
            int imgLen = 0;
            byte[] bytes = null;
            try
            {
                try
                {
                    controller.Mover.SettingSet("moverLinkMode", (float)MoverLinkModeConstants.ANALOG);
                    Thread.Sleep(1000);
                    controller.Mover.MessageTransport.Resynchronize();
                    io = new ThermotorIO(controller.Mover.MessageTransport);
                    io.Address = 40;  // IO module is always 40.
                    // Protocol is called before any setting is written; the version and type it
                    // returns are not used further.
                    io.Protocol(ref moduleVersion, ref moduleType);
                    io.SettingSet("imageSelect", (float)field); // 1=bcrn, 2=bcrw
                    // BCRStatus fills installed, busy and an error count. The capture does not
                    // start when the reader is absent or already busy; the throw sends the message
                    // to the catch below.
                    io.BCRStatus(ref bcrInstalled, ref bcrBusy, ref ignoredErrors);
                    if (!bcrInstalled)
                    {
                        throw new InvalidOperationException("Bar code reader not detected.");
                    }
                    if (bcrBusy)
                    {
                        throw new InvalidOperationException("Bar code reader is busy.");
                    }
                    // gather the image.
                    io.BCRTakePicture();
                    // Polls status with no delay and no time limit until bcrBusy clears.
                    do
                    {
                        // wait for BCR to be done processing the command
                        io.BCRStatus(ref ioBusy, ref bcrBusy, ref ignoredErrors);
                    } while (bcrBusy);

                    // the BCR either timed out or successfully stored the data in its buffer.
                    // see how many bytes were stored, and what if anything went wrong.
                    io.BCRImageStatus(ref imgAvail, ref imgLen);
                    // imgLen is not used to size the output; the file receives whatever chunks
                    // BCRGetImageData returns.
                    if (!imgAvail)
                        throw new InvalidOperationException("No image is available.");
                    
                    // FileMode.Create truncates an existing file. The file is opened only after an
                    // image is known to be available, so a capture that fails earlier leaves an
                    // existing file untouched.
                    using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        // Reads chunks until a call reports zero length; each chunk writes dataLen
                        // bytes from the buffer that call filled.
                        while(true)
                        {
                            io.BCRGetImageData(ref dataLen, ref bytes);
                            if (dataLen == 0)
                                break;
                            else
                                stream.Write(bytes, 0, (int)dataLen);
                        }
                    }
                    success = true;
                }
                catch (Exception e)
                {
                    // The error is printed here and success stays false; the finally still
                    // restores the link mode and disconnects.
                    Console.Error.WriteLine(AssemblyTitle + ": Image capture failed: " + e.Message);
                }
            }
            finally
            {
                controller.Mover.MessageTransport.Resynchronize();
                controller.Mover.SettingSet("moverLinkMode", origLinkMode);
                controller.Disconnect();
            }
            
            // Both paths exit after the cleanup in finally, so control never returns to Main.
            if (!success)
                Environment.Exit(2);
            Environment.Exit(0);
        }

        /// <summary>
        /// Orders version names by their dot-separated parts. Parts that are both plain digits
        /// (NumberStyles.None allows no sign, spaces or separators) compare as integers, and other
        /// parts compare ordinally. For example, "1.9" against "1.10" compares 9 with 10 and
        /// returns a negative value, so 1.10 sorts later.
        /// </summary>
        private static int CompareVersionNames(string a, string b)
        {
            string[] pa = a.Split('.'), pb = b.Split('.');
            for (int k = 0; k < Math.Min(pa.Length, pb.Length); k++)
            {
                int na, nb, c;
                if (int.TryParse(pa[k], NumberStyles.None, CultureInfo.InvariantCulture, out na) &&
                    int.TryParse(pb[k], NumberStyles.None, CultureInfo.InvariantCulture, out nb))
                    c = na.CompareTo(nb);
                else
                    c = string.CompareOrdinal(pa[k], pb[k]);
                if (c != 0)
                    return c;
            }
            // When all common parts are equal, the name with fewer parts comes first ("1.2" before
            // "1.2.0"). A final ordinal comparison separates numerically equal names: "1.02"
            // against "1.2" compares '0' with '2' and returns a negative value, so only identical
            // strings return 0.
            int lc = pa.Length.CompareTo(pb.Length);
            return (lc != 0) ? lc : string.CompareOrdinal(a, b);
        }

        /// <summary>
        /// Main program
        /// </summary>
        /// <param name="args">Command line arguments</param>
        static void Main(string[] args)
        {
            // Filled only by the serialNumber command.
            string moverSerialNumber = null;
            List<string> versions = new List<string>();
            try
            {
                // Load the names of the available upgrade files
                DirectoryInfo assetsInfo = new DirectoryInfo(AssetsDirectory);
                // The assets path is relative and resolves against the current working directory.
                // A file named Charger_1.4.2.xml yields version "1.4.2". Any error here exits 2
                // before the arguments are read, even for -h.
                foreach (FileInfo configFileInfo in assetsInfo.GetFiles("Charger_*.xml"))
                {
                    // Trim off the file prefix and extension
                    string versionName = configFileInfo.Name.Substring("Charger_".Length);
                    versions.Add(versionName.Substring(0, versionName.Length - ".xml".Length));
                }
                // Numeric parts are compared as numbers, so the last entry, used as the
                // default version, is the greatest version.
                versions.Sort(CompareVersionNames);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(AssemblyTitle + ": Can't find asset files: " + e.Message);
                Environment.Exit(2);
            }
            // The controller is created once and shared by the commands. If its PortList holds
            // exactly one port, that port is the default; otherwise portName stays null until -p
            // sets it.
            controller = new ChargerController();
            if (controller.PortList.Count == 1)
                portName = controller.PortList[0];
            // Arguments are handled left to right. Options only set fields, and the first command
            // runs and exits, so options must come before the command and anything after the
            // command's own argument is ignored.
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                switch (arg)
                {
                    case "--expert":
                        expert = true;
                        break;
                    case "-f":
                        force = true;
                        break;
                    case "-p":
                        // A trailing -p with no name is ignored. The given name must match a port
                        // from SerialPort.GetPortNames, compared case-insensitively: "com3" is
                        // accepted when COM3 exists and is kept as typed.
                        if (i + 1 < args.Length)
                        {
                            portName = args[++i];
                            // check for -p and port name
                            List<string> portNames = new List<string>(SerialPort.GetPortNames());

                            if (!portNames.ConvertAll(n => n.ToUpper(CultureInfo.InvariantCulture)).Contains(portName.ToUpper(CultureInfo.InvariantCulture)))
                            {
                                Console.Error.WriteLine(AssemblyTitle + ": Serial port \"" + portName + "\" does not exist.");
                                Environment.Exit(1);
                            }
                        }
                        break;
                    case "-q":
                        quiet = true;
                        break;
                    // Exits before any later argument is seen.
                    case "-V":
                        Console.WriteLine(AssemblyProduct + " Version " + AssemblyVersion + " Built on " + AssemblyBuildDate);
                        Environment.Exit(0);
                        return;
                    case "-?":
                    case "-h":
                    case "--help":
                        // Returning from Main here ends the process with exit code 0.
                        Usage("");
                        return;
                    case "listVersions":
                        foreach (string version in versions)
                            Console.WriteLine(version);
                        Environment.Exit(0);
                        break;
                    case "listPorts":
                        foreach (string name in controller.PortList)
                            Console.WriteLine(name);
                        Environment.Exit(0);
                        break;
                    case "versionCheck":
                    case "upgrade":
                        if (string.IsNullOrEmpty(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Must select serial port to use");
                            Environment.Exit(1);
                        }
                        // Defaults to the last entry of the sorted list. When another argument
                        // follows, it is always taken as the version name, so "upgrade -q" looks
                        // up "-q" as a version and exits 1.
                        string upgradeVersion = versions[versions.Count - 1];
                        if (i + 1 < args.Length)
                        {
                            upgradeVersion = args[++i];
                            if (!versions.Contains(upgradeVersion))
                            {
                                Console.Error.WriteLine(AssemblyTitle + ": Unknown version '" + upgradeVersion + "'");
                                Environment.Exit(1);
                            }
                        }
                        MoverConfiguration config = null;
                        try
                        {
                            // Loads Charger_<version>.xml from the assets directory. An exception
                            // while opening or deserializing, or a root element of another type,
                            // leaves config null and exits 2.
                            using (FileStream xmlStream = new FileStream(Path.Combine(AssetsDirectory, "Charger_" + upgradeVersion + ".xml"), FileMode.Open, FileAccess.Read))
                            {
                                XmlSerializer xmlSer = new XmlSerializer(typeof(MoverConfiguration));
                                config = xmlSer.Deserialize(xmlStream) as MoverConfiguration;
                            }
                        }
                        catch
                        {
                            config = null;
                        }
                        if (config == null)
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Unable to load configuration file.");
                            Environment.Exit(2);
                        }
                        // Both methods end the process themselves with their own exit codes.
                        if (arg == "versionCheck")
                            VersionCheck(config);
                        else
                            Upgrade(config);
                        Environment.Exit(0);
                        return;
                    case "backupLocDB":
                    case "backupCal":
                        if (string.IsNullOrEmpty(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Must select serial port to use");
                            Environment.Exit(1);
                        }
                        string destFilename = string.Empty;
                        if (i + 1 < args.Length)
                            destFilename = args[++i];
                        else
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Missing destination filename.");
                            Environment.Exit(1);
                        }
                        if (!controller.Connect(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Cannot connect to the charger.");
                            Environment.Exit(2);
                        }
                        // The same arg chooses which backup runs; the named file is passed
                        // straight to the controller, and the charger is disconnected before exit
                        // 0.
                        if (arg == "backupLocDB")
                            controller.LocDBBackup(destFilename);
                        else
                            controller.CalibrationBackup(destFilename);
                        controller.Disconnect();
                        Environment.Exit(0);
                        return;
                    case "restoreLocDB":
                    case "restoreCal":
                        if (string.IsNullOrEmpty(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Must select serial port to use");
                            Environment.Exit(1);
                        }
                        string sourceFilename = string.Empty;
                        if (i + 1 < args.Length)
                            sourceFilename = args[++i];
                        else
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Missing source filename.");
                            Environment.Exit(1);
                        }
                        // The source file must exist before connecting; a missing file gives exit
                        // 2, not 1.
                        if (!File.Exists(sourceFilename))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": File '" + sourceFilename + "' does not exist.");
                            Environment.Exit(2);
                        }
                        if (!controller.Connect(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Cannot connect to the charger.");
                            Environment.Exit(2);
                        }
                        // Each restore is followed by its matching save call. An
                        // InvalidOperationException from either is reported as a wrong-format file
                        // and exits 2.
                        try
                        {
                            if (arg == "restoreLocDB")
                            {
                                controller.LocDBRestore(sourceFilename);
                                controller.Mover.LocDBSave();
                            }
                            else
                            {
                                controller.CalibrationRestore(sourceFilename);
                                controller.Mover.ConfigSave();
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": The backup file is in the wrong format.");
                            Environment.Exit(2);
                        }
                        controller.Disconnect();
                        Environment.Exit(0);
                        return;
                    case "capturen":
                    case "capturew":
                        if (string.IsNullOrEmpty(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Must select serial port to use");
                            Environment.Exit(1);
                        }
                        // Maps the command to the narrow or wide selector, which CaptureImage
                        // receives as an int.
                        int bcrField = (arg == "capturen") ? (int)ImageSelectContants.NARROW : (int)ImageSelectContants.WIDE;
                        string fileName = string.Empty;
                        if (i + 1 < args.Length)
                            fileName = args[++i];
                        else
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Missing destination filename.");
                            Environment.Exit(1);
                        }
                        CaptureImage(bcrField, fileName);
                        Environment.Exit(0);
                        return;
                    case "saveFactoryData":
                        if (string.IsNullOrEmpty(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Must select serial port to use");
                            Environment.Exit(1);
                        }
                        // SaveFactoryData exits 2 itself on failure and returns on success,
                        // reaching the exit 0 here.
                        SaveFactoryData();
                        Environment.Exit(0);
                        return;
                    case "restoreFactoryData":
                        if (string.IsNullOrEmpty(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Must select serial port to use");
                            Environment.Exit(1);
                        }
                        // Like SaveFactoryData, it exits 2 inside on failure and returns to exit 0
                        // here on success.
                        RestoreFactoryData();
                        Environment.Exit(0);
                        return;
                    case "serialNumber":
                        if (string.IsNullOrEmpty(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Must select serial port to use");
                            Environment.Exit(1);
                        }
                        if (!controller.Connect(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Cannot connect to the charger.");
                            Environment.Exit(2);
                        }
                        // The value is printed in single quotes after disconnecting, so an empty
                        // value shows as ''.
                        controller.Mover.SerialNumberGet(ref moverSerialNumber);
                        controller.Disconnect();
                        Console.WriteLine("Serial number '" + moverSerialNumber + "'");
                        Environment.Exit(0);
                        break;
                    // Dispatched whether or not --expert was given. The number is written,
                    // ConfigSave is called, then the controller is disconnected.
                    case "setSerialNumber":
                        if (string.IsNullOrEmpty(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Must select serial port to use");
                            Environment.Exit(1);
                        }
                        string serno = string.Empty;
                        if (i + 1 < args.Length)
                            serno = args[++i];
                        else
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Missing serial number.");
                            Environment.Exit(1);
                        }
                        if (!controller.Connect(portName))
                        {
                            Console.Error.WriteLine(AssemblyTitle + ": Cannot connect to the charger.");
                            Environment.Exit(2);
                        }
                        controller.Mover.SerialNumberSet(serno);
                        controller.Mover.ConfigSave();
                        controller.Disconnect();
                        Environment.Exit(0);
                        break;
                    // An unknown option or command prints the usage text headed by the offending
                    // token and exits 1.
                    default:
                        Usage("Unrecognized command line argument \"" + args[i] + "\".");
					    Environment.Exit(1);
                        return; 
                }   
            }
            // Reached only when the arguments contain no command, for example just "-q" or nothing
            // at all.
            Usage("Missing command.");
            Environment.Exit(1);
        }
    }
}
