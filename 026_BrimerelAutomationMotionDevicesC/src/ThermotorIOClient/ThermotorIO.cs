using System;
using Brimerel.Automation.Motion.Devices.Common;
using Brimerel.Automation.Motion.Devices.ThermotorClient;

namespace Brimerel.Automation.Motion.Devices.ThermotorIOClient
{
    /// <summary>Values of the IO module's "imageSelect" setting.</summary>
    public enum ImageSelectContants
    {
        NARROW = 1,
        WIDE = 2
    }

    /// <summary>The IO module (bus address 40) with its barcode reader.</summary>
    public class ThermotorIO : ThermotorModule
    {
        public ThermotorIO(ITransportLayer transport) : base(transport)
        {
        }

        public void Protocol(ref ushort protocol, ref ushort moduleType)
        {
            base.Protocol(out protocol, out moduleType);
        }

        /// <summary>installed: a reader answers; busy: a command is still running; errors: count of reader errors.</summary>
        public void BCRStatus(ref bool installed, ref bool busy, ref ushort errors)
        {
            byte[] r = Call(ThermotorCommand.BCRStatus, 4);
            installed = r[0] != 0;
            busy = r[1] != 0;
            errors = BitConverter.ToUInt16(r, 2);
        }

        /// <summary>Starts a capture with the field chosen by imageSelect; poll BCRStatus until not busy.</summary>
        public void BCRTakePicture()
        {
            Call(ThermotorCommand.BCRTakePicture, 0);
        }

        public void BCRImageStatus(ref bool available, ref int length)
        {
            byte[] r = Call(ThermotorCommand.BCRImageStatus, 5);
            available = r[0] != 0;
            length = BitConverter.ToInt32(r, 1);
        }

        /// <summary>The next chunk of the stored image; length 0 once all of it was read.</summary>
        public void BCRGetImageData(ref ushort length, ref byte[] data)
        {
            byte[] r = Call(ThermotorCommand.BCRGetImageData, 2);
            length = BitConverter.ToUInt16(r, 0);
            if (r.Length < 2 + length)
                throw new ThermotorException((byte)Brimerel.Automation.Motion.Devices.DalveRo.ThermotorLoader.ModuleErrorCodes.ShortResultPacket);
            data = new byte[length];
            Array.Copy(r, 2, data, 0, length);
        }
    }
}
