/*
 * Holds a version number as an integer and splits it into major (hundreds) and minor (last two
 * digits), with named constants for specific versions.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class FirmwareVersion : CodeWrapper<Int32>
    {
        public const Int32 v213 = 213;
        public const Int32 v214 = 214;
        public const Int32 v220 = 220;
        public const Int32 v221 = 221;
        public const Int32 v237 = 237;
        public const Int32 v300 = 300;
        public const Int32 v360 = 360;

        public FirmwareVersion(Int32 code) : base(code) { }

        #region Overriden methods

        public override String ToString()
        {
            return String.Format("{0}.{1}", this.Major, this.Minor);
        }

        #endregion

        #region Fields

        public Int32 Major
        {
            // Integer division and remainder: 214 gives Major 2 and Minor 14, shown as "2.14".
            // Minor is not zero-padded, so 300 is shown as "3.0".
            get { return (Int32)(this.Code / 100); }
        }

        public Int32 Minor
        {
            get { return (Int32)(this.Code % 100); }
        }

        #endregion
    }
}
