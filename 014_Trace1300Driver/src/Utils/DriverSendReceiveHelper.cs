/*
 * Reads the GC's configuration into a Trace1300Config, writes a Trace1300Config back to the GC,
 * and lists the *.demo files that sit beside the driver assembly. Each read gathers parameter
 * objects into a list and exchanges them in one driver.GetParametersForSendReceive call, then
 * copies their Value or HasValue into the config. GetConfigurationFromGc reads the binary firmware
 * version first, because that version decides which hardware-config and device-list parameters are
 * asked for next. It then decodes the hardware bit field through GetHardwareConfig and clones the
 * supported inlet and detector templates that match the reported types, refining each clone
 * through UpdateInletConfig, UpdateDetectorConfig and the per-type readers. SendConfigurationToGc
 * goes the other way: it fills parameter objects from the config and sends them all in one
 * SendParametersForSendReceive call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using Trace1300.Driver.MethodParameters;
using Trace1300Utils;
using static CmHelpers.UnitConversion;

namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// Holds no state of its own; every method works only on the config objects and the Driver
    /// passed in, so calls can be made in any order except where one method relies on fields
    /// another has set.
    /// </summary>
    internal static class DriverSendReceiveHelper
    {
        #region Helpers

        /// <summary>
        /// Flags decoded by GetHardwareConfig from one of two hardware-config layouts. A default
        /// instance has every flag false, frequency 0 and both arrays null, and callers get exactly
        /// that when no block was read or the block's valid bit is clear.
        /// </summary>
        private struct HardwareConfigStrcut
        {
            /// <summary>
            /// Uses inverted sense: it is true when bit 0 of the block is clear.
            /// </summary>
            internal bool IsH2SensorPresent { get; set; }
            internal bool IsOvenCryoPresent { get; set; }
            /// <summary>
            /// Either 50 or 60 once decoded, taken from bit 2 in both layouts; it stays 0 only in
            /// an invalid or default instance.
            /// </summary>
            internal int MainFrequencyInHz { get; set; }
            /// <summary>
            /// Gate for everything else: GetConfigurationFromGc returns false as soon as this is
            /// false, so the other fields are read only from a valid block.
            /// </summary>
            internal bool IsHardWareCfgValid { get; set; }
            /// <summary>
            /// True when bit 4 is clear, the same inverted sense as the H2 sensor flag; the
            /// back-injector flag uses bit 6 the same way.
            /// </summary>
            internal bool IsFrontInjectorBackflushValvePresent { get; set; }
            internal bool IsBackInjectorBackflushValvePresent { get; set; }
            internal bool IsFrontInjectorCryoValvePresent { get; set; }
            internal bool IsBackInjectorCryoValvePresent { get; set; }
            internal bool HasAuxTemperatureModule { get; set; }
            internal bool IsTransferLine1Present { get; set; }
            internal bool IsTransferLine2Present { get; set; }
            /// <summary>
            /// Null when the layout's external-valve group bit is clear; otherwise exactly 8
            /// entries, indexed by valve position.
            /// </summary>
            internal bool[] AreExternalValvesPresent { get; set; }
            /// <summary>
            /// Set only from the extended layout (bit 24); a legacy block leaves it false, so no
            /// valve oven config is built for legacy firmware.
            /// </summary>
            internal bool IsValveOvenPresent { get; set; }
            internal bool IsValveOvenHeater1Present { get; set; }
            internal bool IsValveOvenHeater2Present { get; set; }
            /// <summary>
            /// Null unless bit 32 of the extended layout is set; otherwise 8 entries for valve oven
            /// valve positions 0 to 7.
            /// </summary>
            internal bool[] AreValveOvenValvesPresent { get; set; }
            internal bool IsAuxCarrierModule1Present { get; set; }
            internal bool IsAuxCarrierModule2Present { get; set; }
            /// <summary>
            /// This flag and the three below come from two 4-bit fields in the top byte of the
            /// extended layout; a field value of 1 means gas sampling valve and 2 means helium
            /// conservation.
            /// </summary>
            internal bool FrontHasGasSamplingValve { get; set; }
            internal bool FrontSupportsHeConservation { get; set; }
            internal bool BackHasGasSamplingValve { get; set; }
            internal bool BackSupportsHeConservation { get; set; }
            /// <summary>
            /// This flag and the next three come from bits 50 to 53 of the extended layout only.
            /// </summary>
            internal bool IsGdiFrontHeaterPresent { get; set; }
            internal bool IsGdiBackHeaterPresent { get; set; }
            internal bool IsGdiAuxRightHeaterPresent { get; set; }
            internal bool IsGdiAuxLeftHeaterPresent { get; set; }       
        }

        #endregion

        #region methods to get additional detector configs

        /// <summary>
        /// Reads the firmware version, serial number and makeup gas type of the NPD at loc in one
        /// exchange and writes them into cfg. After a failed exchange it logs and returns with cfg
        /// untouched. Serial and firmware are copied without a HasValue check. The gas type is
        /// copied only when the device reported one, so the template's earlier selection survives a
        /// missing value.
        /// </summary>
        private static void GetNpdConfig(Location loc, DetectorConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            NPD_FirmwareVersion fw = new NPD_FirmwareVersion(loc);
            lstParams.Add(fw);

            NPD_SerialNumber sn = new NPD_SerialNumber(loc);
            lstParams.Add(sn);

            NPD_MakeupGasType gas = new NPD_MakeupGasType(loc);
            lstParams.Add(gas);

            // One exchange fills all three parameter objects; their values are valid only after it
            // returns true.
            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get NPD config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;

            if (gas.HasValue)
            {
                cfg.SelectedMakeUpFlowGasType = gas.Value;
            }
        }

        /// <summary>
        /// Same steps as GetNpdConfig, but the third parameter is the TCD reference gas type, and
        /// it is stored in SelectedMakeUpFlowGasType because the config has no separate
        /// reference-gas field.
        /// </summary>
        private static void GetTcdConfig(Location loc, DetectorConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            TCD_FirmwareVersion fw = new TCD_FirmwareVersion(loc);
            lstParams.Add(fw);

            TCD_SerialNumber sn = new TCD_SerialNumber(loc);
            lstParams.Add(sn);

            TCD_ReferenceGasType gas = new TCD_ReferenceGasType(loc);
            lstParams.Add(gas);

            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get TCD config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;
 
            if (gas.HasValue)
            {
                cfg.SelectedMakeUpFlowGasType = gas.Value;
            }
        }

        /// <summary>
        /// Same steps as GetNpdConfig for an ECD, reading its makeup gas type into
        /// SelectedMakeUpFlowGasType.
        /// </summary>
        private static void GetEcdConfig(Location loc, DetectorConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            ECD_FirmwareVersion fw = new ECD_FirmwareVersion(loc);
            lstParams.Add(fw);

            ECD_SerialNumber sn = new ECD_SerialNumber(loc);
            lstParams.Add(sn);

            ECD_MakeupGasType gas = new ECD_MakeupGasType(loc);
            lstParams.Add(gas);

            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get ECD config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;

            if (gas.HasValue)
            {
                cfg.SelectedMakeUpFlowGasType = gas.Value;
            }
        }

        /// <summary>
        /// Reads only firmware version and serial number for an FPD; no gas type is queried, so
        /// cfg's gas selections keep the template values.
        /// </summary>
        private static void GetFpdConfig(Location loc, DetectorConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            FPD_FirmwareVersion fw = new FPD_FirmwareVersion(loc);
            lstParams.Add(fw);

            FPD_SerialNumber sn = new FPD_SerialNumber(loc);
            lstParams.Add(sn);

            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get FPD config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;
        }

        /// <summary>
        /// Same two-value read as GetFpdConfig, for a PDD.
        /// </summary>
        private static void GetPddConfig(Location loc, DetectorConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            PDD_FirmwareVersion fw = new PDD_FirmwareVersion(loc);
            lstParams.Add(fw);

            PDD_SerialNumber sn = new PDD_SerialNumber(loc);
            lstParams.Add(sn);

            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get PDD config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;
        }

        /// <summary>
        /// Reads version, serial, maximum temperature, the three gas types, three flow full scales
        /// and ADC full scale of the GDI at loc in one exchange. AuxLeft and AuxRight use the
        /// Config_AuxGDI parameter classes; every other location uses the Config_GDI classes. Each
        /// optional value overwrites cfg only when the device reported it, so the cloned template's
        /// limits remain otherwise.
        /// </summary>
        private static void GetGdiConfig(Location loc, DetectorConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            GDI_FirmwareVersion fw = new GDI_FirmwareVersion(loc);
            lstParams.Add(fw);

            GDI_SerialNumber sn = new GDI_SerialNumber(loc);
            lstParams.Add(sn);

            // The cast on the first branch gives both arms of the conditional the common base type
            // TemperatureParam; the same pattern picks the class for each parameter below.
            TemperatureParam temp = (loc == Location.AuxLeft || loc == Location.AuxRight) 
                ?   (TemperatureParam)new Config_AuxGDIMaxTemp(loc) 
                :   new Config_GDIMaxTemp(loc);
            lstParams.Add(temp);

            // Gas 1 feeds the fuel selection, gas 2 the util selection and gas 3 the makeup
            // selection once the values are copied below.
            GdiGasTypeParam gdiFuel = (loc == Location.AuxLeft || loc == Location.AuxRight)
                ? (GdiGasTypeParam)new Config_AuxGDIGas1GasType(loc)
                :   new Config_GDIGas1GasType(loc);
            lstParams.Add(gdiFuel);

            GdiGasTypeParam gdiUtil = (loc == Location.AuxLeft || loc == Location.AuxRight)
                ? (GdiGasTypeParam)new Config_AuxGDIGas2GasType(loc)
                : new Config_GDIGas2GasType(loc);
            lstParams.Add(gdiUtil);

            GdiGasTypeParam gdiMake = (loc == Location.AuxLeft || loc == Location.AuxRight)
                ? (GdiGasTypeParam)new Config_AuxGDIGas3GasType(loc)
                : new Config_GDIGas3GasType(loc);
            lstParams.Add(gdiMake);

            FlowParam flowFuel = (loc == Location.AuxLeft || loc == Location.AuxRight)
                ? (FlowParam)new Config_AuxGDIGas1FullScale(loc)
                : new Config_GDIGas1FullScale(loc);
            lstParams.Add(flowFuel);

            FlowParam flowUtil = (loc == Location.AuxLeft || loc == Location.AuxRight)
                ? (FlowParam)new Config_AuxGDIGas2FullScale(loc)
                : new Config_GDIGas2FullScale(loc);
            lstParams.Add(flowUtil);

            FlowParam flowMake = (loc == Location.AuxLeft || loc == Location.AuxRight)
                ? (FlowParam)new Config_AuxGDIGas3FullScale(loc)
                : new Config_GDIGas3FullScale(loc);
            lstParams.Add(flowMake);

            AdcFullScaleParam adc = (loc == Location.AuxLeft || loc == Location.AuxRight)
                ? (AdcFullScaleParam)new Config_AuxGDIAdcFullScale(loc)
                : new Config_GDIAdcFullScale(loc);
            lstParams.Add(adc);

            // On failure the method returns before any field is written, so a partial read never
            // leaves cfg half updated.
            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get GDI config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;

            // Full-scale and temperature values become the UpperLimit of the matching config
            // range, so they bound what the user can later enter.
            if (temp.HasValue)
            {
                cfg.TemperatureConfig.UpperLimit = temp.Value;
            }

            if (gdiFuel.HasValue)
            {
                cfg.SelectedFuelFlowGasType = gdiFuel.Value;
            }

            if (gdiUtil.HasValue)
            {
                cfg.SelectedUtilFlowGasType = gdiUtil.Value;
            }

            if (gdiMake.HasValue)
            {
                cfg.SelectedMakeUpFlowGasType = gdiMake.Value;
            }

            if (flowFuel.HasValue)
            {
                cfg.FuelFlowConfig.UpperLimit = flowFuel.Value;
            }

            if (flowUtil.HasValue)
            {
                cfg.UtilFlowConfig.UpperLimit = flowUtil.Value;
            }

            if (flowMake.HasValue)
            {
                cfg.MakeUpFlowConfig.UpperLimit = flowMake.Value;
            }

            // The ADC full scale has a field only on GDIConfig; if cfg is another DetectorConfig
            // subclass, the value read is discarded.
            GDIConfig gdiCfg = cfg as GDIConfig;
            if (gdiCfg != null)
            {
                if (adc.HasValue)
                {
                    gdiCfg.SelectedAdcFullScale = adc.Value;
                }
            }
        }


        /// <summary>
        /// Same steps as GetNpdConfig for an FID, reading its makeup gas type.
        /// </summary>
        private static void GetFidConfig(Location loc, DetectorConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            FID_FirmwareVersion fw = new FID_FirmwareVersion(loc);
            lstParams.Add(fw);

            FID_SerialNumber sn = new FID_SerialNumber(loc);
            lstParams.Add(sn);

            FID_MakeupGasType gas = new FID_MakeupGasType(loc);
            lstParams.Add(gas);

            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get FID config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;

            if (gas.HasValue)
            {
                cfg.SelectedMakeUpFlowGasType = gas.Value;
            }
        }

        /// <summary>
        /// Reads firmware version, serial number and carrier gas of the SSL inlet at loc. Unlike
        /// the detector readers, it copies the gas into UsedGasType without a HasValue check, so it
        /// replaces the value GetConfigurationFromGc set earlier.
        /// </summary>
        private static void GetSslConfig(Location loc, InletConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            SSL_FirmwareVersion fw = new SSL_FirmwareVersion(loc);
            lstParams.Add(fw);

            SSL_SerialNumber sn = new SSL_SerialNumber(loc);
            lstParams.Add(sn);

            SSL_CarrierGasType gas = new SSL_CarrierGasType(loc);
            lstParams.Add(gas);

            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get SSL config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;
            cfg.UsedGasType = gas.Value;
        }

        /// <summary>
        /// Same read as GetSslConfig, for a PTV inlet.
        /// </summary>
        private static void GetPtvConfig(Location loc, InletConfig cfg, Driver driver)
        {
            List<IParam> lstParams = new List<IParam>();

            PTV_FirmwareVersion fw = new PTV_FirmwareVersion(loc);
            lstParams.Add(fw);

            PTV_SerialNumber sn = new PTV_SerialNumber(loc);
            lstParams.Add(sn);

            PTV_CarrierGasType gas = new PTV_CarrierGasType(loc);
            lstParams.Add(gas);

            if (!driver.GetParametersForSendReceive(lstParams))
            {
                driver.DumpWithTime("CfgTrace: Failed to get PTV config parameters");
                return;
            }

            cfg.SerialNumber = sn.Value;
            cfg.FirmwareVersion = fw.Value;
            cfg.UsedGasType = gas.Value;
        }

        #endregion

        #region Updating Gc information either from Gc or from DEMO file
        /// <summary>
        /// Dispatches on cfg.Type to the reader for that inlet; a null cfg or any other type
        /// returns without an exchange. cfg.Location is passed through, so the caller must set
        /// Location before calling, as GetConfigurationFromGc does.
        /// </summary>
        private static void UpdateInletConfig(InletConfig cfg, Driver driver)
        {
            if(cfg == null)
            {
                return;
            }

            switch (cfg.Type)
            {
                case InletType.SSL:
                    {
                        GetSslConfig(cfg.Location, cfg, driver);
                        break;
                    }
                case InletType.PTV:
                    {
                        GetPtvConfig(cfg.Location, cfg, driver);
                        break;
                    }
                default:
                    //nothing to get
                    break;
            }
        }

        /// <summary>
        /// Dispatches on cfg.Type to the reader for that detector, addressing cfg.Location. A null
        /// cfg or a type without a case, such as None, causes no exchange, and cfg keeps its
        /// template values.
        /// </summary>
        private static void UpdateDetectorConfig(DetectorConfig cfg, Driver driver)
        {
            if (cfg == null)
            {
                return;
            }

            switch (cfg.Type)
            {
                case DetectorType.TCD:
                    {
                        GetTcdConfig(cfg.Location, cfg, driver);
                        break;
                    }
                case DetectorType.FID:
                    {
                        GetFidConfig(cfg.Location, cfg, driver);
                        break;
                    }
                case DetectorType.ECD:
                    {
                        GetEcdConfig(cfg.Location, cfg, driver);
                        break;
                    }
                case DetectorType.FPD:
                    {
                        GetFpdConfig(cfg.Location, cfg, driver);
                        break;
                    }
                case DetectorType.NPD:
                    {
                        GetNpdConfig(cfg.Location, cfg, driver);
                        break;
                    }
                case DetectorType.PDD:
                    {
                        GetPddConfig(cfg.Location, cfg, driver);
                        break;
                    }
                case DetectorType.GDI:
                    {
                        GetGdiConfig(cfg.Location, cfg, driver);
                        break;
                    }
                default:
                    //nothing to get
                    break;
            }
        }       

        /// <summary>
        /// Returns the base names, without the .demo extension, of the *.demo files in the top
        /// level of the executing assembly's directory; for example Trace A.demo becomes Trace A.
        /// success is true once the directory listing worked, even if it holds no demo file. It is
        /// false when the assembly location or directory is unavailable or an exception is thrown.
        /// Every failure path returns a new empty list, never null.
        /// </summary>
        internal static List<string> GetDemoFileNames(Driver driver, out bool success)
        {
            // Starts false so the early returns below report failure without setting it again.
            success = false;

            try
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();

                if (executingAssembly != null && !string.IsNullOrEmpty(executingAssembly.Location))
                {
                    string assemblyDir = System.IO.Path.GetDirectoryName(executingAssembly.Location);

                    // Returning here leaves success false, so the caller can tell a missing
                    // directory from a directory without demo files.
                    if (string.IsNullOrEmpty(assemblyDir))
                    {
                        return new List<string>();
                    }
                    var dir = new System.IO.DirectoryInfo(assemblyDir);
                    System.IO.FileInfo[] demoFiles = dir.GetFiles("*.demo", System.IO.SearchOption.TopDirectoryOnly);

                    // Set before the count check, so an empty directory yields success true with
                    // an empty list.
                    success = true;

                    if (demoFiles != null && demoFiles.Length > 0)
                    {
                        List<string> lstFiles = new List<string>();

                        foreach (System.IO.FileInfo fi in demoFiles)
                        {
                            lstFiles.Add(System.IO.Path.GetFileNameWithoutExtension(fi.Name));                            
                        }

                        return lstFiles;
                    }
                }
            }
            catch (Exception e)
            {
                // With a driver the exception goes both to the driver's dump and to the audit
                // trail at Error level; without one it can only go to System.Diagnostics.Trace.
                if (driver != null)
                {
                    driver.DumpWithTime(string.Format("Exception in GetDemoFileNames: {0}{1}{2}", e.Message, Environment.NewLine,
                                                      e.StackTrace));
                    driver.DDK.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Error,
                                            string.Format("Exception in GetDemoFileNames: {0}{1}{2}", e.Message,
                                                          Environment.NewLine, e.StackTrace));
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("XmlHelper: Exception in GetPathOfXmlFromDriverDirectory. Msg: " + e.Message +
                                                       Environment.NewLine + e.StackTrace);
                }
                success = false;
            }

            return new List<string>();
        }


        #region UpdateConfig Helper Methods

        /// <summary>
        /// Fills updatedConfig from the GC. It returns false when the firmware read or the main
        /// batch fails, or when the hardware block is not marked valid. It can return false after
        /// already writing some fields: firmware numbers after the second exchange fails, and basic
        /// settings and supported types after an invalid hardware block. Later per-module reads
        /// never cause a false return; a failed one only leaves that module's fields empty or at
        /// template values. updatedConfig.SupportedInletConfigs and SupportedDetectorConfigs must
        /// be non-null because FindAll is called on them.
        /// </summary>
        internal static bool GetConfigurationFromGc(Driver driver, Trace1300Config updatedConfig)
        {
            // Left unassigned here; the firmware check below picks the extended or plain
            // device-list class, and both branches assign it.
            Main_DeviceList mainDeviceList;
            Config_PressureUnits pressUnit = new Config_PressureUnits();
            Config_GCReadyOutSignal readyOut = new Config_GCReadyOutSignal();
            Config_InhibitReadySignal inhReady = new Config_InhibitReadySignal();
            Config_PrepRunOutSignal prepRunOut = new Config_PrepRunOutSignal();
            Config_RemoteStartSignal remStart = new Config_RemoteStartSignal();
            Config_StartRunSignal startRun = new Config_StartRunSignal();
            Config_EndRunSignal endRun = new Config_EndRunSignal();
            Config_CarrierGasType sslGas = new Config_CarrierGasType(Location.Front);
            Config_CarrierGasType ptvGas = new Config_CarrierGasType(Location.Back);
            Config_InjPressureRateAbsMax sslPresRate = new Config_InjPressureRateAbsMax(Location.Front, PhysUnitEnum.PSI_per_min);
            Config_InjPressureRateAbsMax ptvPresRate = new Config_InjPressureRateAbsMax(Location.Back, PhysUnitEnum.PSI_per_min);
            Config_MakeupGasType fidGas = new Config_MakeupGasType(Location.Front);
            Config_MakeupGasType npdGas = new Config_MakeupGasType(Location.Back);
            Config_AuxMakeupGasType auxRegGdiGas = new Config_AuxMakeupGasType(Location.AuxRight);
            Config_AuxMakeupGasType auxLeftGdiGas = new Config_AuxMakeupGasType(Location.AuxLeft);
            Config_OvenCryogenicsGasType cryoGas = new Config_OvenCryogenicsGasType();
            // Exactly one of hwCfg and hwCfgEnl is created below, and GetHardwareConfig uses which
            // one is non-null to choose the bit layout.
            Config_HardwareConfig hwCfg = null;
            Config_HardwareConfig_ENL hwCfgEnl = null;
            Main_FirmwareVersion mainFw = new Main_FirmwareVersion();
            Oven_FirmwareVersion ovenFw = new Oven_FirmwareVersion();
            Main_FirmwareVersionBinary mainBinFw = new Main_FirmwareVersionBinary();
            Config_MainUnitSerialNumber mainSn = new Config_MainUnitSerialNumber();
            // Stays null unless the firmware supports valve types; its non-null state later gates
            // the valve-type assignment.
            Config_ValveOvenValveTypes valveOvenValveTypes = null;
            Main_StatusBytes statusBytes = new Main_StatusBytes();

            List<IParam> lstParams = new List<IParam>();
            lstParams.Add(mainBinFw);
            // The first exchange reads only the binary firmware version, because every
            // version-dependent choice below needs it before the main batch can be built.
            if (!driver.GetParametersForSendReceive(lstParams))
            {
                return false;
            }
            // Cleared so the same list can carry the main batch without asking for the firmware
            // version again.
            lstParams.Clear();

            // Without a value, the major and minor numbers already stored in updatedConfig stay
            // and drive the version checks below.
            if (mainBinFw.HasValue)
            {
                updatedConfig.MajorFirmwareVersion = mainBinFw.MajorVersion;
                updatedConfig.MinorFirmwareVersion = mainBinFw.MinorVersion;
                updatedConfig.FirmwareBuildNumber = mainBinFw.BuildNumber;
            }
            // Only major and minor enter the comparison; the build number is stored but never
            // compared. For example, firmware 2.3 with a support version of 2.3 passes, and 2.2
            // does not.
            Version curVersion = new Version(updatedConfig.MajorFirmwareVersion, updatedConfig.MinorFirmwareVersion);

            // Newer firmware reports the 64-bit extended hardware block and the matching extended
            // device list; older firmware uses the 32-bit block and the plain list.
            if (curVersion >= driver.ExtendedInfoSupportVersion)
            {
                hwCfgEnl = new Config_HardwareConfig_ENL();
                mainDeviceList = new Main_DeviceList_ENL();

                lstParams.Add(hwCfgEnl);
            }
            else
            {
                hwCfg = new Config_HardwareConfig();
                mainDeviceList = new Main_DeviceList();

                lstParams.Add(hwCfg);
            }

            if (curVersion >= driver.ValveTypeSupportVersion)
            {
                valveOvenValveTypes = new Config_ValveOvenValveTypes();
                lstParams.Add(valveOvenValveTypes);
            }

            // The main batch: device list, main firmware, pressure unit, the six signal settings,
            // front and back carrier gas and pressure-rate maximum, front and back and both aux
            // makeup gases, oven cryo gas, oven firmware, main serial and status bytes.
            lstParams.Add(mainDeviceList);
            lstParams.Add(mainFw);
            lstParams.Add(pressUnit);
            lstParams.Add(readyOut);
            lstParams.Add(inhReady);
            lstParams.Add(prepRunOut);
            lstParams.Add(remStart);
            lstParams.Add(startRun);
            lstParams.Add(endRun);
            lstParams.Add(sslGas);
            lstParams.Add(ptvGas);
            lstParams.Add(sslPresRate);
            lstParams.Add(ptvPresRate);
            lstParams.Add(fidGas);
            lstParams.Add(npdGas);
            lstParams.Add(auxRegGdiGas);
            lstParams.Add(auxLeftGdiGas);
            lstParams.Add(cryoGas);
            lstParams.Add(ovenFw);
            lstParams.Add(mainSn);
            lstParams.Add(statusBytes);

            //first read operation (to get all basic information),

            if (!driver.GetParametersForSendReceive(lstParams))
            {
                return false;
            }

            //set all basic information which was read
            updatedConfig.MainFirmwareVersion = mainFw.Value;
            // These basic values are copied without HasValue checks once the exchange has returned
            // true.
            updatedConfig.SelectedPressureUnit = pressUnit.Value;
            updatedConfig.SignalSettings.GCReadyOutSignal = readyOut.Value;
            updatedConfig.SignalSettings.InhibitReady = inhReady.Value;
            updatedConfig.SignalSettings.PrepRunOut = prepRunOut.Value;
            updatedConfig.SignalSettings.RemoteStartIn = remStart.Value;
            updatedConfig.SignalSettings.StartRunOut = startRun.Value;
            updatedConfig.SignalSettings.EndRunOut = endRun.Value;

            // Taken from the status bytes read in the same batch.
            updatedConfig.IsEntryLevelGc = statusBytes.IsEntryLevelMode;

            // Both lists are rebuilt on every call, so types from an earlier read don't remain.
            updatedConfig.SupportedInletTypes = new List<InletType>();
            updatedConfig.SupportedDetectorTypes = new List<DetectorType>();

            #region retrieve hardware configuration
            // Each slot's type is added once; for example, FID in both the front and back slots
            // gives a single FID entry. Duplicate checks keep the lists usable as sets for the
            // FindAll filters below.
            if (mainDeviceList != null)
            {
                if (!updatedConfig.SupportedInletTypes.Contains(mainDeviceList.InletTypeFront))
                {
                    updatedConfig.SupportedInletTypes.Add(mainDeviceList.InletTypeFront);
                }
                if (!updatedConfig.SupportedInletTypes.Contains(mainDeviceList.InletTypeBack))
                {
                    updatedConfig.SupportedInletTypes.Add(mainDeviceList.InletTypeBack);
                }
                if (!updatedConfig.SupportedDetectorTypes.Contains(mainDeviceList.DetectorTypeFront))
                {
                    updatedConfig.SupportedDetectorTypes.Add(mainDeviceList.DetectorTypeFront);
                }
                if (!updatedConfig.SupportedDetectorTypes.Contains(mainDeviceList.DetectorTypeBack))
                {
                    updatedConfig.SupportedDetectorTypes.Add(mainDeviceList.DetectorTypeBack);
                }
                if (!updatedConfig.SupportedDetectorTypes.Contains(mainDeviceList.DetectorTypeAuxRight))
                {
                    updatedConfig.SupportedDetectorTypes.Add(mainDeviceList.DetectorTypeAuxRight);
                }
                if (!updatedConfig.SupportedDetectorTypes.Contains(mainDeviceList.DetectorTypeAuxLeft))
                {
                    updatedConfig.SupportedDetectorTypes.Add(mainDeviceList.DetectorTypeAuxLeft);
                }
            }

            // Decoded once and shared by every inlet, detector, heater, carrier and valve step
            // below; an invalid block stops the method before any installed list is rebuilt.
            HardwareConfigStrcut hardwareConfig = GetHardwareConfig(hwCfgEnl, hwCfg);
            if (!hardwareConfig.IsHardWareCfgValid) { return false; }

            // Capacity 2 matches the front and back inlet slots, the only ones handled below.
            updatedConfig.InstalledInletConfigs =
                new List<InletConfig>(2);

            // Counts the installed inlets found below: 0, 1 or 2.
            updatedConfig.MaxAllowedInlets = 0;

            // Keeps only templates whose type the device list reported, so an inlet template for
            // absent hardware can't be installed.
            List<InletConfig> allSupportedInletConfigs = updatedConfig.SupportedInletConfigs.FindAll(elem => updatedConfig.SupportedInletTypes.Contains(elem.Type));
            if (allSupportedInletConfigs != null && allSupportedInletConfigs.Count > 0)
            {
                //add supported inlet configs as installed inlet configs if corresponding inlet type is installed
                #region check for SSL
                TraceInletConfig sslCfg =
                    allSupportedInletConfigs.Find(elem => elem.Type == mainDeviceList.InletTypeFront) as TraceInletConfig;
                // Despite its name, sslCfg holds the first template whose type matches whatever
                // the front slot reports. The as-cast yields null for a template that isn't a
                // TraceInletConfig, and then the front inlet is skipped.
                if (sslCfg != null)
                {
                    // Cloning leaves the shared template in SupportedInletConfigs unchanged for
                    // later reads.
                    sslCfg = sslCfg.Clone() as TraceInletConfig;
                    sslCfg.Location = Location.Front;
                    sslCfg.Type = mainDeviceList.InletTypeFront;
                    // Set from the main batch; UpdateInletConfig below may overwrite it with the
                    // value read by the SSL or PTV reader.
                    sslCfg.UsedGasType = sslGas.Value;
                    // Hardware flags describe the physical front injector, whatever inlet type is
                    // fitted there.
                    sslCfg.SupportsBackFlush = hardwareConfig.IsFrontInjectorBackflushValvePresent;
                    sslCfg.HasCryogenics = hardwareConfig.IsFrontInjectorCryoValvePresent;
                    // Every installed inlet is marked as having EPC and being in use.
                    sslCfg.HasEpc = true;
                    sslCfg.IsUsed = true;
                    sslCfg.HasGasSamplingValve = hardwareConfig.FrontHasGasSamplingValve;
                    sslCfg.SupportsHeConservation = hardwareConfig.FrontSupportsHeConservation; 

                    //update pressure rate
                    if (sslCfg.PressureRateConfig != null)
                    {
                        // The pressure-rate maximum was requested in PSI per minute, so this limit
                        // is in that unit.
                        sslCfg.PressureRateConfig.UpperLimit = sslPresRate.Value;
                    }
                    // Costs a further exchange per inlet, made after the clone's Location is set
                    // so the reader addresses the front slot.
                    UpdateInletConfig(sslCfg, driver);

                    updatedConfig.InstalledInletConfigs.Add(sslCfg);
                    updatedConfig.MaxAllowedInlets++;
                }
                #endregion

                #region check for PTV
                TraceInletConfig ptvCfg =
                    allSupportedInletConfigs.Find(elem => elem.Type == mainDeviceList.InletTypeBack) as TraceInletConfig;
                // Back inlet: same steps, at Location.Back with the back bits.
                if (ptvCfg != null)
                {
                    ptvCfg = ptvCfg.Clone() as TraceInletConfig;
                    ptvCfg.Location = Location.Back;
                    ptvCfg.Type = mainDeviceList.InletTypeBack;
                    ptvCfg.UsedGasType = ptvGas.Value;
                    ptvCfg.SupportsBackFlush = hardwareConfig.IsBackInjectorBackflushValvePresent;
                    ptvCfg.HasCryogenics = hardwareConfig.IsBackInjectorCryoValvePresent;
                    ptvCfg.HasEpc = true;
                    ptvCfg.IsUsed = true;
                    ptvCfg.HasGasSamplingValve = hardwareConfig.BackHasGasSamplingValve;
                    ptvCfg.SupportsHeConservation = hardwareConfig.BackSupportsHeConservation;

                    //update pressure rate
                    if (ptvCfg.PressureRateConfig != null)
                    {
                        ptvCfg.PressureRateConfig.UpperLimit = ptvPresRate.Value;
                    }
                    UpdateInletConfig(ptvCfg, driver);

                    updatedConfig.InstalledInletConfigs.Add(ptvCfg);
                    updatedConfig.MaxAllowedInlets++;
                }
                #endregion
            }


            // Capacity 4 matches the front, back, aux-right and aux-left detector slots.
            updatedConfig.InstalledDetectorConfigs = new List<DetectorConfig>(4);

            updatedConfig.MaxAllowedDetectors = 0;

            List<DetectorConfig> allSupportedDetConfigs = updatedConfig.SupportedDetectorConfigs.FindAll(elem => updatedConfig.SupportedDetectorTypes.Contains(elem.Type));
            if (allSupportedDetConfigs != null && allSupportedDetConfigs.Count > 0)
            {
                //add supported detector configs as installed detector configs if corresponding detector type is installed
                #region check for FPD
                DetectorConfig fpdCfg =
                    allSupportedDetConfigs.Find(elem => elem.Type == mainDeviceList.DetectorTypeFront);
                // fpdCfg holds the first template matching the front slot's reported type, not
                // necessarily an FPD; in the same way the FID and GDI regions below take the back,
                // aux-right and aux-left types.
                if (fpdCfg != null)
                {
                    // The template is cloned and Location set first, because UpdateDetectorConfig
                    // reads at cfg.Location and writes into the clone.
                    fpdCfg = fpdCfg.Clone() as DetectorConfig;
                    fpdCfg.Location = Location.Front;
                    fpdCfg.Type = mainDeviceList.DetectorTypeFront;
                    fpdCfg.HasEpc = true;
                    fpdCfg.IsUsed = true;

                    UpdateDetectorConfig(fpdCfg, driver);
                    updatedConfig.InstalledDetectorConfigs.Add(fpdCfg);
                    updatedConfig.MaxAllowedDetectors++;
                }
                #endregion

                #region check for FID
                // The back slot follows the same clone, locate, refine and add steps.
                DetectorConfig fidCfg =
                    allSupportedDetConfigs.Find(elem => elem.Type == mainDeviceList.DetectorTypeBack);
                if (fidCfg != null)
                {
                    fidCfg = fidCfg.Clone() as DetectorConfig;
                    fidCfg.Location = Location.Back;
                    fidCfg.Type = mainDeviceList.DetectorTypeBack;
                    fidCfg.HasEpc = true;
                    fidCfg.IsUsed = true;

                    UpdateDetectorConfig(fidCfg, driver);
                    updatedConfig.InstalledDetectorConfigs.Add(fidCfg);
                    updatedConfig.MaxAllowedDetectors++;
                }
                #endregion

                #region check for GDI right
                // The aux-right slot is handled the same way; a GDI here makes GetGdiConfig use
                // the Config_AuxGDI parameter classes.
                DetectorConfig gdiRightCfg =
                    allSupportedDetConfigs.Find(elem => elem.Type == mainDeviceList.DetectorTypeAuxRight);
                if (gdiRightCfg != null)
                {
                    gdiRightCfg = gdiRightCfg.Clone() as DetectorConfig;
                    gdiRightCfg.Location = Location.AuxRight;
                    gdiRightCfg.Type = mainDeviceList.DetectorTypeAuxRight;
                    gdiRightCfg.HasEpc = true;
                    gdiRightCfg.IsUsed = true;

                    UpdateDetectorConfig(gdiRightCfg, driver);
                    updatedConfig.InstalledDetectorConfigs.Add(gdiRightCfg);
                    updatedConfig.MaxAllowedDetectors++;
                }
                #endregion

                #region check for GDI left
                // The aux-left slot is handled the same way as aux-right.
                DetectorConfig gdiLeftCfg =
                    allSupportedDetConfigs.Find(elem => elem.Type == mainDeviceList.DetectorTypeAuxLeft);
                if (gdiLeftCfg != null)
                {
                    gdiLeftCfg = gdiLeftCfg.Clone() as DetectorConfig;
                    gdiLeftCfg.Location = Location.AuxLeft;
                    gdiLeftCfg.Type = mainDeviceList.DetectorTypeAuxLeft;
                    gdiLeftCfg.HasEpc = true;
                    gdiLeftCfg.IsUsed = true;

                    UpdateDetectorConfig(gdiLeftCfg, driver);

                    updatedConfig.InstalledDetectorConfigs.Add(gdiLeftCfg);
                    updatedConfig.MaxAllowedDetectors++;
                }
                #endregion
            }

            // Cryo gas read in the main batch; the final block of this method may reset it to
            // NONE.
            updatedConfig.UsedCryoType = cryoGas.Value;
            updatedConfig.HydrogenSensorInstalled = hardwareConfig.IsH2SensorPresent;
            if (updatedConfig.OvenConfig != null)
            {
                updatedConfig.OvenConfig.HasCryogenics = hardwareConfig.IsOvenCryoPresent;
            }

            // Either 50 or 60 here, since the block has already been checked as valid.
            updatedConfig.PowerlineFrequency = hardwareConfig.MainFrequencyInHz;            

            // Reset so that a module removed since the last read disappears; it is filled only
            // when the module bit is set.
            updatedConfig.InstalledAuxTempConfigs = new List<Trace1300AuxTemperatureConfig>();
            updatedConfig.MaxNumberOfTempAuxModules = 0;
            if (hardwareConfig.HasAuxTemperatureModule)
            {
                lstParams.Clear();
                // The oven-side aux temperature module is addressed as module 0; heater lines are
                // indices 0 and 1 within it.
                AuxTemperature_SerialNumber auxTempSn = new AuxTemperature_SerialNumber(0);
                lstParams.Add(auxTempSn);

                AuxTemperature_FirmwareVersion auxTempFw = new AuxTemperature_FirmwareVersion(0);
                lstParams.Add(auxTempFw);

                Config_AuxHeaterType auxHeater1 = new Config_AuxHeaterType(0, 0); /*special handling for Trace 1300+ - heater1 on first line*/
                lstParams.Add(auxHeater1);

                Config_AuxHeaterType auxHeater2 = new Config_AuxHeaterType(0, 1); /*special handling for Trace 1300+ - heater2 on second line*/
                lstParams.Add(auxHeater2);

                // A failed exchange adds no heater, so the count stays 0 even though the module
                // bit is set.
                if (driver.GetParametersForSendReceive(lstParams))
                {
                    AuxHeater transferLine1 = AuxHeater.NotUsed;
                    AuxHeater transferLine2 = AuxHeater.NotUsed;
                    // Extended firmware reports each line's heater type directly. Legacy firmware
                    // only reports presence bits, which map to AuxTemperature. For example, legacy
                    // bits 13 set and 14 clear give Heater1 of type AuxTemperature and no Heater2.
                    if (curVersion >= driver.ExtendedInfoSupportVersion)
                    {
                        transferLine1 = auxHeater1.HasValue ? auxHeater1.Value : AuxHeater.NotUsed;
                        transferLine2 = auxHeater2.HasValue ? auxHeater2.Value : AuxHeater.NotUsed;
                    }
                    else
                    {
                        transferLine1 = hardwareConfig.IsTransferLine1Present ? AuxHeater.AuxTemperature : AuxHeater.NotUsed;
                        transferLine2 = hardwareConfig.IsTransferLine2Present ? AuxHeater.AuxTemperature : AuxHeater.NotUsed;
                    }

                    // Heater1 always has index 0 and Heater2 index 1, matching the line index used
                    // in the read and in SendConfigurationToGc.
                    if (transferLine1 != AuxHeater.NotUsed)
                    {
                        Trace1300AuxTemperatureConfig heaterConfig = new Trace1300AuxTemperatureConfig
                            {
                                AuxHeaterType = transferLine1,
                                ModuleName = "Heater1",
                                Index = 0,
                                IsUsed = true,
                                FirmwareVersion = auxTempFw.HasValue ? auxTempFw.Value : string.Empty,
                                SerialNumber = auxTempSn.HasValue ? auxTempSn.Value : string.Empty
                            };

                        updatedConfig.InstalledAuxTempConfigs.Add(heaterConfig);
                        updatedConfig.MaxNumberOfTempAuxModules++;
                    }

                    if (transferLine2 != AuxHeater.NotUsed)
                    {
                        Trace1300AuxTemperatureConfig heaterConfig = new Trace1300AuxTemperatureConfig
                        {
                            AuxHeaterType = transferLine2,
                            ModuleName = "Heater2",
                            Index = 1,
                            IsUsed = true,
                            FirmwareVersion = auxTempFw.HasValue ? auxTempFw.Value : string.Empty,
                            SerialNumber = auxTempSn.HasValue ? auxTempSn.Value : string.Empty
                        };

                        updatedConfig.InstalledAuxTempConfigs.Add(heaterConfig);
                        updatedConfig.MaxNumberOfTempAuxModules++;
                    }
                }
            }

            // Capacity 2 matches the two aux carrier module bits.
            updatedConfig.InstalledAuxModuleConfigs = new List<AuxModuleConfig>(2);
            updatedConfig.MaxNumberOfPressureAuxModules = 0;
            // Stored per module as Enhanced; SendConfigurationToGc writes per-line carrier gas
            // only for Enhanced modules.
            bool enhancedAuxCarriers = curVersion >= driver.EnhancedAuxCarriersVersion;
            // Lets the loop below handle both modules with shared code; module i gets index i and
            // the name AuxCarrier i+1.
            bool[] auxCarrierModules = { hardwareConfig.IsAuxCarrierModule1Present, hardwareConfig.IsAuxCarrierModule2Present };
            for (int i = 0; i < 2; i++)
            {
                if (!auxCarrierModules[i])
                {
                    continue;
                }

                string moduleName = string.Format("AuxCarrier{0}", i + 1);

                AuxModuleConfig auxCarrierConfig = new AuxModuleConfig
                    {
                        ModuleName = moduleName,
                        Index = i,
                        IsUsed = true,
                        Enhanced = enhancedAuxCarriers
                    };
                lstParams.Clear();
                AuxCarrier_SerialNumber auxCarrierSn = new AuxCarrier_SerialNumber(0);
                lstParams.Add(auxCarrierSn);
                AuxCarrier_FirmwareVersion auxCarrierFw = new AuxCarrier_FirmwareVersion(0);
                lstParams.Add(auxCarrierFw);
                
                // A failed exchange leaves serial and firmware unset instead of ending the method.
                if (driver.GetParametersForSendReceive(lstParams))
                {
                    auxCarrierConfig.FirmwareVersion = auxCarrierFw.HasValue ? auxCarrierFw.Value : string.Empty;
                    auxCarrierConfig.SerialNumber = auxCarrierSn.HasValue ? auxCarrierSn.Value : string.Empty;
                }

                AuxCarrierConfig[] auxPress = new AuxCarrierConfig[3];
                for (int j = 0; j < 3; j++)
                {
                    string pressName = string.Format("AuxPressure{0}", j + 1);
                    auxPress[j] = new AuxCarrierConfig
                    {
                        ModuleName = pressName,                        
                        HasEpc = true,
                        IsUsed = true,
                        Line = j + 1                        
                    };

                    updatedConfig.MaxNumberOfPressureAuxModules++;

                    // With enhanced firmware, one extra exchange per line reads its carrier gas,
                    // up to six in all. A failed exchange leaves UsedCarrierGas at its default,
                    // and a successful one copies the value without a HasValue check.
                    if (enhancedAuxCarriers)
                    {
                        lstParams.Clear();
                        Config_AuxCarrierGasType auxCarrierGasType = new Config_AuxCarrierGasType(i, j);
                        lstParams.Add(auxCarrierGasType);

                        if (driver.GetParametersForSendReceive(lstParams))
                        {
                            auxPress[j].UsedCarrierGas = auxCarrierGasType.Value;
                        }
                    }
                }

                auxCarrierConfig.AuxPressure1 = auxPress[0];
                auxCarrierConfig.AuxPressure2 = auxPress[1];
                auxCarrierConfig.AuxPressure3 = auxPress[2];

                updatedConfig.InstalledAuxModuleConfigs.Add(auxCarrierConfig);
            }

            // External Valve Modules

            updatedConfig.InstalledRelayConfigs = null;
            updatedConfig.MaxNumberOfRelays = 0;
            updatedConfig.SupportedRelayConfigs = null;
            // When the block carries no external-valve group, InstalledRelayConfigs stays null and
            // MaxNumberOfRelays 0; SupportedRelayConfigs is cleared on every call.
            if (hardwareConfig.AreExternalValvesPresent != null)
            {
                int highestPossibleNumberOfExtValves = 0;
                int counter = 0;

                updatedConfig.InstalledRelayConfigs = new List<RelayConfig>();

                // Each true entry becomes a relay whose Index is its position in the 8-entry
                // array, so gaps are kept. For example, true, false, true gives indices 0 and 2
                // and a count of 2.
                foreach (bool valveValvePresent in hardwareConfig.AreExternalValvesPresent)
                {
                    if (valveValvePresent)
                    {
                        RelayConfig cfg = new RelayConfig()
                            {
                                Index = counter,
                                IsUsed = true
                            };

                        updatedConfig.InstalledRelayConfigs.Add(cfg);
                        highestPossibleNumberOfExtValves++;
                    }
                    counter++;
                }
                updatedConfig.MaxNumberOfRelays = highestPossibleNumberOfExtValves;
            }

            // Saved before clearing so the Supported lists can be carried into the new valve oven
            // config.
            ValveOvenConfig previousValveOvenConfig = updatedConfig.ValveOvenConfig;
            updatedConfig.ValveOvenConfig = null;
            // Only the extended layout sets this flag, so legacy firmware always takes the else
            // branch.
            if (hardwareConfig.IsValveOvenPresent)
            {
                updatedConfig.ValveOvenConfig = new ValveOvenConfig()
                {
                    ModuleName = "ValveOven",
                    IsUsed = true,
                };

                // The Supported lists are carried over only when a previous valve oven config
                // exists.
                if (previousValveOvenConfig != null)
                {
                    updatedConfig.ValveOvenConfig.SupportedAuxTempConfigs = previousValveOvenConfig.SupportedAuxTempConfigs;
                    updatedConfig.ValveOvenConfig.SupportedRelayConfigs = previousValveOvenConfig.SupportedRelayConfigs;
                }
                updatedConfig.ValveOvenConfig.InstalledAuxTempConfigs = new List<Trace1300AuxTemperatureConfig>();

                lstParams.Clear();
                // The valve oven's aux temperature module is addressed as module 1, the same index
                // SendConfigurationToGc uses for valve-oven heaters.
                AuxTemperature_SerialNumber auxTempSn = new AuxTemperature_SerialNumber(1);
                lstParams.Add(auxTempSn);

                AuxTemperature_FirmwareVersion auxTempFw = new AuxTemperature_FirmwareVersion(1);
                lstParams.Add(auxTempFw);

                // The result is not checked; the HasValue tests below fall back to empty strings
                // when these values are missing.
                driver.GetParametersForSendReceive(lstParams);

                if (hardwareConfig.IsValveOvenHeater1Present)
                {
                    // Appended to the list that still holds the serial and firmware parameters, so
                    // this exchange asks for those values again as well.
                    Config_AuxHeaterType auxHeater = new Config_AuxHeaterType(1, 0); /*default handling for Trace GC*/
                    lstParams.Add(auxHeater);
                    driver.GetParametersForSendReceive(lstParams);

                    // A missing value counts as NotUsed, and then no Heater1 config is added.
                    AuxHeater heaterType = auxHeater.HasValue ? auxHeater.Value : AuxHeater.NotUsed;
                    if (heaterType != AuxHeater.NotUsed)
                    {
                        Trace1300AuxTemperatureConfig heaterConfig = new Trace1300AuxTemperatureConfig
                        {
                            ModuleName = "Heater1",
                            HasEpc = false,
                            Index = 0,
                            IsUsed = true,
                            AuxHeaterType = heaterType,
                            SerialNumber = auxTempSn.HasValue ? auxTempSn.Value : string.Empty,
                            FirmwareVersion = auxTempFw.HasValue ? auxTempFw.Value : string.Empty
                        };
                        updatedConfig.ValveOvenConfig.InstalledAuxTempConfigs.Add(heaterConfig);

                        lstParams.Clear();
                    }
                }

                if (hardwareConfig.IsValveOvenHeater2Present)
                {
                    // The second heater line is index 1 of module 1, matching Index 1 of the
                    // Heater2 config.
                    Config_AuxHeaterType auxHeater = new Config_AuxHeaterType(1, 1); /*default handling for Trace GC - hardcode index of second heater*/
                    lstParams.Add(auxHeater);
                    driver.GetParametersForSendReceive(lstParams);

                    AuxHeater heaterType = auxHeater.HasValue ? auxHeater.Value : AuxHeater.NotUsed;
                    if (heaterType != AuxHeater.NotUsed)
                    {
                        Trace1300AuxTemperatureConfig heaterConfig = new Trace1300AuxTemperatureConfig
                        {
                            ModuleName = "Heater2",
                            HasEpc = false,
                            Index = 1,
                            IsUsed = true,
                            AuxHeaterType = heaterType,
                            SerialNumber = auxTempSn.HasValue ? auxTempSn.Value : string.Empty,
                            FirmwareVersion = auxTempFw.HasValue ? auxTempFw.Value : string.Empty
                        };
                        updatedConfig.ValveOvenConfig.InstalledAuxTempConfigs.Add(heaterConfig);

                        lstParams.Clear();                        
                    }
                }

                // Valve oven valves use the same positional indexing as external valves; their
                // count is added to MaxNumberOfRelays, so 3 external and 2 valve oven valves give
                // 5.
                int highestPossibleNumberOfValveOvenValves = 0;
                int counter = 0;
                updatedConfig.ValveOvenConfig.InstalledRelayConfigs = new List<RelayConfig>();

                // The empty-array fallback makes the loop run zero times when the valve oven group
                // bit was clear.
                foreach (bool valveValvePresent in hardwareConfig.AreValveOvenValvesPresent ?? new bool[0])
                {
                    if (valveValvePresent)
                    {
                        RelayConfig cfg = new RelayConfig()
                        {
                            Index = counter,
                            IsUsed = true
                        };

                        updatedConfig.ValveOvenConfig.InstalledRelayConfigs.Add(cfg);
                        highestPossibleNumberOfValveOvenValves++;
                    }
                    counter++;
                }
                updatedConfig.MaxNumberOfRelays += highestPossibleNumberOfValveOvenValves;

                // Valve configs are built only when the valve-type parameter was requested,
                // meaning firmware at or above ValveTypeSupportVersion, and the driver accepts
                // valve configs for this config.
                if (valveOvenValveTypes != null && driver.IsValveConfigSupported(updatedConfig))
                {
                    counter = 0;

                    updatedConfig.ValveOvenConfig.InstalledValveConfigs = new List<Trace1300ValveConfig>();
                    // Here counter grows only for present valves, so valve configs get dense
                    // indices. For example, valves present at positions 0 and 2 give relay indices
                    // 0 and 2 but valve indices 0 and 1.
                    foreach (bool valveValvePresent in hardwareConfig.AreValveOvenValvesPresent ?? new bool[0])
                    {
                        if (valveValvePresent)
                        {
                            Trace1300ValveConfig cfg = new Trace1300ValveConfig()
                            {
                                Index = counter,
                                IsUsed = true
                            };

                            updatedConfig.ValveOvenConfig.InstalledValveConfigs.Add(cfg);
                            counter++;
                        }
                    }

                    // Types are assigned by position to the installed valve configs; the Count
                    // check ignores types beyond the number of installed valves.
                    ValveType[] types = valveOvenValveTypes.GetValveTypes();
                    if (types != null)
                    {
                        for (int i = 0; i < types.Length; i++)
                        {
                            try
                            {
                                if (updatedConfig.ValveOvenConfig.InstalledValveConfigs.Count > i)
                                {
                                    updatedConfig.ValveOvenConfig.InstalledValveConfigs[i].ValveType = types[i];
                                }
                            }
                            catch (Exception)
                            {
                                // nothing to do
                            }
                        }
                    }
                }
            }
            else
            {
                // Sets the config to null again, leaving no valve oven section.
                updatedConfig.ValveOvenConfig = null;
            }

            if (updatedConfig.OvenConfig != null)
            {
                // The oven's serial number is the main unit serial; both values come from the main
                // batch.
                updatedConfig.OvenConfig.FirmwareVersion = ovenFw.Value;
                updatedConfig.OvenConfig.SerialNumber = mainSn.Value;
            }            

            // If neither the oven nor any installed inlet has cryogenics, the cryo type read
            // earlier is replaced by NONE.
            if (updatedConfig.OvenConfig != null && !updatedConfig.OvenConfig.HasCryogenics)
            {
                if (updatedConfig.InstalledInletConfigs != null)
                {
                    if (!updatedConfig.InstalledInletConfigs.Exists(elem => elem.HasCryogenics))
                    {
                        updatedConfig.UsedCryoType = CryoGasType.CryoGasType_NONE;
                    }
                }
            }
            #endregion

            // Reached only after the basic batch succeeded and the hardware block was valid;
            // individual module reads may still have failed.
            return true;
        }

        /// <summary>
        /// Decodes the hardware flags. The extended block wins when both are given: its bytes are
        /// read as one Int64 in system byte order, with bit 3 as the valid flag. The legacy block
        /// is a 32-bit int with bit 31 as the valid flag. With neither block, or with the valid bit
        /// clear, the default struct comes back with IsHardWareCfgValid false.
        /// </summary>
        private static HardwareConfigStrcut GetHardwareConfig(Config_HardwareConfig_ENL hwCfgEnl, Config_HardwareConfig hwCfg)
        {
            HardwareConfigStrcut hardwareConfig = new HardwareConfigStrcut();

            if (hwCfgEnl != null)
            {
                // BitConverter.ToInt64 needs at least 8 bytes from index 0 of Value.
                Int64 enlConfig = BitConverter.ToInt64(hwCfgEnl.Value, 0);

                hardwareConfig.IsHardWareCfgValid = (enlConfig & (1L << 3)) != 0;
                if (hardwareConfig.IsHardWareCfgValid)
                {
                    // Backflush (bits 4 and 6) and the H2 sensor (bit 0) use inverted sense,
                    // present when the bit is clear; the cryo bits 5 and 7 and oven cryo bit 1 are
                    // present when set.
                    hardwareConfig.IsFrontInjectorBackflushValvePresent = ((enlConfig & (1L << 4)) == 0);
                    hardwareConfig.IsFrontInjectorCryoValvePresent = ((enlConfig & (1L << 5)) != 0);
                    hardwareConfig.IsBackInjectorBackflushValvePresent = ((enlConfig & (1L << 6)) == 0);
                    hardwareConfig.IsBackInjectorCryoValvePresent = ((enlConfig & (1L << 7)) != 0);
                    hardwareConfig.IsH2SensorPresent = ((enlConfig & (1L << 0)) == 0);
                    hardwareConfig.IsOvenCryoPresent = ((enlConfig & (1L << 1)) != 0);
                    // Bit 2 set means 60 Hz mains, clear means 50 Hz.
                    hardwareConfig.MainFrequencyInHz = ((enlConfig & (1L << 2)) != 0) ? 60 : 50;
                    // Extended layout: aux temperature module at bit 8, transfer lines at bits 9
                    // and 10.
                    hardwareConfig.HasAuxTemperatureModule = ((enlConfig & (1L << 8)) != 0);
                    hardwareConfig.IsTransferLine1Present = ((enlConfig & (1L << 9)) != 0);
                    hardwareConfig.IsTransferLine2Present = ((enlConfig & (1L << 10)) != 0);
                    // Bit 16 is both the group flag and valve 0's bit. In 1L << 16 + i the
                    // addition binds first, so valves 0 to 7 map to bits 16 to 23, and a non-null
                    // array always has entry 0 true.
                    if ((enlConfig & (1L << 16)) != 0)
                    {
                        hardwareConfig.AreExternalValvesPresent = new bool[8];
                        for (int i = 0; i < 8; i++)
                        {
                            hardwareConfig.AreExternalValvesPresent[i] = ((enlConfig & (1L << 16 + i)) != 0);
                        }
                    }
                    hardwareConfig.IsValveOvenPresent = ((enlConfig & (1L << 24)) != 0);
                    hardwareConfig.IsValveOvenHeater1Present = ((enlConfig & (1L << 25)) != 0);
                    hardwareConfig.IsValveOvenHeater2Present = ((enlConfig & (1L << 26)) != 0);
                    // Same scheme for valve oven valves: bit 32 is the group flag and valve 0, and
                    // valves 0 to 7 map to bits 32 to 39.
                    if ((enlConfig & (1L << 32)) != 0)
                    {
                        hardwareConfig.AreValveOvenValvesPresent = new bool[8];
                        for (int i = 0; i < 8; i++)
                        {
                            hardwareConfig.AreValveOvenValvesPresent[i] = ((enlConfig & (1L << 32 + i)) != 0);
                        }
                    }
                    // Aux carrier modules 1 and 2 at bits 48 and 49.
                    hardwareConfig.IsAuxCarrierModule1Present = ((enlConfig & (1L << 48)) != 0);
                    hardwareConfig.IsAuxCarrierModule2Present = ((enlConfig & (1L << 49)) != 0);
                    hardwareConfig.IsGdiFrontHeaterPresent = ((enlConfig & (1L << 50)) != 0); //unused currently, but present in the configuration block
                    hardwareConfig.IsGdiBackHeaterPresent = ((enlConfig & (1L << 51)) != 0);  //unused currently, but present in the configuration block
                    hardwareConfig.IsGdiAuxRightHeaterPresent = ((enlConfig & (1L << 52)) != 0);  //unused currently, but present in the configuration block
                    hardwareConfig.IsGdiAuxLeftHeaterPresent = ((enlConfig & (1L << 53)) != 0); //unused currently, but present in the configuration block
                    // The top byte holds two 4-bit fields: bits 56 to 59 for the front and 60 to
                    // 63 for the back. A field value of 1 means gas sampling valve and 2 means
                    // helium conservation; any other value sets neither. For example, a top byte
                    // of 0x21 gives a front gas sampling valve and back helium conservation.
                    hardwareConfig.FrontHasGasSamplingValve = (((enlConfig & (0xFL << 56)) >> 56) == 1);
                    hardwareConfig.FrontSupportsHeConservation = (((enlConfig & (0xFL << 56)) >> 56) == 2);
                    hardwareConfig.BackHasGasSamplingValve = (((enlConfig & (0xFL << 60)) >> 60) == 1);
                    hardwareConfig.BackSupportsHeConservation = (((enlConfig & (0xFL << 60)) >> 60) == 2);
                }
            }
            else if (hwCfg != null)
            {
                // The masks are long literals, so config is widened to long; bit 31, the sign bit
                // of the int, stays set after widening, so the valid test still works.
                int config = hwCfg.Value;

                hardwareConfig.IsHardWareCfgValid = ((config & (1L << 31)) != 0);
                if (hardwareConfig.IsHardWareCfgValid)
                {
                    // Bits 0 to 7 match the extended layout, with the same inverted sense for
                    // backflush and the H2 sensor.
                    hardwareConfig.IsFrontInjectorBackflushValvePresent = ((config & (1L << 4)) == 0);
                    hardwareConfig.IsFrontInjectorCryoValvePresent = ((config & (1L << 5)) != 0);
                    hardwareConfig.IsBackInjectorBackflushValvePresent = ((config & (1L << 6)) == 0);
                    hardwareConfig.IsBackInjectorCryoValvePresent = ((config & (1L << 7)) != 0);
                    hardwareConfig.IsH2SensorPresent = ((config & (1L << 0)) == 0);
                    hardwareConfig.IsOvenCryoPresent = ((config & (1L << 1)) != 0);
                    hardwareConfig.MainFrequencyInHz = ((config & (1L << 2)) != 0) ? 60 : 50;
                    // Legacy positions differ from the extended layout: the aux temperature module
                    // is at bit 12 and the transfer lines at bits 13 and 14.
                    hardwareConfig.HasAuxTemperatureModule = ((config & (1L << 12)) != 0);
                    hardwareConfig.IsTransferLine1Present = ((config & (1L << 13)) != 0);
                    hardwareConfig.IsTransferLine2Present = ((config & (1L << 14)) != 0);
                    // Aux carrier modules at bits 28 and 29.
                    hardwareConfig.IsAuxCarrierModule1Present = ((config & (1L << 28)) != 0);
                    hardwareConfig.IsAuxCarrierModule2Present = ((config & (1L << 29)) != 0);
                    // External valves 0 to 7 map to bits 15 to 22, with bit 15 also serving as the
                    // group flag. The legacy layout has no valve oven, gas sampling or helium
                    // conservation bits, so those flags stay false.
                    if ((config & (1L << 15)) != 0)
                    {
                        hardwareConfig.AreExternalValvesPresent = new bool[8];
                        for (int i = 0; i < 8; i++)
                        {
                            hardwareConfig.AreExternalValvesPresent[i] = ((config & (1L << 15 + i)) != 0);
                        }
                    }
                }
            }

            return hardwareConfig;
        }

        /// <summary>
        /// Builds one list of write parameters from configToSend and sends them in a single
        /// SendParametersForSendReceive call, returning its result; a null config or driver returns
        /// false with nothing sent. Only entries marked IsUsed are written, and the firmware
        /// version stored in configToSend, not a fresh read, gates the version-dependent
        /// parameters.
        /// </summary>
        internal static bool SendConfigurationToGc(Trace1300Config configToSend, Driver driver)
        {
            if (configToSend == null || driver == null)
            {
                return false;
            }

            List<IParam> lstParams = new List<IParam>();
            Config_PressureUnits units = new Config_PressureUnits();
            Config_GCReadyOutSignal readyOut = new Config_GCReadyOutSignal();
            Config_InhibitReadySignal inhReady = new Config_InhibitReadySignal();
            Config_PrepRunOutSignal prepRunOut = new Config_PrepRunOutSignal();
            Config_RemoteStartSignal remStart = new Config_RemoteStartSignal();
            Config_StartRunSignal startRun = new Config_StartRunSignal();
            Config_EndRunSignal endRun = new Config_EndRunSignal();
            Config_OvenCryogenicsGasType cryoGas = new Config_OvenCryogenicsGasType();

            // Built from the stored major and minor numbers, so configToSend must already hold the
            // version from an earlier GetConfigurationFromGc.
            Version curVersion = new Version(configToSend.MajorFirmwareVersion,
                                             configToSend.MinorFirmwareVersion);

            #region common properties
            // Pressure unit and the six signal settings are sent on every call, whatever hardware
            // is installed.
            units.Value = configToSend.SelectedPressureUnit;
            lstParams.Add(units);

            readyOut.Value = configToSend.SignalSettings.GCReadyOutSignal;
            lstParams.Add(readyOut);

            inhReady.Value = configToSend.SignalSettings.InhibitReady;
            lstParams.Add(inhReady);

            prepRunOut.Value = configToSend.SignalSettings.PrepRunOut;
            lstParams.Add(prepRunOut);

            remStart.Value = configToSend.SignalSettings.RemoteStartIn;
            lstParams.Add(remStart);

            startRun.Value = configToSend.SignalSettings.StartRunOut;
            lstParams.Add(startRun);

            endRun.Value = configToSend.SignalSettings.EndRunOut;
            lstParams.Add(endRun);
            #endregion

            #region inlets specific
            if (configToSend.InstalledInletConfigs != null && configToSend.InstalledInletConfigs.Count > 0)
            {
                //install only inlets with type different from InletType.None
                foreach (TraceInletConfig elem in
                          configToSend.InstalledInletConfigs.FindAll(elem => elem.IsUsed))
                {
                    // The foreach casts each used entry to TraceInletConfig, so every used inlet
                    // entry must be of that class; null entries and type None are skipped.
                    if (elem != null && elem.Type != InletType.None)
                    {
                        #region common properties
                        Config_CarrierGasType usedGasType = new Config_CarrierGasType(elem.Location);
                        usedGasType.Value = elem.UsedGasType;
                        lstParams.Add(usedGasType);

                        if (elem.PressureRateConfig != null)
                        {
                            // Written in the range's UserDefinedUnit, while GetConfigurationFromGc
                            // reads the limit in PSI per minute.
                            Config_InjPressureRateAbsMax pressRate = new Config_InjPressureRateAbsMax(elem.Location, elem.PressureRateConfig.UserDefinedUnit);
                            pressRate.Value = elem.PressureRateConfig.UpperLimit;
                            lstParams.Add(pressRate);
                        }
                        #endregion

                        #region PTV inlet specific
                        // A PTV inlet with cryogenics gets the GC-wide cryo type; without
                        // cryogenics it is sent NONE. For example, UsedCryoType of CO2 and
                        // HasCryogenics false sends NONE.
                        if (elem.Type == InletType.PTV)
                        {
                            Config_PTVCryogenicsGasType cryoType = new Config_PTVCryogenicsGasType(elem.Location);
                            cryoType.Value = elem.HasCryogenics
                                                 ? configToSend.UsedCryoType
                                                 : CryoGasType.CryoGasType_NONE;
                            lstParams.Add(cryoType);
                        }
                        #endregion
                    }
                }
            }
            #endregion

            #region detectors specific
            if (configToSend.InstalledDetectorConfigs != null && configToSend.InstalledDetectorConfigs.Count > 0)
            {
                //install only detectors with type different from DetectorType.None
                foreach (DetectorConfig elem in
                            configToSend.InstalledDetectorConfigs.FindAll(elem => elem.IsUsed))
                {
                    // For a GDI, both the location and the class decide what is sent; all eight
                    // parameter slots start null, so a location other than the four known ones
                    // sends nothing.
                    if (elem.Type == DetectorType.GDI)
                    {
                        GDIConfig gdiConfig = elem as GDIConfig;
                        TemperatureParam gdiTemp = null;
                        GdiGasTypeParam gdiGas1 = null;
                        GdiGasTypeParam gdiGas2 = null;
                        GdiGasTypeParam gdiGas3 = null;
                        FlowParam flow1 = null;
                        FlowParam flow2 = null;
                        FlowParam flow3 = null;
                        AdcFullScaleParam gdiAdcFS = null;

                        // Front and Back use the Config_GDI classes and the aux slots the
                        // Config_AuxGDI classes, mirroring the choice in GetGdiConfig.
                        if (elem.Location == Location.Front || elem.Location == Location.Back)
                        {
                            gdiTemp = new Config_GDIMaxTemp(elem.Location);
                            gdiGas1 = new Config_GDIGas1GasType(elem.Location);
                            gdiGas2 = new Config_GDIGas2GasType(elem.Location);
                            gdiGas3 = new Config_GDIGas3GasType(elem.Location);
                            flow1 = new Config_GDIGas1FullScale(elem.Location);
                            flow2 = new Config_GDIGas2FullScale(elem.Location);
                            flow3 = new Config_GDIGas3FullScale(elem.Location);
                            gdiAdcFS = new Config_GDIAdcFullScale(elem.Location);
                        }
                        else if (elem.Location == Location.AuxLeft || elem.Location == Location.AuxRight)
                        {
                            gdiTemp = new Config_AuxGDIMaxTemp(elem.Location);
                            gdiGas1 = new Config_AuxGDIGas1GasType(elem.Location);
                            gdiGas2 = new Config_AuxGDIGas2GasType(elem.Location);
                            gdiGas3 = new Config_AuxGDIGas3GasType(elem.Location);
                            flow1 = new Config_AuxGDIGas1FullScale(elem.Location);
                            flow2 = new Config_AuxGDIGas2FullScale(elem.Location);
                            flow3 = new Config_AuxGDIGas3FullScale(elem.Location);
                            gdiAdcFS = new Config_AuxGDIAdcFullScale(elem.Location);
                        }

                        // All eight parameters are set together, so checking gdiTemp covers the
                        // other six used here. TemperatureConfig and the three flow configs must
                        // be non-null.
                        if (gdiTemp != null)
                        {
                            gdiTemp.Value = elem.TemperatureConfig.UpperLimit;
                            gdiGas1.Value = elem.SelectedFuelFlowGasType;
                            gdiGas2.Value = elem.SelectedUtilFlowGasType;
                            gdiGas3.Value = elem.SelectedMakeUpFlowGasType;
                            flow1.Value = elem.FuelFlowConfig.UpperLimit;
                            flow2.Value = elem.UtilFlowConfig.UpperLimit;
                            flow3.Value = elem.MakeUpFlowConfig.UpperLimit;

                            lstParams.Add(gdiTemp);
                            lstParams.Add(gdiGas1);
                            lstParams.Add(gdiGas2);
                            lstParams.Add(gdiGas3);
                            lstParams.Add(flow1);
                            lstParams.Add(flow2);
                            lstParams.Add(flow3);
                        }

                        // ADC full scale is sent only when the element is really a GDIConfig, the
                        // same condition under which GetGdiConfig stores it.
                        if (gdiConfig != null)
                        {
                            gdiAdcFS.Value = gdiConfig.SelectedAdcFullScale;
                            lstParams.Add(gdiAdcFS);
                        }
                    }
                    else if ((elem.Type != DetectorType.None) &&
                             (elem.Type != DetectorType.TCD) &&
                             (elem.Type != DetectorType.FPD) &&
                             (elem.Type != DetectorType.PDD) &&
                             (elem.Type != DetectorType.DigitalUsbDetector))
                    {
                        #region FID specific
                        // Detector types other than GDI, None, TCD, FPD, PDD and
                        // DigitalUsbDetector send only their makeup gas: front and back slots
                        // through Config_MakeupGasType, aux slots through Config_AuxMakeupGasType.
                        if (elem.Location == Location.Front || elem.Location == Location.Back)
                        {
                            Config_MakeupGasType fidGasType = new Config_MakeupGasType(elem.Location);
                            fidGasType.Value = elem.SelectedMakeUpFlowGasType;
                            lstParams.Add(fidGasType);
                        }
                            #endregion
                            #region NPD specific
                        else if (elem.Location == Location.AuxRight || elem.Location == Location.AuxLeft)
                        {
                            Config_AuxMakeupGasType npdGasType = new Config_AuxMakeupGasType(elem.Location);
                            npdGasType.Value = elem.SelectedMakeUpFlowGasType;
                            lstParams.Add(npdGasType);
                        }
                        #endregion
                    }
                }
            }
            #endregion

            #region ovenCryo specific
            // Oven cryo type is sent on every call, including NONE when GetConfigurationFromGc
            // reset it.
            cryoGas.Value = configToSend.UsedCryoType;
            lstParams.Add(cryoGas);
            #endregion

            #region aux temperature modules
            if (configToSend.InstalledAuxTempConfigs != null)
            {
                var tempTrace1300Modules = configToSend.InstalledAuxTempConfigs.FindAll(elem => elem.IsUsed);

                if (tempTrace1300Modules != null && tempTrace1300Modules.Count > 0)
                {
                    foreach (Trace1300AuxTemperatureConfig elem in tempTrace1300Modules)
                    {
                        // Heaters of the oven-side aux temperature module are addressed as module
                        // 0, each with its own line index and heater type.
                        Config_AuxHeaterType auxHeater = new Config_AuxHeaterType(0 /* aux module index */, elem.Index, elem.AuxHeaterType);
                        lstParams.Add(auxHeater);
                    }
                }
            }

            if (configToSend.ValveOvenConfig != null && configToSend.ValveOvenConfig.InstalledAuxTempConfigs != null)
            {
                var tempTrace1300Modules = configToSend.ValveOvenConfig.InstalledAuxTempConfigs.FindAll(elem => elem.IsUsed);

                if (tempTrace1300Modules != null && tempTrace1300Modules.Count > 0)
                {
                    foreach (Trace1300AuxTemperatureConfig elem in tempTrace1300Modules)
                    {
                        // Valve oven heaters are addressed as module 1, matching the index used
                        // when reading them.
                        Config_AuxHeaterType auxHeater = new Config_AuxHeaterType(1 /* aux module index */, elem.Index, elem.AuxHeaterType);
                        lstParams.Add(auxHeater);
                    }
                }
            }

            if (configToSend.ValveOvenConfig != null)
            {
                // Valve types are written only when the driver accepts valve configs and the
                // stored firmware reaches ValveTypeSupportVersion.
                if (driver.IsValveConfigSupported(configToSend))
                {
                    if (curVersion >= driver.ValveTypeSupportVersion)
                    {
                        if (configToSend.ValveOvenConfig.InstalledValveConfigs != null &&
                            configToSend.ValveOvenConfig.InstalledValveConfigs.Count > 0)
                        {
                            // List order gives the valve positions, so InstalledValveConfigs must
                            // stay in index order.
                            List<ValveType> lst = new List<ValveType>();
                            foreach (Trace1300ValveConfig elem in configToSend.ValveOvenConfig.InstalledValveConfigs)
                            {
                                lst.Add(elem.ValveType);
                            }

                            lstParams.Add(new Config_ValveOvenValveTypes(lst.ToArray()));
                        }
                    }
                }
            }
            #endregion

            if(configToSend.InstalledAuxModuleConfigs != null)
            {
                var auxModules = configToSend.InstalledAuxModuleConfigs.FindAll(elem => elem.IsUsed);

                if (auxModules != null && auxModules.Count > 0)
                {
                    foreach (AuxModuleConfig elem in auxModules)
                    {
                        // Modules not marked Enhanced send no carrier gas at all, since their
                        // firmware takes no per-line gas type.
                        if (!elem.Enhanced)
                        {
                            continue;
                        }

                        // Pressure lines are addressed by their position 0 to 2 within module
                        // elem.Index; lines that are null or not used are skipped.
                        AuxCarrierConfig[] auxPressures = {elem.AuxPressure1, elem.AuxPressure2, elem.AuxPressure3};
                        for (int i = 0; i < 3; i++)
                        {
                            if (auxPressures[i] != null && auxPressures[i].IsUsed)
                            {
                                Config_AuxCarrierGasType carrier =
                                    new Config_AuxCarrierGasType(elem.Index, i, auxPressures[i].UsedCarrierGas);
                                lstParams.Add(carrier);
                            }
                        }
                    }
                }
            }

            if (driver != null)
            { 
                // Every collected parameter goes to the GC in this one call, and its result is the
                // method's result.
                return driver.SendParametersForSendReceive(lstParams);
            }
            return false;
        }
        #endregion

        #endregion


    }
}
