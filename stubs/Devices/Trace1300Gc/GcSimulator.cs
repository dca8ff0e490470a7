// Stand-in for the TRACE 1300 GC on the LAN (part 014's LanCommunication): a TCP server on a
// loopback port speaking the GC's frames (command 0x21 len(2) cmd1 cmd2 data checksum(2); answers:
// acknowledge 0x2A cmd1, data frame 0x21 ..., error 0x3F code). Parameters (group, id) -> bytes are
// kept in a store read from a text file; parameter groups are read and written through it. Detector
// data is produced while acquisition is on, at the sample rates the driver set; a run ends after the
// run time of the oven method held; autosampler commands are answered as by a sampler.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Trace1300GcSim
{
    public sealed class GcSimulator : IDisposable
    {
        const byte CommandHeader = 0x21, AckHeader = 0x2A;
        // Command ids (the GC's command set).
        const byte SetDataChannelDefinitions = 0x68, SendMethodGroups = 0x33, SendParamGroups = 0x35, GetConfig = 0x42, GetMethodGroups = 0x43, GetParamGroups = 0x45,
            GetStatus = 0x60, GetData = 0x61, GetVersion = 0x64, GetRunLog = 0x65, SetSampleRates = 0x66, SendKeyPress = 0x67,
            GetPowerLineFrequency = 0x6B, SendAutosamplerCommand = 0x6D, StartRun = 0x70, StopRun = 0x71, StartAcquisition = 0x72,
            StopAcquisition = 0x73, GetSampleRates = 0x80, GetDataChannelDefinitions = 0x81, GetStandardMaintenanceItem = 0x91,
            GetCustomMaintenanceLog = 0x93, GetHermesRunLog = 0x95;
        // The Stop key of the GC's keypad (SendKeyPress).
        const byte StopKey = 0x67;
        // Reason given for a parameter the GC does not have.
        const byte UnknownParameter = 0x07;

        readonly TcpListener m_Listener;
        readonly Dictionary<int, byte[]> m_Parameters = new Dictionary<int, byte[]>();
        readonly object m_Lock = new object();
        readonly Thread m_Thread;
        DateTime? m_AcquisitionStart, m_RunEnd;
        // Sample rates (Hz, big-endian Int16: front/right, back/left, other) and data channel definitions, as the driver set them.
        byte[] m_SampleRates = { 0, 10, 0, 10, 0, 10 };
        byte[] m_ChannelDefinitions = { 1, 2, 0 };
        readonly int[] m_Sent = new int[5];
        volatile bool m_Stop;

        public GcSimulator(int port, string parameterFile)
        {
            foreach (string raw in File.ReadAllLines(parameterFile))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0)
                    continue;
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                byte[] value = parts.Skip(2).Select(p => byte.Parse(p, NumberStyles.HexNumber)).ToArray();
                m_Parameters[Key(byte.Parse(parts[0], NumberStyles.HexNumber), byte.Parse(parts[1], NumberStyles.HexNumber))] = value;
            }
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            m_Thread = new Thread(Serve) { IsBackground = true, Name = "GC stand-in" };
            m_Thread.Start();
        }

        public int Port { get; }
        /// <summary>Every command received, as "cmd1 cmd2" in hex, for the log.</summary>
        public TextWriter Log { get; set; }
        /// <summary>The commands the autosampler port received.</summary>
        public List<string> AutosamplerCommands { get; } = new List<string>();

        static int Key(byte group, byte id) => (group << 8) | id;

        public byte[] this[byte group, byte id]
        {
            get { lock (m_Lock) { byte[] v; return m_Parameters.TryGetValue(Key(group, id), out v) ? v : null; } }
            set { lock (m_Lock) m_Parameters[Key(group, id)] = value; }
        }

        void Serve()
        {
            while (!m_Stop)
            {
                TcpClient client;
                try { client = m_Listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    try
                    {
                        while (!m_Stop)
                        {
                            byte[] frame = ReadFrame(stream);
                            if (frame == null)
                                break;
                            byte[] answer = Answer(frame[0], frame[1], frame.Skip(2).ToArray());
                            stream.Write(answer, 0, answer.Length);
                        }
                    }
                    catch (IOException) { }
                }
            }
        }

        static byte[] ReadFrame(Stream stream)
        {
            int header = stream.ReadByte();
            if (header < 0)
                return null;
            if (header != CommandHeader)
                return new byte[] { 0, 0 };
            byte[] length = ReadExactly(stream, 2);
            int count = (length[0] << 8) | length[1];
            byte[] body = ReadExactly(stream, count);
            ReadExactly(stream, 2);
            return body;
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                    throw new IOException("connection closed");
                done += n;
            }
            return buffer;
        }

        static byte[] DataFrame(byte cmd1, byte cmd2, byte[] data)
        {
            int length = data.Length + 2;
            byte[] frame = new byte[length + 5];
            frame[0] = CommandHeader;
            frame[1] = (byte)(length >> 8);
            frame[2] = (byte)length;
            frame[3] = cmd1;
            frame[4] = cmd2;
            Array.Copy(data, 0, frame, 5, data.Length);
            int sum = 0;
            for (int i = 3; i < 3 + length; i++)
                sum += frame[i];
            frame[frame.Length - 2] = (byte)(sum >> 8);
            frame[frame.Length - 1] = (byte)sum;
            return frame;
        }

        byte[] Answer(byte cmd1, byte cmd2, byte[] data)
        {
            Log?.WriteLine("command {0:X2} {1:X2} ({2} data bytes)", cmd1, cmd2, data.Length);
            EndRunAfterRunTime();
            switch (cmd1)
            {
                case GetParamGroups:
                case GetMethodGroups:
                    return ReadGroups(cmd1, cmd2, data);
                case SendParamGroups:
                case SendMethodGroups:
                    return WriteGroups(cmd1, cmd2, data);
                case GetData:
                    return DataFrame(cmd1, cmd2, Points(cmd2 & 0x0F));
                case StartRun:
                case StartAcquisition:
                    // The run (or a manual acquisition) starts: state Run, the defined detector channels acquire.
                    lock (m_Lock)
                    {
                        m_AcquisitionStart = DateTime.UtcNow;
                        m_RunEnd = cmd1 == StartRun ? m_AcquisitionStart + TimeSpan.FromMinutes(OvenRunMinutes()) : null;
                        Array.Clear(m_Sent, 0, m_Sent.Length);
                        byte flags = 0;
                        if (m_ChannelDefinitions.Contains((byte)1)) flags |= 0x02;
                        if (m_ChannelDefinitions.Contains((byte)2)) flags |= 0x04;
                        m_Parameters[Key(0x7F, 0x39)] = new[] { flags };
                        if (cmd1 == StartRun)
                            m_Parameters[Key(0x7F, 0x08)] = new byte[] { 0x10 };
                    }
                    return new[] { AckHeader, cmd1 };
                case SendKeyPress:
                    if (cmd2 != StopKey)
                        return new[] { AckHeader, cmd1 };
                    goto case StopRun;
                case StopRun:
                case StopAcquisition:
                    lock (m_Lock)
                    {
                        m_AcquisitionStart = m_RunEnd = null;
                        m_Parameters[Key(0x7F, 0x39)] = new byte[] { 0 };
                        if (cmd1 != StopAcquisition)
                            m_Parameters[Key(0x7F, 0x08)] = new byte[] { 0x08 };
                    }
                    return new[] { AckHeader, cmd1 };
                case SendAutosamplerCommand:
                    string command = Encoding.ASCII.GetString(data);
                    lock (m_Lock) AutosamplerCommands.Add(command);
                    return DataFrame(cmd1, cmd2, Encoding.ASCII.GetBytes("OK " + command));
                case GetPowerLineFrequency:
                    return DataFrame(cmd1, cmd2, new byte[] { 50 });
                case SetSampleRates:
                    lock (m_Lock) if (data.Length == 6) m_SampleRates = data;
                    return new[] { AckHeader, cmd1 };
                case SetDataChannelDefinitions:
                    lock (m_Lock) if (data.Length == 3) m_ChannelDefinitions = data;
                    return new[] { AckHeader, cmd1 };
                case GetSampleRates:
                    lock (m_Lock) return DataFrame(cmd1, cmd2, m_SampleRates);
                case GetDataChannelDefinitions:
                    lock (m_Lock) return DataFrame(cmd1, cmd2, m_ChannelDefinitions);
                case GetConfig:
                case GetStatus:
                case GetVersion:
                case GetRunLog:
                case GetStandardMaintenanceItem:
                case GetCustomMaintenanceLog:
                case GetHermesRunLog:
                    return DataFrame(cmd1, cmd2, new byte[0]);
                default:
                    // StartRun, StopRun, key presses, sample rates, channel definitions, keypad lock,
                    // valves, maintenance entries: done, acknowledged.
                    return new[] { AckHeader, cmd1 };
            }
        }

        /// <summary>Each (group, id) asked for comes back as group, id, length, value (length 0 and a reason when the GC has no such parameter).</summary>
        byte[] ReadGroups(byte cmd1, byte count, byte[] data)
        {
            MemoryStream answer = new MemoryStream();
            for (int i = 0; i < count && 2 * i + 1 < data.Length; i++)
            {
                byte group = data[2 * i], id = data[2 * i + 1];
                byte[] value = this[group, id];
                answer.WriteByte(group);
                answer.WriteByte(id);
                if (value == null)
                {
                    // Not available: length 0 and the reason.
                    Log?.WriteLine("  unknown parameter {0:X2} {1:X2}", group, id);
                    answer.WriteByte(0);
                    answer.WriteByte(UnknownParameter);
                    continue;
                }
                answer.WriteByte((byte)value.Length);
                answer.Write(value, 0, value.Length);
            }
            return DataFrame(cmd1, count, answer.ToArray());
        }

        /// <summary>Each group, id, length, value written is kept; the answer has a '*' per parameter.</summary>
        byte[] WriteGroups(byte cmd1, byte count, byte[] data)
        {
            int pos = 0;
            for (int i = 0; i < count && pos + 2 < data.Length; i++)
            {
                byte group = data[pos], id = data[pos + 1];
                int length = data[pos + 2];
                this[group, id] = data.Skip(pos + 3).Take(length).ToArray();
                Log?.WriteLine("  set {0:X2} {1:X2} = {2}", group, id, BitConverter.ToString(this[group, id]));
                pos += 3 + length;
            }
            return DataFrame(cmd1, count, Enumerable.Repeat((byte)'*', count).ToArray());
        }

        /// <summary>The run time of the oven method held, in minutes: initial time, then each ramp from the temperature before at its rate, and its hold.</summary>
        double OvenRunMinutes()
        {
            double minutes = Number(0x84, 0x03) / 100.0, temperature = Number(0x84, 0x01) / 100.0;
            for (int i = 0; i < Number(0x84, 0x80); i++)
            {
                double rate = Number(0x84, (byte)(0x81 + 4 * i)) / 100.0, target = Number(0x84, (byte)(0x82 + 4 * i)) / 100.0;
                minutes += (rate > 0 ? Math.Abs(target - temperature) / rate : 0) + Number(0x84, (byte)(0x83 + 4 * i)) / 100.0;
                temperature = target;
            }
            return minutes;
        }

        /// <summary>A parameter's bytes as a big-endian whole number (0 when the GC has no such parameter).</summary>
        int Number(byte group, byte id) => (this[group, id] ?? new byte[0]).Aggregate(0, (n, b) => (n << 8) | b);

        /// <summary>Once the run time is over, the run ends: state Ready, no detector acquiring; the points up to its end can still be fetched.</summary>
        void EndRunAfterRunTime()
        {
            lock (m_Lock)
                if (m_RunEnd <= DateTime.UtcNow && this[0x7F, 0x08]?[0] == 0x10)
                {
                    m_Parameters[Key(0x7F, 0x39)] = new byte[] { 0 };
                    m_Parameters[Key(0x7F, 0x08)] = new byte[] { 0x08 };
                }
        }

        /// <summary>The channel's points since the last call (at the channel's sample rate, up to the end of the run, a peak at 3 s): index of the first, then big-endian floats.</summary>
        byte[] Points(int channel)
        {
            lock (m_Lock)
            {
                if (!m_AcquisitionStart.HasValue || channel < 1 || channel > 4)
                    return new byte[0];
                int rate = (m_SampleRates[channel % 2 == 1 ? 0 : 2] << 8) | m_SampleRates[channel % 2 == 1 ? 1 : 3];
                if (rate <= 0)
                    rate = 10;
                DateTime now = DateTime.UtcNow;
                int due = (int)(((m_RunEnd < now ? m_RunEnd.Value : now) - m_AcquisitionStart.Value).TotalSeconds * rate);
                int first = m_Sent[channel];
                int count = Math.Min(due - first, 300);
                if (count <= 0)
                    return new byte[0];
                byte[] answer = new byte[4 + 4 * count];
                PutBigEndian(BitConverter.GetBytes(first), answer, 0);
                for (int i = 0; i < count; i++)
                {
                    double t = (first + i) / (double)rate;
                    float value = (float)(100 * channel + 1000 * Math.Exp(-Math.Pow((t - 3) / 0.5, 2)));
                    PutBigEndian(BitConverter.GetBytes(value), answer, 4 + 4 * i);
                }
                m_Sent[channel] = first + count;
                return answer;
            }
        }

        static void PutBigEndian(byte[] little, byte[] buffer, int offset)
        {
            for (int i = 0; i < 4; i++)
                buffer[offset + i] = little[3 - i];
        }

        public void Dispose()
        {
            m_Stop = true;
            m_Listener.Stop();
        }
    }
}
