using System;
using System.Globalization;
using GcUtils;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Wrapper for a time parameter.
    /// This type of parameter is an ASCII string of 4 characters
    /// specifying time values in order: Hour, Minute.
    /// </summary>
    [Serializable]
    internal abstract class TimeTextParam : TextParam
    {
        private const byte Size = 4;

        protected TimeTextParam(GroupID groupID, ParamID paramID)
            : base(groupID, paramID, Size)
        {
        }

        /// <summary>
        /// Hides the string Value. Text that is not 4 characters, or does not parse, yields
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Value
        {
            get
            {
                var value = DateTime.MinValue;
                if (HasValue && (base.Value).Length == 4)
                {
                    // With DateTimeStyles.None and no date in the text, the result takes the
                    // current date.
                    DateTime.TryParseExact((string) this, "HHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
                }
                return value;
            }
            set
            {
                // 24-hour clock and always 4 characters; the date and the seconds are dropped.
                base.Value = value.ToString("HHmm", CultureInfo.InvariantCulture);
            }
        }
    }
}
