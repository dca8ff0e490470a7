using System;
using System.Collections.Generic;
using System.ComponentModel;
using Evnolio.Rheos.Driver;
using Evnolio.Chromeleon.Fluspeed.Shared;
using Evnolio.Chromeleon.Fluspeed.Control.Properties;

using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

namespace Evnolio.Chromeleon.Fluspeed.Control
{
  /// <summary>
  /// This serves as the DDK driver definition for the pump
  /// </summary>
  [DriverID("Brimerel.PumpLPG3400XRS")]
  public class Driver : IDriver, IDriverSendReceive
  {
    #region Static Variables

    internal object CommWrapperLock = new object(); // provides exclusivity around hardware communication

    #endregion

    #region Private Variables

    private CommWrapper _commWrapper;     // prvides hardware comms
    /// <summary>
    /// Static so the static capability queries can reuse the connection this driver already holds
    /// instead of attaching a second time. It is set only after a complete Connect and cleared on
    /// Disconnect or on a failed Connect.
    /// </summary>
    private static CommWrapper _currentCommWrapper; // keeps track of whether hardware is currently attached to
    private string _configurationXml; // will store the current configuration in xml

    #endregion

    #region Properties

    // returns the comm wrapper, throws when the driver is not connected
    internal CommWrapper CommWrapper
    {
      get
      {
        // Any hardware access before Connect or after Disconnect fails here with a readable
        // message rather than a null reference.
        if (_commWrapper == null)
        {
          throw new Exception(Resources.DriverNotConnected);
        }
        return _commWrapper;
      }
    }

    /// <summary>
    /// The ConfigurationSettings embodies the configuration selected from the chm page. When the Configuration property is set, the ConfigurationSettings is set,
    /// and when the Configuration property is get, the configuration xml is set.
    /// </summary>
    internal ConfigurationSettings ConfigurationSettings { get; private set; }

    internal PumpModuleDevice PumpModuleDevice { get; private set; } // all of the functionality of a LPG3400 pump

    internal IDDK Ddk { get; private set; } // supplies all down-level functionality to the driver

    internal bool ConnectionLost { get; set; } // allows the driver to determine if the connection to the pump was lost

    #endregion

    #region Constructor

    /// <summary>
    /// the constructor of the driver
    /// </summary>
    public Driver()
    {
      // Start from defaults so both the xml and the parsed settings are valid before Chromeleon
      // assigns a configuration.
      _configurationXml = ConfigurationSettingsHelper.DefaultConfigurationXml;
      ConfigurationSettings = ConfigurationSettingsHelper.GetDefaultConfigurationSettings();
      // The device is built here, but its Init runs later, after Ddk is available.
      PumpModuleDevice = new PumpModuleDevice(this);
    }
    #endregion

    #region IDriver Interface

    /// <summary>
    /// The 'key' property that is the ConfigurationSettings in it's xml form.
    /// </summary>
    public String Configuration
    {
      get
      {
        // Settings edited through ConfigurationSettings are merged back into the stored xml on
        // every read, so the returned string is never stale.
        _configurationXml = ConfigurationSettingsHelper.SaveConfigurationSettings(_configurationXml, ConfigurationSettings);
        return _configurationXml;
  }
      set
      {
        // The raw xml is kept so the next read saves into this document rather than into the
        // default one.
        _configurationXml = value;
        ConfigurationSettings = ConfigurationSettingsHelper.LoadConfigurationSettings(value);
      }
    }

    /// <summary>
    /// called when Chromeleon needs to connect with this driver
    /// </summary>
    public void Connect()
    {
      // A second Connect keeps the existing connection and only reports it.
      if (_commWrapper != null)
      {
        // attempt to issue comments to the chromeleon client
        Ddk.AuditMessage(AuditLevel.Advanced, Resources.DriverConnected );
    
        return;
      }

      // Order matters: attach, then unlock, then connect the device. The shared reference is
      // published only after all three succeed, so capability queries never see a half-open
      // connection.
      try
      {
        // create the abstract communication object
        _commWrapper = new CommWrapper
        {
          Id = ConfigurationSettings.DeviceInfo.ConnectionInfo.Id,
          CommType = ConfigurationSettings.DeviceInfo.ConnectionInfo.CommType
        };

        // connect to it
        _commWrapper.Attach();

        // unlock it
        UnlockCommWrapper(_commWrapper);

        // create the connection for the pump module device
        PumpModuleDevice.Connect();

        // all went well, store off the connection
        _currentCommWrapper = _commWrapper; 

        // we have a new connection; reset the lost
        ConnectionLost = false;
      }

      catch (Exception)
      {
        // back this failed connection attempt out
        if (_commWrapper != null)
        {
          // Undo the partial connect so the next Connect starts from nothing.
          _commWrapper.Detach();
          _commWrapper = null;
          _currentCommWrapper = null;
        }

        // Rethrow so Chromeleon sees the connect as failed.
        throw;
      }
    }

    /// <summary>
    /// called when Chromeleon needs to disconnect with this driver
    /// </summary>
    public void Disconnect()
    {
      // must disconnect the pump module device
      PumpModuleDevice.Disconnect();

      // Safe to call when not connected. The device is disconnected before its communications
      // object is released.
      if (_commWrapper != null)
      {
        // release communications object
        _commWrapper.Detach();
        _commWrapper = null;
        _currentCommWrapper = null;
      }
    }

    /// <summary>
    /// called at the bitter end of this driver's life
    /// </summary>
    public void Exit()
    {
      PumpModuleDevice.Exit();
    }

    /// <summary>
    /// called during startup of Chromeleon or when Chromeleon reenumerates drivers
    /// </summary>
    /// <param name="ddk">the cdk interface to Chromeleon</param>
    public void Init(IDDK ddk)
    {
      // Set before initializing the device, because device setup such as the pressure channel
      // creates its symbols through Ddk.
      Ddk = ddk;

      PumpModuleDevice.Init();
    }

    #endregion

    #region IDriverSendReceive Interface

    /// <summary>
    /// A means to retrieve HardwareCapabilities and enumerate devices. This function allows the user to retrieve information from the device without actually connecting through the standard GUI. 
    /// </summary>
    /// <param name="ddk">Supplies all downlevel functionality to the driver</param>
    /// <param name="inputString">An XML string requesting information from the driver</param>
    /// <param name="outputString">An XML string containing information to be returned from the driver</param>
    public void OnSendReceive(IDDK ddk, String inputString, out String outputString)
    {
      // deserialize the request
      SendReceiveRequest request = ObjectSerializer.Deserialize<SendReceiveRequest>(StringCompressor.Decompress(inputString));

      // create response with assumption that it succeeded and decompression worked
      SendReceiveResponse response = new SendReceiveResponse
                                       {
                                         Version = Definitions.CurrentVersion,
                                         Code = SendReceiveResponse.ResponseCode.Success,
                                         Description = string.Empty,
                                         Response = string.Empty
                                       };

      // Only handling of the inner request is caught. Decompression and envelope parsing above
      // throw straight to the caller on bad input.
      try
      {
        switch (request.Code)
        {
          case SendReceiveRequest.RequestCode.DeviceEnumerationRequest:
            {
              // The inner request is serialized xml carried as a string inside the envelope; it is
              // not compressed separately.
              DeviceEnumerationRequest deviceEnumerationRequest = ObjectSerializer.Deserialize<DeviceEnumerationRequest>(request.Request);
              DeviceEnumerationResponse deviceEnumerationResponse = SendReceiveDeviceEnumeration(ddk, deviceEnumerationRequest);
              response.Response = ObjectSerializer.Serialize(deviceEnumerationResponse);
            }
            break;
          case SendReceiveRequest.RequestCode.HardwareCapabilitiesRequest:
            {
              HardwareCapabilitiesRequest hardwareCapabilitiesRequest = ObjectSerializer.Deserialize<HardwareCapabilitiesRequest>(request.Request);
              HardwareCapabilitiesResponse hardwareCapabilitiesResponse = SendReceiveHardwareCapabilities(ddk, hardwareCapabilitiesRequest);
              response.Response = ObjectSerializer.Serialize(hardwareCapabilitiesResponse);
            }
            break;
          default:
            // An unknown code still produces a normal, compressed response with an error code.
            response.Code = SendReceiveResponse.ResponseCode.UnknownRequest;
            response.Description = Resources.ErrorUnknownRequest;
            break;
        }
      }
      catch (Exception ex)
      {
        // Every failure becomes InternalError with the exception message, so outputString is
        // always assigned.
        response.Code = SendReceiveResponse.ResponseCode.InternalError;
        response.Description = ex.Message;
      }

      // Serialize the response and compress it
      outputString = StringCompressor.Compress(ObjectSerializer.Serialize(response));
    }

    /// <summary>
    /// Entrypoint for the device enumeration command over Send/Receive
    /// </summary>
    /// <param name="ddk">Supplies all downlevel functionality to the driver</param>
    /// <param name="deviceEnumerationRequest">Chromeleon generated request for the driver to return all available pumps</param>
    /// <returns>The response from the driver with the enumerated pumps</returns>
    private static DeviceEnumerationResponse SendReceiveDeviceEnumeration(IDDK ddk, DeviceEnumerationRequest deviceEnumerationRequest)
    {
      // All USB and Ethernet ids are gathered first, then each candidate is probed.
      List<ConnectionInfo> connectionInfos = new List<ConnectionInfo>();
      CommType usb = new CommType(CommTypeCode.Usb);
      foreach (object usbObject in new CommWrapperIdCollection(usb))
      {
        connectionInfos.Add(new ConnectionInfo { Id = usbObject.ToString(), CommType = usb });
      }

      CommType ip = new CommType(CommTypeCode.Tcp);
      foreach (object ipObject in new CommWrapperIdCollection(ip))
      {
        connectionInfos.Add(new ConnectionInfo { Id = ipObject.ToString(), CommType = ip });
      }

      DeviceEnumerationResponse deviceEnumerationResponse = new DeviceEnumerationResponse();

      // Each candidate is probed on its own; a failure is audited and skipped so one bad device
      // does not abort the enumeration.
      foreach (ConnectionInfo connectionInfo in connectionInfos)
      {
        try
        {
          DeviceInfo deviceInfo = new DeviceInfo
          {
            ConnectionInfo = connectionInfo,
            HardwareCapabilities = GetHardwareCapabilities(connectionInfo),
          };

          // Only pumps reporting the Fluspeed type are listed; other pumps reachable through the
          // same communication layer are dropped.
          if (deviceInfo.HardwareCapabilities.PumpType.Code == PumpTypeCode.Lpg3400Xrs)
          {
            deviceEnumerationResponse.DeviceInfos.Add(deviceInfo);
          }
        }
        catch (Exception ex)
        {
          ddk.AuditMessage(AuditLevel.Error, String.Format(Resources.ErrorDuringEnumerationFormat, Definitions.DriverFriendlyName, ex.Message));
        }
      }

      return deviceEnumerationResponse;
    }

    /// <summary>
    /// Entrypoint for the hardware capabilities command over Send/Receive
    /// </summary>
    /// <param name="ddk">Supplies all downlevel functionality to the driver</param>
    /// <param name="hardwareCapabilitiesRequest">Chromeleon generated request to retrieve device specific identification for this driver</param>
    /// <returns>The response from the driver with the pump specific information</returns>
    private static HardwareCapabilitiesResponse SendReceiveHardwareCapabilities(IDDK ddk, HardwareCapabilitiesRequest hardwareCapabilitiesRequest)
    {
      return new HardwareCapabilitiesResponse
        {
          HardwareCapabilities =
            GetHardwareCapabilities(hardwareCapabilitiesRequest.ConnectionInfo)
        };
      }

    /// <summary>
    /// Enumerates a device with a specific channel ID.
    /// </summary>
    /// <param name="connectionInfo">The connection information used to identify the physical device.</param>
    /// <returns>A HardwareCapabilities object populated with device capabilities.</returns>
    private static HardwareCapabilities GetHardwareCapabilities(ConnectionInfo connectionInfo)
    {
      CommWrapper commWrapper = new CommWrapper();
      bool createdNewCommWrapper = false;
      try
      {
        // If hardware is currently attached to, use that communications object, otherwise create one

        if (_currentCommWrapper != null && _currentCommWrapper.Id == connectionInfo.Id)
        {
          // The match is on Id only. The attached wrapper is reused, and it must not be disposed
          // here.
          commWrapper = _currentCommWrapper;
        }
        else
        {
          commWrapper = new CommWrapper();
          // The flag is set before Attach, so the finally block also disposes a wrapper whose
          // Attach throws.
          createdNewCommWrapper = true;
          commWrapper.Id = connectionInfo.Id;
          commWrapper.CommType = connectionInfo.CommType;

          commWrapper.Attach(); // engage here for a new communications object: unlocking is not necessary for information collection
        }

        // get a hardware capabilities instance built by gathering it from the hardware
        HardwareCapabilities hardwareCapabilities = new HardwareCapabilities
          {
            MinSupportedFlowRate = commWrapper.MinSupportedFlowRate,
            MaxSupportedFlowRate = commWrapper.MaxSupportedFlowRate,
            MaxSupportedPressure = commWrapper.MaxSupportedPressure,
            PumpType = commWrapper.PumpType,
            DigInCount = commWrapper.DigIns.Count,
            DigOutCount = commWrapper.DigOuts.Count
          };

        return hardwareCapabilities;
      }
      finally
      {
        // Only a wrapper created in this call is released; the driver's live connection stays
        // open.
        if (createdNewCommWrapper)
        {
          commWrapper.Dispose();
        }
      }
    }

    #endregion

    #region Helpers
    /// <summary>
    /// Unlocks the communication wrapper for complete access to the hardware.
    /// Must be executed before any hardware access is possible.
    /// </summary>
    /// <param name="commWrapper">Communications object to unlock</param>
    private static void UnlockCommWrapper(CommWrapper commWrapper)
    {
      // Seed-and-response handshake: read four seeds, derive four codes from them and send them
      // back. This must run after Attach and before the device connects.
      uint seed1, seed2, seed3, seed4;
      commWrapper.LowLevelCommWrapper.GetUnlockSeeds(out seed1, out seed2, out seed3, out seed4);

      // Only the low 16 bits of each seed are used. Each code pairs the low byte of one seed with
      // the second byte of the next, and the four codes rotate which seed starts. With seeds
      // 0x1234, 0x5678, 0x9ABC, 0xDEF0, code1 is 0xDEBC5634.
      uint code1 = Code1FromSeed(seed1, seed2, seed3, seed4);
      uint code2 = Code2FromSeed(seed1, seed2, seed3, seed4);
      uint code3 = Code3FromSeed(seed1, seed2, seed3, seed4);
      uint code4 = Code4FromSeed(seed1, seed2, seed3, seed4);

      commWrapper.LowLevelCommWrapper.Unlock(code1, code2, code3, code4);
    }

    // these functions use endian-unambiguous conversions to take advantage of the Unlock function from the other driver
    private static uint Code1FromSeed(uint seed1, uint seed2, uint seed3, uint seed4)
    {
      return ConvertUtil.MakeLong(ConvertUtil.MakeWord(ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed1))), ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed2)))),
                                     ConvertUtil.MakeWord(ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed3))), ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed4)))));
    }
    private static uint Code2FromSeed(uint seed1, uint seed2, uint seed3, uint seed4)
    {
      return ConvertUtil.MakeLong(ConvertUtil.MakeWord(ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed4))), ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed1)))),
                                     ConvertUtil.MakeWord(ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed2))), ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed3)))));
    }
    private static uint Code3FromSeed(uint seed1, uint seed2, uint seed3, uint seed4)
    {
      return ConvertUtil.MakeLong(ConvertUtil.MakeWord(ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed3))), ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed4)))),
                                     ConvertUtil.MakeWord(ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed1))), ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed2)))));
    }
    private static uint Code4FromSeed(uint seed1, uint seed2, uint seed3, uint seed4)
    {
      return ConvertUtil.MakeLong(ConvertUtil.MakeWord(ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed2))), ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed3)))),
                                     ConvertUtil.MakeWord(ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed4))), ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed1)))));
    }

    /// <summary>
    /// Every hardware pump state is in bar, so this little gadget makes life easier for anyone needing to convert
    /// </summary>
    /// <param name="pumpPressure">a pressure from the pump in bar</param>
    /// <returns>a pressure in the current pressure units</returns>
    internal double PumpToUserPressure(double pumpPressure)
    {
      CmHelpers.UnitConversion conv = new CmHelpers.UnitConversion();
      // The unit is looked up by its name in the configuration each call, so a configuration
      // change takes effect on the next conversion.
      CmHelpers.UnitConversion.PhysUnitEnum pressUnit = conv.PhysUnitFindLatin(ConfigurationSettings.PressureUnits);
      return conv.PhysUnitConvert(CmHelpers.UnitConversion.PhysUnitEnum.Bar, pressUnit, pumpPressure);
    }

    /// <summary>
    /// Number of displayed digits for pressure properties. Any unit other than bar, psi or MPa gets
    /// the generic count.
    /// </summary>
    internal int GetPressurePropertyDigitCount()
    {
      CmHelpers.UnitConversion conv = new CmHelpers.UnitConversion();
      CmHelpers.UnitConversion.PhysUnitEnum pressUnit = conv.PhysUnitFindLatin(ConfigurationSettings.PressureUnits);

      switch (pressUnit)
      {
        case CmHelpers.UnitConversion.PhysUnitEnum.Bar:
          return Definitions.BarPressurePropertyDigitCount;

        case CmHelpers.UnitConversion.PhysUnitEnum.PSI:
          return Definitions.PsiPressurePropertyDigitCount;

        case CmHelpers.UnitConversion.PhysUnitEnum.MPa:
          return Definitions.MpaPressurePropertyDigitCount;
      }

      return Definitions.GenericPressurePropertyDigitCount;
    }

    /// <summary>
    /// Every hardware pump state is in bar, so this little gadget makes life easier for anyone needing to convert
    /// </summary>
    /// <param name="userPressure">a pressure expressed in the current pressure units</param>
    /// <returns>a pressure in bar for a hardware pump state</returns>
    internal double UserToPumpPressure(double userPressure)
    {
      CmHelpers.UnitConversion conv = new CmHelpers.UnitConversion();
      CmHelpers.UnitConversion.PhysUnitEnum pressUnit = conv.PhysUnitFindLatin(ConfigurationSettings.PressureUnits);
      return conv.PhysUnitConvert(pressUnit, CmHelpers.UnitConversion.PhysUnitEnum.Bar, userPressure);
    }

    /// <summary>
    /// Every hardware pump state is in mL/min, so this little gadget makes life easier for anyone needing to convert
    /// </summary>
    /// <param name="pumpFlowRate">a flow rate from the pump in the pump flow rate units</param>
    /// <returns>a flow rate in the current flow rate units</returns>
    internal double PumpToUserFlowRate(double pumpFlowRate)
    {
      CmHelpers.UnitConversion conv = new CmHelpers.UnitConversion();
      // Fixed conversion from mL/min to µL/min, independent of configuration: 0.5 from the pump
      // becomes 500.
      return conv.PhysUnitConvert(CmHelpers.UnitConversion.PhysUnitEnum.ml_min, CmHelpers.UnitConversion.PhysUnitEnum.ul_min, pumpFlowRate);
    }

    /// <summary>
    /// The opposite of PumpToUserFlowRate() in case anyone needs to convert a flow rate from the user back around to the pump
    /// </summary>
    /// <param name="userFlowRate">a flow rate expressed in the current flow rate units</param>
    /// <returns>a flow rate in the pump flow rate units</returns>
    internal double UserToPumpFlowRate(double userFlowRate)
    {
      CmHelpers.UnitConversion conv = new CmHelpers.UnitConversion();
      // Inverse of PumpToUserFlowRate: 250 µL/min becomes 0.25 mL/min.
      return conv.PhysUnitConvert(CmHelpers.UnitConversion.PhysUnitEnum.ul_min, CmHelpers.UnitConversion.PhysUnitEnum.ml_min, userFlowRate);
    }

    /// <summary>
    /// Every hardware pump state is in mL/^2(min), so this little gadget makes life easier for anyone needing to convert
    /// </summary>
    /// <param name="pumpFlowRateRamp">a flow rate ramp from the pump in the pump flow rate per second units</param>
    /// <returns>a flow rate ramp in the current flow rate per minute units</returns>
    internal double PumpToUserFlowRateRamp(double pumpFlowRateRamp)
    {
      CmHelpers.UnitConversion conv = new CmHelpers.UnitConversion();
      // Fixed unit pair in both directions; the configuration is not consulted.
      return conv.PhysUnitConvert(CmHelpers.UnitConversion.PhysUnitEnum.ml_min_per_min, CmHelpers.UnitConversion.PhysUnitEnum.ml_min_per_min, pumpFlowRateRamp);
    }

    /// <summary>
    /// The opposite of PumpToUserFlowRateRamp() in case anyone needs to convert a flow rate ramp from the user back around to the pump
    /// </summary>
    /// <param name="userFlowRateRamp">a flow rate ramp expressed in the current flow rate per minute units</param>
    /// <returns>a flow rate ramp in the pump flow rate per second units</returns>
    internal double UserToPumpFlowRateRamp(double userFlowRateRamp)
    {
      CmHelpers.UnitConversion conv = new CmHelpers.UnitConversion();
      return conv.PhysUnitConvert(CmHelpers.UnitConversion.PhysUnitEnum.ml_min_per_min, CmHelpers.UnitConversion.PhysUnitEnum.ml_min_per_min, userFlowRateRamp);
    }

    #endregion

  }
}
