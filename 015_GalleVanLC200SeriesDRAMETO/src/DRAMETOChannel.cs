using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using System;
using GalleVan.LC200Series.DRAMETO.Properties;

namespace GalleVan.LC200Series.DRAMETO
{
    /// <summary>
    /// This class creates and manages the properties of UV detectors.
    /// </summary>
    public class DRAMETOChannel
    {
        #region Private members
        private const double MinSignal = -200;
        private const double MaxSignal = 2000;
        // Signal factor of the channel => Factor: 0.005
        private const double CMSignalFactor = 0.005;
        private const int StatusReady = 99;

        private const string StrNotReady = "NotReady";
        private const string StrReady = "Ready";

        IDevice m_MyDevice;

        private int m_TimeStepDivisor = 1;
        private int m_TimeStepFactor = 0x2;
        private DRAMETODriver m_UVDriver;
        private DRAMETODevice m_UVDevice;

        private double m_TimeStep;
        private bool m_PerformAZ;
        private bool m_PerformWVLSwitch;

        internal IIntProperty m_WavelengthProperty;
        internal IDoubleProperty m_DataRateProperty;
        internal IDoubleProperty m_RiseTimeProperty;
        internal IDoubleProperty m_PeakWidthProperty;
        internal IIntProperty m_LampTypeProperty;
        internal IIntProperty m_AutozeroProperty;
        internal IIntProperty m_ReadyProperty;
        IChannel m_Channel;
        #endregion //Private members

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="driver">Reference to the main driver</param>
        public DRAMETOChannel(DRAMETODriver driver)
        {
            m_UVDriver = driver;
            // The device reference is read once, so the driver's device must exist before this
            // channel is constructed.
            m_UVDevice = driver.m_UVDevice;
        }
        #endregion //Constructor

        #region Public properties
        /// <summary>
        /// This property allows to set the Time Step Factor dynamically. It changes with variable data rates.
        /// </summary>
        public int TimeStepFactor
        {
            set
            {
                m_TimeStepFactor = value;
                // Requires Create to have run, since m_Channel is assigned there.
                m_Channel.TimeStepFactorProperty.Update(m_TimeStepFactor);
            }
        }
        /// <summary>
        /// This property returns the CM channel
        /// </summary>
        public IChannel Channel
        {
            get
            {
                return m_Channel;
            }
        }
        #endregion //Public properties

        #region Internal methods

        /// <summary>
        /// Creates the channel with the standard properties.
        /// </summary>
        /// <param name="cmDDK">Reference to the CM device</param>
        /// <param name="detectorDevice">The detector device that owns the channel</param>
        internal void Create(IDDK cmDDK, IDevice detectorDevice)
        {
            m_PerformAZ = false;
            m_PerformWVLSwitch = false;
            m_MyDevice = detectorDevice;

            // Create CM channel
            ITypeDouble cmDataType = cmDDK.CreateDouble(MinSignal, MaxSignal, 3);
            cmDataType.Unit = Resources.UNIT_Absorbance;
            m_Channel = cmDDK.CreateChannel(m_UVDriver.m_ChannelName, Resources.HID_CreateChannel, cmDataType);
            ((IDevice)m_Channel).SetOwner(detectorDevice);
            ((ISymbol)m_Channel).ExcludeFromSymbolTable = !m_UVDriver.m_ChannelUsed;
            m_Channel.PhysicalQuantity = Resources.HID_Absorbance;
            m_Channel.SignalFactorProperty.Update(CMSignalFactor);
            m_Channel.TimeStepFactorProperty.Update(m_TimeStepFactor);
            // Time step factor and divisor are read-only for users. The factor changes only
            // through the TimeStepFactor property.
            m_Channel.TimeStepFactorProperty.Writeable = false;
            m_Channel.TimeStepDivisorProperty.Update(m_TimeStepDivisor);
            m_Channel.TimeStepDivisorProperty.Writeable = false;
            m_Channel.AcquisitionStateProperty.Update(0);
            m_Channel.AverageProperty.Update(0);
            m_Channel.AverageProperty.AuditLevel = AuditLevel.NeverAudit;
            m_Channel.StepProperty.Update(m_TimeStep);
            m_Channel.StepProperty.AuditLevel = AuditLevel.NeverAudit;
            m_Channel.StepProperty.Writeable = false;
            m_Channel.StepProperty.HelpText = Resources.HID_Step;
            m_Channel.MaxAutoStepProperty.AuditLevel = AuditLevel.NeverAudit;
            m_Channel.MaxAutoStepProperty.Writeable = false;
            m_Channel.MaxAutoStepProperty.HelpText = Resources.HID_MaxAutoStep;

            // Wavelength property
            ITypeInt cmWLDataType;
            // Range 1 and any unlisted value allow the full 190–700 nm. Ranges 2 and 3 split it at
            // 360 nm.
            switch (m_UVDriver.m_WavelengthRange)
            {
                case 1: cmWLDataType = cmDDK.CreateInt(190, 700); break;
                case 2: cmWLDataType = cmDDK.CreateInt(190, 360); break;
                case 3: cmWLDataType = cmDDK.CreateInt(360, 700); break;
                default:
                    cmWLDataType = cmDDK.CreateInt(190, 700);
                    break;
            }
            cmWLDataType.Unit = Resources.UNIT_NanoMeter;
            m_WavelengthProperty = m_Channel.CreateStandardProperty(StandardPropertyID.Wavelength, cmWLDataType);
            m_Channel.AddPropertyToChannelInfo(m_WavelengthProperty);
            m_WavelengthProperty.HelpText = Resources.HID_Wavelength;
            m_WavelengthProperty.Writeable = true;
            m_WavelengthProperty.ImmediateNotReady = true;
            // 360 nm is the top of range 2 and the bottom of range 3, so this default is legal for
            // every range setting.
            m_WavelengthProperty.Update(360);
            m_WavelengthProperty.OnSetProperty += OnWavelength;

            // Data Rate property from 0.2 Hz to 50 Hz.
            ITypeDouble cmDataRateType = cmDDK.CreateDouble(0.2, 50.0, 1);
            // One decimal in the type is enough for every entry. The list must stay ascending for
            // NextValidValue.
            double[] validdatavalues = new double[] {0.2, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0};
            cmDataRateType.LegalValues = validdatavalues;
            cmDataRateType.Unit = Resources.UNIT_SamplesPerSec;
            m_DataRateProperty = m_Channel.CreateProperty("Data_Collection_Rate", Resources.HID_DataRate, cmDataRateType);
            m_DataRateProperty.Writeable = true;
            m_DataRateProperty.AuditLevel = AuditLevel.FlowCondition;
            m_DataRateProperty.Update(50.0);
            m_DataRateProperty.OnSetProperty += OnDataRate;
            m_DataRateProperty.OnPreflightSetProperty += m_DataRateProperty_OnPreflightSetProperty;

            // Rise Time property 
            ITypeDouble cmRiseTimeType = cmDDK.CreateDouble(0.02, 5.00, 2);
            cmRiseTimeType.Unit = Resources.UNIT_Seconds;
            m_RiseTimeProperty = m_Channel.CreateProperty("RiseTime", Resources.HID_RiseTime, cmRiseTimeType);
            m_RiseTimeProperty.Writeable = false;
            m_RiseTimeProperty.AuditLevel = AuditLevel.FlowCondition;
            // Rise time is read-only and fixed at 0.02 s.
            m_RiseTimeProperty.Update(0.02); // Changes to a property should be committed with a call to update. 

            // Peak Width property
            ITypeDouble cmPeakWidthType = cmDDK.CreateDouble(0.1, 25.0, 2);
            // Two decimals are needed for 0.25. The list must stay ascending for NextValidValue.
            double[] validpwvalues = new double[] {0.1, 0.25, 0.5, 1.0, 2.5, 5.0, 10.0, 25.0};
            cmPeakWidthType.LegalValues = validpwvalues;
            cmPeakWidthType.Unit = Resources.UNIT_Seconds;
            m_PeakWidthProperty = m_Channel.CreateProperty("PeakWidth", Resources.HID_PeakWidth, cmPeakWidthType);
            m_PeakWidthProperty.Writeable = true;
            m_PeakWidthProperty.AuditLevel = AuditLevel.FlowCondition;
            m_PeakWidthProperty.Update(0.1);
            m_PeakWidthProperty.OnSetProperty += OnPeakWidth;
            m_PeakWidthProperty.OnPreflightSetProperty += m_PeakWidthProperty_OnPreflightSetProperty;

            // Lamp Type Property (Deuterium, Tungsten, Unknown)
            ITypeInt cmLampType = cmDDK.CreateInt(0, 2);
            cmLampType.AddNamedValue("Deuterium", 0);
            cmLampType.AddNamedValue("Tungsten", 1);
            cmLampType.AddNamedValue("Unknown", 2);
            m_LampTypeProperty = m_Channel.CreateProperty("LampType", Resources.HID_LampType, cmLampType);
            m_LampTypeProperty.Writeable = false;
            m_LampTypeProperty.AuditLevel = AuditLevel.FlowCondition;
            m_LampTypeProperty.Update(0);

            // Autozero Property 
            ITypeInt cmAZType = cmDDK.CreateInt(1, 1);
            // The type range 1..1 means only the trigger value can be set.
            cmAZType.AddNamedValue("On", 1);
            m_AutozeroProperty = m_Channel.CreateProperty("TriggerAZ", Resources.HID_Autozero, cmAZType);
            m_AutozeroProperty.Writeable = true;
            m_AutozeroProperty.AuditLevel = AuditLevel.FlowCondition;
            m_AutozeroProperty.ImmediateNotReady = true;
            m_AutozeroProperty.Update(1);
            m_AutozeroProperty.OnSetProperty += OnAutozero;

            // Standard Ready Property Setting
            ITypeInt cmReady = cmDDK.CreateInt(0, 1);
            cmReady.AddNamedValue(StrNotReady, 0x0);
            cmReady.AddNamedValue(StrReady, 0x1);
            m_ReadyProperty = m_Channel.CreateStandardProperty(StandardPropertyID.Ready, cmReady);
            // The channel starts NotReady; UpdateReadyProperty raises it after the detector
            // actions.
            m_ReadyProperty.Update(0x0);
            m_ReadyProperty.AuditLevel = AuditLevel.Status;
            m_ReadyProperty.HelpText = Resources.HID_Ready;

            // Standard Commands 
            m_Channel.AcquisitionOnCommand.OnCommand += OnAcquisitionOn;
            m_Channel.AcquisitionOffCommand.OnCommand += OnAcquisitionOff;

            // Create Events
            m_Channel.OnDataFinished += OnDataFinished;
        }

        #endregion //Internal methods

        #region ChromelenCM events
        /// <summary>
        /// Callback for AcquisitionOn
        /// </summary>
        /// <param name="e">Holds information about device and normal result</param>
        private void OnAcquisitionOn(CommandEventArgs e)
        {
            if (!m_UVDevice.m_Connected)
                return;

            // Each failure path below logs an error and calls NoMoreData to end the channel's data
            // for this acquisition.
            if (m_UVDevice.m_StatusDetector != StatusReady)
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_StartData);
                m_Channel.NoMoreData();
                return;
            }
            // In demo mode the demo data stream must be open before StartData is called.
            if (m_UVDriver.m_DemoMode != DemoMode.NoDemo && !m_UVDevice.m_UVComm.OpenDemoDataStream())
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_StartData);
                m_Channel.NoMoreData();
                return;
            }

            // The acquisition flag is set only after StartData succeeds. The data rate and peak
            // width setters read this flag to refuse changes.
            if (!m_UVDevice.StartData())
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_StartData);
                m_Channel.NoMoreData();
            }
            else
                m_UVDevice.m_DataAcquisition = true;
        }
        /// <summary>
        /// Callback for AcquisitionOff
        /// This event should not be implemented because it is not use.
        /// </summary>
        /// <param name="e">Holds information about device and normal result</param>
        private void OnAcquisitionOff(CommandEventArgs e)
        {
        }
        /// <summary>
        /// Callback for OnDataFinished
        /// </summary>
        /// <param name="e">Holds information about device and normal result</param>
        private void OnDataFinished(DataFinishedEventArgs e)
        {
            if (!m_UVDevice.m_Connected)
                return;

            // A failed stop is logged, but the flag is still cleared and NoMoreData still sent, so
            // later setting changes are not blocked.
            if (!m_UVDevice.StopData())
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_StopData);
            m_UVDevice.m_DataAcquisition = false;
            m_Channel.NoMoreData();

            // The demo stream is closed last, after the channel has been told no more data
            // follows.
            if (m_UVDriver.m_DemoMode != DemoMode.NoDemo)
                m_UVDevice.m_UVComm.CloseDemoDataStream();
        }
        /// <summary>
        /// Callback for Wavelength property, sets the setting on the detector
        /// </summary>
        /// <param name="args">Holds information about device</param>
        private void OnWavelength(SetPropertyEventArgs args)
        {
            SetIntPropertyEventArgs e = args as SetIntPropertyEventArgs;
            if (e.NewValue == null)
                return;

            // While this flag is set, UpdateReadyProperty cannot report Ready in the middle of the
            // switch. The flag is cleared below whatever the command returns; otherwise Ready
            // could never be raised again.
            m_PerformWVLSwitch = true;
            m_UVDevice.m_ReadyProperty.Update(0); // Suppress receiving data 
            m_UVDevice.m_Wavelength = (int)e.NewValue; // Store the new wavelength value
            // Let the detector process the new wavelength.
            if (!m_UVDevice.SetManualDetector())
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, string.Format(Resources.ERR_CommandFailed, e.Property.Owner.Name, e.Property.Name));
            }
            m_PerformWVLSwitch = false;
        }
        /// <summary>
        /// Callback for Datarate property, sets the new datarate on the UV detector
        /// </summary>
        /// <param name="args">Reference to the class holding several information</param>
        private void OnDataRate(SetPropertyEventArgs args)
        {
            SetDoublePropertyEventArgs e = args as SetDoublePropertyEventArgs;
            // Only manual set commands are applied. Other run contexts return without sending
            // anything to the detector.
            if (e.NewValue == null || !e.RunContext.IsManual)
                return;

            // While acquisition is running, the rate is left unchanged and only a warning is
            // logged. An emergency context bypasses this check.
            if (!args.RunContext.IsEmergency && m_UVDevice.m_DataAcquisition)
                m_MyDevice.AuditMessage(AuditLevel.Warning, string.Format(Resources.ERR_AcquisitionActive, e.Property.Owner.Name, e.Property.Name));
            else
            {
                CheckValidValues(args);
                // Data Rate in attributes
                m_UVDevice.m_DataRate = NextValidValue((double)e.NewValue, m_DataRateProperty.DataType.LegalValues);
                if (!m_UVDevice.SetManualDetector())
                    m_MyDevice.AuditMessage(AuditLevel.Error, string.Format(Resources.ERR_CommandFailed, e.Property.Owner.Name, e.Property.Name));
            }
        }
        /// <summary>
        /// Callback for Peak Width property, writes the value to the instrument.
        /// </summary>
        /// <param name="args">Reference to the class holding several information</param>
        private void OnPeakWidth(SetPropertyEventArgs args)
        {
            SetDoublePropertyEventArgs e = args as SetDoublePropertyEventArgs;
            if (e.NewValue == null || !e.RunContext.IsManual)
                return;

            // Same acquisition guard as the data rate: a warning and no change unless in an
            // emergency context.
            if (!args.RunContext.IsEmergency && m_UVDevice.m_DataAcquisition)
                m_MyDevice.AuditMessage(AuditLevel.Warning, string.Format(Resources.ERR_AcquisitionActive, e.Property.Owner.Name, e.Property.Name));
            else
            {
                CheckValidValues(args);
                // PeakWidth in attributes
                m_UVDevice.m_PeakWidth = NextValidValue((double)e.NewValue, m_PeakWidthProperty.DataType.LegalValues);
                if (!m_UVDevice.SetManualDetector())
                    m_MyDevice.AuditMessage(AuditLevel.Error, string.Format(Resources.ERR_CommandFailed, e.Property.Owner.Name, e.Property.Name));
            }
        }
        /// <summary>
        /// Callback for AZ property, writes the value to the instrument.
        /// </summary>
        /// <param name="args">Holds information about device</param>
        private void OnAutozero(SetPropertyEventArgs args)
        {
            SetIntPropertyEventArgs e = args as SetIntPropertyEventArgs;
            if (e.NewValue == null)
                return;
            // Same role as the wavelength flag. Both exit paths clear it again.
            m_PerformAZ = true;
            // Trigge autozero function
            if (((int)e.NewValue == 1) && (!m_UVDevice.SetManualAutozero()))
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, string.Format(Resources.ERR_CommandFailed, e.Property.Owner.Name, e.Property.Name));
                m_PerformAZ = false;
                return;
            }
            // The property value is committed only after the detector accepted the autozero.
            m_AutozeroProperty.Update((int)e.NewValue);
            m_PerformAZ = false;
        }
        /// <summary>
        /// Callback for Datarate property provides preflight information
        /// </summary>
        /// <param name="args">Reference to the class holding more information</param>
        private void m_DataRateProperty_OnPreflightSetProperty(SetPropertyEventArgs args)
        {
            // Preflight only reports values that are not in the list; nothing is changed here.
            CheckValidValues(args);
        }
        /// <summary>
        /// Callback for PeakWidth property provides preflight information
        /// </summary>
        /// <param name="args">Reference to the class holding more information</param>
        private void m_PeakWidthProperty_OnPreflightSetProperty(SetPropertyEventArgs args)
        {
            CheckValidValues(args);
        }

        #endregion //ChromelenCM events

        #region Private methods
        /// <summary>
        /// Performs a validy check tests on properties.
        /// If the value is not compatible with the list of legal values then this
        /// triggers an audit message.
        /// </summary>
        /// <param name="args">Reference to the class holding more information</param>
        private void CheckValidValues(SetPropertyEventArgs args)
        {
            SetDoublePropertyEventArgs e = args as SetDoublePropertyEventArgs;
            // Set arguments of any other type are ignored.
            if (e != null)
                CheckValidValues(e.Property as IDoubleProperty, e.NewValue);
        }

        /// <summary>
        /// Performs a validy check tests on properties.
        /// If the value is not compatible with the list of legal values then this
        /// triggers an audit message.
        /// </summary>
        /// <param name="prop">Property subject to check</param>
        /// <param name="newVal">New value</param>
        internal void CheckValidValues(IDoubleProperty prop, double? newVal)
        {
            // Only accept new values corresponding to the pre-defined list of possible entries.
            if (prop == null )
                return;
            ITypeDouble doubleDataType = prop.ValueType as ITypeDouble;
            // This only reports and blocks nothing. The setters store the nearest legal value
            // instead, and the message names that value.
            if (newVal != null && doubleDataType != null && !IsValidValue((double)newVal, doubleDataType.LegalValues))
            {
                m_MyDevice.AuditMessage(AuditLevel.Message, string.Format(Resources.WARN_ValidValues, (double)newVal, prop.Name, NextValidValue((double)newVal, doubleDataType.LegalValues)));
            }
        }

        /// <summary>
        /// Checks if new values is within the list of valid values
        /// </summary>
        /// <param name="newVal">New value</param>
        /// <param name="m_validValues">The array with known valid entries</param>
        /// <returns>True if the new value is valid</returns>
        private bool IsValidValue(double newVal, double[] m_validValues)
        {
            // No list means any value is accepted.
            if (m_validValues == null || m_validValues.Length <= 0x0)
                return true;

            for (int ndx = 0x0; ndx < m_validValues.Length; ndx++)
            {
                // Entries are compared with a small tolerance rather than ==, so a value that went
                // through floating-point arithmetic still matches its list entry.
                if (Math.Abs(newVal - m_validValues[ndx]) < 1e-10)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the closest legal value.
        /// </summary>
        /// <param name="newVal">New value</param>
        /// <param name="m_validValues">The array with known valid entries</param>
        /// <returns>The closest legal value</returns>
        internal double NextValidValue(double newVal, double[] m_validValues)
        {
            // With no list there is nothing to snap to, so the entered value passes through
            // unchanged.
            if (m_validValues == null || m_validValues.Length <= 0x0)
                return newVal;

            // Scans from the start and stops at the first entry whose distance to newVal grows,
            // returning the entry before it. This relies on LegalValues being sorted ascending. If
            // the distances never grow, the last entry is the closest. Example with the data
            // rates: 3.0 gives distances 2.8, 2.0, 1.0, 2.0, so 2.0 is returned, and 100 returns
            // 50.
            int bestIdx = m_validValues.Length - 0x1;
            double diff = Math.Abs(newVal - m_validValues[0x0]);
            for (int ndx = 0x1; ndx < m_validValues.Length; ndx++)
            {
                double currentDiff = Math.Abs(newVal - m_validValues[ndx]);
                // Equal distances do not stop the scan, so a tie resolves to the higher entry. For
                // example, 3.5 lies 1.5 from both 2.0 and 5.0 and returns 5.0.
                if (currentDiff > diff)
                {
                    bestIdx = ndx - 0x1;
                    break;
                }
                diff = currentDiff;
            }

            return m_validValues[bestIdx];
        }

        /// <summary>
        /// Sets the ready property after the detector actions.
        /// The ready property doesnot need auditing.
        /// </summary>
        internal void UpdateReadyProperty()
        {
            // Ready is raised only when no autozero or wavelength switch is in progress, and only
            // from 0 to 1. It is never lowered here.
            if (!m_PerformAZ && !m_PerformWVLSwitch)
            {
                if (m_ReadyProperty != null)
                {
                    if (m_ReadyProperty.Value != null)
                    {
                        if ((int)m_ReadyProperty.Value == 0x0)
                            m_ReadyProperty.Update(0x1);
                    }
                }
            }
        }
        #endregion //Private methods
    }
}
