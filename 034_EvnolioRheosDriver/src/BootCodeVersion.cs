/*
 * Splits a 16-bit boot code into a version: the last decimal digit is the minor part, the rest is
 * the major part, and ToString shows them as "major.minor".
 */
using System;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class BootCodeVersion : CodeWrapper<UInt16>
    {
        /// <summary />
        public BootCodeVersion (UInt16 code)
            : base (code)
        {
        }

        /// <summary />
        public Int32 Major
        {
            get
            {
                // Integer division drops the last digit, so code 23 gives major 2 and code 105
                // gives major 10.
                return Code / 10;
            }
        }

        /// <summary />
        public Int32 Minor
        {
            get
            {
                // Code 105 gives minor 5, so ToString yields "10.5".
                return Code % 10;
            }
        }

        /// <summary />
        public override string ToString()
        {
            return string.Format("{0}.{1}", Major, Minor);
        }
    }
}
