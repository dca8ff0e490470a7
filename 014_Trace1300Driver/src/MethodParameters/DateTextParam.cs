using System;
using System.Globalization;
using GcUtils;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
    /// <summary>
    /// Wrapper for a date parameter.
    /// This type of parameter is an ASCII string of 8 characters
    /// specifying date values in order: Month, Day, Year.
    /// </summary>
    [Serializable]
    internal abstract class DateTextParam : TextParam
    {
        private const byte Size = 8;

        protected DateTextParam(GroupID groupID, ParamID paramID)
            : base(groupID, paramID, Size)
        {
        }

        /// <summary>
        /// Hides the string Value, so a cast to TextParam still gives the raw text. Any text that
        /// is not exactly 8 characters, or does not parse, yields DateTime.MinValue.
        /// </summary>
        public DateTime Value
        {
            get
            {
                var value = DateTime.MinValue;
                if (HasValue && (base.Value).Length == 8)
                {
                    DateTime.TryParseExact(base.Value, "MMddyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
                }
                return value;
            }
            set
            {
                // Month, day and four-digit year, zero-padded to exactly 8 characters; the time of
                // day is dropped.
                base.Value = value.ToString("MMddyyyy", CultureInfo.InvariantCulture);
            }
        }
    }
}
