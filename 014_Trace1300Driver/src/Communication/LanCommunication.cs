using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using System.Net.Sockets;
using GcUtils.Modules;
using System.IO;
using System;
using System.Net;
using System.Threading;

namespace Trace1300.Driver.Communication
{
    /// <summary>
    /// Lan communication layer class
    /// </summary>
    internal class LanCommunication : ICommunicationLayer, IDisposable
    {
        /// <summary>
        /// This enumeration defines the Valid Message Headers
        /// 0x21 = Command
        /// 0x2A = Acknowledge
        /// 0x3F = Error
        /// </summary>
        private enum MessageHeader : byte
        {
            /// <summary>
            /// First byte of every frame. Replies start with Acknowledge, Error, or a Command frame
            /// that carries data. Any other first byte makes Receive report IOError.
            /// </summary>
            Command = 0x21,
            Acknowledge = 0x2A,
            Error = 0x3F
        }

        /// <summary>
        /// Serializes Open, Close and the raw write. Receive does not take this lock, so frames
        /// stay whole only while a single thread reads.
        /// </summary>
        private object m_SyncObject = new object();
        private TcpClient m_TcpClient;
        private NetworkStream m_Stream;
        private readonly IDriverInfo m_DriverInfo;

        /// <summary>
        /// Last code from an Error reply. The InstError setter keeps this field and the audit trail
        /// in step.
        /// </summary>
        private ErrorID m_InstError;

        /// <summary>
        /// Largest data part Send accepts. The frame adds 7 bytes, so at most 1407 bytes go out in
        /// one write.
        /// </summary>
        internal const int MaxPacketSize = 1400;

        #region ICommunicationLayer Members

        /// <summary>
        /// Opens the communication line to the instrument.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Open()
        {
            m_DriverInfo.DumpWithTime("ComTrace: TCPInstIO: Opening connection.");
            // The whole connect runs under the lock, so Close or a write never sees a half-built
            // client.
            lock (m_SyncObject)
            {
                try
                {
                    m_TcpClient = new TcpClient();
                    // Command frames are small. Disabling Nagle sends each one at once instead of
                    // holding it back for more data.
                    m_TcpClient.NoDelay = true;
                    // The timeout is copied to the socket only here, so a later change to
                    // ReceiveTimeout reaches the socket only after reopening. Zero means an
                    // infinite socket timeout.
                    m_TcpClient.ReceiveTimeout = Convert.ToInt32(ReceiveTimeout.TotalMilliseconds);
                    m_TcpClient.Connect(IPAddress, Port);

                    m_Stream = m_TcpClient.GetStream();
                }
                catch
                {
                    // Undo a partial open before rethrowing, so that IsConnected reads false and
                    // Send and Receive refuse to run.
                    if (m_Stream != null)
                        m_Stream.Close();

                    if (m_TcpClient != null && m_TcpClient.Connected)
                        m_TcpClient.Close();

                    m_TcpClient = null;
                    m_Stream = null;

                    throw;
                }
            }
        }

        /// <summary>
        /// Closes the current communication line to the instrument
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void Close()
        {
            m_DriverInfo.DumpWithTime("ComTrace: TCPInstIO: Closing connection.");
            lock (m_SyncObject)
            {
                if (m_Stream != null)
                {
                    // Close(10000) waits up to 10 seconds for queued data to go out before the
                    // socket shuts.
                    m_Stream.Flush();
                    m_Stream.Close(10000);
                }

                if (m_TcpClient != null && m_TcpClient.Connected)
                    m_TcpClient.Close();

                // Nulling both makes IsConnected false, and every Send and Receive checks that
                // first.
                m_TcpClient = null;
                m_Stream = null;
            }
        }
        #endregion

        /// <summary>
        /// It is required for calling from driver methods like access to DigiIo.
        /// </summary>
        public ErrorID InstError
        {
            private set
            {
                // Only a change is acted on, so an error the instrument repeats is audited once.
                // Setting None clears it without an audit entry.
                if (value != m_InstError)
                {
                    m_InstError = value;

                    if (value != ErrorID.None && m_DriverInfo != null)
                    {
                        // The main device's audit trail is preferred. The DDK one is used only
                        // when there is no main device.
                        if (m_DriverInfo.DDKMainDevice != null)
                            m_DriverInfo.DDKMainDevice.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Error, value.ToString());
                        else if (m_DriverInfo.DDK != null)
                            m_DriverInfo.DDK.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Error, value.ToString());

                        m_DriverInfo.DumpWithTime("ComTrace: LanCom ErrorId changed. New value {0}.", value);
                    }
                }
            }
            get
            {
                return m_InstError;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanCommunication"/> class.
        /// </summary>
        /// <param name="address">The Internet Protocol (IP) address of the instrument.</param>
        /// <param name="port">The port of the instrument.</param>
        /// <param name="driverInfo">Driver data which derives from the DDK and is used to create dump messages.</param>
        public LanCommunication(IPAddress address, int port, IDriverInfo driverInfo)
        {
            this.IPAddress = address;
            this.Port = port;
            // Zero until the caller sets it. Receive(int) splits this value into 50 polling
            // sleeps, and Receive_MissingHeaderWorkaround divides by it, so it needs a positive
            // value before any receive.
            ReceiveTimeout = TimeSpan.Zero;
            m_DriverInfo = driverInfo;
        }

        /// <summary>
        /// Gets the Internet Protocol (IP) address of the instrument.
        /// </summary>
        /// <value>The Internet Protocol (IP) address of the instrument.</value>
        public IPAddress IPAddress { get; private set; }

        /// <summary>
        /// Gets the port of the instrument.
        /// </summary>
        /// <value>The port of the instrument.</value>
        public int Port { get; private set; }

        /// <summary>
        /// Gets or sets the receive timeout for a communication packet.
        /// </summary>
        /// <value>The timeout to receive a communication packet.</value>
        public TimeSpan ReceiveTimeout { get; set; }

        /// <summary>
        /// Gets a value indicating whether TraceDriver is currently connected to the instrument.
        /// </summary>
        /// <value><c>true</c> if TraceDriver is connected to the instrument; otherwise, <c>false</c>.</value>
        public bool IsConnected { get { return m_TcpClient != null && m_TcpClient.Connected; } }

        /// <summary>
        /// Sends the specified command to the Trace 1300 gas chromatograph.
        /// </summary>
        /// <param name="cmd1">The command byte 1.</param>
        /// <param name="cmd2">The command byte 2.</param>
        /// <param name="data">The data to follow the command.</param>
        /// <returns>true is success otherwise false.</returns>
        /// <exception cref="ArgumentException"></exception>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool Send(CommandID cmd1, byte cmd2, params byte[] data)
        {
            // A missing connection is reported as false, not as an exception.
            if (!IsConnected)
                return false;

            // Drain bytes left from earlier replies so that the next reply read belongs to this
            // command.
            ReceiveAll();

            int dataLength = data != null ? data.Length : 0;

            if (dataLength > MaxPacketSize)
                throw new ArgumentException(ErrorMessages.DataPacketSize);

            // packetLength counts the two command bytes plus the data. The frame adds the header,
            // two length bytes and two checksum bytes. For 3 data bytes: packetLength 5, frame 10
            // bytes, checksum in bytes 8 and 9.
            int packetLength = dataLength + 2;
            int lengthInBytes = dataLength + 7;
            byte[] buf = new byte[lengthInBytes];

            buf[0] = (byte)MessageHeader.Command;	// Command Header - always 0x21 for Commands
            BigEndianBitConverter.PutInt16((Int16)packetLength, buf, 1);	// Packet Length - itemized length in bytes from byte after Length(Bytes) through Checksum(MSB)
            buf[3] = (byte)cmd1;									// Command Byte 1 - the number of the command used to affect the module indicated by the Command Header
            buf[4] = cmd2;										// Command Byte 2 - specific command to be carried out
            if (data != null && data.Length > 0)
                Array.Copy(data, 0, buf, 5, data.Length);		// Data - Data Length and Checksum are packet size dependent and can be omitted in the case of a 0-length data packet
            // The checksum covers packetLength bytes from index 3, which are the command bytes and
            // the data, not the header or the length. It is stored big-endian in the last two
            // bytes.
            BigEndianBitConverter.PutUInt16(CalcChecksum(buf, (int)3, (int)packetLength), buf, lengthInBytes - 2);

            m_DriverInfo.DumpWithTime("ComTrace: Sending command {0} with parameters {1} {2}", cmd1, cmd2, ByteArrayToHexStringViaBitConverter(data));

            return Send(buf);
        }

        /// <summary>
        /// Receives/Waits for data from the Trace 1300 gas chromatograph.
        /// Checkes for a reply which is another CMD_GETSTATUS command. If this happens then we retry the receive based 
        /// on how many timeouts told in the communication config parameters have passed.
        /// </summary>
        /// <param name="cmd1">The command byte 1 which is expecting data back from the instrument.</param>
        /// <param name="cmd2">The command byte 2 which is expecting data back from the instrument.</param>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public ReceiveStatus Receive_MissingHeaderWorkaround(CommandID cmd1, byte cmd2, out byte[] data)
        {
            ReceiveStatus recStatus;
            // Number of IOError retries, covering about 12 seconds of receive timeouts. For 1000
            // ms: 12000 / 1000 + 1 = 13. For 5000 ms: 2 + 1 = 3. At 12000 ms or more the result is
            // 1, and Math.Max raises it to 2.
            int calcd_timeout = (int)(12000.0 / this.ReceiveTimeout.TotalMilliseconds) + 1;

            int acceptableTimeouts = Math.Max(calcd_timeout, 2);

            do
            {
                recStatus = Receive(cmd1, cmd2, out data);
                // On a missing or broken reply, send GetStatus to prompt the instrument to answer.
                // If even that send fails, the loop ends.
                if (recStatus == ReceiveStatus.IOError)
                {
                    if (m_DriverInfo.DDKMainDevice != null)
                        this.m_DriverInfo.DDK.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.GcSpecific, "Receive_MissingHeaderWorkaround: Sending CMD_GETSTATUS");

                    bool cmdSent = this.Send(CommandID.GetStatus, 0, null);
                    if (!cmdSent)
                        break;
                }

                // Only IOError uses up a try. ReplyIgnored loops again without counting.
                if ((recStatus == ReceiveStatus.IOError) && (--acceptableTimeouts <= 0)) //break after "N" no replies
                    break;

            } while (recStatus == ReceiveStatus.ReplyIgnored || recStatus == ReceiveStatus.IOError); //we break out of loop on "Acknowledgement", "Error", "Command" with correct cmd1, cmd2...

            // When the tries run out, or the GetStatus send fails, the status returned is IOError.
            return recStatus;
        }


        /// <summary>
        /// Receives/Waits for data from the Trace 1300 gas chromatograph.
        /// </summary>
        /// <param name="cmd1">The command byte 1 which is expecting data back from the instrument.</param>
        /// <param name="cmd2">The command byte 2 which is expecting data back from the instrument.</param>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public ReceiveStatus Receive(CommandID cmd1, byte cmd2, out byte[] data)
        {
            // data stays null for every outcome except Data.
            data = null;

            if (!IsConnected)
                return ReceiveStatus.NotConnected;

            try
            {
                // Read Header
                byte[] resp = Receive(1);
                // Each protocol failure below throws. The catch logs and audits it and returns
                // IOError.
                if (resp == null || resp.Length < 1)
                    throw new Exception(ErrorMessages.NoHeaderByte);

                m_DriverInfo.DumpWithTime("ComTrace: Received for command {0} with parameter {1}: {2}", cmd1, cmd2, ByteArrayToHexStringViaBitConverter(resp));

                switch ((MessageHeader)resp[0]) //enumeration based reply header
                {
                    case MessageHeader.Acknowledge:
                        {
                            // An acknowledgement carries only command byte 1. Command byte 2 is
                            // neither echoed nor checked.
                            resp = Receive(1);  //read CmdByte1 in this case

                            if (resp == null || resp.Length < 1)
                                throw new Exception(ErrorMessages.NoCommandAck);

                            // Cleared even when the acknowledgement turns out to be for another
                            // command.
                            InstError = ErrorID.None; //reset the local instrument error

                            ReceiveStatus returnStatus = resp[0] == (byte)cmd1 ? ReceiveStatus.Acknowledge : ReceiveStatus.ReplyIgnored; //check if command sent, if not incomming packet is not for us

                            return returnStatus;
                        }

                    case MessageHeader.Command:
                        {
                            // The big-endian length counts the two command bytes plus the data,
                            // not the checksum, the same rule Send uses.
                            resp = Receive(2);  //read COMMAND LENGTH 

                            if (resp == null || resp.Length < 2)
                                throw new Exception(ErrorMessages.NoPacketLength);

                            int cmdLength = BigEndianBitConverter.ToInt16(resp, 0);  // Command length

                            resp = Receive(cmdLength);  // read all the "bytes" to the end of "COMMAND LENGTH"

                            if ((resp == null) || (resp.Length < 2))   //no data head and actual data ...
                                throw new Exception(ErrorMessages.NoCommandBytes);

                            // Exactly cmdLength bytes were asked for, so a shorter result means
                            // the frame was cut short.
                            if (resp.Length < (int)cmdLength)
                                throw new Exception(ErrorMessages.InsufficientPacketData);

                            //if command is "CMD_GETSTATUS" the reply is not for us...
                            if ((resp[0] == (byte)CommandID.GetStatus) && (resp[1] == 0))
                            {
                                if (m_DriverInfo.DDKMainDevice != null)
                                    this.m_DriverInfo.DDK.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.GcSpecific, "Receive_MissingHeaderWorkaround: Received CMD_GETSTATUS");

                                this.Receive(2); //below we exit out without this, so ignore the checksum that follows, we essentially are now "out-of-sync"...
                                InstError = ErrorID.None;
                                return ReceiveStatus.ReplyIgnored;
                            }

                            // On a mismatch the checksum bytes stay unread. The ReceiveAll in the
                            // next Send discards them.
                            if (resp[0] != (byte)cmd1 || resp[1] != (byte)cmd2)
                                return ReceiveStatus.CommandError;

                            // Read Checksum
                            byte[] respCS = Receive(2);
                            if (respCS == null || respCS.Length < 2)
                                throw new Exception(ErrorMessages.NoChecksum);

                            ushort cs = BigEndianBitConverter.ToUInt16(respCS, 0);
                            // Recomputed over the command bytes and the data, the same span Send
                            // sums.
                            ushort calcd_cs = CalcChecksum(resp, 0, cmdLength);
                            if (cs != calcd_cs)
                                return ReceiveStatus.ChecksumError;

                            // The two command bytes are stripped. For cmdLength 6, data gets the 4
                            // bytes resp[2] to resp[5].
                            data = new byte[cmdLength - 2];
                            Array.Copy(resp, 2, data, 0, cmdLength - 2);

                            InstError = ErrorID.None;

                            return ReceiveStatus.Data;  //we break out of loop on "Acknowledgement", "Error", "Command" with correct cmd1, cmd2...
                        }
                    case MessageHeader.Error:
                        {
                            resp = Receive(1);

                            if (resp == null || resp.Length < 1)
                                throw new Exception(ErrorMessages.NoCommandAck);

                            // The instrument's one-byte error code. The setter audits it when it
                            // differs from the previous one.
                            InstError = (ErrorID)resp[0];

                            return ReceiveStatus.InstError;
                        }

                    default:
                        // An unknown first byte also ends as IOError. Nothing here skips ahead to
                        // the next frame.
                        throw new Exception(ErrorMessages.UnknownHeader);
                }
            }
            catch (Exception ex)
            {
                if (m_DriverInfo != null)
                {
                    if (m_DriverInfo.DDKMainDevice != null)
                        m_DriverInfo.DDKMainDevice.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.GcSpecific, ex.Message);

                    m_DriverInfo.DumpWithTime("ComTrace: LAN: Error receiving data - " + ex.Message);
                }

                // Every exception, protocol or I/O, ends here as IOError, so callers never see one
                // thrown.
                return ReceiveStatus.IOError;
            }
        }

        /// <summary>
        /// This function calculates a 16 bit Checksum for communication packets sent to the Trace 1300 instrument.
        /// The intent is to validate communications between two devices so comparison to the computer to which
        /// the Trace 1300 instrument is connected can be determined if there was an error in data transfer.
        /// </summary>
        /// <param name="buffer">Communication packet/byte array</param>
        /// <param name="start">Beginning index of buffer to calculate a checksum.</param>
        /// <param name="length">Length from start location to which the checksum will be calculated.</param>
        /// <returns>16-bit checksum number</returns>
        private ushort CalcChecksum(byte[] buffer, int start, int length)
        {
            // A plain byte sum kept in 32 bits, then cut to 16. Example: 0x60 + 0x00 = 0x0060, and
            // a sum of 0x10005 gives 0x0005. Byte order does not change the result. The largest
            // frame sums to at most 1402 × 255 = 357,510, well inside a uint.
            uint cs_total = 0;

            //calculate a 32-bit integer from the sum of all the bytes in the buffer...
            for (int i = start; i < start + length; i++)
                cs_total += buffer[i];

            //truncate the sum to 16-bits and return it...
            return (ushort)(cs_total & 0x0000ffff);
        }

        /// <summary>
        /// This method is used to write the data to the Trace 1300 instrument.
        /// </summary>
        /// <param name="data">The buffer holding the data to be written out.</param>
        /// <returns>Returns true on success; otherwise, false</returns>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")] //required for lock...
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool Send(byte[] data)
        {
            // A null buffer writes nothing and counts as success.
            if (data == null)
                return true;

            // Writes share the lock with Open and Close, so the stream is not replaced during a
            // write.
            lock (m_SyncObject)
            {
                // Write failures are logged and returned as false, never thrown.
                try
                {
                    m_Stream.Write(data, 0, data.Length);
                    return true;
                }
                catch (Exception ex)
                {
                    m_DriverInfo.DumpWithTime("ComTrace: LAN: Error sending data {0}.", ex.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// This method is used to receive the data from the Trace 1300 instrument.
        /// </summary>
        /// <param name="size">The size (in bytes) is the maximum amount of data to read from the instrument.</param>
        /// <returns>Returns the response from the instrument; byte[] containing the response; null on failure.</returns>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)] //required for Thread.Sleep...
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private byte[] Receive(int size)
        {
            // The timeout is split into 50 sleeps. For 1000 ms: 20 ms sleeps and a deadline one
            // second from now. Zero gives no sleep and an immediate deadline.
            int totalMilliseconds = (int)(ReceiveTimeout.TotalMilliseconds);
            int sleepTimeMs = totalMilliseconds / 50; //break the receive timeout we're polling with, into 50 sleep sections...
            DateTime receiveTimeout = DateTime.Now.AddMilliseconds(totalMilliseconds);

            // Counts idle polls since the last data arrived. It is reset whenever bytes come in,
            // while the deadline stays fixed from the start.
            int attemptsLeft = 50; //retry loop count...

            byte[] data = new byte[size];

            try
            {
                int receivedCount = 0;

                while (attemptsLeft > 0)
                {
                    if (DateTime.Now >= receiveTimeout) //fund timeout for whole packet...
                        break;

                    if (receivedCount >= size) //we've received everything...
                        break;

                    // Read is called only when data is waiting, so the socket's own timeout rarely
                    // applies here.
                    if (m_Stream.DataAvailable)
                    {
                        // Read may return fewer bytes than asked for. The loop keeps filling from
                        // receivedCount until size bytes are in.
                        int received = m_Stream.Read(data, receivedCount, size - receivedCount);

                        // Zero from Read means the remote side closed the connection.
                        if (received == 0)
                        {
                            m_DriverInfo.DumpWithTime("ComTrace: LAN: Error receiving data, timeout or lost connection.");
                            return null;
                        }

                        receivedCount += received;
                        attemptsLeft = 50; /*we received some data from the instrument so reset the retry counter...*/
                    }
                    else
                    {
                        Thread.Sleep(sleepTimeMs); //no data received, wait and let serial port populate...
                        attemptsLeft--; /*decrement wait timeout count...*/
                    }
                }

                // No data or partial data after 50 idle polls or at the deadline gives null and an audit entry.
                if (receivedCount < size) //reached max retry attempts or the deadline but didn't receive the packet...
                {
                    string dumpString = string.Format("ComTrace: TCPInstIO: Error receiving data, {0} data received.", receivedCount == 0 ? "No" : "Partial");
                    m_DriverInfo.DumpWithTime(dumpString);

                    if (m_DriverInfo.DDKMainDevice != null)
                        m_DriverInfo.DDKMainDevice.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.GcSpecific, dumpString);

                    return null;
                }
                else
                {
                    if (attemptsLeft < 50) //read timeout occurred, but then got data...
                    {
                        string dumpString = string.Format("ComTrace: TCPInstIO: Warning: {0} attempts required to receive packet.", 50 - attemptsLeft);
                        m_DriverInfo.DumpWithTime(dumpString);

                        if (m_DriverInfo.DDKMainDevice != null)
                            m_DriverInfo.DDKMainDevice.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.GcSpecific, dumpString);
                    }
                }
            }
            catch (Exception e)
            {
                string ex_string;
                if (e is IOException)
                {
                    // A socket receive timeout arrives as an IOException that wraps a
                    // SocketException.
                    SocketException socket_ex = e.InnerException as SocketException;
                    if (socket_ex != null)
                        ex_string = string.Format("Socket Timed Out. Error code: {0}", socket_ex.ErrorCode);
                    else
                        ex_string = "Socket was closed.";
                }
                else if (e is ObjectDisposedException)
                    ex_string = "NetworkStream was closed.";
                else if (m_Stream == null)
                    ex_string = "Connection was closed.";
                else
                    ex_string = e.Message;

                m_DriverInfo.DumpWithTime("ComTrace: LAN: Error receiving data {0}.", ex_string + "\n" + e);
                // Any exception while reading yields null.
                data = null;
            }

            return data;
        }

        /// <summary>
        /// Receives all the data through the TCP stream until no more is available without waiting.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ReceiveAll()
        {
            int receivedCount = 0;

            try
            {
                // Reads only what is already buffered and never waits for more.
                while (m_Stream.DataAvailable)
                {
                    // -1 means the stream has ended.
                    if (m_Stream.ReadByte() == -1)
                    {
                        System.Diagnostics.Trace.WriteLine("TCPInstIO: Data available but unable to be read.");
                        break;
                    }

                    receivedCount++;
                }

                // Discarded bytes are reported so that a lost or late reply shows up in the audit
                // trail.
                if (receivedCount > 0)
                {
                    string dumpString = string.Format("ComTrace: TCPInstIO: {0} bytes of unexpected data discarded.", receivedCount);

                    if (m_DriverInfo.DDKMainDevice != null)
                        m_DriverInfo.DDKMainDevice.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.GcSpecific, dumpString);

                    m_DriverInfo.DumpWithTime(dumpString);
                }
            }
            catch (Exception e)
            {
                string ex_string;
                if (e is IOException)
                {
                    SocketException socket_ex = e.InnerException as SocketException;
                    if (socket_ex != null)
                        ex_string = string.Format("Socket Timed Out. Error code: {0}", socket_ex.ErrorCode);
                    else
                        ex_string = "Socket was closed.";
                }
                else if (e is ObjectDisposedException)
                    ex_string = "NetworkStream was closed.";
                else if (m_Stream == null)
                    ex_string = "Connection was closed.";
                else
                    ex_string = e.Message;

                m_DriverInfo.DumpWithTime("ComTrace: LAN: Error receiving data {0}.", ex_string + "\n" + e);
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        static string ByteArrayToHexStringViaBitConverter(byte[] bytes)
        {
            // Null or empty data logs as an empty string.
            if (bytes == null || bytes.Length == 0)
                return string.Empty;

            // For { 0x21, 0x00, 0x05 } this gives "21 00 05".
            return BitConverter.ToString(bytes).Replace("-", " ");
        }

        #region IDisposable Members

        /// <summary>
        /// This method dispose the instance.
        /// </summary>
        public void Dispose()
        {
            // Nulling the client makes IsConnected false afterwards, so Send and Receive refuse to
            // run.
            if (m_TcpClient != null)
            {
                ((IDisposable)m_TcpClient).Dispose();
                m_TcpClient = null;
            }
        }

        #endregion
    }
}
