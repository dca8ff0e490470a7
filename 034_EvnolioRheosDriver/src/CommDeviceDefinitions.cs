/*
 * Holds the fixed parts of the device handshake: a per-device mutex name built from an id, the
 * 8-byte connection request, and the checks on the 8-byte reply. TcpDevice uses all of them. It
 * sends the request, checks the read length and then the reply content. UsbDevice uses only the
 * mutex name.
 */
using System;
using System.Text;

namespace Evnolio.Rheos.Driver
{
    internal static class CommDeviceDefinitions
    {
        public static String GetAccessorMutexName(String id)
        {
            // Spaces, backslashes, colons and dots all become underscores before the id is
            // appended to the fixed prefix, e.g. "COM 1.x" becomes "COM_1_x".
            StringBuilder mutexname = new StringBuilder(id);
            mutexname.Replace(' ', '_');
            mutexname.Replace('\\', '_');
            mutexname.Replace(':', '_');
            mutexname.Replace('.', '_');

            return String.Format("{{3694459D-8F9B-43f9-B1AE-DC36DC136F14}}_{0}", mutexname);
        }

        public static Byte[] GetConnectionRequest()
        {
            return new Byte[]
            {
                0xFF, 0x01, 0x00, 0x03, 0x3F, 0x53, 0x4E, 0x20
            };
        }

        public static Boolean IsConnectionResponseValid(Byte[] buffer)
        {
            Byte chksum = 0x00;

            // XOR of bytes 1 through 6. The reply is accepted only if byte 7 holds this value and
            // bytes 0 to 4 match the fixed pattern below. It indexes up to byte 7, and TcpDevice
            // checks the length with IsConnectionResponseLengthValid before calling this.
            for (Byte i = 1; i < 7; i++)
            {
                chksum ^= buffer[i];
            }

            return buffer[0] == 0xFF &&
                    buffer[1] == 0x00 &&
                    buffer[2] == 0x00 &&
                    buffer[3] == 0x03 &&
                    buffer[4] == 0x00 &&
                    buffer[7] == chksum;
        }

        public static Boolean IsConnectionResponseLengthValid(Int32 length)
        {
            return length == 8;
        }
    }
}
