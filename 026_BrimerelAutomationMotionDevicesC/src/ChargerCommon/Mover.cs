using System;
using Brimerel.Automation.Motion.Devices.ThermotorClient;
using Brimerel.Automation.Motion.Devices.ThermotorTransportLayer;

namespace Brimerel.Automation.Motion.Devices.ChargerCommon
{
    /// <summary>Values of the mover's "moverLinkMode" setting.</summary>
    public enum MoverLinkModeConstants
    {
        /// <summary>The mover drives the module bus itself; only the mover answers.</summary>
        DIGITAL = 0,
        /// <summary>The mover passes packets through, so each module answers at its own address.</summary>
        ANALOG = 1
    }

    /// <summary>The mover controller of the Charger, bus address 1.</summary>
    public class Mover : ThermotorModule
    {
        public const ulong MoverAddress = 1;

        public Mover(Transport transport) : base(transport)
        {
            // Every Call of this module goes to bus address 1.
            Address = MoverAddress;
            // Hides the base property with the concrete Transport type; the base constructor has
            // already set the base one.
            MessageTransport = transport;
        }

        public new Transport MessageTransport { get; private set; }

        public void SettingGet(string name, ref float value)
        {
            value = SettingGet(name);
        }

        public void LocDBSave()
        {
            Call(ThermotorCommand.LocDBSave, 0);
        }

        public void SerialNumberGet(ref string serialNumber)
        {
            // The reply must carry at least the 20-byte name field.
            serialNumber = Name(Call(ThermotorCommand.SerialNumberGet, NameLength), 0);
        }

        /// <summary>The number travels in a 20-character field; longer text is cut.</summary>
        public void SerialNumberSet(string serialNumber)
        {
            Call(ThermotorCommand.SerialNumberSet, 0, Name(serialNumber));
        }

        public int CalibrationCount()
        {
            return BitConverter.ToUInt16(Call(ThermotorCommand.CalCount, 2), 0);
        }

        public void CalibrationGet(int index, out string name, out float value)
        {
            // The index goes out as 2 bytes; the reply is the 20-byte name followed by a 4-byte
            // float, 24 bytes in all.
            byte[] r = Call(ThermotorCommand.CalGet, NameLength + 4, BitConverter.GetBytes((ushort)index));
            name = Name(r, 0);
            value = BitConverter.ToSingle(r, NameLength);
        }

        public void CalibrationSet(string name, float value)
        {
            // Names longer than 20 characters are cut before sending.
            Call(ThermotorCommand.CalSet, 0, Name(name), BitConverter.GetBytes(value));
        }

        public int LocationCount()
        {
            return BitConverter.ToUInt16(Call(ThermotorCommand.LocCount, 2), 0);
        }

        public void LocationGet(int index, out string name, out float x, out float y, out float z)
        {
            // The reply is the 20-byte name followed by X, Y and Z as floats: 20 + 3 × 4 = 32
            // bytes.
            byte[] r = Call(ThermotorCommand.LocGet, NameLength + 12, BitConverter.GetBytes((ushort)index));
            name = Name(r, 0);
            x = BitConverter.ToSingle(r, NameLength);
            y = BitConverter.ToSingle(r, NameLength + 4);
            z = BitConverter.ToSingle(r, NameLength + 8);
        }

        public void LocationClear()
        {
            Call(ThermotorCommand.LocClear, 0);
        }

        public void LocationAdd(string name, float x, float y, float z)
        {
            Call(ThermotorCommand.LocAdd, 0, Name(name), BitConverter.GetBytes(x), BitConverter.GetBytes(y), BitConverter.GetBytes(z));
        }
    }
}
