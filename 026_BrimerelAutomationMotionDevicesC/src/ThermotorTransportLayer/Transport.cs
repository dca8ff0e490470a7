using System;
using System.IO.Ports;
using Brimerel.Automation.Motion.Devices.Common;

namespace Brimerel.Automation.Motion.Devices.ThermotorTransportLayer
{
    /// <summary>
    /// Carries Thermotor packets over a serial line. Each packet travels in a frame
    /// STX, address, sequence, length, payload..., checksum, where the checksum makes the sum of
    /// every byte after STX zero (mod 256). The reply comes back in a frame with the same address
    /// and sequence number; anything else on the line is skipped.
    /// </summary>
    public class Transport : ITransportLayer, IDisposable
    {
        private const byte STX = 0x02;
        /// <summary>How long a module has to start and finish its reply.</summary>
        public const int ReplyTimeout = 500;

        private readonly SerialPort port;
        private byte sequence;

        public Transport(SerialPort port)
        {
            if (port == null)
                throw new ArgumentNullException("port");
            this.port = port;
        }

        public string PortName
        {
            get { return port.PortName; }
        }

        public void Open()
        {
            port.BaudRate = 115200;
            port.Parity = Parity.None;
            port.DataBits = 8;
            port.StopBits = StopBits.One;
            port.Handshake = Handshake.None;
            port.ReadTimeout = ReplyTimeout;
            port.WriteTimeout = ReplyTimeout;
            port.Open();
            port.DiscardInBuffer();
        }

        public void Transaction(ulong address, byte[] cmd, out byte[] result)
        {
            if (address > 255)
                throw new TransportLayerException("Module address " + address + " is out of range.");
            if (cmd == null || cmd.Length > 255)
                throw new TransportLayerException("Command packet must hold 0 to 255 bytes.");
            if (!port.IsOpen)
                throw new TransportLayerException("The serial port is not open.");

            byte seq = ++sequence;
            byte[] frame = new byte[cmd.Length + 5];
            frame[0] = STX;
            frame[1] = (byte)address;
            frame[2] = seq;
            frame[3] = (byte)cmd.Length;
            Array.Copy(cmd, 0, frame, 4, cmd.Length);
            frame[frame.Length - 1] = Checksum(frame, 1, frame.Length - 2);
            try
            {
                port.Write(frame, 0, frame.Length);
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(ReplyTimeout);
                while (true)
                {
                    if (ReadByte(deadline) != STX)
                        continue;
                    byte[] head = new byte[3];
                    for (int i = 0; i < 3; i++) head[i] = ReadByte(deadline);
                    byte[] payload = new byte[head[2]];
                    for (int i = 0; i < payload.Length; i++) payload[i] = ReadByte(deadline);
                    byte sum = ReadByte(deadline);
                    byte[] whole = new byte[head.Length + payload.Length];
                    head.CopyTo(whole, 0);
                    payload.CopyTo(whole, head.Length);
                    if (Checksum(whole, 0, whole.Length) != sum)
                        throw new TransportLayerException("Checksum error in the reply of module " + address + ".");
                    // A late reply to an earlier packet is skipped.
                    if (head[0] != (byte)address || head[1] != seq)
                        continue;
                    result = payload;
                    return;
                }
            }
            catch (TimeoutException)
            {
                throw new TransportLayerException("Timed out waiting for module " + address + ".");
            }
            catch (InvalidOperationException e)
            {
                throw new TransportLayerException("Serial port error: " + e.Message, e);
            }
            catch (System.IO.IOException e)
            {
                throw new TransportLayerException("Serial port error: " + e.Message, e);
            }
        }

        /// <summary>
        /// Drops whatever is in the line buffers (half frames, late replies) and starts the
        /// sequence numbers over, after the link was switched or disturbed.
        /// </summary>
        public void Resynchronize()
        {
            if (!port.IsOpen)
                return;
            port.DiscardOutBuffer();
            System.Threading.Thread.Sleep(20);
            port.DiscardInBuffer();
            sequence = 0;
        }

        public void Dispose()
        {
            if (port.IsOpen)
                port.Close();
            port.Dispose();
        }

        private byte ReadByte(DateTime deadline)
        {
            int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
            if (left <= 0)
                throw new TimeoutException();
            port.ReadTimeout = left;
            return (byte)port.ReadByte();
        }

        private static byte Checksum(byte[] buffer, int offset, int count)
        {
            byte sum = 0;
            for (int i = offset; i < offset + count; i++) sum += buffer[i];
            return (byte)-sum;
        }
    }
}
