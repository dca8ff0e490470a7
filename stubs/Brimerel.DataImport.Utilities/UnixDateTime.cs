using System;

namespace Brimerel.DataImport.Utilities
{
    /// <summary>
    /// A time given as seconds since 1970-01-01 00:00:00 UTC.
    /// </summary>
    public struct UnixDateTime
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public UnixDateTime(double seconds)
        {
            Seconds = seconds;
        }

        public double Seconds { get; }

        public DateTime DateTime => Epoch.AddSeconds(Seconds);

        public static explicit operator UnixDateTime(double seconds) => new UnixDateTime(seconds);
    }
}
