/*
 * Reads fields out of a raw reply frame held in Buffer at fixed byte offsets: the length byte at
 * 3, the return code at 4 and the parameters from 5 on. Buffer must be set before any member is
 * used, since every accessor indexes it directly.
 */
using System;
using System.Xml.Serialization;

namespace Evnolio.Rheos.Driver
{
    internal class Response
    {
        #region Constructor
        /// <summary />
        public Response()
        {
        }
        #endregion

        public byte[] Buffer { get; set; }

        /// <summary>Size of the length of the parameters in bytes.</summary>
        public int Length
        {
            get
            {
                // The count excludes the return code byte that starts the message body. A length
                // byte of 5 means four parameter bytes, at indexes 5 to 8.
                return Buffer[Offset.LessageLength] - 1;
            }
        }

        public byte Code
        {
            get
            {
                return Buffer[Offset.ReturnCode];
            }
        }

        public byte[] GetParams()
        {
            // A length byte of 0 or 1 leaves no parameters and returns null, not an empty array.
            if (Length < 1)
            {
                return null;
            }

            byte[] paramsBuffer = new byte[Length];
            Array.Copy(Buffer, Offset.Parameters, paramsBuffer, 0, Length);
            return paramsBuffer;
        }

        public byte GetByteParam(byte offset)
        {
            // Offsets are relative to the first parameter byte, so offset 0 reads Buffer[5].
            return Buffer[offset + Offset.Parameters];
        }

        public sbyte GetSByteParam(byte offset)
        {
            return (sbyte)GetByteParam(offset);
        }

        public ushort GetUInt16Param(byte offset)
        {
            // The byte after the offset is passed to MakeWord first and the byte at the offset
            // second.
            return ConvertUtil.MakeWord(
                Buffer[offset + Offset.Parameters + 1], 
                Buffer[offset + Offset.Parameters]);
        }

        public short GetInt16Param(byte offset)
        {
            return (short)GetUInt16Param(offset);
        }

        public uint GetUInt32Param(byte offset)
        {
            // Bytes offset+3 and offset+2 form the first word and bytes offset+1 and offset form
            // the second, passed to MakeLong in that order.
            return ConvertUtil.MakeLong(
                ConvertUtil.MakeWord(
                    Buffer[offset + Offset.Parameters + 3],
                    Buffer[offset + Offset.Parameters + 2]),
                ConvertUtil.MakeWord(
                    Buffer[offset + Offset.Parameters + 1],
                    Buffer[offset + Offset.Parameters]));
        }

        public int GetInt32Param(byte offset)
        {
            return (int)GetUInt32Param(offset);
        }

        /// <summary>Structure of a response.</summary>
        public struct Offset
        {
            public const byte ComputerLeadCharacter = 0x00;
            public const byte DeviceAddressNumber = 0x01;
            public const byte DeviceFrameNumber = 0x02;
            public const byte LessageLength = 0x03;
            public const byte MessageBody = 0x04;
            /// <summary>
            /// The return code is the first byte of the message body, so it shares the MessageBody
            /// offset.
            /// </summary>
            public const byte ReturnCode = 0x04;
            public const byte Parameters = 0x05;
        }
    }
}
