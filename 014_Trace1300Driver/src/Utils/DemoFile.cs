using System;
using System.Collections.Generic;
using System.IO;
using Trace1300.Driver.Communication;

namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// Work with demo file.
    /// </summary>
    internal class DemoFile : IDisposable
    {
        private readonly string m_FileName;
        private readonly Dictionary<byte, ChannelInfo> m_Channels = new Dictionary<byte, ChannelInfo>();
        private BinaryReader m_Reader;
        private BinaryWriter m_Writer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DemoFile"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public DemoFile(string fileName)
        {
            m_FileName = fileName;
            m_FileName = m_FileName.Replace("%20", " "); // Fix for UI issue with spaces
        }

        /// <summary>
        /// Gets a list of channels defined in the demo file.
        /// </summary>
        /// <value>The channels.</value>
        public List<byte> Channels
        {
            get
            {
                var result = new List<byte>();
                result.AddRange(m_Channels.Keys);
                return result;
            }
        }

        /// <summary>
        /// Initialize processing of demo acquisition.
        /// </summary>
        public void InitDemoAcquisition()
        {
            var stream = File.Open(m_FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            m_Reader = new BinaryReader(stream);
            BuildIndexes();
            // The first packet of every channel, including filled-in ones, is loaded so that due
            // times are available before any ReadData.
            foreach (var channel in Channels)
                LoadNextPacket(channel);
        }

        /// <summary>
        /// Initialize demo file writing.
        /// </summary>
        /// <param name="channels">The channels.</param>
        /// <param name="acqRates">The acq rates.</param>
        public void InitWriter(byte[] channels, short[] acqRates)
        {
            // Any open reader or writer is released first. FileMode.Create then truncates an
            // existing file.
            Close();

            var stream = File.Open(m_FileName, FileMode.Create, FileAccess.Write, FileShare.None);
            m_Writer = new BinaryWriter(stream);

            // Write file header
            m_Writer.Write((byte)channels.Length);
            // acqRates is read in parallel with channels and must be at least as long. The count
            // is a single byte.
            for (var i = 0; i < channels.Length; i++)
            {
                m_Writer.Write(channels[i]);
                m_Writer.Write(acqRates[i]);
            }
        }

        /// <summary>
        /// Gets the acq rate.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>Acquisition rate for requested channel.</returns>
        public short GetAcqRate(byte channel)
        {
            if (!m_Channels.ContainsKey(channel))
                throw new ArgumentException("Invalid channel");
            return m_Channels[channel].AcqRate;
        }

        /// <summary>
        /// Reads data for particular channel from the demo file
        /// </summary>
        /// <param name="channel">Channel to read</param>
        /// <returns>Data</returns>
        public byte[] ReadData(byte channel)
        {
            if (m_Reader == null)
                throw new InvalidOperationException("InitDemoAcquisition not called");

            if (!m_Channels.ContainsKey(channel))
                throw new ArgumentException("No such channel");

            var result = m_Channels[channel].PacketData;
            // The next packet is preloaded so NextPacketDue already refers to the following read.
            // The returned array is not reused, because both branches of LoadNextPacket assign a
            // new array.
            LoadNextPacket(channel);
            return result;
        }

        /// <summary>
        /// Write data to the demo file
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="data">The data.</param>
        public void WriteData(byte channel, byte[] data)
        {
            if (m_Writer == null)
                throw new InvalidOperationException("InitWriter not called");

            // The record is an Int32 payload length, then the channel byte, then the payload,
            // which is the layout BuildIndexes reads back.
            m_Writer.Write(data.Length);
            m_Writer.Write(channel);
            m_Writer.Write(data);
        }

        /// <summary>
        /// Closes the demo file.
        /// </summary>
        public void Close()
        {
            if (m_Reader != null)
            {
                m_Reader.Close();
                m_Reader = null;
            }

            if (m_Writer != null)
            {
                m_Writer.Close();
                m_Writer = null;
            }
        }

        /// <summary>
        /// Returns a timestamp of a packet that is due next time for a given channel.
        /// You have to call ReadData after the check.
        /// </summary>
        public TimeSpan NextPacketDue(byte channel)
        {
            if (!m_Channels.ContainsKey(channel))
                throw new ArgumentException("Invalid channel");

            var ch = m_Channels[channel];
            // A channel with no packets is never due.
            if (ch.PacketData == null)
                return TimeSpan.MaxValue;
            // A packet is a big-endian Int32 start sample followed by 4-byte floats. This returns
            // the time of the sample after the last one. For example, 44 bytes gives 10 values;
            // start 100 at rate 10 gives 110/10 = 11 s.
            var vectors = ch.PacketData.Length/4 - 1;
            var start = BigEndianBitConverter.ToInt32(ch.PacketData, 0) + vectors;
            return TimeSpan.FromSeconds(start/(double) ch.AcqRate);
        }

        private void BuildIndexes()
        {
            m_Reader.BaseStream.Seek(0, SeekOrigin.Begin);

            // Read header - channel info
            var chCount = m_Reader.ReadByte();
            m_Channels.Clear();
            for (var i = 0; i < chCount; i++)
            {
                var chInfo = new ChannelInfo
                {
                    Channel = m_Reader.ReadByte(),
                    AcqRate = m_Reader.ReadInt16(),
                };
                // A channel repeated in the header keeps the later rate.
                m_Channels[chInfo.Channel] = chInfo;
            }

            // Build file packets index
            while (m_Reader.BaseStream.Position < m_Reader.BaseStream.Length)
            {
                // The index holds the record start, which is the length prefix, not the payload.
                var pos = m_Reader.BaseStream.Position;
                var length = m_Reader.ReadInt32();
                var channel = m_Reader.ReadByte();
                if (m_Channels.ContainsKey(channel))
                    m_Channels[channel].Index.Add(pos);
                // Only the payload is skipped here; the length prefix and channel byte have
                // already been read. Records for channels absent from the header are skipped
                // without being indexed.
                m_Reader.BaseStream.Seek(length, SeekOrigin.Current);
            }

            // Complete channel info, using the first one as template
            foreach (var ch in m_Channels.Keys)
            {
                // Any of channels 0 to 3 missing from the header gets a copy of the first
                // enumerated channel. The copy shares that channel's Index list, so it replays the
                // same packets. Its PacketData starts null, so LoadNextPacket begins it at packet
                // 0.
                for (byte i = 0; i < 4; i++)
                {
                    if (!m_Channels.ContainsKey(i))
                        m_Channels[i] = new ChannelInfo(m_Channels[ch]);
                }
                // Only the first key is used as the template. Without the break, enumeration would
                // go on while the dictionary is being modified.
                break;
            }
        }

        private void LoadNextPacket(byte channel)
        {
            var ch = m_Channels[channel];
            // PacketData is null only before the first load, so loading starts at index 0.
            var currentIndex = ch.PacketData == null ? 0 : ch.Current + 1;

            if (currentIndex < ch.Index.Count)
            {
                var position = m_Channels[channel].Index[currentIndex];
                m_Reader.BaseStream.Seek(position, SeekOrigin.Begin);
                var length = m_Reader.ReadInt32();
                // This byte is the channel byte, which is not needed here.
                m_Reader.ReadByte();
                m_Channels[channel].Current = currentIndex;
                m_Channels[channel].PacketData = m_Reader.ReadBytes(length);
            }
            else
            {
                // No packet at all for this channel, nothing to extend
                if (ch.PacketData == null)
                    return;

                // Extend the last data packet;

                // get existing time stamp && last value
                var vectors = ch.PacketData.Length/4 - 1;
                var start = BigEndianBitConverter.ToInt32(ch.PacketData, 0) + vectors;
                // The last float sits at offset vectors*4. For a 44-byte packet that is offset 40.
                var lastValue = BigEndianBitConverter.ToSingle(ch.PacketData, (vectors - 1)*4 + 4);

                // Populate new packet
                ch.PacketData = new byte[ch.PacketData.Length];
                BigEndianBitConverter.PutInt32(start, ch.PacketData, 0);
                for (var i = 0; i < vectors; i++)
                    BigEndianBitConverter.PutSingle(lastValue, ch.PacketData, 4 + i*4);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region Nested type: ChannelInfo

        private class ChannelInfo
        {
            public byte Channel { get; set; }
            public short AcqRate { get; set; }
            public int Current { get; set; }
            public byte[] PacketData { get; set; }
            public List<long> Index { get; private set; }

            public ChannelInfo()
            {
                Index = new List<long>();
            }

            public ChannelInfo(ChannelInfo copy)
            {
                Channel = copy.Channel;
                AcqRate = copy.AcqRate;
                Current = copy.Current;
                Index = copy.Index;
            }
        }

        #endregion
    }
}
