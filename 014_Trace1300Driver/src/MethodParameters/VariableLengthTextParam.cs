/*
 * Sends text as a one-byte length prefix followed by its UTF-8 bytes, with a buffer sized to the
 * text rather than padded; Read, Write and Length all follow this layout.
 */
using System;
using System.IO;
using System.Text;
using Trace1300Utils;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
    [Serializable]
    internal abstract class VariableLengthTextParam : TextParam
    {
        protected VariableLengthTextParam(GroupID groupID, ParamID paramID, byte count)
            : base(groupID, paramID, count)
        {
        }

        protected VariableLengthTextParam(Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, byte count)
            : base(location, frontGroupID, backGroupID, paramID, count)
        {
        }

        public override bool Read(Stream stream, int length, Driver driver)
        {
            // The first byte gives the text length, and end of stream returns false.
            var curLength = stream.ReadByte();
            if (curLength < 0)
                return false;
            // The length argument covers the prefix plus the text, so five text bytes need a
            // length of 6; a mismatch is only logged and reading goes on.
            if (length != (curLength + 1))
            {
                driver.DumpWithTime("ParamTrace: VariableLengthTextParam.Read for param {1}," +
                    "{2}. Unexpected length, expected {3} got {4}", GroupID, ParamID, curLength, length);
            }
            if (length > Length)
            {
                driver.DumpWithTime("ParamTrace: VariableLengthTextParam.Read for param {1}," +
                    "{2}. length {3} larger than expected maximim {4}", GroupID, ParamID, curLength, MaxLength);
            }
            // The buffer takes its size from the stream byte, not from the length argument, and
            // HasValue is set only when all of it has arrived.
            InnerValue = new byte[curLength];
            int readCount = stream.Read(InnerValue, 0, curLength);
            if (readCount != curLength)
                return false;
            HasValue = true;
            return true;
        }

        public override void Write(Stream stream)
        {
            if (InnerValue != null)
            {
                stream.WriteByte((byte)InnerValue.Length);
                stream.Write(InnerValue, 0, InnerValue.Length);
            }
            else
            {
                // A missing buffer is written as a zero length with no text.
                stream.WriteByte((byte)0);
            }
        }

        public override string Value
        {
            get { return System.Text.Encoding.UTF8.GetString(InnerValue); }
            set { InnerValue = System.Text.Encoding.UTF8.GetBytes(value); }
        }

        public override byte Length
        {
            // Adds one for the prefix byte, so "ABC" gives 4, and no buffer gives 0.
            get { return (byte)(InnerValue != null ? InnerValue.Length + 1 : 0); }
        }
    }
}
