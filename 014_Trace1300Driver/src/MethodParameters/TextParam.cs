/*
 * Stores fixed-size text in the parameter's byte buffer as UTF-8, padded with zero bytes, and
 * reads it back up to the first zero.
 */
using System;
using System.Text;
using GcUtils;
using Trace1300.Driver.Utils;
using Defines = GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
	[Serializable]
	internal abstract class TextParam : ByteArrayParam
    {
        protected TextParam(GroupID groupID, ParamID paramID, byte count)
            : base(groupID, paramID, count)
        {
        }

        protected TextParam(Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, byte count)
            : base(location, frontGroupID, backGroupID, paramID, count)
        {
        }

        public static explicit operator string(TextParam value)
        {
            return value.Value;
        }

        public virtual string Value
        {
            get
            {
                // Text ends at the first zero byte, or at Length when there is none; a buffer of 8
                // holding "AB" and six zeros gives "AB".
                var end = Array.IndexOf(InnerValue, (byte)0);
                if (end < 0)
                {
                    end = (int)Length;
                }
                return Encoding.UTF8.GetString(InnerValue, 0, end);
            }
            set
            {
                var transformed = Encoding.UTF8.GetBytes(value);
                // Text whose UTF-8 form is longer than Length is rejected, and the buffer is left
                // unchanged.
                if (transformed.Length > Length)
                {
                    throw new Exception(Properties.ErrorMessages.TextParameterLength);
                }
                // Clearing first removes the bytes of any longer earlier text, so a shorter new
                // text is followed by zeros that the getter stops at.
                Array.Clear(InnerValue, 0, (int)Length);
                Array.Copy(transformed, InnerValue, transformed.Length);
                HasValue = true;
            }
        }

        public override string ToString()
        {
            return Encoding.Default.GetString(InnerValue).Replace("\0", string.Empty);
        }
    }
}
