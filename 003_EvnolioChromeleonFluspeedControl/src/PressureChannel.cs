using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Symbols;
using Evnolio.Chromeleon.Fluspeed.Shared;
using Evnolio.Chromeleon.Fluspeed.Control.Properties;

namespace Evnolio.Chromeleon.Fluspeed.Control
{
  /// <summary>
  /// Buffers pressure readings during acquisition and hands them to Chromeleon in batches,
  /// optionally smoothed. When the configured channel is disabled, Channel and the filter
  /// properties stay null, so every member checks _enabled first.
  /// </summary>
  internal class PressureChannel
  {
    #region Private Members

    private readonly Driver _driver;
    private readonly List<DataPointEx> _dataPoints = new List<DataPointEx>();
    private IDevice _owner;
    private bool _acquisitionRunning;
    private DateTime _startTime;
    private DateTime _lastFlushTime;
    bool _enabled;

    #endregion

    public PressureChannel(Driver driver)
    {
      _driver = driver;
      _acquisitionRunning = false;
    }

    #region IDevice Implementation Functions

    /// <summary>
    /// Creates and initializes the pressure channel
    /// </summary>
    public void Init(IDevice owner)
    {
      _owner = owner;
      CreateChannel();
    }

    public void Exit()
    {
    }

    public void Connect()
    {
    }

    internal void Disconnect()
    {
      StopAcquisition();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Chromeleon automagically handles this property and interprets it for our pump since no work is
    /// required by us at all
    /// </summary>
    public IChannel Channel { get; private set; }

    #endregion

    #region Helper Functions

    /// <summary>
    /// Creates the channel that exposes pressure as a waveform.
    /// </summary>
    private void CreateChannel()
    {
      // get the pressure channel from the configuration settings
      Channel connection = _driver.ConfigurationSettings.Channels.FirstOrDefault(channel => channel.Id == Definitions.PressureChannelId);

      if (connection == null)
      {
        // A configuration without the pressure channel entry makes Init fail.
        throw new Exception(Resources.NoPressureChannel);
      }

      // retrieve the enabled info from the attached config page
      _enabled = connection.Enabled;

      if (!_enabled)
      {
        // Returning here leaves Channel null, so the channel is never created.
        return;
      }

      // create a double property for maximum system pressure - initial value
      ITypeDouble maxPressure = _driver.Ddk.CreateDouble(0.0, _driver.PumpToUserPressure(_driver.ConfigurationSettings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure), _driver.GetPressurePropertyDigitCount());
      maxPressure.Unit = _driver.ConfigurationSettings.PressureUnits;

      // The range runs from 0 to the pump's maximum supported pressure, expressed in the user's
      // unit.
      Channel = _driver.Ddk.CreateChannelOnInstrument(connection.Name, Definitions.PressureChannelHelpText, maxPressure, _owner.InstrumentMap);

      // define this channel as being in the pressure physical quantity
      Channel.PhysicalQuantity = connection.Type;

      // set the device owner
      Channel.SetOwner(_owner);
      Channel.NeedsIntegration = false;
      Channel.TimeStepFactorProperty.Writeable = false;
      Channel.TimeStepDivisorProperty.Writeable = false;

      Channel.AuditLevel = Definitions.PressureChannelAuditLevel;

      Channel.SignalFactorProperty.Writeable = false;
      Channel.SignalFactorProperty.Update(0.1);

      CmHelpers.UnitConversion conv = new CmHelpers.UnitConversion();
      // 10 bar as a pressure difference in the channel unit, so no offset applies; for psi this is
      // about 145.
      double deltaP = conv.PhysUnitConvertDiff(CmHelpers.UnitConversion.PhysUnitEnum.Bar,
                                               conv.PhysUnitFindLatin(maxPressure.Unit),
                                               10.0);

      // bind the calculator to the channel
      Channel.CreatePumpRippleCalculator(deltaP, 3.0,
                                         1.0,
                                         5.0,
                                         1L);

      //construct the linear correction calculator
      Channel.CreatePressureChannelLinearityCalculator(0.0, 1.0, 4, 0.0, 20.0, 2, 1.0, 1);
      
      // hook up the event handlers
      Channel.OnTransferPreflightToRun += OnTransferPreflightToRun;
      Channel.AcquisitionOnCommand.OnCommand += OnAcquisitionOn;
      Channel.AcquisitionOffCommand.OnCommand += OnAcquisitionOff;
      Channel.OnBroadcast += OnBroadcast;

      // hook up the data filter
      m_switchFilter = Channel.CreateBooleanProperty("UseFilter", Resources.HID_SwitchFilter, "Off", "On");
      m_switchFilter.AuditLevel = AuditLevel.Error;
      m_switchFilter.Writeable = true;
      m_switchFilter.OnSetProperty += new SetPropertyEventHandler(m_switchFilter_OnSetProperty);
      // Filtering is on by default.
      m_switchFilter.Update(1);

      // hook up the data filter factor control
      m_filterFactor = Channel.CreateProperty("FilterFactor", Resources.HID_FilterFactor, _driver.Ddk.CreateDouble(0.0, 1.0, 3));
      m_filterFactor.AuditLevel = AuditLevel.Error;
      m_filterFactor.Writeable = true;
      m_filterFactor.OnSetProperty += new SetPropertyEventHandler(m_filterFactor_OnSetProperty);
      // 0.055 becomes a 5 percent weight in Flush, because the integer cast truncates 5.5.
      m_filterFactor.Update(0.055);
    }

    private IIntProperty m_switchFilter;

    private void m_switchFilter_OnSetProperty(SetPropertyEventArgs args)
    {
      SetIntPropertyEventArgs setIntArgs = args as SetIntPropertyEventArgs;
      if (setIntArgs != null)
      {
        if (setIntArgs.NewValue.HasValue)
        {
          // A set request without a value is ignored.
          m_switchFilter.Update(setIntArgs.NewValue);
        }
      }
    }

    private IDoubleProperty m_filterFactor;

    private void m_filterFactor_OnSetProperty(SetPropertyEventArgs args)
    {
      SetDoublePropertyEventArgs setDoubleArgs = args as SetDoublePropertyEventArgs;
      if (setDoubleArgs != null)
      {
        if (setDoubleArgs.NewValue.HasValue)
        {
          m_filterFactor.Update(setDoubleArgs.NewValue);
        }
      }
    }

    /// <summary>
    /// Add a data point to the waveform Chromeleon is collecting.
    /// The data is collected and transfered to the acquisition at each update interval.
    /// </summary>
    /// <param name="data">a pressure in the current pressure units</param>
    private void Add(double data)
    {
      if (!_enabled)
      {
        return;
      }

      DateTime now = DateTime.Now;
      // Retention is in milliseconds since StartAcquisition.
      DataPointEx dataPoint = new DataPointEx((now - _startTime).TotalMilliseconds, data);

      // save the data
      _dataPoints.Add(dataPoint);

      // Points are sent only once the update interval has passed since the last flush; the
      // remainder is sent when acquisition stops.
      if (now - _lastFlushTime > Definitions.PressureChannelUpdateInterval)
      {
        Flush();
      }
    }

    private void Flush()
    {
      if (!_enabled)
      {
        return;
      }

      if (_dataPoints.Count == 0)
      {
        return;
      }

      if (m_switchFilter.Value == 1)
      {
        // Weight in percent, truncated from the 0 to 1 factor; 22 is used when the factor has no
        // value.
        int filterConstant = m_filterFactor.Value.HasValue ? (int)(m_filterFactor.Value.Value * 100) : 22;

        // deal with zeroth element
        double smoothedData;

        // The first point of a batch is blended with the last sent point. Right after acquisition
        // starts there is none, so that point passes unchanged.
        if (previousValue.HasValue)
        {
          smoothedData = (filterConstant * _dataPoints[0].Data + (100 - filterConstant) * previousValue.Value);
          _dataPoints[0] = new DataPointEx(_dataPoints[0].Retention, smoothedData / 100.0);
        }

        for (int i = 1; i < _dataPoints.Count; ++i)
        {
          // The previous point has already been smoothed in this loop, which makes this a running
          // exponential filter. With weight 5, previous 100 and new 200, the result is (5*200 +
          // 95*100)/100 = 105.
          smoothedData = (filterConstant * _dataPoints[i].Data + (100 - filterConstant) * _dataPoints[i - 1].Data);
          _dataPoints[i] = new DataPointEx(_dataPoints[i].Retention, smoothedData / 100.0);
        }
      }

      Channel.UpdateDataEx(_dataPoints.ToArray());
      // The smoothed value is stored so the next batch continues the filter without a jump.
      previousValue = _dataPoints[_dataPoints.Count - 1].Data;

      _dataPoints.Clear();
      _lastFlushTime = DateTime.Now;
    }

    double? previousValue = null; // value of the last data point in the channel before we cleared the channel array

    private void StartAcquisition()
    {
      if (!_enabled)
      {
        return;
      }

      // initalize our record variables
      _startTime = DateTime.Now;
      _lastFlushTime = _startTime;

      // Update ignores readings until this is set.
      _acquisitionRunning = true;
    }

    private void StopAcquisition()
    {
      if (!_enabled)
      {
        return;
      }

      //if the channel is not running, leave now.
      if (!_acquisitionRunning)
      {
        return;
      }

      // no more data
      _acquisitionRunning = false;

      _acquisitionRunning = false;
      // Flush the buffered tail before NoMoreData so the final points are not lost.
      Flush();
      Channel.NoMoreData();
    }

    #endregion

    #region Event Handlers

    private void OnBroadcast(BroadcastEventArgs args)
    {
      if (!_enabled)
      {
        return;
      }

      switch (args.Broadcast)
      {
        case Broadcast.ControllerOperate:
        case Broadcast.ApplyMethod:
          {
            // anytime we are to take a pressure reading, we should make sure the channel is initialized
            StopAcquisition();
          }
          break;
      }
    }

    private void OnTransferPreflightToRun(PreflightEventArgs e)
    {
    }

    private void OnAcquisitionOn(CommandEventArgs args)
    {
      if (!_enabled)
      {
        return;
      }

      StartAcquisition();

      // Reset so the first point of a new run is not blended with the last point of the previous
      // run.
      previousValue = null;
    }

    private void OnAcquisitionOff(CommandEventArgs args)
    {
      if (!_enabled)
      {
        return;
      }

      StopAcquisition();
    }
    #endregion

    #region Public Access

    /// <summary>
    /// Process a pressure reading from the hardware
    /// </summary>
    internal void Update(HardwareStatus current, HardwareStatus previous)
    {
      if (!_enabled)
      {
        return;
      }

      if (!_acquisitionRunning)
      {
        return; //...If acquisition isn't even running, get out now.
      }

      Add(_driver.PumpModuleDevice.PumpDevice.PumpToUserPressure(current.Pressure));
    }

    #endregion
  }
}
