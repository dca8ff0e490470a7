using System;
using System.IO;
using System.IO.Ports;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

using GalleVan.LC200Series.DRAMETO.Properties;

using Mivotor.Chromeleon.Symbols;

namespace GalleVan.LC200Series.DRAMETO
{
    //==========================================================================
    /// <summary>
    /// Class <c>DRAMETOCommDemo</c> implements the IDRAMETOComm class that
    /// simulates the communication functions of the "hardware".
    /// 098-01040-94 LC240 Internal LAN GC/LC Link Communications Protocol
    /// </summary>
    //==========================================================================
    public class DRAMETOCommDemo : IDRAMETOComm
    {
        #region Constants

        //----------------------------------------------------------------------
        // constant strings:
        //----------------------------------------------------------------------
        private const string StrComma    = ",";
        private const string StrSuccess  = "0";
        private const string StrParameter = "3";
        private const string StrFailure  = "9";

        #endregion

        #region Fields

        //----------------------------------------------------------------------
        // members
        //----------------------------------------------------------------------
        private IDevice             m_MyDevice;
        public  DRAMETODevice     m_UVDevice;

        private int                 m_SamplesPerBuffer;
        private int[]               m_DataBuffer;

        private int                 m_TimeoutResponse = 8000;
        private string              m_StrID           = "a,999,9991,200,9992,200 UV Detector: Version  Demo";
        private string              m_StrStatus       = string.Empty;
        private string              m_StrLog          = "w,47,48,0";
        private string              m_StrScaleFactor  = "338677,44231";
        private string              m_StrSerialNumber = "U,A294N1234567,A2941234, Demo,12/21/99";
        private double              m_TimeLast        = -1;
        private int                 m_DemoMode;

        //----------------------------------------------------------------------
        // demo mode members
        //----------------------------------------------------------------------
        private FileStream          m_DemoStream;
        private BinaryReader        m_BinReader;

        /// <summary>
        /// Values reported by 'e' until a 'd' command changes them.
        /// </summary>
        private int                 m_StatusDetector   = 99;    // 99 = normal, 0 = OFF
        private double              m_StatusStepTime   = 2.0;
        private int                 m_StatusWavelength = 238;   // default UV channel wavelength
        private double              m_StatusDataRate   = 50.0;  // 10, 25 or 50 hZ
        private double              m_StatusRiseTime   = 0.05;  // Seconds
        private double              m_StatusPeakWidth  = 0.25;  // X Axis Filter Time Constant (Seconds)
        private double              m_StatusAbsorbance = 0.0;   // Currente detector AU
        private string              m_StatusLampType   = "D";

        private double              m_TimeFrame;
        private double              m_DataFrame;
        private double              m_DataRate;
        #endregion

        #region Properties
        public int TimeoutResponse
        {
            get
            {
                return m_TimeoutResponse;
            }
            set
            {
                m_TimeoutResponse = value;
            }
        }
        #endregion

        #region Methods: Public
        /// <summary>
        ///  Constructor
        /// </summary> 
        /// <param name="portName">COM port name</param>
        public DRAMETOCommDemo(string portName, IDevice myDevice, int samplesPerBuffer, DRAMETODevice uvDevice)
        {
            m_MyDevice = myDevice;
            m_UVDevice = uvDevice;
            m_DemoMode = m_UVDevice.m_UVDriver.m_DemoMode;

            m_SamplesPerBuffer = samplesPerBuffer;
            // The buffer length is fixed by samplesPerBuffer, and each UpdateData call in
            // SendBuffer passes the whole array.
            m_DataBuffer = new int[m_SamplesPerBuffer];
        }

        /// <summary>
        /// Closes this communications object.
        /// </summary>
        public void CloseComm()
        {
            if (m_DemoStream != null)
            {
                CloseDemoDataStream();
            }
        }
        /// <summary>
        /// Simulates sending a command to the detector and returns the response.
        /// </summary> 
        /// <param name="cmd">Command text</param>
        /// <returns>Returns the response from the detector.</returns>
        public string SendCmd(string cmd)
        {
            // An empty command returns "0" and does not advance playback.
            if (cmd.Length == 0)
            {
                return StrSuccess;
            }

            // trace normal commands
            if (cmd[0] != 'e')
            {
                Trace.WriteLine(string.Format(Resources.INF_TraceCommand, cmd));
                if (m_UVDevice.m_Trace > 0)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_TraceCommand, cmd));
                }
            }
            // trace status commands
            else
            {
                if (m_UVDevice.m_Trace > 2)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_TraceCommand, cmd));
                }
            }

            string responseStr;

            switch (cmd[0])
            {
                case 'I':
                    //----------------------------------------------------------
                    // Serial Number: Vendor Code, Serial Number, Product ID,
                    // Sales description, Manufacturing Date
                    //----------------------------------------------------------
                    responseStr = m_StrID;
                    break;

                case 'e':
                    //----------------------------------------------------------
                    // Get Status: Detector, Step Time, WVL, Data Rate, Rise Time, 
                    // Peak Width, Absorbance, Lamp
                    //----------------------------------------------------------
                    m_StrStatus = StrSuccess + StrComma +
                                  m_StatusDetector.ToString(System.Globalization.CultureInfo.InvariantCulture) + StrComma +
                                  m_StatusStepTime.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + StrComma +
                                  m_StatusWavelength.ToString(System.Globalization.CultureInfo.InvariantCulture) + StrComma +
                                  m_StatusDataRate.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + StrComma +
                                  m_StatusRiseTime.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + StrComma +
                                  m_StatusPeakWidth.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + StrComma +
                                  m_StatusAbsorbance.ToString("F4", System.Globalization.CultureInfo.InvariantCulture) + StrComma +
                                  m_StatusLampType;

                    // With the default fields this reads "0,99,2.00,238,50.0,0.05,0.25,0.0000,D".
                    // Invariant culture keeps '.' as the decimal separator on any locale.
                    responseStr = m_StrStatus;
                    break;

                case 'w':
                    //----------------------------------------------------------
                    // Get Status Log: Point 47, 48 instrument counts and 
                    // curves offset
                    //----------------------------------------------------------
                    responseStr = m_StrLog;
                    break;

                case 'f':
                    //----------------------------------------------------------
                    // Scale factor & Scan coefficient AU = S * Counts + O
                    //----------------------------------------------------------
                    responseStr = m_StrScaleFactor;
                    break;

                case 'U':
                    //----------------------------------------------------------
                    // Get Extended Serial Number
                    //----------------------------------------------------------
                    responseStr = m_StrSerialNumber;
                    break;

                case 'd':
                    //----------------------------------------------------------
                    // Instrument Setup: WVL (0-360 Lamp Off), Data Rate (10-50),
                    // ? : indicate special instrument and fixed wavelngth types,
                    // Peak Width (0.0-100.0), Zero
                    //----------------------------------------------------------
                    char[] delim = { ',' };
                    string[] paramList = cmd.Split(delim);

                    // Needs exactly six comma-separated fields, command letter included. Otherwise
                    // "3" is returned and no setting changes. Field 3 is not used. Non-numeric
                    // fields throw from Convert and leave SendCmd.
                    if (paramList.Length != 6)
                    {
                        responseStr = StrParameter;
                        break;
                    }

                    m_StatusWavelength = Convert.ToInt32(paramList[1], System.Globalization.CultureInfo.InvariantCulture);
                    m_StatusDataRate = Convert.ToDouble(paramList[2], System.Globalization.CultureInfo.InvariantCulture);
                    m_StatusPeakWidth = Convert.ToDouble(paramList[4], System.Globalization.CultureInfo.InvariantCulture);

                    if (m_StatusPeakWidth < 1.0)
                    {
                        m_StatusPeakWidth = 0.1;
                    }

                    // A width of 2.0 gives a rise time of 0.4 s. A width under 1.0 was replaced by
                    // 0.1 above and gives 0.02 s.
                    m_StatusRiseTime = m_StatusPeakWidth / 5.0;        // rise = width / 5
                    // Only the exact text "OFF" reports the detector as off (0). Anything else
                    // reports 99.
                    if (paramList[5] == "OFF")
                    {
                        m_StatusDetector = 0;   // OFF
                    }
                    else
                    {
                        m_StatusDetector = 99;   // ON
                    }

                    responseStr = StrSuccess;
                    break;
                //--------------------------------------------------------------
                // The following commands all return OK
                //--------------------------------------------------------------
                case '!':
                case 'A':
                case 'B':
                case 'C':
                case 'K':
                case 'M':
                case 'P':
                case 'S':
                case 'V':
                case 'W':
                case 'a':
                case 'c':
                case 'l':
                case 'n':
                case 'r':
                case 's':
                case 't':
                case 'v':
                case 'x':
                case 'z':
                    responseStr = StrSuccess;
                    break;

                default:
                    // Any command letter not listed above is answered with "9".
                    responseStr = StrFailure;
                    break;
            }


            //------------------------------------------------------------------
            // Update the current number of seconds for this frame
            //------------------------------------------------------------------
            m_DataRate = m_UVDevice.m_DataRate;
            // Seconds covered by one buffer, e.g. 100 samples at 50 Hz gives 2.0 s. This uses the
            // device data rate, not the rate set by a 'd' command.
            m_DataFrame = m_SamplesPerBuffer / m_DataRate;
            double timeframe = this.AcqTimeFrame();


            //------------------------------------------------------------------
            // Acquisition running: Send just enough frames to catch up with
            // current time. This time frame may be longer or slightly shorter
            // than the calculated one, so the value is held over to the next 
            // cycle.
            // Acquisition not running: Reset frame counter
            //------------------------------------------------------------------
            if (m_UVDevice.m_DataAcquisition)
            {
                // Every command, status polls included, advances playback. How often commands
                // arrive sets how promptly recorded buffers go out.
                m_TimeFrame += timeframe;
                // Sends one recorded buffer per whole frame elapsed and carries the remainder
                // forward. With a 2.0 s frame and 4.5 s accumulated, two buffers go out and 0.5 s
                // is kept for the next command.
                while (m_TimeFrame > m_DataFrame)
                {
                    SendBuffer();
                    m_TimeFrame -= m_DataFrame;
                }
            }
            else
            {
                // Carried-over time is dropped while not acquiring, so a restart does not release
                // buffers for the idle period.
                m_TimeFrame = 0;
            }

            // Responses follow the same tracing levels as the command.
            if (cmd[0] != 'e')
            {
                Trace.WriteLine(string.Format(Resources.INF_TraceResponse, responseStr));
                if (m_UVDevice.m_Trace > 0)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_TraceResponse, responseStr));
                }
            }
            else
            {
                if (m_UVDevice.m_Trace > 2)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_TraceResponse, responseStr));
                }
            }

            return responseStr;
        }
        #endregion

        #region Methods: Private
        /// <summary>
        ///  Open demo data stream access
        /// </summary> 
        public bool OpenDemoDataStream()
        {
            try
            {
                string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string fileName = m_UVDevice.m_UVDriver.m_DemoFileName;
                string filePath = Path.Combine(assemblyPath, fileName);

                // FileMode.Open needs an existing recording in the assembly directory. A missing
                // file lands in the catch and returns false.
                m_DemoStream = new FileStream(filePath, FileMode.Open);
                m_BinReader = new BinaryReader(m_DemoStream);

                //--------------------------------------------------------------
                // Validation check
                //--------------------------------------------------------------
                int fileID = m_BinReader.ReadInt32();
                // The first Int32 of the file must equal the device's demo file ID.
                if (fileID != m_UVDevice.m_DemoFileID)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_InvalidDemoFile);
                    return false;
                }

                //--------------------------------------------------------------
                // Compare data rates
                //--------------------------------------------------------------
                int dataRate = m_BinReader.ReadInt32();
                // A rate mismatch is only a warning, and playback still starts.
                if (dataRate != (int)(m_UVDevice.m_DataRate * 10))
                {
                    double rate = dataRate / 10;
                    m_MyDevice.AuditMessage(AuditLevel.Warning, string.Format(Resources.ERR_DataRateMismatch, rate, m_UVDevice.m_DataRate));
                }
                return true;
            }
            catch
            {
                m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_DemoFileRead);
                return false;
            }
        }

        /// <summary>
        /// Closes the demo data stream.
        /// </summary>
        public void CloseDemoDataStream()
        {
            // Fields are set to null so a later open starts fresh and a repeated close does
            // nothing. Closing the BinaryReader also closes its stream.
            if (m_BinReader != null)
            {
                m_BinReader.Close();
                m_BinReader = null;
            }
            if (m_DemoStream != null)
            {
                m_DemoStream.Close();
                m_DemoStream = null;
            }
        }

        /// <summary>
        /// Read from the demo data stream file 
        /// </summary>
        private void SendBuffer()
        {
            try
            {
                // The time tag is read only to stay aligned with the record layout.
                int currentTag = m_BinReader.ReadInt32();
                int numCounts = m_BinReader.ReadInt32();

                // A count larger than the buffer throws and is audited through the general catch.
                for (int i = 0; i < numCounts; i++)
                {
                    m_DataBuffer[i] = m_BinReader.ReadInt32();
                }

                m_UVDevice.m_UVChannel.Channel.UpdateData(0, m_DataBuffer);
            }
            catch (EndOfStreamException)
            {
                // At end of file the recording is reopened from its header, so playback loops.
                CloseDemoDataStream();
                OpenDemoDataStream();
            }
            catch (Exception)
            {
                // Also reached when the reader was never opened, for example after a failed
                // OpenDemoDataStream.
                m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_DemoFileRead);
            }
        }
        /// <summary>
        /// Determines the current acquisiton time frame, in seconds.
        /// It is used in demo mode only.
        /// </summary>
        /// <returns>Returns the delta tme, in seconds, from the previous call to
        /// this function.</returns>
        private double AcqTimeFrame()
        {
            double timeFrame = 0.0;
            // Only the seconds and milliseconds of the current minute are used, so each difference
            // lies in [0, 60). Example: last 59.8, now 0.3 gives -59.5, corrected to 0.5. A gap of
            // a minute or more is short by whole minutes.
            double timeCurrent = DateTime.Now.Second + DateTime.Now.Millisecond/1000.0;

            // --------------------------------------------------------
            // Calculate the time diffenrence in seconds. Handle the 
            // rollover at 60 seconds.
            // --------------------------------------------------------
            if (m_TimeLast >= 0)
            {
                // The first call only stores the time and returns 0.
                timeFrame = timeCurrent - m_TimeLast;
                if (timeFrame < 0.0)
                {
                    timeFrame = timeFrame + 60.0;
                }
            }

            // save current time for next time around...
            m_TimeLast = timeCurrent;

            return timeFrame;
        }
        #endregion
    }
    //==========================================================================
    /// <summary>
    /// Class <c>DRAMETOCommCOM</c> implements the IDRAMETOComm class that
    /// provides communication functions to the "hardware".
    /// 098-01040-94 LC240 Internal LAN GC/LC Link Communications Protocol
    /// </summary>
    //==========================================================================
    public class DRAMETOCommCOM : IDRAMETOComm
    {
        #region Constants

        //----------------------------------------------------------------------
        // constant strings:
        //----------------------------------------------------------------------
        private const int  SleepTime       = 10;
        /// <summary>
        /// Bytes that may begin a reply. 'c' and 'd' start binary data blocks.
        /// </summary>
        private const string ValidResponse = "0123456789;aUwcd";
        private const string StrSuccess    = "0";
        private const string StrTimeout    = "-timeout-";
        /// <summary>
        /// Turns AU into whole units of 1e-5 AU.
        /// </summary>
        private const double mAUSignalFactor = 100000.0;

        #endregion

        #region Fields

        //----------------------------------------------------------------------
        // members
        //----------------------------------------------------------------------
        private SerialPort          m_SerialPort;
        private IDevice             m_MyDevice;
        public  DRAMETODevice     m_UVDevice;

        private int                 m_SamplesPerBuffer;
        private int[]               m_DataBuffer;

        private int                 m_TimeoutResponse = 8000;
        private object              m_LockSendCommand = new object();

        private int                 m_DemoMode;

        //----------------------------------------------------------------------
        // demo mode members
        //----------------------------------------------------------------------
        private FileStream          m_DemoStream;
        private BinaryWriter        m_BinWriter;
        private double              m_TimeLast = -1;

        #endregion

        #region Properties
        public int TimeoutResponse
        {
            get
            {
                return m_TimeoutResponse;
            }
            set
            {
                m_TimeoutResponse = value;
            }
        }
        #endregion

        #region Methods: Public
        /// <summary>
        ///  Constructor, opens the port
        /// </summary> 
        /// <param name="portName">COM port name</param>
        public DRAMETOCommCOM(string portName, IDevice myDevice, int samplesPerBuffer, DRAMETODevice uvDevice)
        {
            m_MyDevice = myDevice;
            m_UVDevice = uvDevice;
            m_DemoMode = m_UVDevice.m_UVDriver.m_DemoMode;

            m_SamplesPerBuffer = samplesPerBuffer;
            m_DataBuffer = new int[m_SamplesPerBuffer];

            // 9600 baud, 8 data bits, no parity, one stop bit.
            m_SerialPort = new SerialPort(portName,
                                          9600,
                                          Parity.None,
                                          8,
                                          StopBits.One);
            // WriteLine appends only LF to each command.
            m_SerialPort.NewLine = "\n";
            m_SerialPort.WriteTimeout = 500;
            m_SerialPort.ReadTimeout = 3000;

            // An open failure is audited, not thrown. The object is still built, and later sends
            // return "-timeout-".
            try
            {
                m_SerialPort.Open();
                m_SerialPort.DiscardOutBuffer();
                m_SerialPort.DiscardInBuffer();
            }
            catch (Exception ex)
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Closes this communications object.
        /// </summary>
        public void CloseComm()
        {
            try
            {
                // Errors while closing are audited, not thrown.
                if ((m_SerialPort != null) && m_SerialPort.IsOpen)
                {
                    m_SerialPort.Close();
                }
                if (m_DemoStream != null)
                {
                    CloseDemoDataStream();
                }
            }
            catch (Exception ex)
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }
        /// <summary>
        /// Sends a command to the detector and waits for a response.
        /// The serial port object has a receive timeout value.
        /// </summary> 
        /// <param name="cmd">Command text</param>
        /// <returns>Returns the response from the detector.</returns>
        public string SendCmd(string cmd)
        {
            // An empty command is answered with "0" without touching the port.
            if (cmd.Length == 0)
            {
                return StrSuccess;
            }
            // trace normal commands
            if (cmd[0] != 'e')
            {
                // Non-status commands always go to Trace. The audit trail gets them from trace
                // level 1, with execution time from level 2. Status polls ('e') are audited only
                // above level 2 and never reach Trace.
                Trace.WriteLine(string.Format(Resources.INF_TraceCommand, cmd));
                if (m_UVDevice.m_Trace > 0)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_TraceCommand, cmd));
                }
            }
            // trace status commands
            else
            {
                if (m_UVDevice.m_Trace > 2)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_TraceCommand, cmd));
                }
            }

            //------------------------------------------------------------------
            // Acquire the send lock
            //------------------------------------------------------------------
            string response = string.Empty;

            // Serializes each write/read pair so replies meant for different callers cannot
            // interleave on the port.
            lock (m_LockSendCommand)
            {
                try
                {
                    // '!' clears both port buffers first, dropping stale bytes before its reply is
                    // read.
                    if (cmd[0] == '!')
                    {
                        m_SerialPort.DiscardInBuffer();
                        m_SerialPort.DiscardOutBuffer();
                    }

                    // start timer
                    if (m_UVDevice.m_Trace > 1)
                    {
                        // Called before and after the exchange, so the second call returns the
                        // elapsed seconds. The first call after tracing is turned on returns 0.
                        this.TimeFrame();
                    }

                    //----------------------------------------------------------
                    // Send the command
                    //----------------------------------------------------------
                    m_SerialPort.WriteLine(cmd);

                    //----------------------------------------------------------
                    // Wait for the response - exception on receive timeout 
                    //----------------------------------------------------------
                    response = this.ReadSerialData();

                    // stop timer
                    double dsec = 0;
                    if (m_UVDevice.m_Trace > 1)
                    {
                        dsec = this.TimeFrame();
                    }

                    // trace normal commands
                    if (cmd[0] != 'e')
                    {
                        Trace.WriteLine(string.Format(Resources.INF_TraceResponse, response));
                        if (m_UVDevice.m_Trace > 0)
                        {
                            m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_TraceResponse, response));
                        }
                        if (m_UVDevice.m_Trace > 1)
                        {
                            m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_ExecutionTime, dsec.ToString("F3")));
                        }
                    }
                    // trace status commands
                    else
                    {
                        if (m_UVDevice.m_Trace > 2)
                        {
                            m_MyDevice.AuditMessage(AuditLevel.Debug, string.Format(Resources.INF_TraceResponse, response));
                        }
                    }
                }
                catch
                {
                    // Any exception in the write, read or tracing maps to "-timeout-". This
                    // includes the 500 ms write timeout and a port that failed to open. A read
                    // that only times out returns an empty string instead.
                    response = StrTimeout;
                }
            }
            return response;
        }
        #endregion

        #region Methods: Private
        /// <summary>
        ///  Open demo data stream access
        /// </summary> 
        public bool OpenDemoDataStream()
        {
            try
            {
                string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string fileName = m_UVDevice.m_UVDriver.m_DemoFileName;
                string filePath = Path.Combine(assemblyPath, fileName);

                // FileMode.Create overwrites an existing recording. The file sits in the driver
                // assembly's directory under the same name the demo reader opens.
                m_DemoStream = new FileStream(filePath, FileMode.Create);
                m_BinWriter = new BinaryWriter(m_DemoStream);

                //--------------------------------------------------------------
                // Mark file head as ready for demo mode
                //--------------------------------------------------------------
                m_BinWriter.Write(m_UVDevice.m_DemoFileID);
                // The header is two Int32 values: the file ID, then the data rate times 10 (25 Hz
                // is stored as 250). This is the layout the demo reader checks. Convert.ToInt32
                // rounds to the nearest integer.
                m_BinWriter.Write(Convert.ToInt32(m_UVDevice.m_StatusDataRate * 10));

                return true;
            }
            catch
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_DemoFileWrite);
                return false;
            }
        }

        /// <summary>
        /// Closes the demo data stream.
        /// </summary>
        public void CloseDemoDataStream()
        {
            if (m_BinWriter != null)
            {
                m_BinWriter.Close();
                m_BinWriter = null;
            }

            if (m_DemoStream != null)
            {
                m_DemoStream.Close();
                m_DemoStream = null;
            }
        }


        /// <summary>
        /// Reads the response from the detector. Handles special cases
        /// 1. Status packets. These are multi line, single character responses
        /// 2. Binary dump packets. These packets have a header, binary data
        ///    and footer.
        /// </summary>
        /// <returns>The response to the command, empty string upon timeout</returns>
        public string ReadSerialData()
        {
            int timeout = m_TimeoutResponse;
            string respStr = string.Empty;
            try
            {
                // Binary blocks starting with 'c' or 'd' can arrive ahead of the command reply.
                // Each is consumed and the loop goes on. The first other valid character starts
                // the text reply, which ends the loop.
                while (WaitForData(ref timeout, 1) > 0)
                {
                    byte byteValue = (byte)m_SerialPort.ReadByte();

                    // stop on characters that are not a valid response
                    if (ValidResponse.Contains(((char)byteValue).ToString()) == false)
                    {
                        // A byte outside ValidResponse stops reading, and whatever was collected
                        // so far is returned.
                        break;
                    }

                    // handle the special case responses
                    char byteChar = (char)byteValue;
                    if (byteChar == 'c' || byteChar == 'd')
                    {
                        if (ReadBinaryDataBlock(ref timeout) == false)
                        {
                            // fail quietly
                            break;
                        }
                        // no accumulated status response string
                        respStr = string.Empty;
                    }
                    else
                    {
                        // The first character is kept because it belongs to the reply, e.g. a
                        // leading result digit.
                        respStr += ((char)byteValue).ToString();
                        respStr += this.ReadCommandResponse(ref timeout);
                        break;
                    }
                }
            }
            catch
            {
                // Any exception, a read timeout inside a block included, is audited, and the text
                // gathered so far is returned. A budget that runs out with no data returns an
                // empty string without an audit.
                m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_ReadSerialData);
            }
            return respStr;
        }

        /// <summary>
        /// Helper function to wait until a number of bytes is available or
        /// the timeout has elapsed.
        /// </summary>
        /// <param name="numBytes">
        /// Minimum number of bytes to wait until returning        
        /// </param>
        /// <returns>
        /// Number of bytes waiting to be read. Min is the assumed value.
        /// Max is the reported value.
        /// May return zero for no data
        /// </returns>
        private int WaitForData(ref int timeout, int numBytes)
        {
            int bytesWaiting = 0;
            int count = 0;

            // Polls every SleepTime ms and charges each wait to the caller's budget. If the budget
            // is already spent on entry, returns 0 without checking the port. May return fewer
            // than numBytes once the budget runs out.
            while (timeout > 0)
            {
                if ((bytesWaiting = m_SerialPort.BytesToRead) >= numBytes)
                {              
                    break;
                }
                //----------------------------------------------------------
                // Data not available yet, wait and increment counter.
                //----------------------------------------------------------
                count++;
                Thread.Sleep(SleepTime);
                timeout -= SleepTime;
            }
            return bytesWaiting;
        }

        /// <summary>
        /// Helper function to read a byte from the serial port.
        /// </summary>
        /// <returns>Next byte from the port.</returns>
        private byte ReadByteFromPort()
        {
            // harness to catch exceptions not done because this is a
            // timing critical operation.
            // The byte must be present because the caller checked that
            // before accessing the port.
            return (byte)m_SerialPort.ReadByte();
        }

        /// <summary>
        /// Helper function to read a long integer over the RS232 connection
        /// </summary>
        /// <returns>32 bit big endian data from the port</returns>
        private int ReadIntFromPort()
        {
            // Big-endian: the first byte read is the most significant, and C# evaluates the
            // operands left to right. Bytes 00 00 01 02 give 258. SerialPort.ReadByte throws
            // TimeoutException when no byte arrives in time.
            return (int)(((byte)m_SerialPort.ReadByte() << 24) +
                         ((byte)m_SerialPort.ReadByte() << 16) +
                         ((byte)m_SerialPort.ReadByte() << 8) +
                         ((byte)m_SerialPort.ReadByte()));
        }

        /// <summary>
        /// Binary buffer read, format from LC240 external comm. spec.
        /// </summary>
        /// <param name="timeout">timeout</param>
        /// <returns>true if done correctly, false if error</returns>
        private bool ReadBinaryDataBlock(ref int timeout)
        {
            //
            // The incoming data is preceded by ACSII characters 'c,1,'
            // 0x63 c - already read by the caller
            // 0x2c ,
            // 0x31 1 - expecting a '1' here is a command verification step.
            // 0x2c ,
            // Time tag  - 4 bytes big endian
            // Count     - 4 bytes big endian
            // Counts    - 4 bytes each
            // 0x0a - LF
            // 0x0d - CR
            //

            if (WaitForData(ref timeout, 11) < 11)
            {
                // fail quietly
                return false;
            }

            // Protocol prefix sequence
            if (ReadByteFromPort() != 0x2c) // ACSII_Comma
            {
                return false;
            }
            if (ReadByteFromPort() != 0x31) // ACSII_One
            {
                return false;
            }
            if (ReadByteFromPort() != 0x2c) // ACSII_Comma
            {
                return false;
            }
            // The 11 bytes awaited before the prefix are the 3 prefix bytes plus these two 4-byte
            // fields, so both reads find their data already buffered.
            int timeTag     = this.ReadIntFromPort();   // read and convert tag (4 bytes)
            int numDataVals = this.ReadIntFromPort();   // read and convert count (4 bytes)
            // Example: 50 values need 202 bytes, LF and CR included. timeout is passed by ref
            // through every wait, so the whole reply shares one budget set in ReadSerialData.
            int numBytes    = (numDataVals * 4) + 2;    // add 2 bytes for the suffix

            // count the data buffer
            if (WaitForData(ref timeout, numBytes) < numBytes)
            {
                // fail quietly
                return false;
            }

            // Sized by the count in the block, not by samplesPerBuffer.
            int[] data = new int[numDataVals];
            for (int i = 0; i < numDataVals; i++)
            {
                data[i] = this.ReadIntFromPort();       // read and convert data (4 bytes)
            }

            //
            // scale detector values to absorbance units (AU)
            //
            for (int i = 0; i < numDataVals; i++)
            {
                // Scales raw counts to whole units of 1e-5 AU: (counts - offset) / countsPerAU *
                // 100000, truncated toward zero by the cast. With an offset of 1000, 400000 counts
                // per AU and a reading of 5000, this gives 0.01 AU, sent as 1000. The recorder
                // writes these scaled values, not raw counts, so replay passes them to the channel
                // unchanged.
                double dval = (double)(data[i] - m_UVDevice.m_CountsOffset) / m_UVDevice.m_CountsPerAU * mAUSignalFactor;
                data[i] = (int) dval;
            }

            //  Protocol suffix sequence
            if (ReadByteFromPort() != 0x0a) // 0x0A  LF (/n)
            {
                // The suffix is LF then CR, the reverse of the usual CR LF order.
                return false;
            }
            if (ReadByteFromPort() != 0x0d) // 0x0d  CR (/r)
            {
                return false;
            }

            // Data was read over the RS232 port. Send it to the chromeleon UI channel server if 
            // we are supposed to be acquiring and recording right now...
            if (m_UVDevice.m_DataAcquisition)
            {
                // Send the data to the signal server...
                m_UVDevice.m_UVChannel.Channel.UpdateData(0, data);
                
                // A whole block is recorded only while acquiring, and only after it has gone to
                // the channel: tag, count, then the values, the order SendBuffer reads.
                if (m_UVDevice.m_UVDriver.m_DemoMode == DemoMode.Record)
                {
                    try
                    {
                        m_BinWriter.Write(timeTag);
                        m_BinWriter.Write(numDataVals);
                        for (int i = 0; i < numDataVals; i++)
                        {
                            m_BinWriter.Write(data[i]);
                        }
                    }
                    catch
                    {
                        // fail quietly
                        m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_DemoFileWrite);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads a response from the detector for a command
        /// </summary>
        /// <param name="timeout">
        /// timeout befor assuming failue
        /// </param>
        /// <returns>
        /// The command response string
        /// </returns>
        /// <remarks>
        /// This should be a "\n" terminated string. Read until the response returns.
        /// </remarks>
        private string ReadCommandResponse(ref int timeout)
        {
            string respStr = string.Empty;
            int bytesWaiting = 0;
            byte byteValue = 0;

            while ((bytesWaiting = this.WaitForData(ref timeout, 1)) > 0)
            {
                for (int i = 0; i < bytesWaiting; i++)
                {
                    //
                    // Read all the bytes waiting until (0xa=LF) or (0xdX 13=CR)
                    //

                    byteValue = ReadByteFromPort();
                    // A byte of value 10 (LF) ends the reply and must be followed by CR (13).
                    // Otherwise the corruption is audited, but the text read so far is still
                    // returned. Neither terminator byte is part of the returned string.
                    if (byteValue == SleepTime)
                    {
                        byteValue = ReadByteFromPort();
                        if (byteValue != 13)
                        {
                            m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_CommandResponseCorrupt);
                        }
                        return respStr;
                    }
                    respStr += ((char)byteValue).ToString();
                }
            }
            // Reached only when the shared timeout budget runs out before LF arrives. The partial
            // text is audited and still returned.
            m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_CommandResponseCorrupt);
            return respStr;
        }

        private double TimeFrame()
        {
            double timeFrame = 0.0;
            double timeCurrent = DateTime.Now.Second + DateTime.Now.Millisecond / 1000.0;

            // --------------------------------------------------------
            // If m_TimeLast == -1: this is the first recording. 
            //     There is nothing in this buffer to record
            // --------------------------------------------------------
            if (m_TimeLast >= 0)
            {
                timeFrame = timeCurrent - m_TimeLast;
                if (timeFrame < 0)
                {
                    timeFrame += 60.0;
                }
            }

            m_TimeLast = timeCurrent;

            return timeFrame;
        }
        #endregion
    }
}
