using System;
using System.Text;
using Brimerel.Automation.Motion.Devices.Common;
using Brimerel.Automation.Motion.Devices.DalveRo;

namespace Brimerel.Automation.Motion.Devices.ThermotorClient
{
    /// <summary>
    /// Application command codes of the Thermotor modules and the mover controller. 0-3 and 83 are
    /// the ones the bootloader answers too (see ThermotorLoader).
    /// </summary>
    public enum ThermotorCommand : byte
    {
        /// <summary>
        /// The values are the codes sent on the bus and must not be renumbered.
        /// </summary>
        Id = 0, Protocol = 1, Version = 2, Options = 3,
        SettingGet = 20, SettingSet = 21, ConfigSave = 22, LocDBSave = 23, SerialNumberGet = 24, SerialNumberSet = 25,
        CalCount = 26, CalGet = 27, CalSet = 28, LocCount = 29, LocGet = 30, LocClear = 31, LocAdd = 32,
        EERead = 35, EEWrite = 36,
        BCRStatus = 40, BCRTakePicture = 41, BCRImageStatus = 42, BCRGetImageData = 43,
        EnterLoader = 82, Reset = 83
    }

    /// <summary>A module answered a command with a non-zero status.</summary>
    [Serializable]
    public class ThermotorException : Exception
    {
        public ThermotorException(byte status)
            : base(ThermotorLoader.ModuleErrorCodesToString((ThermotorLoader.ModuleErrorCodes)status))
        {
            Status = status;
        }

        public byte Status { get; private set; }
    }

    /// <summary>
    /// One module on the Thermotor bus: sends a command (code byte + little-endian arguments) and
    /// checks the reply's status byte. Names travel as 20-byte zero-padded fields.
    /// </summary>
    public class ThermotorModule
    {
        public const int NameLength = 20;

        public ThermotorModule(ITransportLayer transport)
        {
            if (transport == null)
                throw new ArgumentNullException("transport");
            MessageTransport = transport;
        }

        public ITransportLayer MessageTransport { get; private set; }

        public ulong Address { get; set; }

        /// <summary>Sends code + args and returns the reply after its status byte.</summary>
        protected byte[] Call(ThermotorCommand code, int replyLength, params byte[][] args)
        {
            // One byte for the command code.
            int length = 1;
            foreach (byte[] a in args) length += a.Length;
            byte[] cmd = new byte[length];
            cmd[0] = (byte)code;
            int i = 1;
            foreach (byte[] a in args) { a.CopyTo(cmd, i); i += a.Length; }
            byte[] reply;
            // The command goes to Address, which must be set before Call.
            MessageTransport.Transaction(Address, cmd, out reply);
            // An empty reply is reported with status ShortResultPacket.
            if (reply == null || reply.Length < 1)
                throw new ThermotorException((byte)ThermotorLoader.ModuleErrorCodes.ShortResultPacket);
            // The status is checked before the length, so a refusal with no data still reports the
            // module's own status.
            if (reply[0] != 0)
                throw new ThermotorException(reply[0]);
            // replyLength is a minimum; longer replies are returned whole. Id needs 1 + 20 = 21
            // bytes.
            if (reply.Length < replyLength + 1)
                throw new ThermotorException((byte)ThermotorLoader.ModuleErrorCodes.ShortResultPacket);
            byte[] data = new byte[reply.Length - 1];
            Array.Copy(reply, 1, data, 0, data.Length);
            return data;
        }

        public static byte[] Name(string name)
        {
            byte[] field = new byte[NameLength];
            byte[] text = Encoding.ASCII.GetBytes(name ?? "");
            // Text longer than 20 bytes is cut and shorter text is zero-padded; a 20-character
            // name has no terminating zero.
            Array.Copy(text, field, Math.Min(text.Length, NameLength));
            return field;
        }

        public static string Name(byte[] buffer, int offset)
        {
            int end = offset;
            while (end < offset + NameLength && end < buffer.Length && buffer[end] != 0) end++;
            return Encoding.ASCII.GetString(buffer, offset, end - offset);
        }

        public void Protocol(out ushort protocol, out ushort moduleType)
        {
            byte[] r = Call(ThermotorCommand.Protocol, 4);
            protocol = BitConverter.ToUInt16(r, 0);
            moduleType = BitConverter.ToUInt16(r, 2);
        }

        public void Version(out ushort major, out ushort minor, out string buildDate)
        {
            byte[] r = Call(ThermotorCommand.Version, 4 + NameLength);
            major = BitConverter.ToUInt16(r, 0);
            minor = BitConverter.ToUInt16(r, 2);
            buildDate = Name(r, 4);
        }

        public string Id()
        {
            return Name(Call(ThermotorCommand.Id, NameLength), 0);
        }

        public float SettingGet(string name)
        {
            return BitConverter.ToSingle(Call(ThermotorCommand.SettingGet, 4, Name(name)), 0);
        }

        public void SettingSet(string name, float value)
        {
            Call(ThermotorCommand.SettingSet, 0, Name(name), BitConverter.GetBytes(value));
        }

        /// <summary>Stores the current settings so that they survive a reset.</summary>
        public void ConfigSave()
        {
            Call(ThermotorCommand.ConfigSave, 0);
        }

        /// <summary>Stops the application and starts the bootloader (for ThermotorLoader).</summary>
        public void EnterLoader()
        {
            Call(ThermotorCommand.EnterLoader, 0);
        }

        public void Reset()
        {
            Call(ThermotorCommand.Reset, 0);
        }
    }

    /// <summary>A motion module (drive amplifier) with its data EEPROM.</summary>
    public class Thermotor : ThermotorModule
    {
        /// <summary>Bytes moved per EEPROM command.</summary>
        public const int EEChunk = 32;

        public Thermotor(ITransportLayer transport) : base(transport)
        {
        }

        public byte[] EERead(ushort address, byte length)
        {
            // Address (2 bytes) and length (1 byte) follow the code; any reply bytes past length
            // are ignored.
            byte[] r = Call(ThermotorCommand.EERead, length, BitConverter.GetBytes(address), new[] { length });
            byte[] data = new byte[length];
            Array.Copy(r, data, length);
            return data;
        }

        public void EEWrite(ushort address, byte[] data, int offset, byte length)
        {
            byte[] chunk = new byte[length];
            Array.Copy(data, offset, chunk, 0, length);
            // A 32-byte chunk makes a 36-byte command: code, 2 address bytes, 1 length byte and
            // the data.
            Call(ThermotorCommand.EEWrite, 0, BitConverter.GetBytes(address), new[] { length }, chunk);
        }
    }
}
