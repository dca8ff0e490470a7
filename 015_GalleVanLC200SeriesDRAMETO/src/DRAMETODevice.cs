/*
 * Drives a UV detector through a text command and reply link and exposes it as a DDK device.
 * Create registers the device, its properties, an Autozero command and two preflight handlers,
 * then builds the channel. OnConnect opens a serial or demo comm object, seizes control, reads
 * identification and scale factors, sets block size and wavelength range, and starts a worker
 * thread. The worker polls the log every ten minutes and the status every half second, copies
 * changed values into properties, and triggers an error disconnect on the first failed status
 * read. Preflight handlers collect wavelength, data rate and peak width for the "d" command that
 * SetManualDetector sends; OnDisconnect stops the thread, releases control and closes the link.
 */
using System;
using System.Globalization;
using System.Threading;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;
using GalleVan.LC200Series.DRAMETO.Properties;

namespace GalleVan.LC200Series.DRAMETO
{
    /// <summary>
    /// Holds state shared between DDK event handlers and the worker thread. The m_Status fields are
    /// written by GetStatus on the worker thread and read by the preflight handlers and
    /// UpdateStatusProperties. m_UVComm is used from both sides.
    /// </summary>
    public class DRAMETODevice
    {
        // Constants
        private const int TimeThreadSleepMsec = 500;            // Sleep in WorkerThread
        /// <summary>
        /// Countdown start for log reads, counted in milliseconds: 600000 / 500 gives 1200 worker
        /// passes between "w" commands, plus the time the commands themselves take.
        /// </summary>
        private const int LogTimeMsec = 600000;                 // Update LogProperties 

        /// <summary>
        /// The standard reply timeout. Connect raises the timeout to 8000 ms for the first seize,
        /// and lamp, wavelength range, autozero and release raise it to 15000 ms; this value is
        /// restored afterwards.
        /// </summary>
        private const int CommTimeoutResponse = 3000;           // Timeout for receiving response
        
        /// <summary>
        /// Shown in the model and serial properties from Create until OnConnect overwrites them
        /// with what the detector reports.
        /// </summary>
        private const string StrDefaultModelNo = "UV Detector";
        private const string StrDefaultSerialNo = "A294Nxxxxxxx";
        private const string StrNotReady = "NotReady";
        private const string StrReady = "Ready";
        private const string StrOff = "Off";
        private const string StrOn = "On";
        /// <summary>
        /// Divided by the reported data rate in UpdateStatusProperties to get the channel's
        /// TimeStepFactor. A rate of 20 gives 100 / 20 = 5, and a rate of 0.2 gives 500.
        /// </summary>
        private const double CmDataRate = 100.0;                // 100 Hz always internal data rate

        /// <summary>
        /// Detector status code taken from field 1 of the "e" reply. Only 99 makes Ready 1. Any
        /// other value while acquisition is on raises an abort audit.
        /// </summary>
        private const int StatusReady = 99;
        /// <summary>
        /// One bit per method property, OR-ed into m_MethodFlags. A second assignment of the same
        /// property within one program can then be told apart from the first.
        /// </summary>
        private const int WavelengthFlag = (1 << 0);
        private const int DataRateFlag = (1 << 1);
        private const int PeakWidthFlag = (1 << 2);
        private const int MethodFlagNone = 0;
        private const int MethodFlagAll = (WavelengthFlag | DataRateFlag | PeakWidthFlag);

        // Members

        private Mivotor.Chromeleon.Symbols.IDevice m_MyDevice;           // the device object


        /// <summary>
        /// Owning driver. It supplies the demo mode, COM port, device name, samples per buffer and
        /// wavelength range, and it receives ErrorDisconnect from the worker thread.
        /// </summary>
        internal DRAMETODriver m_UVDriver;
        
        /// <summary>
        /// Null while disconnected. OnConnect refuses to run while it is set, OnDisconnect sets it
        /// back to null, and each command helper returns false while it is null.
        /// </summary>
        internal IDRAMETOComm m_UVComm;                               // object for communications
        internal DRAMETOChannel m_UVChannel;
        /// <summary>
        /// Set only after the whole connect sequence has succeeded. Both preflight handlers return
        /// at once while it is false, and the worker clears it after a failed status read.
        /// </summary>
        internal bool m_Connected;                                      // connection flag
        /// <summary>
        /// Set by the manual "P" command and cleared after "t". While it is set, GetStatus still
        /// sends "e" but returns true without parsing the reply.
        /// </summary>
        internal bool m_DownloadActive;                                 // download in process flag
        /// <summary>
        /// Set from the _TraceCommands property, which is limited to 0..3.
        /// </summary>
        internal int m_Trace;                                           // logging/tracing flags
        internal int m_DemoFileID = (('V' << 24) | ('U' << 16) | ('E' << 8) | ('P'));
        /// <summary>
        /// Copied from the driver in the constructor. OnConnect picks the comm implementation from
        /// it.
        /// </summary>
        private int m_DemoMode;            // COM, Demo or Demo with file

        // Instrument configuration
        internal int m_CountsPerAU;                                     // Scale factor 
        /// <summary>
        /// Both values come from the two fields of the "f" reply at connect. After a successful
        /// GetScaleFactor, counts per AU is never zero.
        /// </summary>
        internal int m_CountsOffset;                                    // Counts offset
        private string m_ModelNo = String.Empty;                        // Detector model
        private string m_SerialNo = String.Empty;                       // Serial number
        private string m_FirmwareVersion = String.Empty;                // Firmware version
        /// <summary>
        /// Replaced by the driver's value in Create. It is passed to the comm constructor and sent
        /// as the "B" block size during connect.
        /// </summary>
        private int m_ConfigSamplesPerBuffer = 10;                      // 20Hz default
        /// <summary>
        /// Sent with "W" during connect. UpdateStatusProperties also checks it against the lamp
        /// type: lamp type 0 requires range 2 and lamp type 1 requires range 3.
        /// </summary>
        private int m_ConfigWavelengthRange = 1;                        // Full wavelength range default
        /// <summary>
        /// These three hour counters are filled from fields 1 to 3 of the "w" reply and pushed to
        /// read-only properties by the worker thread.
        /// </summary>
        private int m_LogLampHours;                                     // Hours, lamp is on
        private int m_LogDisplayHours;                                  // Hours, display is on
        private int m_LogCalSinceHours;                                 // Hours, instrument power
        // Monitored
        internal bool m_DataAcquisition = false;                        // Data acqusition on flag
        /// <summary>
        /// The status fields are written by GetStatus on the worker thread from fields 1, 3, 4, 5,
        /// 6 and 8 of the "e" reply.
        /// </summary>
        internal int m_StatusDetector;                                  // Status ready/error code 
        internal int m_StatusWavelength;                                // Current wavelength
        internal double m_StatusDataRate;                               // Current data rate    
        internal double m_StatusRiseTime;                               // Current filter
        internal double m_StatusPeakWidth;                              // Current peak width
        /// <summary>
        /// Mapped from field 8 of the status reply: "D" gives 0, "T" gives 1, and anything else
        /// gives 2.
        /// </summary>
        private int m_StatusLampType;                                   // Current lamp type (0=D2, 1=WI, 2=VIS)
        // Control
        internal int m_Wavelength = 360;                                // Wavelength preflight value
        internal double m_DataRate = 0.2;                               // Data rate preflight value
        internal double m_RiseTime = 0.02;                              // Rise time preflight value
        /// <summary>
        /// Also compared with the reported peak width on every status poll. On a mismatch it is
        /// overwritten with the detector's value after an abort audit.
        /// </summary>
        internal double m_PeakWidth = 0.25;                             // Peak width preflight value
        /// <summary>
        /// 0 sends OFF in the "d" command and any other value sends ON. A nonzero value also raises
        /// the timeout to 15 s for that command.
        /// </summary>
        private int m_LampSwitch = 1;                                   // Lamp on/off

        // Properties
        private IStringProperty m_ModelNoProperty;
        private IStringProperty m_SerialNoProperty;
        private IStringProperty m_FirmwareVersionProperty;
        internal IIntProperty m_ReadyProperty;
        private IStringProperty m_ManualCommand;
        private IIntProperty m_LampProperty;
        private IIntProperty m_LampOperationTimeProperty;
        private IIntProperty m_DisplayOperationTimeProperty;
        private IIntProperty m_OperationTimeSinceCalibrationProperty;
        private IIntProperty m_TraceCommandsProperty;

        // commands
        private ICommand m_AutozeroCommand;

        // Thread
        Thread m_WorkerThread;                                          // Thread variable
        /// <summary>
        /// Set by OnDisconnect or by the worker's failure path. It is tested once per pass, so the
        /// thread can complete the pass it is in, including the 500 ms sleep.
        /// </summary>
        bool m_ThreadBreak;                                             // Thread break condition

        // Preflight
        private int m_MethodFlags;                                      // Already seen flags

        // Preflight save - no more re-downloads than necessary
        private int m_saveStatusDetector = -1;
        /// <summary>
        /// Each save field holds the last value pushed to its property. They start at -1, so the
        /// first successful poll differs from every save field and writes all the status properties
        /// once.
        /// </summary>
        private int m_saveStatusWavelength = -1;
        private double m_saveStatusDataRate = -1;
        private double m_saveStatusRiseTime = -1;
        private double m_saveStatusPeakWidth = -1;
        private int m_saveStatusLampType = -1;
        private int m_saveLampSwitch = -1;

        //
        // Constructor
        //
        public DRAMETODevice(DRAMETODriver driver)
        {
            // Must be stored first, because the demo mode read on the next line comes from the
            // driver.
            m_UVDriver = driver;
            m_DemoMode = m_UVDriver.m_DemoMode;
        }

        //
        internal Mivotor.Chromeleon.Symbols.IDevice Create(Mivotor.Chromeleon.DDK.IDDK cmDDK)
        {
            // Device
            m_ConfigSamplesPerBuffer = m_UVDriver.m_SamplesPerBuffer;
            m_ConfigWavelengthRange = m_UVDriver.m_WavelengthRange;
            // The configuration is copied from the driver first; the device is then created under
            // the driver's device name, and every command and property below hangs off it.
            m_MyDevice = cmDDK.CreateDevice(m_UVDriver.m_DeviceName, Resources.HID_UVDevice);

            // Command: AutoZero
            m_AutozeroCommand = m_MyDevice.CreateCommand("Autozero", Resources.HID_Autozero);
            m_AutozeroCommand.AuditLevel = AuditLevel.Normal;
            m_AutozeroCommand.ImmediateNotReady = true;
            // OnAutozero writes Ready 0 and sends "z". It audits a warning when the reply is not
            // "0".
            m_AutozeroCommand.OnCommand += new CommandEventHandler(this.OnAutozero);

            // Propery: ModelNo
            ITypeString tString = cmDDK.CreateString(35);
            // One 35-character string type is shared by the model, serial and firmware properties.
            m_ModelNoProperty = m_MyDevice.CreateStandardProperty(StandardPropertyID.DeviceModelNumber, tString);
            m_ModelNoProperty.Update(StrDefaultModelNo);
            m_ModelNoProperty.AuditLevel = AuditLevel.Advanced;

            // Propery: SerialNo
            m_SerialNoProperty = m_MyDevice.CreateStandardProperty(StandardPropertyID.DeviceSerialNumber, tString);
            m_SerialNoProperty.Update(StrDefaultSerialNo);
            m_SerialNoProperty.AuditLevel = AuditLevel.Advanced;

            // Property: FirmwareVersion
            m_FirmwareVersionProperty = m_MyDevice.CreateProperty("FirmwareVersion", Resources.HID_FirmwareVersion, tString);
            // Read-only and empty until OnConnect writes the firmware field from the "U" reply.
            m_FirmwareVersionProperty.Writeable = false;
            m_FirmwareVersionProperty.AuditLevel = AuditLevel.Expert;
            m_FirmwareVersionProperty.Update(String.Empty);

            // Property: Ready
            ITypeInt tInt01 = cmDDK.CreateInt(0, 1);
            // Named values 0 and 1 for Ready. The worker writes 1 only while the detector reports
            // status 99.
            tInt01.AddNamedValue(StrNotReady, 0);
            tInt01.AddNamedValue(StrReady, 1);
            m_ReadyProperty = m_MyDevice.CreateStandardProperty(StandardPropertyID.DeviceReady, tInt01);
            m_ReadyProperty.Update(0);
            m_ReadyProperty.AuditLevel = AuditLevel.Advanced;
            m_ReadyProperty.HelpText = Resources.HID_Ready;

            // Property: _ManualCommand
            m_ManualCommand = m_MyDevice.CreateProperty("_ManualCommand", "", cmDDK.CreateString(80));
            // Every value written here is sent raw through SendCmd. The commands "v", "V", "P" and
            // "t" also update the acquisition and download flags.
            m_ManualCommand.Writeable = true;
            m_ManualCommand.AuditLevel = AuditLevel.Service;
            m_ManualCommand.Update("");
            m_ManualCommand.OnSetProperty += new SetPropertyEventHandler(this.OnSetManualCommand);

            //Property: Lamp
            ITypeInt tInt = cmDDK.CreateInt(0, 1);
            tInt.AddNamedValue(StrOff, 0);
            tInt.AddNamedValue(StrOn, 1);
            // Starts at 1 to match the default m_LampSwitch. Writes are routed to OnLampSwitch,
            // which updates the property only after the detector accepts the change.
            m_LampProperty = (IIntProperty) m_MyDevice.CreateProperty("Lamp", Resources.HID_LampSwitch, tInt);
            m_LampProperty.Writeable = true;
            m_LampProperty.AuditLevel = AuditLevel.Normal;
            m_LampProperty.Update(1);
            m_LampProperty.OnSetProperty += new SetPropertyEventHandler(this.OnLampSwitch);

            //Property: LampOperationTime
            ITypeInt tInt2 = cmDDK.CreateInt(0, 9999);
            // The three hour counters use ranges 0..9999, 0..99999 and 0..999. They are read-only
            // and refreshed only by the worker's periodic GetLog.
            m_LampOperationTimeProperty = (IIntProperty) m_MyDevice.CreateProperty("LampOperationTime", Resources.HID_LogLampHours, tInt2);
            m_LampOperationTimeProperty.Writeable = false;
            m_LampOperationTimeProperty.AuditLevel = AuditLevel.Normal;
            m_LampOperationTimeProperty.Update(0);

            //Property: DisplayOperationTime
            ITypeInt tInt3 = cmDDK.CreateInt(0, 99999);
            m_DisplayOperationTimeProperty = (IIntProperty) m_MyDevice.CreateProperty("DisplayOperationTime", Resources.HID_LogDisplayHours, tInt3);
            m_DisplayOperationTimeProperty.Writeable = false;
            m_DisplayOperationTimeProperty.AuditLevel = AuditLevel.Normal;
            m_DisplayOperationTimeProperty.Update(0);

            //Property: OperationTimeSinceCalibration
            ITypeInt tInt4 = cmDDK.CreateInt(0, 999);
            m_OperationTimeSinceCalibrationProperty = (IIntProperty)m_MyDevice.CreateProperty("OperationTimeSinceCalibration", Resources.HID_LogCalSinceHours, tInt4);
            m_OperationTimeSinceCalibrationProperty.Writeable = false;
            m_OperationTimeSinceCalibrationProperty.AuditLevel = AuditLevel.Normal;
            m_OperationTimeSinceCalibrationProperty.Update(0);

            // Property: _TraceCommands
            m_TraceCommandsProperty = (IIntProperty)m_MyDevice.CreateProperty("_TraceCommands", "", cmDDK.CreateInt(0, 3));
            // Service-level property. Its value becomes m_Trace through OnTraceCommands.
            m_TraceCommandsProperty.AuditLevel = AuditLevel.Service;
            m_TraceCommandsProperty.HelpText = Resources.HID_TraceCommands;
            m_TraceCommandsProperty.Update(0);
            m_TraceCommandsProperty.OnSetProperty += new SetPropertyEventHandler(this.OnTraceCommands);

            // Preflight
            // We require to be first in recognition process!!
            m_MyDevice.OnPreflightEnd += new PreflightEventHandler(this.OnPreflightEnd);
            // But want to change the methods header with the results
            m_MyDevice.OnTransferPreflightToRun += new PreflightEventHandler(this.OnTransferPreflightToRun);

            // Create Channel for this UV
            m_UVChannel = new DRAMETOChannel(m_UVDriver);
            // The channel is created after the device because its Create takes the device. The
            // preflight handlers later compare assignments against the channel's wavelength, data
            // rate and peak width properties.
            m_UVChannel.Create(cmDDK, m_MyDevice);

            // Return our created device back to the driver's CreateDevice method,
            // where it will be added to the driver's Children property.
            return m_MyDevice;
        }

        //
        internal bool OnConnect()
        {
            // Device already connected?
            if (m_UVComm != null)
            {
                // A second connect while a comm object exists is refused with an error audit, and
                // the existing connection is left as it is.
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_PortOpen);
                return false;
            }

            // NoDemo and every value other than Demo open the serial link on the driver's COM
            // port. Demo opens the demo comm with an empty port name.
            switch (m_DemoMode)
            {
                case DemoMode.NoDemo:
                    // Connect normal comm
                    m_UVComm = new DRAMETOCommCOM(m_UVDriver.m_COMPort, m_MyDevice, m_ConfigSamplesPerBuffer, this);
                    break;
                case DemoMode.Demo:
                    // Connect demo
                    m_UVComm = new DRAMETOCommDemo("", m_MyDevice, m_ConfigSamplesPerBuffer, this);
                    break;
                default:
                    // Connect normal comm
                    m_UVComm = new DRAMETOCommCOM(m_UVDriver.m_COMPort, m_MyDevice, m_ConfigSamplesPerBuffer, this);
                    break;
            }

            // Something was wrong?
            if (m_UVComm == null)
                return false;

            // Connecting
            m_DataAcquisition = false;

            // Seize control
            m_UVComm.TimeoutResponse = 8000;
            // The first seize gets 8 s. If it fails, the timeout drops back to 3 s, control is
            // released and seize is tried once more. If either of those fails, OnConnect returns
            // false.
            if (this.SeizeControl() == false)
            {
                m_UVComm.TimeoutResponse = CommTimeoutResponse;         // reset timeout to standard first

                if (this.ReleaseControl() == false)                     // release detector unconditionally
                    return false;

                if (this.SeizeControl() == false)                       // seize control again
                    return false;
            }
            // Both paths, first seize succeeding or the retry succeeding, reach this line and
            // continue with the standard timeout.
            m_UVComm.TimeoutResponse = CommTimeoutResponse;         // now all time reset to standard timeout 

            // Identification
            if (this.GetID() == false)
                return false;
            // A failed GetID ends the connect. On success the model name, the sixth reply field up
            // to its first colon, replaces the default model string.
            m_ModelNoProperty.Update(m_ModelNo);

            // The result is not checked. If the "U" reply is rejected, the serial and firmware
            // fields keep their previous values, which are empty strings before the first success,
            // and those still overwrite the defaults.
            this.GetSerialNumber();
            m_SerialNoProperty.Update(m_SerialNo);
            m_FirmwareVersionProperty.Update(m_FirmwareVersion);

            // Scale factors
            if (this.GetScaleFactor() == false)
                return false;

            // Default samples per event needed
            if (this.SetDataBlockSize(m_ConfigSamplesPerBuffer) == false)
                return false;

            // Wavelength range
            if (this.SetWavelengthRange(m_ConfigWavelengthRange) == false)
                return false;

            // Default lamp on
            m_LampSwitch = 1;

            // Success: flag, set Polling and start thread
            m_Connected = true;

            // The thread is started last, after m_Connected is true and m_ThreadBreak is cleared,
            // so status polling only begins once configuration is complete.
            m_WorkerThread = new Thread(WorkerThreadBody);
            m_WorkerThread.Name = "ALDETRA worker thread";
            // Thread condition false until disconnect
            m_ThreadBreak = false;
            m_WorkerThread.Start();

            return true;
        }

        //
        internal void OnDisconnect(bool error)
        {
            // m_Connected is cleared before stopping the thread, so the preflight handlers stop
            // acting at once.
            if (m_Connected)
            {
                m_Connected = false;

                // Terminate work thread
                m_ThreadBreak = true;
                // When error is true the thread is not joined. Any exception from Join is
                // swallowed.
                try
                {
                    if (!error)
                        m_WorkerThread.Join();
                }
                catch { }

                // stop acquisition and release
                m_DataAcquisition = false;

                // Release gets 15 s. A failed release is only audited, and the comm object is
                // still closed below.
                m_UVComm.TimeoutResponse = 15000;
                if (this.ReleaseControl() == false)
                    m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_ReleaseDetector);
            }

            // Port is open?
            if (m_UVComm != null)
            {
                // In both demo modes the demo data stream is closed before the link itself.
                if (m_UVDriver.m_DemoMode != DemoMode.NoDemo)
                    m_UVComm.CloseDemoDataStream();
                m_UVComm.CloseComm();
                m_UVComm = null;
            }

            // Not ready
            m_ReadyProperty.Update(0);
        }


        //
        private void OnAutozero(CommandEventArgs args)
        {
            // Ready drops to 0 before autozero. The next successful worker poll sets it again from
            // the detector status.
            m_ReadyProperty.Update(0);
            if (this.SetManualAutozero() == false)
                m_MyDevice.AuditMessage(AuditLevel.Warning,
                    string.Format(Resources.ERR_CommandFailed, args.Command.Owner.Name, args.Command.Name));
        }

        //
        private void OnLampSwitch(SetPropertyEventArgs args)
        {
            // A set with no value changes nothing.
            SetIntPropertyEventArgs intArgs = args as SetIntPropertyEventArgs;
            if (intArgs.NewValue.HasValue == false)
                return;

            // No lamp change during acq on
            if (args.RunContext.IsEmergency == false && m_DataAcquisition == true)
            {
                // Lamp changes are refused while acquisition is on unless the run is an emergency.
                // In that case the property keeps its old value.
                m_MyDevice.AuditMessage(AuditLevel.Error,
                    String.Format(Resources.ERR_AcquisitionActive, args.Property.Owner.Name, args.Property.Name));
                return;
            }

            // m_LampSwitch is set before sending, so the "d" command carries the new lamp state
            // together with the current wavelength, data rate, rise time and peak width.
            m_LampSwitch = intArgs.NewValue.Value;
            if (this.SetManualDetector() == false)
            {
                m_MyDevice.AuditMessage(AuditLevel.Warning,
                    string.Format(Resources.ERR_CommandFailed, intArgs.Property.Owner.Name, intArgs.Property.Name));
                return;
            }

            // The property is updated only after the detector replied "0".
            m_LampProperty.Update(intArgs.NewValue.Value);
        }

        //
        private void OnSetManualCommand(SetPropertyEventArgs args)
        {
            // The flags for "v", "V" and "P" are set before the send, and "t" is cleared only
            // after it. GetStatus therefore skips parsing for the whole download, including the
            // closing "t" exchange.
            SetStringPropertyEventArgs strArgs = args as SetStringPropertyEventArgs;
            string cmd = strArgs.NewValue;
            if (cmd == "v")
                m_DataAcquisition = true;
            if (cmd == "V")
                m_DataAcquisition = false;
            if (cmd == "P")                       // download start
                m_DownloadActive = true;
            
            m_UVComm.SendCmd(cmd);

            if (cmd == "t")                       // download end
                m_DownloadActive = false;
        }
        //
        private void OnTraceCommands(SetPropertyEventArgs args)
        {
            // A set with no value leaves the trace flags unchanged.
            SetIntPropertyEventArgs intArgs = args as SetIntPropertyEventArgs;
            if (intArgs.NewValue.HasValue == false)
                return;

            // Assign trace flags
            m_Trace = intArgs.NewValue.Value;
            m_TraceCommandsProperty.Update(intArgs.NewValue.Value);
        }

        //
        private bool CheckMethodFlags(int flag)
        {
            // Flag already assigned ?
            if ((m_MethodFlags & flag) != 0)    // error, used already
                return false;

            // Assign flag
            m_MethodFlags |= flag;
            // Example: m_MethodFlags is 1 and flag 2 gives 3 and returns true. Flag 1 again finds
            // the bit set and returns false.
            return true;
        }

        //
        private bool CheckIntPropertyAssignment(IPropertyValue Value, out int assignedValue, int flag)
        {
            // get data
            assignedValue = 0;
            // The flag is tested before the value, so a step with no value still marks its
            // property as assigned for the rest of the scan.
            IIntPropertyValue intValue = Value as IIntPropertyValue;

            // Property already assigned?
            if (this.CheckMethodFlags(flag) == false)
            {
                m_MyDevice.AuditMessage(AuditLevel.Warning,
                    String.Format(Resources.ERR_MultipleAssignedValueInPreflight,
                    intValue.Property.Owner.Name, intValue.Property.Name));
                // On a duplicate the warning names the property's owner and property.
                // assignedValue stays 0.
                return false;
            }

            // Value has been actually assigned?
            if (intValue.Value.HasValue == false)
                return false;

            // Update information
            assignedValue = intValue.Value.Value;
            return true;
        }

        //
        private bool CheckDoublePropertyAssignment(IPropertyValue Value, out double assignedValue, int flag)
        {
            // get data
            assignedValue = 0.0;
            // This is the double counterpart of CheckIntPropertyAssignment: the same flag-first
            // order and the same duplicate warning, with 0.0 left in assignedValue on failure.
            IDoublePropertyValue doubleValue = Value as IDoublePropertyValue;

            // Property already assigned?
            if (this.CheckMethodFlags(flag) == false)
            {
                m_MyDevice.AuditMessage(AuditLevel.Warning,
                    String.Format(Resources.ERR_MultipleAssignedValueInPreflight,
                    doubleValue.Property.Owner.Name, doubleValue.Property.Name));
                return false;
            }

            // Value has been actually assigned?
            if (doubleValue.Value.HasValue == false)
                return false;

            // Update information
            assignedValue = doubleValue.Value.Value;
            return true;
        }

        //
        private bool CheckIntPropertyRetention(IPropertyValue Value, out int assignedValue, int flag, double currentRetentionTime, ref double? lastRetentionTime)
        {
            // get data
            assignedValue = 0;
            // Unlike CheckIntPropertyAssignment, the result of CheckMethodFlags is not acted on.
            // Repeated wavelength assignments raise no warning, and each later value is returned
            // as well.
            IIntPropertyValue intValue = Value as IIntPropertyValue;

            // Property already assigned?
            this.CheckMethodFlags(flag);

            // Value has been actually assigned?
            if (intValue.Value.HasValue == false)
                return false;

            // Update information
            assignedValue = intValue.Value.Value;
            return true;
        }
        //
        private bool CheckRetentionTime(double dValue)
        {
            // Only tenth decimal digit allowed
            if (Convert.ToDouble(Convert.ToInt32(dValue * 10)) != (dValue * 10))
            {
                // Reached when dValue has more than one decimal place. For example, 1.25 gives
                // 12.5, Convert.ToInt32 rounds that to 12, and the comparison fails; 1.5 gives 15
                // and passes.
                return false;
            }
            return true;
          }

        //
        private void OnPreflightEnd(PreflightEventArgs args)
        {
            // At preflight end this handler only validates: it audits duplicate data rate and peak
            // width assignments and lamp-off ready checks, and stores no values.
            if (!m_Connected)
                return;

            bool isManualRun = args.RunContext.IsManual;       
            double? retentionTime = null;
            double? lastRetentionTime = null;

            // Parse all steps
            m_MethodFlags = 0;                                       // Reset flags
            // Flags are cleared before the scan, so only assignments in this program count as
            // duplicates.
            foreach (IProgramStep step in args.RunContext.ProgramSteps)
            {
                // Retention of the first assigned value
                retentionTime = step.Retention.Minutes;

                // Readycheck: Switch Acq ON with detector LAMP OFF
                ICommandStep command = step as ICommandStep;
                // During a ready check, an AcqOn step while the last polled status is not 99
                // raises an error audit.
                if ((command != null) &&
                    (args.RunContext.IsReadyCheck == true) &&
                    (command.Command.Name == "AcqOn") &&
                    (m_StatusDetector != StatusReady))
                    m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_LampIsOff);

                // Check detector property assignment
                IPropertyAssignmentStep assignment = step as IPropertyAssignmentStep;
                if (assignment != null)
                {
                    // Wavelength      
                    if (assignment.Property == this.m_UVChannel.m_WavelengthProperty)
                    {
                        int assignedValue;
                        // Manual runs skip the wavelength check entirely, so its flag stays clear.
                        if (isManualRun == false)
                            this.CheckIntPropertyRetention(assignment.Value, out  assignedValue, WavelengthFlag, retentionTime.Value, ref lastRetentionTime);
                        // else ignore during manual editing of wavelength
                    }
                    // Datarate
                    else if (assignment.Property == this.m_UVChannel.m_DataRateProperty)
                    {
                        double assignedValue;
                        this.CheckDoublePropertyAssignment(assignment.Value, out  assignedValue, DataRateFlag);
                    }
                    // Peak Width
                    else if (assignment.Property == this.m_UVChannel.m_PeakWidthProperty)
                    {
                        double assignedValue;
                        this.CheckDoublePropertyAssignment(assignment.Value, out  assignedValue, PeakWidthFlag);
                    }
                }
            }
        }

        //
        void OnTransferPreflightToRun(PreflightEventArgs args)
        {
            // Repeats the preflight scan, this time storing the accepted values in the control
            // fields that SetManualDetector sends.
            if (!m_Connected)
                return;

            bool isManualRun = args.RunContext.IsManual;       
            double? retentionTime = null;
            double? lastRetentionTime = null;

            // Parse all steps
            m_MethodFlags = 0;                                       // Reset flags
            foreach (IProgramStep step in args.RunContext.ProgramSteps)
            {
                // Retention of the first assigned value
                retentionTime = step.Retention.Minutes;

                // Check detector property assignment
                IPropertyAssignmentStep assignment = step as IPropertyAssignmentStep;
                if (assignment != null)
                {
                    // Wavelength      
                    if (assignment.Property == this.m_UVChannel.m_WavelengthProperty)
                    {
                        int assignedValue;
                        // The wavelength is taken only in non-manual runs. In manual runs its flag
                        // stays clear, so the fallback below uses the status wavelength.
                        if (isManualRun == false)
                            if (this.CheckIntPropertyRetention(assignment.Value, out  assignedValue, WavelengthFlag, retentionTime.Value, ref lastRetentionTime))
                                m_Wavelength = assignedValue;
                        // else ignore during manual editing of wavelength
                    }
                    // Datarate
                    else if (assignment.Property == this.m_UVChannel.m_DataRateProperty)
                    {
                        double assignedValue;
                        if (this.CheckDoublePropertyAssignment(assignment.Value, out  assignedValue, DataRateFlag))
                        {
                            // via OnSetProperty DataRate already checked (wrong but possible values) 
                            // and reduced to next following legal value
#pragma warning disable 6246
                            this.m_UVChannel.CheckValidValues(m_UVChannel.m_DataRateProperty, assignedValue);
#pragma warning restore 6246          
                            // The result of CheckValidValues is discarded. m_DataRate takes what
                            // NextValidValue returns for the assigned value and the property's
                            // legal values, not the assigned value itself.
                            ITypeDouble iType = m_UVChannel.m_DataRateProperty.ValueType as ITypeDouble;
                            m_DataRate = m_UVChannel.NextValidValue(assignedValue, iType.LegalValues);
                        }
                    }
                    // Peak Width
                    else if (assignment.Property == this.m_UVChannel.m_PeakWidthProperty)
                    {
                        double assignedValue;
                        if (this.CheckDoublePropertyAssignment(assignment.Value, out  assignedValue, PeakWidthFlag))
                        {
                            // via OnSetProperty PeakWidth already checked (wrong but possible values) 
                            // and reduced to next following legal value
#pragma warning disable 6246
                            this.m_UVChannel.CheckValidValues(m_UVChannel.m_PeakWidthProperty, assignedValue);
#pragma warning restore 6246
                            // The peak width follows the same path as the data rate: m_PeakWidth
                            // is NextValidValue of the assigned value against the property's legal
                            // values.
                            ITypeDouble iType = m_UVChannel.m_PeakWidthProperty.ValueType as ITypeDouble;
                            m_PeakWidth = m_UVChannel.NextValidValue(assignedValue, iType.LegalValues);
                        }
                    }
                }
            }

            // Re-use old values when no method values have been assigned
            if ((m_MethodFlags & WavelengthFlag) == 0)
            {
                // Example: a method that sets only the data rate leaves flags at 2. Wavelength and
                // peak width then take the last status values, so the next "d" command resends
                // what the detector already uses.
                m_Wavelength = m_StatusWavelength;
            }
            if ((m_MethodFlags & DataRateFlag) == 0)
            {
                m_DataRate = m_StatusDataRate;
            }
            if ((m_MethodFlags & PeakWidthFlag) == 0)
            {
                m_PeakWidth = m_StatusPeakWidth;
            }
        }

        //
        private bool SeizeControl()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // Seize
            string token;
            // A reply of "0" means success. A non-empty reply starting with anything but '0' or
            // '9' is audited as corrupt. Replies starting with '9', or empty replies, fail without
            // an audit.
            token = m_UVComm.SendCmd("!");

            if ((token.Length > 0) && (token[0] != '0') && (token[0] != '9'))
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_CommCorrupt);

            return token == "0";
        }

        //
        private bool ReleaseControl()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // Release
            return m_UVComm.SendCmd("r") == "0";
        }

        //
        private bool GetID()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // The "I" reply is split on commas.
            char[] sepID = new char[] {','};
            string[] tokenID;

            // Identification
            tokenID = m_UVComm.SendCmd("I").Split(sepID);
            // An empty reply splits into one empty field.
            if (tokenID[0].Length == 0)             // no responds
                return false;

            // The reply must have exactly six fields with "a" first. For example, a sixth field
            // "name:2.0.0" yields the model "name".
            if ((tokenID.Length != 6) || (tokenID[0] != "a"))
            {
                if (tokenID[0][0] != 'a')
                    m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_CommCorrupt);
                return false;
            }

            // Model "LC235 Diode Array Detector:2.0.0"
            char[] sepModel = new char[] {':'};
            string[] tokenModel;
            tokenModel = tokenID[5].Split(sepModel);
            m_ModelNo = tokenModel[0];
            return true;
        }

        //
        private bool GetSerialNumber()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            char[] sepID = new char[] {','};
            string[] tokenID;

            // Identification
            tokenID = m_UVComm.SendCmd("U").Split(sepID);
            // The "U" reply must have five fields with "U" first. Field 1 is the serial number and
            // field 3 the firmware; fields 2 and 4 are not read.
            if (tokenID.Length != 5 || tokenID[0] != "U")
                return false;

            // SerialNumber
            m_SerialNo = tokenID[1];

            // Software Rev
            m_FirmwareVersion = tokenID[3];

            return true;
        }

        //
        internal bool SetManualDetector()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // set timeout to 15sec since lamp turn on delay
            if (m_LampSwitch != 0)
                m_UVComm.TimeoutResponse = 15000;

            // With the default values the command is "d,360,0.2,0.02,0.25,ON". The invariant
            // culture keeps a '.' decimal point on every locale, data rate has one decimal, and
            // rise time and peak width have two.
            string commandStr = "d," + m_Wavelength.ToString(CultureInfo.InvariantCulture)
                             + "," + m_DataRate.ToString("F1", CultureInfo.InvariantCulture)
                             + "," + m_RiseTime.ToString("F2", CultureInfo.InvariantCulture)
                             + "," + m_PeakWidth.ToString("F2", CultureInfo.InvariantCulture)
                             + "," + ((m_LampSwitch == 0) ? "OFF" : "ON");

            // Only "0" counts as success. The timeout is restored only when it was raised above.
            bool success = (m_UVComm.SendCmd(commandStr) == "0");

            // reset timeout to standard
            if (m_LampSwitch != 0)
                m_UVComm.TimeoutResponse = CommTimeoutResponse;

            return success;
        }

        //
        private bool GetStatus()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // "e" is sent even during a download; the reply is then discarded by the check below.
            char[] sep = new char[] {','};
            string[] token;

            // Get status
            token = m_UVComm.SendCmd("e").Split(sep);

            // Pending download - done come back later
            if (m_DownloadActive == true)
                return true;

            // The reply must have nine fields whose first parses as integer 0. Fields 2 and 7 are
            // not read.
            int firstField;
            if ((token.Length != 9) ||
                !int.TryParse(token[0], out firstField) || (firstField != 0))
                return false;

            // Parse
            try
            {
                m_StatusDetector = Convert.ToInt32(token[1], CultureInfo.InvariantCulture);
                m_StatusWavelength = Convert.ToInt32(token[3], CultureInfo.InvariantCulture);
                m_StatusDataRate = Convert.ToDouble(token[4], CultureInfo.InvariantCulture);
                // A reported 0.1 is shown as 0.2, so UpdateStatusProperties computes a step of 5 s
                // and a TimeStepFactor of 500 rather than 10 s and 1000.
                if (m_StatusDataRate == 0.1)                         // 1/10 allowed in download only
                    m_StatusDataRate = 0.2;
                m_StatusRiseTime = Convert.ToDouble(token[5], CultureInfo.InvariantCulture);
                m_StatusPeakWidth = Convert.ToDouble(token[6], CultureInfo.InvariantCulture);
                if (token[8] == "D")
                    m_StatusLampType = 0;
                else if (token[8] == "T")
                    m_StatusLampType = 1;
                else
                    m_StatusLampType = 2;
            }
            catch
            {
                // A field that fails to convert makes the whole poll fail, and the worker then
                // treats it as a lost connection.
                return false;
            }

            return true;
        }

        //
        internal bool GetScaleFactor()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            char[] sep = new char[] {','};
            string[] token;

            // Scale factors from controller
            token = m_UVComm.SendCmd("f").Split(sep);
            // The "f" reply has two fields: counts per AU, then the counts offset.
            if (token.Length != 2)
                return false;

            // Parse counts per AU
            try 
            {
                m_CountsPerAU = Convert.ToInt32(token[0], CultureInfo.InvariantCulture);
                m_CountsOffset = Convert.ToInt32(token[1], CultureInfo.InvariantCulture);

                if (m_CountsPerAU == 0) // avoid div by zero
                    return false;           
            }
            catch
            {
                return false;
            }

            return true;
        }

        //
        private bool GetLog()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            char[] sep = new char[] {','};
            string[] token;

            // Get log
            token = m_UVComm.SendCmd("w").Split(sep);
            // The "w" reply has four fields; field 0 is skipped.
            if (token.Length != 4)
                return false;

            // Parse log
            try
            {
                m_LogLampHours = Convert.ToInt32(token[1], CultureInfo.InvariantCulture);
                m_LogDisplayHours = Convert.ToInt32(token[2], CultureInfo.InvariantCulture);
                m_LogCalSinceHours = Convert.ToInt32(token[3], CultureInfo.InvariantCulture);
            }
            catch
            {
                return false;
            }

            return true;
        }

        //
        private bool SetWavelengthRange(int range)
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // Set Wavelength Range
            string commandStr = "W," + range.ToString(CultureInfo.InvariantCulture);
            // Setting wavelength range causes detector from switch-off to switch-on => timeout/delay
            m_UVComm.TimeoutResponse = 15000;
            // The timeout is left at 15 s after this call. The worker restores 3 s on the fifth
            // successful poll after it notices the change, about 2.5 s later.
            return (m_UVComm.SendCmd(commandStr) == "0");
        }

        //
        internal bool SetManualAutozero()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // Set timeout to 15sec, since fast return
            m_UVComm.TimeoutResponse = 15000;

            // Autozero
            return (m_UVComm.SendCmd("z") == "0");
        }

        //
        private bool SetDataBlockSize(int size)
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // Set Block Size
            string commandStr = "B," + size.ToString(CultureInfo.InvariantCulture);
            // The block size is sent as "B,<size>", for example "B,10", and succeeds only on a "0"
            // reply.
            return (m_UVComm.SendCmd(commandStr) == "0");
        }
        //
        internal bool StartData()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // Start data
            return m_UVComm.SendCmd("v") == "0";
        }
        //
        internal bool StopData()
        {
            // Port open?
            if (m_UVComm == null)
                return false;

            // Stop data
            return m_UVComm.SendCmd("V") == "0";
        }

        //
        private void WorkerThreadBody()
        {
            // Despite its name this counts milliseconds. Starting at 0 makes the first pass read
            // the log.
            int iSeconds = 0;
            int iPreviousStatus = -1;

            // iErrorWait counts successful polls before a raised timeout returns to 3 s.
            int iErrorWait = 0;
            // iInitWait reaches 1 on the ninth successful poll, when Ready is written 0 just
            // before UpdateStatusProperties writes it again.
            int iInitWait = 10;

            // Each pass reads the log when the countdown hits 0, polls status, updates properties
            // and sleeps 500 ms.
            while (!m_ThreadBreak)
            {
                // get log every 10min
                if (iSeconds == 0)
                {
                    if (this.GetLog() == false)
                        m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_GetLog);
                    else
                    {
                        // Update log values
                        m_LampOperationTimeProperty.Update(m_LogLampHours);
                        m_DisplayOperationTimeProperty.Update(m_LogDisplayHours);
                        m_OperationTimeSinceCalibrationProperty.Update(m_LogCalSinceHours);
                    }
                    // A log failure is only audited; the countdown still restarts, so the next try
                    // comes 1200 passes later.
                    iSeconds = LogTimeMsec;
                }
                iSeconds -= TimeThreadSleepMsec;

                // Get status
                if (this.GetStatus() == true)
                {
                    if (iInitWait > 0)
                        iInitWait--;
                    if (iInitWait == 1)
                        m_ReadyProperty.Update(0);

                    // Update status
                    this.UpdateStatusProperties();

                    // reset time time after error
                    if (iErrorWait > 0)
                    {
                        // Trace: on the first good poll with a raised timeout, iErrorWait becomes
                        // 4. The next four polls count it 3, 2, 1, 0, and the fourth of them
                        // restores 3000 ms.
                        iErrorWait--;
                        if (iErrorWait == 0)
                            m_UVComm.TimeoutResponse = CommTimeoutResponse;      // reset message timeout
                    }
                    else if (m_UVComm.TimeoutResponse != CommTimeoutResponse)
                        iErrorWait = 4;                       // wait 2sec, until return to 3sec

                    if (m_StatusDetector != iPreviousStatus)
                    {
                        iPreviousStatus = (int) m_StatusDetector;
                    }

                }
                else // Error, thread terminating and inform user
                {
                    // On failure the loop is flagged to stop and m_Connected is cleared before the
                    // audit and the driver's ErrorDisconnect. The thread still sleeps once more
                    // before it exits.
                    m_ThreadBreak = true;
                    m_Connected = false;                        // stop Sendcmd during checksum error
                    m_MyDevice.AuditMessage(AuditLevel.Warning, Resources.ERR_ErrorDisconnect);
                    m_UVDriver.ErrorDisconnect();
                }

                // Workerthread sleep time
                Thread.Sleep(TimeThreadSleepMsec);
            }
        }

        //
        private void UpdateStatusProperties()
        {
            // Detector Status
            if (m_saveStatusDetector != m_StatusDetector)
            { 
               // The abort audit fires once per status change, not on every poll, while
               // acquisition is on and the status is not 99.
               m_saveStatusDetector = m_StatusDetector;
               if ( m_DataAcquisition && m_StatusDetector != StatusReady)
                   m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_InstrumentError);
            }

            // Detector ready
            m_ReadyProperty.Update((m_StatusDetector == StatusReady) ? 1 : 0);

            // Wavelength
            if (m_saveStatusWavelength != m_StatusWavelength)
            {
               // The assignment inside the call stores the save value and passes the same value to
               // the property.
               m_UVChannel.m_WavelengthProperty.Update(m_saveStatusWavelength = m_StatusWavelength);
            }

            // DataRate
            if (m_saveStatusDataRate != m_StatusDataRate)
            {
                // A change of data rate also updates the channel's step and its TimeStepFactor.
                m_UVChannel.m_DataRateProperty.Update(m_saveStatusDataRate = m_StatusDataRate);
                // For example, a rate of 20 gives a step of 0.05 s and a factor of 100 / 20 = 5.
                // The int cast drops any fraction.
                m_UVChannel.Channel.StepProperty.Update(1.0/m_StatusDataRate);
                m_UVChannel.Channel.StepProperty.LogValue();          // DefChrom requirement
                m_UVChannel.TimeStepFactor = (int) (CmDataRate / m_StatusDataRate);
            }

            // RiseTime
            if (m_saveStatusRiseTime != m_StatusRiseTime)
            {
                m_UVChannel.m_RiseTimeProperty.Update(m_saveStatusRiseTime = m_StatusRiseTime);
            }

            // PeakWidth
            if (m_PeakWidth != m_StatusPeakWidth)     // (not "saved" != StatuUpdate
            {
                // The check compares the control value, not the saved one. If the method asked for
                // 0.25 and the detector reports 0.5, one abort audit is raised, and copying 0.5
                // into m_PeakWidth stops it from repeating.
                m_MyDevice.AuditMessage(AuditLevel.Abort, String.Format(Resources.ERR_PeakWidthAdjusted, m_PeakWidth, m_StatusPeakWidth, m_StatusRiseTime));               // remark too fast change
                m_PeakWidth = m_StatusPeakWidth;                                      // avoid permanent warnings
            }
            if (m_saveStatusPeakWidth != m_StatusPeakWidth)
            {
                m_UVChannel.m_PeakWidthProperty.Update(m_saveStatusPeakWidth = m_StatusPeakWidth);
            }

            // Lamp
            if (m_saveStatusLampType != m_StatusLampType)
            {
                // On a lamp type change, lamp type 0 with a range other than 2, or lamp type 1
                // with a range other than 3, raises an abort audit. Lamp type 2 is never checked.
                m_UVChannel.m_LampTypeProperty.Update(m_saveStatusLampType = m_StatusLampType);

                if (((m_StatusLampType == 0) && (m_ConfigWavelengthRange != 2)) ||
                    ((m_StatusLampType == 1) && (m_ConfigWavelengthRange != 3)))
                    m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_InvalidWavelengthRange);
            }

            // LampSwitch
            if (m_saveLampSwitch != m_LampSwitch)         //(not "saved" != StatusUpdate
            {
                // The lamp property follows m_LampSwitch, as set by OnConnect or OnLampSwitch, not
                // anything read back from the detector.
                m_LampProperty.Update(m_saveLampSwitch = m_LampSwitch);
            }

            // The channel's own ready state is refreshed on every successful poll, whether or not
            // any value changed.
            if ( m_UVChannel != null)
                m_UVChannel.UpdateReadyProperty();

        }

    }
}
